using System;
using System.Collections.Generic;
using UnityEngine;
using XNode.NodeGroups;
using XNode;
using XNodeEditor;
using Caffeine.Flow.Serialization;
using Caffeine.Flow.Nodes.Variables;
using Caffeine.Flow.Nodes.Networking;
using Caffeine.Flow.Nodes.Events;
using System.Linq;
#if UNITY_EDITOR
using UnityEditor;
using UnityEditor.SceneManagement;
#endif

namespace Caffeine.Flow.Graphs.SceneGraphs
{
    [CustomEditor(typeof(TelraFen_SceneGraph), true)]
    public class TelraFen_SceneGraphEditor : SceneGraphEditor
    {
        public Texture2D background;

        bool showGraphVariables = true;
        bool showGraphGameObjectVariables = true;
        SerializedType Type = SerializedType.None;
        bool addingGraphVariable = false;
        bool addingGraphGameObjectVariable = false;
        string Name;
        string GameObjectName;

        bool isPrefabInstance;
        bool isPrefabAsset;
        bool isPrefabStage;

        public override void OnInspectorGUI()
        {
            serializedObject.Update();

            if (background == null)
                background = MakeTex(1, 1, new Color(0.5f, 0.5f, 0.5f, 0.2f));

            isPrefabInstance = PrefabUtility.IsPartOfNonAssetPrefabInstance(sceneGraph);
            isPrefabAsset = PrefabUtility.IsPartOfPrefabAsset(sceneGraph);
            isPrefabStage = PrefabStageUtility.GetCurrentPrefabStage() != null;

            Color c = GUI.color;

            if (isPrefabInstance || isPrefabAsset)
            {
                GUI.color = Color.red;
                DrawPrefabInstanceWarning();
                GUI.color = c;

                if (!isPrefabAsset)
                {
                    DrawGraphVariables();
                    DrawGraphGameObjectVariables();
                }

                serializedObject.ApplyModifiedProperties();
                return;
            }

            if (sceneGraph.graph == null)
            {
                if (!isPrefabInstance && !isPrefabStage && GUILayout.Button("New graph", GUILayout.Height(40)))
                {
                    if (graphType == null)
                    {
                        Type[] derivedTypes = NodeEditorReflection.GetDerivedTypes(typeof(NodeGraph));
                        GenericMenu graphMenu = new GenericMenu();

                        for (int i = 0; i < derivedTypes.Length; i++)
                        {
                            Type graphType = derivedTypes[i];
                            graphMenu.AddItem(new GUIContent(graphType.Name), false, () => CreateGraph(graphType));
                        }

                        graphMenu.ShowAsContext();
                    }
                    else
                    {
                        CreateGraph(graphType);
                    }

                }
            }
            else
            {
                if (GUILayout.Button("Open graph", GUILayout.Height(40)))
                {
                    InitGroupsDisabled();
                    InitGraphVariables();
                    InitGraphGameObjectVariables();
                    NodeEditorWindow.Open(sceneGraph.graph);
                }

                if (removeSafely)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Really remove graph?");
                    GUI.color = new Color(1f, 0.8f, 0.8f);
                    if (GUILayout.Button("Remove"))
                    {
                        removeSafely = false;
                        Undo.RecordObject(sceneGraph, "Removed graph");
                        DeleteGraphAsset(sceneGraph.graph);
                        sceneGraph.graph = null;
                    }

                    GUI.color = Color.white;
                    if (GUILayout.Button("Cancel"))
                    {
                        removeSafely = false;
                    }

                    GUILayout.EndHorizontal();
                }
                else
                {
                    GUI.color = new Color(1f, 0.8f, 0.8f);
                    if (!isPrefabInstance && !isPrefabStage && GUILayout.Button("Remove graph"))
                    {
                        removeSafely = true;
                    }

                    GUI.color = Color.white;
                }
            }

            if (sceneGraph.graph != null)
            {

                if (GUILayout.Button("Save Script", GUILayout.Height(40)))
                {
                    var dir = EditorUtility.SaveFilePanelInProject("Save Flow Script to folder", "NewFlow.asset", "asset", "Please enter a file name to save the Flow graph to");
                    if (dir.Length != 0)
                    {
                        var savePath = dir.Substring(dir.IndexOf("Assets/"));
                        var go = TelraFen_Graph.CopyToSave(sceneGraph.graph);
                        AssetDatabase.CreateAsset(go, savePath);
                        for (int i = go.nodes.Count - 1; i >= 0; i--)
                        {
                            if (go.nodes[i] == null || go.nodes[i] is TelraFen_CourseEvent || go.nodes[i] is TelraFen_GraphVariableNode || (go.nodes[i] is TelraFen_GraphNetVariableNode))
                            {
                                if (go.nodes[i] is TelraFen_CourseEvent)
                                {
                                    go.RemoveNode(go.nodes[i]);
                                    continue;
                                }
                                if (go.nodes[i] is TelraFen_GraphVariableNode)
                                {
                                    go.RemoveNode(go.nodes[i]);
                                    continue;
                                }
                                if (go.nodes[i] is TelraFen_GraphNetVariableNode)
                                {
                                    go.RemoveNode(go.nodes[i]);
                                    continue;
                                }
                                if (go.nodes[i] == null)
                                {
                                    go.nodes.RemoveAt(i);
                                    continue;
                                }
                            }
                            AssetDatabase.AddObjectToAsset(go.nodes[i], go);
                        }
                        
                        AssetDatabase.SaveAssets();
                    }
                }
            }

            if (!isPrefabInstance && !isPrefabStage && sceneGraph.graph == null)
            {
                DropGraphAreaGUI();
            }
            else if (sceneGraph.graph)
            {
                GUIStyle bgc = new GUIStyle(GUI.skin.GetStyle("Label"));
                bgc.alignment = TextAnchor.UpperCenter;
                bgc.normal.background = background;
                GUI.color = Color.green;
                EditorGUILayout.LabelField("Graph: " + sceneGraph.graph.name, bgc);
            }

            GUI.color = Color.red;

            GUI.color = c;
            EditorGUILayout.PropertyField(serializedObject.FindProperty("description"));

            DrawGraphVariables();
            DrawGraphGameObjectVariables();

            serializedObject.ApplyModifiedProperties();
        }

        void DrawGraphVariables()
        {
            SerializedProperty graphVariables = serializedObject.FindProperty("graphVariables");
            bool changedType = false;

            EditorGUILayout.Space();
            Rect areaRect = EditorGUILayout.BeginHorizontal(EditorStyles.helpBox);
            EditorGUI.indentLevel += 1;
            showGraphVariables = EditorGUILayout.Foldout(showGraphVariables, "Graph Variables");
            EditorGUI.indentLevel--;
            if (!isPrefabInstance && !addingGraphVariable && GUILayout.Button("New")) { addingGraphVariable = true; }
            EditorGUILayout.EndHorizontal();
            if (addingGraphVariable)
            {
                EditorGUI.indentLevel++;
                EditorGUILayout.BeginHorizontal(EditorStyles.helpBox);
                EditorGUILayout.BeginVertical();
                Name = EditorGUILayout.TextField("Name ", Name);
                Type = (SerializedType)EditorGUILayout.EnumPopup("Type", Type);
                EditorGUILayout.EndVertical();
                EditorGUILayout.BeginVertical();
                GUI.color = new Color(0.8f, 1f, 0.8f);
                if (!isPrefabInstance && GUILayout.Button("Add"))
                {
                    Undo.RecordObject((TelraFen_SceneGraph)target, "Adding Graph Variable");
                    AddGraphVariable(Name, Type);
                    Name = "";
                    Type = SerializedType.None;
                    addingGraphVariable = false;
                    showGraphVariables = true;
                }
                GUI.color = Color.white;
                EditorGUILayout.EndVertical();
                EditorGUILayout.EndHorizontal();
                EditorGUI.indentLevel--;
            }

            EditorGUI.indentLevel += 1;
            EditorGUI.BeginChangeCheck();
            if (!showGraphVariables)
            {
                EditorGUI.indentLevel--;
            }
            else
            {
                for (int i = 0; i < graphVariables.arraySize; i++)
                {
                    SerializedType temp = ((TelraFen_SceneGraph)target).graphVariables[i].Type;
                    if (temp != ((TelraFen_SceneGraph)target).graphVariables[i].value.Type)
                    {
                        changedType = true;
                    }

                    ((TelraFen_SceneGraph)target).graphVariables[i].value.Type = ((TelraFen_SceneGraph)target).graphVariables[i].Type;

                    EditorGUILayout.BeginHorizontal();
                    EditorGUILayout.BeginVertical(GUILayout.Width(30f));
                    char up = '▲';
                    char down = '▼';
                    if (i > 0 && GUILayout.Button(up.ToString(), GUILayout.ExpandHeight(true)))
                    {
                        SwapUp(((TelraFen_SceneGraph)target).graphVariables, i);
                        serializedObject.ApplyModifiedProperties();
                        return;
                    }
                    if (i < graphVariables.arraySize - 1 && GUILayout.Button(down.ToString(), GUILayout.ExpandHeight(true)))
                    {
                        SwapDown(((TelraFen_SceneGraph)target).graphVariables, i);
                        serializedObject.ApplyModifiedProperties();
                        return;
                    }
                    EditorGUILayout.EndVertical();
                    GUILayout.Space(3f);
                    Rect rect = EditorGUILayout.BeginVertical();
                    Color bgColor = GUI.backgroundColor;
                    Color altCol = i % 2 == 0 ? Color.gray : Color.clear;
                    GUI.backgroundColor = altCol;
                    GUI.Box(rect, "");
                    GUI.backgroundColor = bgColor;
                    string newName = EditorGUILayout.TextField("Name", ((TelraFen_SceneGraph)target).graphVariables[i].Name);
                    if (newName != ((TelraFen_SceneGraph)target).graphVariables[i].Name) { Undo.RecordObject(target, "Rename Graph Variable"); ((TelraFen_SceneGraph)target).graphVariables[i].Name = newName; }
                    EditorGUILayout.PropertyField(graphVariables.GetArrayElementAtIndex(i).FindPropertyRelative("Type"));
                    EditorGUILayout.PropertyField(graphVariables.GetArrayElementAtIndex(i).FindPropertyRelative("value"));
                    GUILayout.Space(3f);
                    EditorGUILayout.EndVertical();
                    if (!isPrefabInstance && GUILayout.Button("Delete", GUILayout.ExpandHeight(true)))
                    {
                        Undo.RecordObject((TelraFen_SceneGraph)target, "Deleting Graph Variable");
                        DeleteGraphVariable(i);
                        return;
                    }
                    EditorGUILayout.EndHorizontal();
                    if (((TelraFen_SceneGraph)target).graph != null) DragDropGraphVariableGUI(((TelraFen_SceneGraph)target).graphVariables[i].idString, ((TelraFen_SceneGraph)target).GetInstanceID(), ((TelraFen_SceneGraph)target).graph.GetInstanceID());
                }
                EditorGUI.indentLevel--;

                if ((EditorGUI.EndChangeCheck() || changedType) == true)
                {
                    InitGraphVariables();
                }
            }
        }

        public void SwapUp<T>(List<T> data, int a)
        {
            T temp = data[a];
            data[a] = data[a - 1];
            data[a - 1] = temp;
        }
        public void SwapDown<T>(List<T> data, int a)
        {
            T temp = data[a];
            data[a] = data[a + 1];
            data[a + 1] = temp;
        }

        void DrawGraphGameObjectVariables()
        {
            SerializedProperty graphGameObjectVariables = serializedObject.FindProperty("graphGameObjectVariables");
            bool changedType = false;

            EditorGUILayout.Space();
            Rect areaRect = EditorGUILayout.BeginHorizontal(EditorStyles.helpBox);
            EditorGUI.indentLevel += 1;
            showGraphGameObjectVariables = EditorGUILayout.Foldout(showGraphGameObjectVariables, "Graph GameObject Variables");
            EditorGUI.indentLevel--;
            if (!isPrefabInstance && !addingGraphGameObjectVariable && GUILayout.Button("New")) { addingGraphGameObjectVariable = true; }
            EditorGUILayout.EndHorizontal();
            if (addingGraphGameObjectVariable)
            {
                EditorGUI.indentLevel++;
                EditorGUILayout.BeginHorizontal(EditorStyles.helpBox);
                EditorGUILayout.BeginVertical();
                GameObjectName = EditorGUILayout.TextField("Name ", GameObjectName);
                EditorGUILayout.EndVertical();
                EditorGUILayout.BeginVertical();
                GUI.color = new Color(0.8f, 1f, 0.8f);
                if (!isPrefabInstance && GUILayout.Button("Add"))
                {
                    Undo.RecordObject((TelraFen_SceneGraph)target, "Adding Graph GameObject Variable");
                    AddGraphGameObjectVariable(GameObjectName);
                    GameObjectName = "";
                    addingGraphGameObjectVariable = false;
                    showGraphGameObjectVariables = true;
                }
                GUI.color = Color.white;
                EditorGUILayout.EndVertical();
                EditorGUILayout.EndHorizontal();
                EditorGUI.indentLevel--;
            }

            EditorGUI.indentLevel += 1;
            EditorGUI.BeginChangeCheck();
            if (!showGraphGameObjectVariables)
            {
                EditorGUI.indentLevel--;
            }
            else
            {
                for (int i = 0; i < graphGameObjectVariables.arraySize; i++)
                {
                    EditorGUILayout.BeginHorizontal();
                    EditorGUILayout.BeginVertical(GUILayout.Width(30f));
                    char up = '▲';
                    char down = '▼';
                    if (i > 0 && GUILayout.Button(up.ToString(), GUILayout.ExpandHeight(true)))
                    {
                        SwapUp(((TelraFen_SceneGraph)target).graphGameObjectVariables, i);
                        serializedObject.ApplyModifiedProperties();
                        return;
                    }
                    if (i < graphGameObjectVariables.arraySize - 1 && GUILayout.Button(down.ToString(), GUILayout.ExpandHeight(true)))
                    {
                        SwapDown(((TelraFen_SceneGraph)target).graphGameObjectVariables, i);
                        serializedObject.ApplyModifiedProperties();
                        return;
                    }
                    EditorGUILayout.EndVertical();
                    GUILayout.Space(3f);
                    Rect rect = EditorGUILayout.BeginVertical();
                    Color bgColor = GUI.backgroundColor;
                    Color altCol = i % 2 == 0 ? Color.gray : Color.clear;
                    GUI.backgroundColor = altCol;
                    GUI.Box(rect, "");
                    GUI.backgroundColor = bgColor;
                    string newName = EditorGUILayout.TextField("Name", ((TelraFen_SceneGraph)target).graphGameObjectVariables[i].Name);
                    if (newName != ((TelraFen_SceneGraph)target).graphGameObjectVariables[i].Name) { Undo.RecordObject(target, "Rename Graph GameObject Variable"); ((TelraFen_SceneGraph)target).graphGameObjectVariables[i].Name = newName; }
                    EditorGUILayout.PropertyField(graphGameObjectVariables.GetArrayElementAtIndex(i).FindPropertyRelative("gameObjectVariable"));
                    GUILayout.Space(3f);
                    EditorGUILayout.EndVertical();
                    if (!isPrefabInstance && GUILayout.Button("Delete", GUILayout.ExpandHeight(true)))
                    {
                        Undo.RecordObject((TelraFen_SceneGraph)target, "Deleting Graph GameObject Variable");
                        DeleteGraphGameObjectVariable(i);
                        return;
                    }
                    EditorGUILayout.EndHorizontal();
                    if (((TelraFen_SceneGraph)target).graph != null) DragDropGraphGameObjectVariableGUI(((TelraFen_SceneGraph)target).graphGameObjectVariables[i].idString, ((TelraFen_SceneGraph)target).GetInstanceID(), ((TelraFen_SceneGraph)target).graph.GetInstanceID());
                }
                EditorGUI.indentLevel--;

                if ((EditorGUI.EndChangeCheck() || changedType) == true)
                {
                    InitGraphGameObjectVariables();
                }
            }
        }

        void AddGraphVariable(string Name, SerializedType type)
        {
            TelraFen_SceneGraph sceneGraph = (TelraFen_SceneGraph)target;
            sceneGraph.graphVariables = sceneGraph.graphVariables ?? new List<TelraFen_GraphVariable>();
            sceneGraph.graphVariables.Add(new TelraFen_GraphVariable() { Name = Name, Type = type });
        }

        void AddGraphGameObjectVariable(string Name)
        {
            TelraFen_SceneGraph sceneGraph = (TelraFen_SceneGraph)target;
            sceneGraph.graphGameObjectVariables = sceneGraph.graphGameObjectVariables ?? new List<TelraFen_GraphGameObjectVariable>();
            sceneGraph.graphGameObjectVariables.Add(new TelraFen_GraphGameObjectVariable() { Name = Name });
        }

        void DeleteGraphVariable(int index)
        {
            TelraFen_SceneGraph graph = (TelraFen_SceneGraph)target;
            string id = graph.graphVariables[index].idString;

            graph.graphVariables.RemoveAt(index);
            for (int i = graph.graph != null ? graph.graph.nodes.Count - 1 : -1; i >= 0; i--)
            {
                Node node = graph.graph.nodes[i];
                if (node is TelraFen_GraphVariableNode && ((TelraFen_GraphVariableNode)node).graphVariableID == id)
                {
                    Undo.RecordObject(node, "Delete Node");
                    graph.graph.RemoveNode(node);
                    DestroyImmediate(node, true);
                }
                if (node is TelraFen_GraphNetVariableNode && ((TelraFen_GraphNetVariableNode)node).graphVariableID == id)
                {
                    Undo.RecordObject(node, "Delete Node");
                    graph.graph.RemoveNode(node);
                    DestroyImmediate(node, true);
                }
            }

        }

        void DeleteGraphGameObjectVariable(int index)
        {
            TelraFen_SceneGraph graph = (TelraFen_SceneGraph)target;
            string id = graph.graphGameObjectVariables[index].idString;

            graph.graphGameObjectVariables.RemoveAt(index);
            for (int i = graph.graph != null ? graph.graph.nodes.Count - 1 : -1; i >= 0; i--)
            {
                Node node = graph.graph.nodes[i];
                if (node is TelraFen_GraphGameObjectVariableNode && ((TelraFen_GraphGameObjectVariableNode)node).graphGameObjectVariableID == id)
                {
                    Undo.RecordObject(node, "Delete Node");
                    graph.graph.RemoveNode(node);
                    DestroyImmediate(node, true);
                }
            }

        }

        #region Graphs

        public void CreateGraph(Type type)
        {
            Undo.RecordObject(sceneGraph, "Create graph");
            sceneGraph.graph = ScriptableObject.CreateInstance(type) as NodeGraph;
            sceneGraph.graph.name = sceneGraph.name + "-graph";
            NodeGraph dataToSave = sceneGraph.graph;
            UnityEngine.Object lastSelected = Selection.activeObject;
            SaveGraphAsset(dataToSave);
            Selection.activeObject = lastSelected;
        }

        public void DeleteGraphAsset(NodeGraph dGraph)
        {
            UnityEngine.Object lastSelected = Selection.activeObject;
            if (PrefabUtility.IsPartOfPrefabAsset(sceneGraph) || PrefabStageUtility.GetPrefabStage(sceneGraph.transform.root.gameObject))
            {
                string path;
                if (PrefabStageUtility.GetPrefabStage(sceneGraph.transform.root.gameObject))
                {
                    path = PrefabStageUtility.GetPrefabStage(sceneGraph.transform.root.gameObject).assetPath;
                }
                else
                {
                    path = PrefabUtility.GetPrefabAssetPathOfNearestInstanceRoot(sceneGraph);
                }

                if (string.IsNullOrEmpty(path)) return;
                //this removes the Graph from the prefab asset, and saves the asset
                for (int i = dGraph.nodes.Count - 1; i >= 0; i--)
                {
                    DestroyImmediate(dGraph.nodes[i], true);

                }

                DestroyImmediate(dGraph, true);
                AssetDatabase.SaveAssets();
                AssetDatabase.ImportAsset(path);
            }

            EditorUtility.SetDirty(sceneGraph);
            Selection.activeObject = lastSelected;
        }

        public void DrawInstanceWarning()
        {
            Rect r = GUILayoutUtility.GetRect(0, 50, GUILayout.ExpandWidth(true));
            GUIStyle bgc = new GUIStyle(GUI.skin.GetStyle("Label"));
            bgc.alignment = TextAnchor.MiddleCenter;
            bgc.normal.background = background;
            GUI.Box(r, "To Create and Remove Graphs use Prefab Edit Mode.", bgc);
        }
        public void DrawPrefabInstanceWarning()
        {
            Rect r = GUILayoutUtility.GetRect(0, 50, GUILayout.ExpandWidth(true));
            GUIStyle bgc = new GUIStyle(GUI.skin.GetStyle("Label"));
            bgc.alignment = TextAnchor.MiddleCenter;
            bgc.normal.background = background;
            GUI.Box(r, "Please edit prefab graphs from the prefab edit mode.", bgc);
        }

        public void DropGraphAreaGUI()
        {
            Event evt = Event.current;
            Rect drop_area = GUILayoutUtility.GetRect(0.0f, 50.0f, GUILayout.ExpandWidth(true));
            GUIStyle bgc = new GUIStyle(GUI.skin.GetStyle("Label"));
            bgc.alignment = TextAnchor.MiddleCenter;
            bgc.normal.background = background;
            GUI.Box(drop_area, "Drop New Graph", bgc);

            switch (evt.type)
            {
                case EventType.DragUpdated:
                case EventType.DragPerform:
                    if (!drop_area.Contains(evt.mousePosition))
                        return;

                    DragAndDrop.visualMode = DragAndDropVisualMode.Copy;

                    if (evt.type == EventType.DragPerform)
                    {
                        DragAndDrop.AcceptDrag();

                        foreach (UnityEngine.Object dragged_object in DragAndDrop.objectReferences)
                        {
                            if (dragged_object is TelraFen_Graph)
                            {
                                TelraFen_SceneGraph g = (TelraFen_SceneGraph)target;

                                TelraFen_Graph newGraph = (TelraFen_Graph)((TelraFen_Graph)dragged_object).CopyIntoGraph();
                                Undo.RecordObject(g, "Drop graph");
                                g.graph = newGraph;
                                

                                SaveGraphAsset(newGraph);
                            }
                        }
                    }
                    break;
            }
        }

        public void SaveGraphAsset(NodeGraph newGraph)
        {

            if (PrefabUtility.IsPartOfAnyPrefab(sceneGraph)) { ((TelraFen_Graph)sceneGraph.graph).isPartOfPrefab = true; }
            else { ((TelraFen_Graph)sceneGraph.graph).isPartOfPrefab = false; }

            if (PrefabUtility.IsPartOfAnyPrefab(sceneGraph) || PrefabStageUtility.GetPrefabStage(sceneGraph.transform.root.gameObject))
            {
                string path;
                if (PrefabStageUtility.GetPrefabStage(sceneGraph.transform.root.gameObject))
                {
                    path = PrefabStageUtility.GetPrefabStage(sceneGraph.transform.root.gameObject).assetPath;
                }
                else
                {
                    path = PrefabUtility.GetPrefabAssetPathOfNearestInstanceRoot(sceneGraph);
                }

                if (string.IsNullOrEmpty(path)) return;

                AssetDatabase.AddObjectToAsset(sceneGraph.graph, path);
                AssetDatabase.SaveAssets();
                AssetDatabase.ImportAsset(path);

                sceneGraph.graph = newGraph;
                EditorUtility.SetDirty(sceneGraph);
            }
        }

        #endregion

        private Texture2D MakeTex(int width, int height, Color col)
        {
            Color[] pix = new Color[width * height];

            for (int i = 0; i < pix.Length; i++)
            {
                pix[i] = col;
            }

            Texture2D result = new Texture2D(width, height);
            result.SetPixels(pix);
            result.Apply();

            return result;
        }

        /// <summary>
        /// Collapses every node group of the graph that is not hidden yet.
        /// </summary>
        public void InitGroupsDisabled()
        {
            TelraFen_SceneGraph sceneGraph = (TelraFen_SceneGraph)target;
            if (sceneGraph.graph == null || sceneGraph.graph.nodes.Count == 0) return;
            else
            {
                foreach (Node node in sceneGraph.graph.nodes)
                {
                    if (node is NodeGroup && !((NodeGroup)node).hiddenGroup)
                    {
                        ((NodeGroup)node).HideGroupNodes(true);
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the graph variable nodes from the sceneGraph so that they can be viewed in the sceneGraphEditor.
        /// </summary>
        public void InitGraphVariables()
        {
            TelraFen_SceneGraph sceneGraph = (TelraFen_SceneGraph)target;
            if (sceneGraph.graph == null || sceneGraph.graph.nodes.Count == 0) return;
            else
            {
                foreach (Node node in sceneGraph.graph.nodes)
                {
                    if (node is TelraFen_GraphVariableNode)
                    {
                        ((TelraFen_GraphVariableNode)node).InitializeGraphVariableNode(sceneGraph);
                    }
                    if (node is TelraFen_GraphNetVariableNode)
                    {
                        ((TelraFen_GraphNetVariableNode)node).InitializeGraphVariableNode(sceneGraph);
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the gameobject graph variable nodes from the sceneGraph so that they can be viewed in the sceneGraphEditor.
        /// </summary>
        public void InitGraphGameObjectVariables()
        {
            TelraFen_SceneGraph sceneGraph = (TelraFen_SceneGraph)target;
            if (sceneGraph.graph == null || sceneGraph.graph.nodes.Count == 0) return;
            else
            {
                foreach (Node node in sceneGraph.graph.nodes)
                {
                    if (node is TelraFen_GraphGameObjectVariableNode)
                    {
                        ((TelraFen_GraphGameObjectVariableNode)node).InitializeGraphGameObjectVariableNode(sceneGraph);
                    }
                }
            }
        }

        void DragDropGraphVariableGUI(string graphVariableID, int sceneGraphInstanceID, int graphInstanceID)
        {
            Event evt = Event.current;

            switch (evt.type)
            {
                case EventType.MouseDown:
                    if (!GUILayoutUtility.GetLastRect().Contains(evt.mousePosition)) return;
                    DragAndDrop.PrepareStartDrag();
                    GraphVariableData genData = new GraphVariableData();
                    genData.graphVariableID = graphVariableID;
                    genData.sceneGraphInstanceID = sceneGraphInstanceID;
                    genData.graphInstanceID = graphInstanceID;
                    DragAndDrop.SetGenericData("GraphVariableData", genData);
                    evt.Use();
                    break;
                case EventType.MouseDrag:
                    if (!GUILayoutUtility.GetLastRect().Contains(evt.mousePosition)) return;
                    DragAndDrop.StartDrag("Starting Graph Variable Event Drag");
                    NodeEditorWindow.currentActivity = NodeEditorWindow.NodeActivity.Idle;
                    evt.Use();
                    break;
            }
        }

        void DragDropGraphGameObjectVariableGUI(string graphGameObjectVariableID, int sceneGraphInstanceID, int graphInstanceID)
        {
            Event evt = Event.current;

            switch (evt.type)
            {
                case EventType.MouseDown:
                    if (!GUILayoutUtility.GetLastRect().Contains(evt.mousePosition)) return;
                    DragAndDrop.PrepareStartDrag();
                    GraphGameObjectVariableData genData = new GraphGameObjectVariableData();
                    genData.graphGameObjectVariableID = graphGameObjectVariableID;
                    genData.sceneGraphInstanceID = sceneGraphInstanceID;
                    genData.graphInstanceID = graphInstanceID;
                    DragAndDrop.SetGenericData("GraphGameObjectVariableData", genData);
                    evt.Use();
                    break;
                case EventType.MouseDrag:
                    if (!GUILayoutUtility.GetLastRect().Contains(evt.mousePosition)) return;
                    DragAndDrop.StartDrag("Starting Graph GameObject Variable Event Drag");
                    NodeEditorWindow.currentActivity = NodeEditorWindow.NodeActivity.Idle;
                    evt.Use();
                    break;
            }
        }
    }

}
