/*
 * The inspector for a variable asset. It shows a Type popup and then the value property. Changing
 * Type also sets value.Type, marks the asset dirty and saves all assets at once.
 */
using Caffeine.Flow.Serialization;
using UnityEditor;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Variables {
    [CustomEditor(typeof(TelraFen_Variable))]
    public class TelraFen_VariableEditor : UnityEditor.Editor {
        SerializedProperty objProperty;
        SerializedProperty value;

        void OnEnable() {
            // value is the property drawn in the inspector below the popup.
            objProperty = serializedObject.FindProperty("objProperty");
            value = serializedObject.FindProperty("value");
        }

        public override void OnInspectorGUI() {
            serializedObject.Update();
            
            var targetNode = (TelraFen_Variable) target;
            EditorGUI.BeginChangeCheck();
            // The popup writes Type on the object itself, not through serializedObject. So
            // SetDirty is what makes the change persist.
            targetNode.Type = (SerializedType) EditorGUILayout.EnumPopup("Type", targetNode.Type);
            if (EditorGUI.EndChangeCheck()) {
                targetNode.value.Type = targetNode.Type;
                EditorUtility.SetDirty(targetNode);
                // Runs only when the popup changed, so the other assets are written once per Type
                // change rather than on every redraw.
                AssetDatabase.SaveAssets();
            }
            
            EditorGUILayout.PropertyField(value);
            
            serializedObject.ApplyModifiedProperties();
        }
    }
}
