/*
 * Strips every command buffer from a Light when the node's Main runs, and draws the light port
 * below the base editor content in the graph editor. The light comes from the connected port if
 * there is one; otherwise it comes from the stored field.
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

    [Node.CreateNodeMenu("Flow/Actions/Light/Light RemoveAllCommandBuffers ()")]
    public class TelraFen_LightRemoveAllCommandBuffersNode : TelraFen_UpdatableNode
    {
        #region Fields

        /// <summary>
        /// Never hides the field's inline editor, so the node shows only the port.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public Light light;

        #endregion

        #region Methods

        public override void Main()
        {
            var light_inPort = GetInputPort("light");
            if (light_inPort.Connection != null) light = GetInputValue("light", (Light) null);
            // Unity's null check also catches a destroyed light, and in either case nothing is
            // removed.
            if (light != null)
                light.RemoveAllCommandBuffers();
        }

        #endregion
    }

    [CustomNodeEditor(typeof(TelraFen_LightRemoveAllCommandBuffersNode))]
    public class TelraFen_LightRemoveAllCommandBuffersNodeEditor : TelraFen_UpdatableNodeEditor
    {
        #region Methods

        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("light"));
            serializedObject.ApplyModifiedProperties();
        }

        #endregion
    }
}
