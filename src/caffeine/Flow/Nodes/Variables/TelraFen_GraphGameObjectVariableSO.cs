/*
 * Defines a GameObject variable entry kept by a scene graph, a node that reads and writes it, and
 * the node's editor. Each entry gets a new GUID string when constructed. The node stores that id,
 * and InitializeGraphGameObjectVariableNode resolves it against the scene graph's list, so it must
 * run before Main or GameObjectVariable reach the entry. Main copies the connected or inline input
 * into the entry, and the delegate from GetDelegate reads it back out. The editor removes the node
 * from the graph whenever its entry is unresolved.
 */
using Caffeine.Flow.Graphs.SceneGraphs;
using Caffeine.Flow.Nodes.Actions;
using System;
using System.Linq;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Variables
{
    [Serializable]
    public class TelraFen_GraphGameObjectVariable
    {
        [SerializeField] public GameObject gameObjectVariable;
        [SerializeField] public string Name;
        [SerializeField] public string idString;

        public TelraFen_GraphGameObjectVariable()
        {
            // Every constructed entry receives a fresh GUID, which nodes store as
            // graphGameObjectVariableID to find the entry again.
            idString = Guid.NewGuid().ToString();
            return;
        }
    }
    [Node.CreateNodeMenu("")]
    public class TelraFen_GraphGameObjectVariableNode : TelraFen_UpdatableNode
    {
        /// <summary>
        /// Identifier matched against idString to re-resolve the shared entry from the scene graph.
        /// </summary>
        public string graphGameObjectVariableID;
        [SerializeReference]
        public TelraFen_GraphGameObjectVariable graphGameObjectVariable;

        /// <summary>
        /// Shows the inline value only while unconnected, and a new connection replaces any
        /// existing one.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected,connectionType =ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public GameObject inputGameObjectVariable;
        [Output] public GameObject outputGameObjectVariable;
        private Func<GameObject> graphGameObjectVariableOutput;

        /// <summary>
        /// Leaves the entry null when no id matches; SingleOrDefault throws if more than one entry
        /// shares the id.
        /// </summary>
        public void InitializeGraphGameObjectVariableNode(TelraFen_SceneGraph sceneGraph)
        {
            this.graphGameObjectVariable = sceneGraph.graphGameObjectVariables.SingleOrDefault(n => n.idString == graphGameObjectVariableID);
        }

        /// <summary>
        /// fieldName is ignored, so every field name gets the same cached delegate, created on
        /// first call.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {

            if (graphGameObjectVariableOutput == null)
            {
                graphGameObjectVariableOutput = GameObjectVariable;
            }

            return graphGameObjectVariableOutput;
        }


        /// <summary>
        /// Requires graphGameObjectVariable to be resolved; otherwise accessing it throws
        /// NullReferenceException.
        /// </summary>
        public GameObject GameObjectVariable()
        {
            return this.graphGameObjectVariable.gameObjectVariable;
        }



        public override void Main()
        {
            // A connected port's value wins, with null as the fallback; otherwise the inline field
            // is used.
            this.graphGameObjectVariable.gameObjectVariable = GetInputPort(nameof(inputGameObjectVariable)).IsConnected ? GetInputValue<GameObject>(nameof(inputGameObjectVariable), null) : inputGameObjectVariable;
        }

    }


    [NodeEditor.CustomNodeEditor(typeof(TelraFen_GraphGameObjectVariableNode))]
    public class TelraFen_GraphGameObjectVariableNodeEditor : TelraFen_UpdatableNodeEditor
    {

        TelraFen_GraphGameObjectVariableNode _variable;

        TelraFen_GraphGameObjectVariableNode GameObjectVariableNode
        {
            get
            {
                if (_variable == null) { _variable = (TelraFen_GraphGameObjectVariableNode)target; }

                return _variable;
            }
        }

        /// <summary>
        /// Uses Unity's built-in "GameObject Icon", tinted green when drawn.
        /// </summary>
        private readonly GUIContent _icon = EditorGUIUtility.TrIconContent("GameObject Icon");

        protected override void OnIconGUI()
        {
            var last = GUI.color;
            GUI.color = new Color(0, .75f, 0);

            TelraFen_NodeEditorUtility.DrawIcon(_icon);
            GUI.color = last;
        }

        protected override void OnTitleGUI()
        {
            if (GameObjectVariableNode.graphGameObjectVariable == null)
            {
                // An unresolved entry makes the node remove itself as soon as its title is drawn.
                NodeEditorWindow.current.graphEditor.RemoveNode(GameObjectVariableNode);
            }
            GUILayout.Label((GameObjectVariableNode.graphGameObjectVariable != null ? GameObjectVariableNode.graphGameObjectVariable.Name : string.Empty) + " (Graph)", NodeEditorResources.styles.nodeHeader, GUILayout.Height(30));
        }


        public override void OnBodyGUI()
        {
            // The title may already have removed and destroyed this node during the current draw.
            if (target == null)
            {
                return;
            }
            base.OnBodyGUI();

            serializedObject.Update();

            // Repeats the title's check in case the entry was cleared between the two draws.
            if (GameObjectVariableNode.graphGameObjectVariable == null)
            {
                NodeEditorWindow.current.graphEditor.RemoveNode(GameObjectVariableNode);
            }

            EditorGUILayout.Space();
            if (GameObjectVariableNode.graphGameObjectVariable != null)
            {

                NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputGameObjectVariable"), true);


                var col = GUI.color;
                GUI.color = new Color(0, 0, 0, .2f);
                EditorGUILayout.LabelField("", GUI.skin.horizontalSlider);
                GUI.color = col;

                var guienabled = GUI.enabled;
                // The current-value row is display-only; the disabled ObjectField returns the
                // existing reference unchanged.
                GUI.enabled = false;

                EditorGUILayout.LabelField("Current Value");

                EditorGUILayout.BeginHorizontal();
                GameObjectVariableNode.graphGameObjectVariable.gameObjectVariable = (GameObject)EditorGUILayout.ObjectField(GameObjectVariableNode.graphGameObjectVariable.gameObjectVariable, typeof(GameObject), true);
                NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("outputGameObjectVariable"), new GUIContent("GameObject"), true);
                EditorGUILayout.EndHorizontal();
                GUI.enabled = guienabled;


            }

            serializedObject.ApplyModifiedProperties();
        }
    }
}
