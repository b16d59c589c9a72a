/*
 * Replaces the Inspector of every TelraFen_NetEventNode subclass with one button that, only in
 * play mode, calls the selected node's Event.
 */
using UnityEditor;
using UnityEngine;
using Caffeine.Flow.Nodes.Networking.Events;

namespace Caffeine.Flow.Nodes.Networking.Events {

    [CustomEditor (typeof (TelraFen_NetEventNode), true)]
    public class GlobalEventNodeEditor : UnityEditor.Editor {
        TelraFen_NetEventNode _eventNode;
        TelraFen_NetEventNode eventNode {
            get {
                // The cast is done once and reused on later repaints.
                if (_eventNode == null) _eventNode = target as TelraFen_NetEventNode;
                return _eventNode;
            }
        }

        public override void OnInspectorGUI () {
            serializedObject.Update ();
            // Outside play mode nothing is drawn.
            if (Application.isPlaying && GUILayout.Button ("Play Event")) {
                eventNode.Event ();
            }
            serializedObject.ApplyModifiedProperties ();
        }
    }
}
