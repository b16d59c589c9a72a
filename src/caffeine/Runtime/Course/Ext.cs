/*
 * Reflection helpers that copy public field values from a component, either into a new component
 * on a fresh GameObject or into a struct.
 */
using System.Reflection;
using UnityEngine;

namespace Caffeine.Runtime.Course
{
    public static class Ext
    {
        /// <summary>
        /// Creates a new GameObject on each call, and the caller owns it. Fields marked
        /// HideInInspector are skipped, and reference-typed fields end up shared with the source
        /// rather than duplicated.
        /// </summary>
        public static T CopyManagedFields<T>(this T source) where T : MonoBehaviour
        {
            var copy = new GameObject().AddComponent<T>();

            FieldInfo[] memberInfo = typeof(T).GetFields();
            foreach (var memberInfoItem in memberInfo)
            {
                if (!memberInfoItem.IsDefined(typeof(HideInInspector), true))
                {
                    memberInfoItem.SetValue(copy, memberInfoItem.GetValue(source));
                }
            }
            return copy;
        }

        public static T ToStruct<T>(this MonoBehaviour monoBehaviour) where T : struct
        {
            var copy = new T();
            // Fields are set on a boxed copy because SetValue on an unboxed struct would only
            // change a temporary copy; unboxing at the end returns the filled struct. Struct
            // fields with no same-named public field on the component keep their defaults.
            object boxedCopy = copy;

            FieldInfo[] memberInfo = typeof(T).GetFields();
            foreach (var memberInfoItem in memberInfo)
            {
                var sourceField = monoBehaviour.GetType().GetField(memberInfoItem.Name);
                if (sourceField == null) continue;
                memberInfoItem.SetValue(boxedCopy, sourceField.GetValue(monoBehaviour));
            }


            return (T)boxedCopy;
        }
    }
}
