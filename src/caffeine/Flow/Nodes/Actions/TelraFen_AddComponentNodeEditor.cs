/*
 * Draws the body of an add-component node in the xNode graph editor. After the base editor draws,
 * it refreshes the serialized copy of the node and shows the component choice and the target game
 * object. It then shows only the one settings field that belongs to the chosen component, and
 * writes edits back through ApplyModifiedProperties.
 */
using Caffeine.Flow.Nodes.Actions;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    /// <summary>
    /// xNode draws this editor for every TelraFen_AddComponentNode body, in place of the default list
    /// of all fields.
    /// </summary>
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_AddComponentNode))]
    public class TelraFen_AddComponentNodeEditor : TelraFen_UpdatableNodeEditor
    {
        /// <summary>
        /// Draws the node's fields in a fixed order: the base body, the component selector, the
        /// target object, and then the settings field for the chosen component.
        /// </summary>
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            // Update serialized object's representation
            serializedObject.Update();
            // The switch reads the chosen component from the node object itself, not from the
            // serialized property. A selection made in this pass reaches the node only at
            // ApplyModifiedProperties, so the matching field appears on the next draw.
            TelraFen_AddComponentNode node;
            node = (TelraFen_AddComponentNode) target;

            // The second argument, true, draws child properties as well. Each string must equal a
            // serialized field name on the node, because FindProperty returns null for a name that
            // does not match.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("component"),  true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("gameObject"),  true);

            // Exactly one settings field is drawn for each selection, and a UnityComponents value
            // with no case here draws none.
            switch (node.component)
            {
                case UnityComponents.Transform:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"), true);
                    break;
                case UnityComponents.Rigidbody:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
                    break;
                case UnityComponents.Collider:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("collider"), true);
                    break;
                case UnityComponents.Renderer:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("renderer"), true);
                    break;
                case UnityComponents.AudioSource:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("audioSource"), true);
                    break;
                case UnityComponents.Light:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("light"), true);
                    break;
                case UnityComponents.Camera:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("camera"), true);
                    break;
                case UnityComponents.Animator:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
                    break;
                case UnityComponents.ParticleSystem:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("particleSystem"), true);
                    break;
                case UnityComponents.RectTransform:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rectTransform"), true);
                    break;
                case UnityComponents.TMP_InputField:
                    // Property names are not always the enum member in camelCase: TMP_InputField
                    // maps to "TMPInputField" and TMP_Text maps to "TMPText".
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("TMPInputField"), true);
                    break;
                case UnityComponents.InputField:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputField"), true);
                    break;
                case UnityComponents.Image:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("image"), true);
                    break;
                case UnityComponents.TMP_Text:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("TMPText"), true);
                    break;
                case UnityComponents.VideoPlayer:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("videoPlayer"), true);
                    break;
                case UnityComponents.TelraFenInteractable:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("telraFenInteractable"), true);
                    break;
            }

            // Apply property modifications
            serializedObject.ApplyModifiedProperties();
        }
    }
}
