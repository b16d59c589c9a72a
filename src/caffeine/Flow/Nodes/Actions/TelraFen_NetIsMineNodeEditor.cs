/*
 * Draws the is-mine node's body as its gameObject and isMine fields, read and written through
 * serializedObject.
 */
using UnityEditor;
using XNodeEditor;
using Sirenix.OdinInspector;
using Caffeine.Flow.Nodes.Networking;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_NetIsMineNode))]
    public class TelraFen_NetIsMineNodeEditor : TelraFen_UpdatableNodeEditor {
        TelraFen_NetIsMineNode _node;
        /// <summary>
        /// Typed view of the editor's target. It is cast once on first access and then cached in
        /// _node.
        /// </summary>
        TelraFen_NetIsMineNode Node {
            get {
                if(_node == null) {
                    _node = (TelraFen_NetIsMineNode)target;
                }
                return _node;
            }
        }


        public override void OnBodyGUI() {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("gameObject"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("isMine"));
            serializedObject.ApplyModifiedProperties();
        }

    }
}
