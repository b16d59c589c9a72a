/*
 * Lets a flow graph set and read one boolean variable asset loaded from Resources. Init loads the
 * asset into a static field shared by every instance and builds a delegate that reads its Value at
 * call time. Main writes the resolved input through SetValueAndNotify, and GetDelegate hands that
 * reader to the graph for the state output.
 */
using System;
using Caffeine.Variables;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Camera/Camera Rotation")]
    public class TelraFen_CameraControlsNode : TelraFen_UpdatableNode
    {
        
        /// <summary>
        /// Static, so every instance of this node reads and writes the same asset. Each Init
        /// reloads and reassigns it.
        /// </summary>
        public static BoolVariableSO CameraRotationOrPan;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public bool value;
        [Output] public bool state;
        
        private Func<bool> _state;

        protected override void Init()
        {
            CameraRotationOrPan = Resources.Load<BoolVariableSO>("EditorAssets/Variables/CameraRotationOrPan");
            // The lambda reads the static field when invoked, so it sees whichever asset the
            // latest Init loaded.
            _state = () => CameraRotationOrPan.Value;
        }

        public override void Main()
        {
            var ivalue = GetInputPort("value").IsConnected ? GetInputValue("value", false) : value;

            // Resources.Load returns null when no asset of that type is at the path; Main then
            // returns without writing.
            if (CameraRotationOrPan == null) return;
            
            CameraRotationOrPan.SetValueAndNotify(ivalue);
        }

        public override Delegate GetDelegate(string fieldName)
        {
            // The same reader is returned for any field name.
            return _state;
        }
    }

    [CustomNodeEditor(typeof(TelraFen_CameraControlsNode))]
    public class TelraFen_CameraControlsNodeEditor : TelraFen_UpdatableNodeEditor
    {
        private TelraFen_CameraControlsNode _node;

        private TelraFen_CameraControlsNode Node
        {
            get
            {
                if (_node == null)
                {
                    _node = (TelraFen_CameraControlsNode) target;
                }

                return _node;
            }
        }

        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("state"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }
}
