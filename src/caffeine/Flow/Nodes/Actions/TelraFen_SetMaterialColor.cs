/*
 * Sets a material's color when the flow node runs. Each input is taken from its connection if one
 * exists, otherwise from the field set in the editor.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Set Material Color")]
    public class TelraFen_SetMaterialColor : TelraFen_UpdatableNode
    {
        [Node.Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Material targetMat;

        [Node.Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Color inputColorValue = new Color();

        public override void Main()
        {
            // A connected color replaces the stored one; unconnected, the editor value is used.
            if (GetInputPort("inputColorValue").Connection != null)
            {
                inputColorValue = GetInputValue("inputColorValue", new Color());
            }

            // The connected material, even if null, replaces the field. Without a connection the
            // editor-assigned material is kept.
            targetMat = GetInputPort("targetMat").Connection != null ? GetInputValue<Material>("targetMat", null) : targetMat;
            
            // A null material skips the write, but the color read above is still stored.
            if (targetMat != null)
            {
                targetMat.color = inputColorValue;
            }
        }
    }
}
