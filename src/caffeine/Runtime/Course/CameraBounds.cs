/*
 * Serializable camera bounds for a course step: an optional custom panning range, shown in the
 * inspector only when customBounds is checked, plus a hidden center, extension and rotation.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Caffeine.Runtime.Course
{
    [System.Serializable]
    public class CameraBounds
    {
        [Tooltip("Check To Define Custom Panning Bounds")][LabelText("Custom Bounds")]
        public bool customBounds;
        [ShowIf("customBounds", true)]
        public Vector2 panningBounds;

        [HideInInspector]
        public Vector3 center;
        [HideInInspector]
        public Vector3 extension = Vector3.one;
        [HideInInspector]
        public Quaternion rotation  = Quaternion.identity;
    }
}
