using Caffeine.Flow.Graphs;
using Caffeine.Flow.Graphs.SceneGraphs;
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Nodes.Events;
using Caffeine.Flow.Nodes.Logic;
using Caffeine.Flow.Nodes.Variables;
using Caffeine.Flow.Scripts;
using Caffeine.Flow.Serialization;
using Caffeine.ScriptableObjects;
using UnityEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityHost;
using XNode;
using XNodeEditor;
using Xunit;

namespace Caffeine.Unity.Tests
{
    /// <summary>
    /// Flow graphs run as the host example runs them: a TelraFen_SceneGraph on a scene object, play mode entered,
    /// frames stepped. What the graphs do is read back from the Debug Log nodes' output.
    /// </summary>
    public class FlowTests : IDisposable
    {
        readonly List<string> logs = new List<string>();
        readonly List<string> exceptions = new List<string>();
        (int thread, int frame) afterDelay;

        public FlowTests()
        {
            Application.logMessageReceived += Collect;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Collect;
            FlowScene.Stop();
        }

        void Collect(string message, string stack, LogType type)
        {
            if (message.StartsWith("FL01 ")) logs.Add(message.Substring(5));
            if (message == "FL01 after delay") afterDelay = (Environment.CurrentManagedThreadId, Time.frameCount);
            if (type == LogType.Exception) exceptions.Add(message);
        }

        static TelraFen_DebugLogNode Log(TelraFen_Graph graph, string text) => FlowScene.Add<TelraFen_DebugLogNode>(graph, n => n.messageStr = text);

        [Fact]
        public void LifecycleEventNodesFireTheirChains()
        {
            var graph = FlowScene.NewGraph();
            FlowScene.Then(FlowScene.Add<TelraFen_AwakeNode>(graph), Log(graph, "awake"));
            FlowScene.Then(FlowScene.Add<TelraFen_StartNode>(graph), Log(graph, "start"));
            FlowScene.Then(FlowScene.Add<TelraFen_UpdateNode>(graph), Log(graph, "update"));
            FlowScene.Then(FlowScene.Add<TelraFen_OnDestroyNode>(graph), Log(graph, "destroy"));
            var go = new GameObject("Host");
            FlowScene.Attach(go, graph);

            FlowScene.Play(2);
            UnityEngine.Object.Destroy(go);

            Assert.Equal(new[] { "awake", "start", "update", "update", "destroy" }, logs);
        }

        [Fact]
        public void ValuesPullAcrossConnectionsThroughSeveralNodes()
        {
            var graph = FlowScene.NewGraph();
            var inner = FlowScene.Add<TelraFen_Vector3ScaleNode>(graph, n => { n.a = new Vector3(1, 2, 3); n.b = new Vector3(2, 2, 2); });
            var outer = FlowScene.Add<TelraFen_Vector3ScaleNode>(graph, n => n.b = new Vector3(10, 0, 1));
            var log = FlowScene.Add<TelraFen_DebugLogNode>(graph);
            FlowScene.Connect(inner, "Value", outer, "a");
            FlowScene.Connect(outer, "Value", log, "message");
            FlowScene.Then(FlowScene.Add<TelraFen_StartNode>(graph), log);
            var angle = FlowScene.Add<TelraFen_QuaternionAngleNode>(graph, n => n.b = Quaternion.identity);
            FlowScene.Connect(FlowScene.Add<TelraFen_QuaternionEulerNode>(graph, n => n.y = 90), "Value", angle, "a");
            FlowScene.Then(log, FlowScene.Add<TelraFen_DebugLogNode>(graph, n => FlowScene.Connect(angle, "Value", n, "message")));
            FlowScene.Attach(new GameObject("Host"), graph);

            FlowScene.Play(1);

            Assert.Equal(new[] { "(20.00, 0.00, 6.00)", "90" }, logs);
        }

        [Fact]
        public void ControlNodesRouteTheChain()
        {
            var graph = FlowScene.NewGraph();
            var start = FlowScene.Add<TelraFen_StartNode>(graph);
            // Branch on "8 is a power of two".
            var branch = FlowScene.Add<TelraFen_BranchNode>(graph);
            FlowScene.Connect(FlowScene.Add<TelraFen_MathfIsPowerOfTwoNode>(graph, n => n.value = 8), "Value", branch, "condition");
            FlowScene.Then(start, branch);
            var onTrue = Log(graph, "true");
            FlowScene.Connect(branch, "True", onTrue, "entry");
            FlowScene.Connect(branch, "False", Log(graph, "false"), "entry");
            // Then a branch on its own unconnected condition, ticked on the node.
            var ticked = FlowScene.Add<TelraFen_BranchNode>(graph, n => n.condition = true);
            FlowScene.Then(onTrue, ticked);
            FlowScene.Connect(ticked, "True", Log(graph, "ticked"), "entry");
            // Switch on a string: the case "b" runs, not the default.
            var update = FlowScene.Add<TelraFen_UpdateNode>(graph);
            var condition = FlowScene.Add<TelraFen_Variable>(graph, n => { n.Type = SerializedType.String; n.value = new SerializedParameter(typeof(string)) { Value = "b" }; });
            var sw = FlowScene.Add<TelraFen_SwitchNode>(graph, n => n.CasesList = new List<string> { "a", "b" });
            NodeEditorGUILayout.DynamicPortList("CasesList", typeof(string), new SerializedObject(sw), NodePort.IO.Output, Node.ConnectionType.Override);
            FlowScene.Connect(condition, "stringValue", sw, "Condition");
            FlowScene.Then(update, sw);
            FlowScene.Connect(sw, "CasesList 1", Log(graph, "case b"), "entry");
            FlowScene.Connect(sw, "Default", Log(graph, "default"), "entry");
            // For loop over 1..3 step 1, logging each index.
            var loop = FlowScene.Add<TelraFen_ForLoopNode>(graph, n => { n.first = 1; n.last = 3; n.step = 1; });
            FlowScene.Then(FlowScene.Add<TelraFen_AwakeNode>(graph), loop);
            var body = FlowScene.Add<TelraFen_DebugLogNode>(graph);
            FlowScene.Connect(loop, "body", body, "entry");
            FlowScene.Connect(loop, "index", body, "message");
            FlowScene.Attach(new GameObject("Host"), graph);

            FlowScene.Play(1);

            Assert.Equal(new[] { "1", "2", "3", "true", "ticked", "case b" }, logs);
            Assert.DoesNotContain("false", logs);
            Assert.DoesNotContain("default", logs);
        }

        [Fact]
        public void AddComponentAddsAColliderARendererAndAText()
        {
            var graph = FlowScene.NewGraph();
            var target = new GameObject("Target");
            Node previous = FlowScene.Add<TelraFen_StartNode>(graph);
            foreach (var kind in new[] { UnityComponents.Collider, UnityComponents.Renderer, UnityComponents.TMP_Text })
            {
                var add = FlowScene.Add<TelraFen_AddComponentNode>(graph, n => { n.component = kind; n.gameObject = target; });
                FlowScene.Then(previous, add);
                previous = add;
            }
            FlowScene.Attach(new GameObject("Host"), graph);

            FlowScene.Play(1);

            Assert.NotNull(target.GetComponent<Collider>());
            Assert.NotNull(target.GetComponent<Renderer>());
            Assert.NotNull(target.GetComponent<TMPro.TMP_Text>());
        }

        [Fact]
        public void ADelayedChainGoesOnOnTheMainThreadInALaterFrame()
        {
            var previous = UnitySynchronizationContext.InitializeSynchronizationContext();
            try
            {
                var graph = FlowScene.NewGraph();
                var delay = FlowScene.Add<TelraFen_DelayNode>(graph, n => n.delay = 0.05f);
                FlowScene.Then(FlowScene.Add<TelraFen_OnEnableNode>(graph), delay);
                FlowScene.Then(delay, Log(graph, "after delay"));
                FlowScene.Attach(new GameObject("Host"), graph);

                FlowScene.Play(1);
                Assert.Empty(logs);
                for (int i = 0; i < 100 && logs.Count == 0; i++)
                {
                    Thread.Sleep(20);
                    EditorApplication.Step();
                }

                Assert.Equal(new[] { "after delay" }, logs);
                Assert.Equal(Environment.CurrentManagedThreadId, afterDelay.thread);
                Assert.True(afterDelay.frame > 0);
            }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
        }

        [Fact]
        public void ATimedKickRepeatingWithNoDelayKicksOncePerFrame()
        {
            var previous = UnitySynchronizationContext.InitializeSynchronizationContext();
            var context = (UnitySynchronizationContext)SynchronizationContext.Current;
            try
            {
                // A new Timed Kick node: Always, no delay; Update starts it every frame.
                var graph = FlowScene.NewGraph();
                var kick = FlowScene.Add<TelraFen_TimedKickNode>(graph);
                FlowScene.Then(FlowScene.Add<TelraFen_UpdateNode>(graph), kick);
                FlowScene.Connect(kick, "kick", Log(graph, "kick"), "entry");
                FlowScene.Attach(new GameObject("Host"), graph);

                FlowScene.Play(3);

                Assert.Equal(new[] { "kick", "kick", "kick" }, logs);
            }
            finally
            {
                // The loop's next kick stays queued in this context, which no later test pumps.
                EditorApplication.update -= context.ExecuteTasks;
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        [Fact]
        public void RelayComponentsAddedByEventNodesFireTheirChains()
        {
            var button = new GameObject("Button", typeof(BoxCollider));
            var zone = new GameObject("Zone", typeof(BoxCollider));
            var graph = FlowScene.NewGraph();
            var select = FlowScene.Add<TelraFen_SelectNodeEvent>(graph, n => n.collider = button.GetComponent<Collider>());
            FlowScene.Then(select, Log(graph, "selected"));
            var trigger = FlowScene.Add<TelraFen_TriggerNodeEvent>(graph, n => n.gameObject = zone);
            var entered = FlowScene.Add<TelraFen_DebugLogNode>(graph);
            FlowScene.Then(trigger, entered);
            FlowScene.Connect(trigger, "otherGameObject", entered, "message");
            FlowScene.Attach(new GameObject("Host"), graph);

            FlowScene.Play(1);
            // The event system's and the physics engine's part: a left press on the button, a body entering the zone.
            ((IPointerDownHandler)button.GetComponent<TelraFen_SelectEvent>()).OnPointerDown(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
            zone.SendMessage("OnTriggerEnter", new GameObject("Ball", typeof(SphereCollider)).GetComponent<Collider>());

            Assert.Equal(new[] { "selected", "Ball (UnityEngine.GameObject)" }, logs);
        }

        [Fact]
        public void GraphVariablesAreWrittenAndRead()
        {
            var variable = new TelraFen_GraphVariable { Name = "score", Type = SerializedType.Float, value = new SerializedParameter(typeof(float)) { Value = 1f } };
            var graph = FlowScene.NewGraph();
            var write = FlowScene.Add<TelraFen_GraphVariableNode>(graph, n => { n.graphVariableID = variable.idString; n.inputGraphVariableFloatValue = 42f; });
            var read = FlowScene.Add<TelraFen_GraphVariableNode>(graph, n => n.graphVariableID = variable.idString);
            var log = FlowScene.Add<TelraFen_DebugLogNode>(graph);
            FlowScene.Connect(read, "floatGraphVariableValue", log, "message");
            FlowScene.Then(FlowScene.Add<TelraFen_AwakeNode>(graph), log);
            var start = FlowScene.Add<TelraFen_StartNode>(graph);
            FlowScene.Then(start, write);
            FlowScene.Then(write, FlowScene.Add<TelraFen_DebugLogNode>(graph, n => FlowScene.Connect(read, "floatGraphVariableValue", n, "message")));
            var sceneGraph = FlowScene.Attach(new GameObject("Host"), graph);
            sceneGraph.graphVariables = new List<TelraFen_GraphVariable> { variable };

            FlowScene.Play(1);

            Assert.Equal(new[] { "1", "42" }, logs);
            Assert.Equal(42f, variable.value.Value);
        }

        [Fact]
        public void ACloneOfANetGlobalVariableLeavesTheNodesOwnValue()
        {
            var global = ScriptableObject.CreateInstance<TelraFen_Variable>();
            global.Type = SerializedType.Int;
            global.value = new SerializedParameter(typeof(int)) { Value = 5 };
            var node = ScriptableObject.CreateInstance<Caffeine.Flow.Nodes.Networking.TelraFen_GlobalNetVariable>();
            node.globalVariable = global;
            node.value = new SerializedParameter(typeof(string)) { Value = "own" };

            var copy = (TelraFen_Variable)node.Clone();

            Assert.Equal(5, copy.value.Value);
            Assert.Equal("own", node.value.Value);
        }

        [Fact]
        public void RaisedFlowEventReachesItsListener()
        {
            var channel = ScriptableObject.CreateInstance<NodeEventSO>();
            var listening = FlowScene.NewGraph();
            FlowScene.Then(FlowScene.Add<TelraFen_EventListenerNode>(listening, n => n.flowEvent = channel), Log(listening, "heard"));
            FlowScene.Attach(new GameObject("Listener"), listening);
            var raising = FlowScene.NewGraph();
            var raise = FlowScene.Add<TelraFen_RaiseEventNode>(raising, n => n.flowEvent = channel);
            FlowScene.Then(FlowScene.Add<TelraFen_StartNode>(raising), raise);
            FlowScene.Then(raise, Log(raising, "raised"));
            FlowScene.Attach(new GameObject("Raiser"), raising);

            FlowScene.Play(1);

            Assert.Equal(new[] { "heard", "raised" }, logs);
        }

        [Fact]
        public void PrefabGraphIsCopiedPerInstance()
        {
            UnityHost.Editor.Startup();
            // A prefab whose graph asset rotates the prefab's own root when it starts.
            var template = new GameObject("Spinner");
            var graph = FlowScene.NewGraph();
            var rotate = FlowScene.Add<TelraFen_TransformRotateNode>(graph, n => n.eulers = new Vector3(0, 45, 0));
            FlowScene.Then(FlowScene.Add<TelraFen_StartNode>(graph), rotate);
            FlowScene.Attach(template, graph);
            AssetDatabase.CreateAsset(graph, "Assets/Spinner Graph.asset");
            foreach (var node in graph.nodes) AssetDatabase.AddObjectToAsset(node, graph);
            var prefab = PrefabUtility.SaveAsPrefabAsset(template, "Assets/Spinner.prefab");
            UnityEngine.Object.DestroyImmediate(template);
            rotate.transform = prefab.transform;

            // Dropped into the scene twice; the editor's change events reach the hierarchy watcher.
            var first = (GameObject)PrefabUtility.InstantiatePrefab(prefab);
            var second = (GameObject)PrefabUtility.InstantiatePrefab(prefab);
            EditorApplication.Tick();
            // And spawned in play mode by an Instantiate node.
            var spawner = FlowScene.NewGraph();
            FlowScene.Then(FlowScene.Add<TelraFen_StartNode>(spawner), FlowScene.Add<TelraFen_InstantiateNode>(spawner, n => n.prefab = prefab));
            FlowScene.Attach(new GameObject("Spawner"), spawner);
            FlowScene.Play(2);
            var spawned = GameObject.Find("Spinner(Clone)");

            TelraFen_Graph GraphOf(GameObject go) => go.GetComponent<TelraFen_SceneGraph>().graph;
            Assert.NotSame(graph, GraphOf(first));
            Assert.NotSame(GraphOf(first), GraphOf(second));
            Assert.NotSame(graph, GraphOf(spawned));
            Assert.Equal(45f, first.transform.eulerAngles.y, 3);
            Assert.Equal(45f, second.transform.eulerAngles.y, 3);
            Assert.Equal(45f, spawned.transform.eulerAngles.y, 3);
            Assert.Equal(0f, prefab.transform.eulerAngles.y, 3);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void SpawningAPrefabLeavesItsGraphWhole()
        {
            var template = new GameObject("Crate");
            var graph = FlowScene.NewGraph();
            FlowScene.Then(FlowScene.Add<TelraFen_StartNode>(graph), Log(graph, "crate started"));
            FlowScene.Attach(template, graph);
            graph.isPartOfPrefab = true;
            AssetDatabase.CreateAsset(graph, "Assets/Crate Graph.asset");
            foreach (var node in graph.nodes) AssetDatabase.AddObjectToAsset(node, graph);
            var prefab = PrefabUtility.SaveAsPrefabAsset(template, "Assets/Crate.prefab");
            UnityEngine.Object.DestroyImmediate(template);
            var spawner = FlowScene.NewGraph();
            FlowScene.Then(FlowScene.Add<TelraFen_StartNode>(spawner), FlowScene.Add<TelraFen_InstantiateNode>(spawner, n => n.prefab = prefab));
            FlowScene.Attach(new GameObject("Spawner"), spawner);

            FlowScene.Play(2);
            var spawned = GameObject.Find("Crate(Clone)");
            var copy = spawned.GetComponent<TelraFen_SceneGraph>().graph;
            UnityEngine.Object.Destroy(spawned);

            Assert.Equal(new[] { "crate started" }, logs);
            Assert.All(graph.nodes, n => Assert.Same(graph, n.graph));
            Assert.True(copy == null);
        }

        [Fact]
        public void CopiesOfAGraphLeaveItsCourseEventConnected()
        {
            var graph = FlowScene.NewGraph();
            var click = FlowScene.Add<TelraFen_CourseClickInteractionNode>(graph);
            var log = Log(graph, "clicked");
            FlowScene.Then(click, log);

            var dropped = (TelraFen_Graph)graph.CopyIntoGraph();
            var saved = TelraFen_Graph.CopyToSave(graph);

            Assert.Same(log, click.GetOutputPort("entry").Connection.node);
            Assert.Equal(new Node[] { click, log }, graph.nodes);
            Assert.IsType<TelraFen_DebugLogNode>(Assert.Single(dropped.nodes));
            Assert.IsType<TelraFen_DebugLogNode>(Assert.Single(saved.nodes));
        }

        [Fact]
        public void TypeCastToBoolTellsEmptyFromSet()
        {
            var graph = FlowScene.NewGraph();
            TelraFen_CastNode Cast(SerializedType from, Node source, string output)
            {
                var cast = FlowScene.Add<TelraFen_CastNode>(graph, n => { n.InputType = from; n.OutputType = SerializedType.Bool; });
                FlowScene.Connect(source, output, cast, from == SerializedType.String ? "inputStringValue" : "inputVector3Value");
                return cast;
            }
            TelraFen_Variable Text(string value) => FlowScene.Add<TelraFen_Variable>(graph, n => { n.Type = SerializedType.String; n.value = new SerializedParameter(typeof(string)) { Value = value }; });
            var casts = new[]
            {
                Cast(SerializedType.String, Text("yes"), "stringValue"),
                Cast(SerializedType.String, Text(""), "stringValue"),
                Cast(SerializedType.Vector3, FlowScene.Add<TelraFen_Vector3ScaleNode>(graph, n => { n.a = new Vector3(0, 2, 0); n.b = Vector3.one; }), "Value"),
            };
            Node last = FlowScene.Add<TelraFen_StartNode>(graph);
            foreach (var cast in casts)
            {
                var log = FlowScene.Add<TelraFen_DebugLogNode>(graph);
                FlowScene.Connect(cast, "boolValue", log, "message");
                FlowScene.Then(last, log);
                last = log;
            }
            FlowScene.Attach(new GameObject("Host"), graph);

            FlowScene.Play(1);

            Assert.Equal(new[] { "True", "False", "True" }, logs);
        }

        [Fact]
        public void AnEventsEnabledInputIsReadAgainOnEveryFire()
        {
            var graph = FlowScene.NewGraph();
            var enabled = FlowScene.Add<TelraFen_Variable>(graph, n => { n.Type = SerializedType.Bool; n.value = new SerializedParameter(typeof(bool)) { Value = true }; });
            var update = FlowScene.Add<TelraFen_UpdateNode>(graph);
            FlowScene.Connect(enabled, "boolValue", update, "enabled");
            FlowScene.Then(update, Log(graph, "tick"));
            FlowScene.Attach(new GameObject("Host"), graph);

            FlowScene.Play(1);
            enabled.value.Value = false;
            EditorApplication.Step();
            enabled.value.Value = true;
            EditorApplication.Step();

            Assert.Equal(new[] { "tick", "tick" }, logs);
        }

        [Fact]
        public void AGraphThatIsAnAssetIsNotRunBySceneObjects()
        {
            var graph = FlowScene.NewGraph();
            FlowScene.Then(FlowScene.Add<TelraFen_AwakeNode>(graph), Log(graph, "awake"));
            AssetDatabase.CreateAsset(graph, "Assets/Shared Graph.asset");
            FlowScene.Attach(new GameObject("Host"), graph);
            var local = FlowScene.NewGraph();
            FlowScene.Then(FlowScene.Add<TelraFen_StartNode>(local), Log(local, "scene graph started"));
            FlowScene.Attach(new GameObject("Other"), local);

            FlowScene.Play(1);

            Assert.Equal(new[] { "scene graph started" }, logs);
            Assert.Empty(exceptions);
        }
    }
}
