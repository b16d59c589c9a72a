using Caffeine.Flow.Serialization;
using UnityEditor;
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes
{
    /// <summary>
    /// A base class that all Flow node editors extend from.
    /// </summary>
    [CustomNodeEditor( typeof( TelraFen_Node ) )]
    public class TelraFen_NodeEditor : NodeEditor
    {
        /// <summary>
        /// Draws the icon for the node in Flow.
        /// </summary>
        protected virtual void OnIconGUI()
        {
            // An empty placeholder icon that keeps the header layout symmetric with the info slot.
            TelraFen_NodeEditorUtility.DrawIcon(GUIContent.none);
        }

        /// <summary>
        /// Draws the title of the node in Flow.
        /// </summary>
        protected virtual void OnTitleGUI()
        {
            // Fixed 30-unit height keeps the headers of all nodes aligned.
            GUILayout.Label(target.name, NodeEditorResources.styles.nodeHeader, GUILayout.Height(30));
        }

        /// <summary>
        /// Draws the node information text in Flow.
        /// </summary>
        protected virtual void OnInfoGUI()
        {
            // Shows the same empty slot as the icon so the title stays centred.
            TelraFen_NodeEditorUtility.DrawIcon( GUIContent.none );
        }

        /// <summary>
        /// Draws the header of the node in Flow.
        /// </summary>
        public override void OnHeaderGUI()
        {
            // Icon, title and info are laid out in a row. The flexible spaces on either side
            // centre the title.
            GUILayout.BeginHorizontal();

            // Icon
            OnIconGUI();

            GUILayout.FlexibleSpace();

            // Name
            OnTitleGUI();

            GUILayout.FlexibleSpace();

            // Info
            OnInfoGUI();

            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Returns GUIStyle used for the node in the body of Flow
        /// </summary>
        /// <returns></returns>
        public override GUIStyle GetBodyStyle()
        {
            return NodeEditorResources.styles.nodeBody;
        }
    }
}
