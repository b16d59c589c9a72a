/*
 * Adds a warning icon at the right edge of the avatar node's header. Its tooltip says that
 * non-local avatars are fetched at runtime and should be used sparingly.
 */
using UnityEditor;
using UnityEngine;
using XNodeEditor;
using Caffeine.Flow.Nodes.Player;
using Sirenix.Utilities;
using Sirenix.Utilities.Editor;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_NetAvatarNode))]
    public class TelraFen_NetAvatarNodeEditor : TelraFen_NodeEditor {
        GUIStyle _labelNoPaddingStyle;
        Rect _headerRect;
        public override void OnHeaderGUI () {
            
            base.OnHeaderGUI();
            // GetLastRect gives a real rect only during Repaint, so the header rect is captured
            // then and reused for other events.
            if (Event.current.type == EventType.Repaint)
            {
                _headerRect = GUILayoutUtility.GetLastRect();
            }

            // The area covers the header, shifted down 4 pixels, and the flexible space pushes the
            // icon to the right.
            GUILayout.BeginArea(new Rect(_headerRect.x, _headerRect.y + 4, _headerRect.width, _headerRect.height));
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            _labelNoPaddingStyle = new GUIStyle(GUI.skin.label)
            {
                padding = new RectOffset(0, 0, 0, 0)
            };
            _warning.tooltip = "Non local Avatars are fetched at runtime, so be mindful when using these, never in update loops, etc.";
            // Zero padding and a square size of one line height keep the icon aligned within the
            // header.
            GUILayout.Label(_warning, _labelNoPaddingStyle, GUILayout.Width(EditorGUIUtility.singleLineHeight), GUILayout.Height(EditorGUIUtility.singleLineHeight));
            GUILayout.EndHorizontal();
            GUILayout.EndArea();
        }

        GUIContent _warning = EditorGUIUtility.IconContent("Warning");
    }
}
