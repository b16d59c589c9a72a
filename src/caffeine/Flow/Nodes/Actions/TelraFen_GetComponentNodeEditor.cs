/*
 * Draws the body of the Get Component node in the graph editor: the component selector, the
 * GameObject input, and only the output field for the selected component type. Any edit made
 * through these fields during the pass tells the node to drop its cached lookup. The serialized
 * changes are then written back to the node.
 */
using Newtonsoft.Json.Linq;
using UnityEditor;
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_GetComponentNode))]
    public class TelraFen_GetComponentNodeEditor : NodeEditor
    {
        public override void OnBodyGUI()
        {
            // Pulls the node's current values into the serialized view so the fields draw
            // up-to-date data.
            serializedObject.Update();
            var node = target as TelraFen_GetComponentNode;

            // The change check spans every field drawn below, so editing either the type or the
            // GameObject counts as a change.
            EditorGUI.BeginChangeCheck();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("component"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("gameObject"));

            // Only the output field for the selected type is drawn; the other output fields are
            // skipped. An enum value without a case draws no output field at all.
            switch (node.component)
            {
                case UnityComponents.Transform:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"));
                    break;
                case UnityComponents.Rigidbody:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"));
                    break;
                case UnityComponents.Collider:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("collider"));
                    break;
                case UnityComponents.Renderer:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("renderer"));
                    break;
                case UnityComponents.AudioSource:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("audioSource"));
                    break;
                case UnityComponents.Light:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("light"));
                    break;
                case UnityComponents.Camera:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("camera"));
                    break;
                case UnityComponents.Animator:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"));
                    break;
                case UnityComponents.ParticleSystem:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("particleSystem"));
                    break;
                case UnityComponents.RectTransform:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rectTransform"));
                    break;
                case UnityComponents.TMP_InputField:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("TMPInputField"));
                    break;
                case UnityComponents.InputField:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputField"));
                    break;
                case UnityComponents.Image:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("image"));
                    break;
                case UnityComponents.TMP_Text:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("TMPText"));
                    break;
                case UnityComponents.VideoPlayer:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("videoPlayer"));
                    break;
                case UnityComponents.TelraFenInteractable:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("telraFenInteractable"));
                    break;
            }

            // Invalidation makes the next getter call redo GetComponent, so the output follows the
            // new selection instead of the cached result.
            if (EditorGUI.EndChangeCheck())
            {
                node.InvalidateCachedComponent();
            }

            // Writes the edited values back to the node; without this, edits from this pass would
            // be overwritten by the next Update.
            serializedObject.ApplyModifiedProperties();
        }
    }
}
