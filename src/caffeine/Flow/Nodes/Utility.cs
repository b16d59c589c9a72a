/*
 * Extension methods that copy a Quaternion's x, y, z and w into a Vector4 and back, component for
 * component, without normalizing.
 */
using UnityEngine;

namespace Caffeine.Flow.Nodes
{
    public static class Utility
    {
        public static Vector4 QuaternionToVector4(this Quaternion q)
        {
            return new Vector4(q.x, q.y, q.z, q.w);
        }

        public static Quaternion Vector4ToQuaternion(this Vector4 v)
        {
            return new Quaternion(v.x, v.y, v.z, v.w);
        }
    }
}
