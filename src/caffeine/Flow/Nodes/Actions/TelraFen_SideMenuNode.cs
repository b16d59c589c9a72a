/*
 * Lets a flow graph open or close a side menu through one boolean variable asset loaded from
 * Resources, and read its state back. Init stores the asset in a static field shared by every
 * instance and builds a reader delegate. Main writes the resolved open input through
 * SetValueAndNotify, and GetDelegate returns the reader for the isOpen output.
 */
using System;
using Caffeine.Variables;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Viewer/Side Menu")]
    public class TelraFen_SideMenuNode : TelraFen_UpdatableNode
    {
        /// <summary>
        /// Static, so every instance of this node shares one asset, and each Init reassigns it.
        /// </summary>
        public static BoolVariableSO SideMenu;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public bool open;
        [Output] public bool isOpen;
        
        private Func<bool> _isOpen;

        protected override void Init()
        {
            SideMenu = Resources.Load<BoolVariableSO>("EditorAssets/Variables/SideMenu");
            // Evaluated on each call, so it reports the asset's current Value rather than a copy
            // taken at Init.
            _isOpen = () => SideMenu.Value;
        }

        public override void Main()
        {
            var iopen = GetInputPort("open").IsConnected ? GetInputValue("open", false) : open;

            // Resources.Load yields null when nothing matches the path; Main then returns without
            // writing.
            if (SideMenu == null) return;
            
            SideMenu.SetValueAndNotify(iopen);
        }

        public override Delegate GetDelegate(string fieldName)
        {
            // The same reader is returned for any field name.
            return _isOpen;
        }
    }

    [CustomNodeEditor(typeof(TelraFen_SideMenuNode))]
    public class TelraFen_SideMenuNodeEditor : TelraFen_UpdatableNodeEditor
    {
        private TelraFen_SideMenuNode _node;

        private TelraFen_SideMenuNode Node
        {
            get
            {
                if (_node == null)
                {
                    _node = (TelraFen_SideMenuNode) target;
                }

                return _node;
            }
        }

        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("open"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("isOpen"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }
}
