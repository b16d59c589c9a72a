/*
 * Calls Light.Reset on a Light when the node's Main runs, and draws the light field below the base
 * editor content in the graph editor. The light is taken from the connected port when one exists;
 * otherwise it comes from the stored field.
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

    [Node.CreateNodeMenu("Flow/Actions/Light/Light Reset ()")]
    public class TelraFen_LightResetNode : TelraFen_UpdatableNode
    {
        #region Fields

        [Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public Light light;

        #endregion

        #region Methods

        public override void Main()
        {
            var light_inPort = GetInputPort("light");
            // Pulling from a link overwrites the stored light, and the field stays set after the
            // link is removed.
            if (light_inPort.Connection != null) light = GetInputValue("light", (Light) null);
            // A missing or destroyed light skips the reset.
            if (light != null)
                light.Reset();
        }

        #endregion
    }

    [CustomNodeEditor(typeof(TelraFen_LightResetNode))]
    public class TelraFen_LightResetNodeEditor : TelraFen_UpdatableNodeEditor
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
