/*
 * Outputs the GameObject of Camera.main, looked up each time the port is read, so a camera swapped
 * at runtime is picked up. It gives null when no enabled camera is tagged MainCamera. Init builds
 * the delegate once, and GetDelegate returns it for any field.
 */
using System;
using UnityEngine;
using XNode;
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Player

{
    [Node.CreateNodeMenu("Flow/Player/2D Camera")]
    public class TelraFen_2DCameraGO : TelraFen_Node
    {
        [Node.Output(backingValue = Node.ShowBackingValue.Never, typeConstraint = Node.TypeConstraint.Strict, dynamicPortList = false)]
        public GameObject camera = null;
        private Func<GameObject> _getMainCameraGO;

        protected override void Init()
        {
            _getMainCameraGO = GetMainCameraGO;
        }

        public override Delegate GetDelegate(string fieldName)
        {
            return _getMainCameraGO;
        }

        private GameObject GetMainCameraGO()
        {
            return Camera.main != null ? Camera.main.gameObject : null;
        }
    }
}
