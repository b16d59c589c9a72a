/*
 * Destroys a GameObject when the event flow reaches this node, using the connected object when the
 * port is wired and the stored field otherwise.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/GameObject/Destroy")]
    public class TelraFen_DestroyNode : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public GameObject gameObject;
        
        public override void Main()
        {
            if (GetInputPort("gameObject").Connection != null)
            {
                gameObject = GetInputValue<GameObject>("gameObject");
            }

            if (gameObject != null)
            {
                // Unity defers the actual removal until after the current update loop.
                MonoBehaviour.Destroy(gameObject);
            }
        }
    }
}
