/*
 * Works like the GameObject node, but keeps its value in a referenced TelraFen_GameObjectNode, so
 * every node pointing at that same one reads and writes a single GameObject. Main copies the
 * connected or inspector input into that node's gameObject field, and the output delegate reads it
 * back from there. The editor lets you pick the referenced node and shows its value read-only.
 */
using System;
using Caffeine.Flow.Nodes.Actions;
using Sirenix.OdinInspector;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Variables
{
    [Node.CreateNodeMenu("Flow/Variables/Global GameObject")]
    public class TelraFen_GlobalGameObjectNode : TelraFen_UpdatableNode
    {
        /// <summary>
        /// Must be assigned before Main or the output delegate run, since both dereference it.
        /// </summary>
        public TelraFen_GameObjectNode gameObjectVariable;

        [Input(ShowBackingValue.Always, ConnectionType.Multiple)]
        public GameObject inputGameObject;

        [Output(ShowBackingValue.Never)] public GameObject gameObject;

        private Func<GameObject> gameObjectOutput;

        public override Delegate GetDelegate(string fieldName)
        {
            gameObjectOutput ??= GameObject;

            return gameObjectOutput;
        }

        public GameObject GameObject()
        {
            // Read live from the referenced node, so a write made through another node sharing it
            // shows up on the next call.
            return gameObjectVariable.gameObject;
        }

        public override void Main()
        {
            var inPort = GetInputPort("inputGameObject").Connection;
            if (inPort != null)
            {
                gameObjectVariable.gameObject = GetInputValue<GameObject>("inputGameObject", null);
            }
            else
            {
                gameObjectVariable.gameObject = inputGameObject;
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_GlobalGameObjectNode))]
    public class TelraFen_GlobalGameObjectNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            var variable = (TelraFen_GlobalGameObjectNode)target;
            // Passing false disallows scene objects, so only a project asset can be picked.
            variable.gameObjectVariable = (TelraFen_GameObjectNode)EditorGUILayout.ObjectField(variable.gameObjectVariable, typeof(TelraFen_GameObjectNode), false);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputGameObject"), true);
            if (variable.gameObjectVariable != null)
            {
                GUI.enabled = false;
                // Writes the text "null" when no value is set; the field is disabled, so it only
                // displays.
                string value = variable.gameObjectVariable.gameObject == null ? "null" : variable.gameObjectVariable.gameObject.ToString();
                EditorGUILayout.TextField("Value: " + value);
                GUI.enabled = true;
            }
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("gameObject"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
