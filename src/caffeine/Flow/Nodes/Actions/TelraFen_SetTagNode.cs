/*
 * Writes newTag into the first TelraFen_Tag component on the target object, adding one when the
 * object has none. Inputs come from connected ports, which also overwrite the fields, or else from
 * the serialized values.
 */
using Caffeine.Flow.Scripts;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/GameObject/Set Tag")]
    public class TelraFen_SetTagNode : TelraFen_UpdatableNode
    {
        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected,
            connectionType = ConnectionType.Override)]
        public string newTag;

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected,
            connectionType = ConnectionType.Override)]
        public GameObject gameObject;

        public override void Main()
        {
            if (GetInputPort("gameObject").Connection != null)
            {
                gameObject = GetInputValue<GameObject>("gameObject");
            }

            if (GetInputPort("newTag").Connection != null)
            {
                newTag = GetInputValue<string>("newTag");
            }

            if (gameObject != null)
            {
                // GetComponent returns only the first tag component. On an object with several,
                // only that one changes, unlike the remove node, which checks them all.
                TelraFen_Tag tagScript = gameObject.GetComponent<TelraFen_Tag>();
                if (tagScript != null)
                {
                    tagScript.tag = newTag;
                }
                else
                {
                    // The added component gets the tag at once, and a null newTag is stored as it
                    // is.
                    tagScript = gameObject.AddComponent<TelraFen_Tag>();
                    tagScript.tag = newTag;
                }
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_SetTagNode))]
    public class TelraFen_SetTagNodeeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            // Update runs before the base body, and ApplyModifiedProperties writes any edits back
            // to the node after both fields are drawn.
            serializedObject.Update();
            base.OnBodyGUI();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("newTag"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("gameObject"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
