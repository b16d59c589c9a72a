/*
 * Removes the command buffers attached to a Light at the one LightEvent chosen in the node's evt
 * field, when Main runs. It also draws the light and evt fields in the graph editor. A connected
 * light port overrides the stored light.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    #region

    using UnityEditor;
    using UnityEngine;
    using UnityEngine.Rendering;
    using XNode;
    using XNodeEditor;

    #endregion

    [Node.CreateNodeMenu("Flow/Actions/Light/Light RemoveCommandBuffers (evt)")]
    public class TelraFen_LightRemoveCommandBuffersNode : TelraFen_UpdatableNode
    {
        #region Fields

        [Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public Light light;

        /// <summary>
        /// evt has no input port, so its value comes from the field alone.
        /// </summary>
        [NodeEnum] public LightEvent evt;

        #endregion

        #region Methods

        public override void Main()
        {
            var light_inPort = GetInputPort("light");
            if (light_inPort.Connection != null) light = GetInputValue("light", (Light) null);
            // Buffers at other events stay attached. With no light, or a destroyed one, the call
            // is skipped.
            if (light != null)
                light.RemoveCommandBuffers(evt);
        }

        #endregion
    }

    [CustomNodeEditor(typeof(TelraFen_LightRemoveCommandBuffersNode))]
    public class TelraFen_LightRemoveCommandBuffersNodeEditor : TelraFen_UpdatableNodeEditor
    {
        #region Methods

        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("light"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("evt"));
            serializedObject.ApplyModifiedProperties();
        }

        #endregion
    }
}
