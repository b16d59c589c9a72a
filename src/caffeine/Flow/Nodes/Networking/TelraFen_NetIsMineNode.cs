/*
 * Reports whether a GameObject is owned locally, and answers through a cached delegate rather than
 * through Main, which does nothing.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Networking
{
    [CreateNodeMenu("Flow/Networking/Net Is Mine")]
    public class TelraFen_NetIsMineNode : TelraFen_NetActionNode {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)] public GameObject gameObject;
        [Output(ShowBackingValue.Never)] public bool isMine;

        private Func<bool> _isMine;

        protected override void Init() {
            // The delegate is cached once here so that GetDelegate can return it for any requested
            // field.
            _isMine = IsMine;
        }

        public override Delegate GetDelegate(string fieldName)
        {
            return _isMine;
        }

        /// <summary>
        /// A connected port overwrites the gameObject field before the check. The network manager
        /// is asked first, then the local one. A null gameObject gives false when either manager
        /// exists, and with neither manager the answer is true.
        /// </summary>
        private bool IsMine()
        {
            var connectedNodePort = GetInputPort("gameObject").Connection;
            if (connectedNodePort != null)
            {
                gameObject = GetInputValue<GameObject>("gameObject");
            }
            
            if (netNodeActionManager != null)
            {
                return (gameObject != null && netNodeActionManager.IsMine(gameObject));
            }

            if (netNodeActionManager == null && localNodeActionManager != null)
            {
                return (gameObject != null && localNodeActionManager.IsMine(gameObject));
            }

            return true;
        }

        public override void Main() {}
    }
}
