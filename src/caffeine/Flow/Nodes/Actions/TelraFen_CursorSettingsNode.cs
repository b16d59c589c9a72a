/*
 * Applies the cursor lock mode and cursor visibility when the node runs. A connected visible input
 * wins over the value stored on the node.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using Flow;
    using UnityEngine;
    using XNode;

    [XNode.Node.CreateNodeMenu("Flow/Actions/Cursor Settings")]
    public class TelraFen_CursorSettingsNode : TelraFen_UpdatableNode
    {
        [XNode.NodeEnum]
        public CursorLockMode lockMode = CursorLockMode.None;
        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
        public bool visible;

        public override void Main()
        {
            // When the port is connected, the incoming value overwrites the serialized field. The
            // last value read stays stored after the link is removed.
            if (GetInputPort(nameof(visible)).Connection != null)
            {
                visible = GetInputValue(nameof(visible), false);
            }
            
            Cursor.lockState = lockMode;
            Cursor.visible = visible;
        }
    }
}
