#if UNITY_EDITOR
using System;
using XNodeEditor;
using UnityEngine;
using Caffeine.Flow.Serialization;
using Caffeine.Flow.Nodes.Logic.Math;

namespace Caffeine.Flow.Nodes.Logic.Math
{
    [CustomNodeEditor(typeof(TelraFen_MathNode))]
    public class TelraFen_MathNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            TelraFen_MathNode node = (TelraFen_MathNode)target;

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("type"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Operator"), true);
            switch(node.type)
            {
                case SerializedType.Bool:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("boolA"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("boolB"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("boolOutput"), true);
                    break;
                case SerializedType.String:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stringA"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stringB"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stringOutput"), true);
                    break;
                case SerializedType.Int:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("intA"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("intB"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("intOutput"), true);
                    break;
                case SerializedType.Float:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("output"), true);
                    break;
                case SerializedType.Vector2:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector2A"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector2B"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector2Output"), true);
                    break;
                case SerializedType.Vector3:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector3A"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector3B"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector3Output"), true);
                    break;
                case SerializedType.Vector4:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector4A"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector4B"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector4Output"), true);
                    break;
                case SerializedType.Quaternion:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("quatA"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("quatB"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("quatOutput"), true);
                    break;
                case SerializedType.Color:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("colorA"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("colorB"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("colorOutput"), true);
                    break;
                case SerializedType.Long:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("longA"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("longB"), true);
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("longOutput"), true);
                    break;
            }

            serializedObject.ApplyModifiedProperties();
        }
    }
}
#endif
