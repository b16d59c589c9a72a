/*
 * Draws the comparison node's body in the graph: the type and operator selectors, then the two
 * operand fields for the chosen type, then the result field. Fields read current data after
 * serializedObject.Update, and ApplyModifiedProperties writes any edit back to the node asset. All
 * types share the captions A and B for their operand rows.
 */
using System;
using Caffeine.Flow.Serialization;
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Logic
{
    [CustomNodeEditor(typeof(TelraFen_ComparisonNode))]
    public class TelraFen_ComparisonNodeEditor : TelraFen_NodeEditor
    {
        /// <summary>
        /// Made once per editor instance and reused on every repaint, so drawing the operand rows
        /// does not create new label content each time.
        /// </summary>
        readonly GUIContent labelA = new GUIContent("A");
        readonly GUIContent labelB = new GUIContent("B");

        TelraFen_ComparisonNode _node;

        /// <summary>
        /// Casts the inspected target on first access and keeps it, so later reads return the
        /// cached node.
        /// </summary>
        public TelraFen_ComparisonNode Node
        {
            get
            {
                if (_node == null)
                {
                    _node = (TelraFen_ComparisonNode)target;
                }

                return _node;
            }
        }
        
        /// <summary>
        /// Update must run before any field is drawn so the fields show current serialized state.
        /// ApplyModifiedProperties at the end commits edits, including a change of type.
        /// </summary>
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("type"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Operator"), true);
            // The switch reads the live field on the node, not the serialized copy, so a newly
            // picked type shows its operands from the next repaint on. Only the pair named for the
            // selected type is drawn. None draws no operands, and a value outside the listed cases
            // throws while drawing.
            switch (Node.type)
            {
                case SerializedType.Bool:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("bA"),labelA, true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("bB"),labelB, true);
                    break;
                case SerializedType.Int:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("iA"),labelA, true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("iB"),labelB, true);
                    break;
                case SerializedType.Float:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("fA"),labelA, true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("fB"),labelB, true);
                    break;
                case SerializedType.String:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("sA"),labelA, true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("sB"),labelB, true);
                    break;
                case SerializedType.Vector3:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("v3A"),labelA, true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("v3B"),labelB, true);
                    break;
                case SerializedType.Vector2:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("v2A"),labelA, true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("v2B"), labelB, true);
                    break;
                case SerializedType.Quaternion:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("qA"),labelA, true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("qB"),labelB, true);
                    break;
                case SerializedType.Color:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("cA"),labelA, true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("cB"),labelB, true);
                    break;
                case SerializedType.None:
                    break;
                case SerializedType.Vector4:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("v4A"), labelA, true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("v4B"), labelB, true);
                    break;
                case SerializedType.Long:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("lA"), labelA, true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("lB"), labelB, true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            //Result
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("result"), true);


            serializedObject.ApplyModifiedProperties();
        }

        
  
    }
}
