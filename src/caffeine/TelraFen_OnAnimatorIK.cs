/*
 * Forwards Unity's OnAnimatorIK callback, with its layer index, to the assigned node's
 * OnAnimatorIKEvent.
 */
using UnityEngine;
using Caffeine.Flow.Nodes.Events;

namespace Caffeine
{
    public class TelraFen_OnAnimatorIK : MonoBehaviour
    {
        public TelraFen_OnAnimatorIKNode node;

        private void OnAnimatorIK(int layerIndex) =>
            node.OnAnimatorIKEvent(layerIndex);
    }
}
