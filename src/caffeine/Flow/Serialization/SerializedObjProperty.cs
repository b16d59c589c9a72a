/*
 * Stores a reference to one named public field or property on a Unity object, serializing only the
 * object and the member name and looking up the reflection MemberInfo lazily from them.
 * SetProperty binds a member; the value accessors then read or write it either on the stored
 * target or on a target passed in, which replaces the stored one.
 */
namespace Caffeine.Flow.Serialization
{
    using System;
    using System.Reflection;
    using UnityEngine;
    using Object = UnityEngine.Object;

    [Serializable]
    public class SerializedObjProperty
    {
        [SerializeField]
        private Object _Target;
        [SerializeField]
        private string _PropertyName;

        /// <summary>
        /// Not serialized, so after loading it is null until MemberInfo looks it up again by name
        /// on the target's runtime type.
        /// </summary>
        [NonSerialized]
        internal MemberInfo _MemberInfo;

        [HideInInspector]
        public Object Target { get { return _Target; } }
        [HideInInspector]
        public string PropertyName { get { return _PropertyName; } }
        public MemberInfo MemberInfo
        {
            get
            {
                if (_MemberInfo == null && _Target != null && !string.IsNullOrEmpty(_PropertyName))
                {
                    MemberInfo[] members = _Target.GetType().GetMember(_PropertyName);
                    // Takes the first public member with that name; if none is found the cache
                    // stays null and the lookup is retried on the next access.
                    _MemberInfo = members.Length > 0 ? members[0] : null;
                }
                return _MemberInfo;
            }
        }

        public void SetProperty(MemberInfo propInfo, Object target)
        {
            _MemberInfo = propInfo;
            // The target is set even when propInfo is null; the name is then cleared and
            // MemberInfo stays null until a new member is bound.
            _Target = target;

            if (propInfo != null)
            {
                _PropertyName = propInfo.Name;
            }
            else
            {
                _PropertyName = null;
            }
        }

        public object GetValue()
        {
            // Returns null when no target or member can be resolved; members other than fields and
            // properties throw NotImplementedException.
            return Target == null || MemberInfo == null ? null :
                MemberInfo.MemberType switch
                {
                    MemberTypes.Field => ((FieldInfo)_MemberInfo).GetValue(_Target),
                    MemberTypes.Property => ((PropertyInfo)_MemberInfo).GetValue(_Target),
                    _ => throw new NotImplementedException(),
                };
        }

        public object GetValue(Object target)
        {
            // Replaces the stored target before reading, so later calls use it too; an already
            // cached member is kept, so the new target must have a type that declares it.
            _Target = target;
            return Target == null || MemberInfo == null ? null :
                MemberInfo.MemberType switch
                {
                    MemberTypes.Field => ((FieldInfo)_MemberInfo).GetValue(_Target),
                    MemberTypes.Property => ((PropertyInfo)_MemberInfo).GetValue(_Target),
                    _ => throw new NotImplementedException(),
                };
        }

        /// <summary>
        /// Reads from any object, including a boxed struct, resolving the member from that object's
        /// type when none is cached; if GetMember finds no match, the [0] index throws.
        /// </summary>
        public object GetStructValue(object target)
        {
            if (MemberInfo == null)
                _MemberInfo = target.GetType().GetMember(_PropertyName)[0];

            return MemberInfo.MemberType switch
            {
                MemberTypes.Field => ((FieldInfo)_MemberInfo).GetValue(target),
                MemberTypes.Property => ((PropertyInfo)_MemberInfo).GetValue(target),
                _ => throw new NotImplementedException(),
            };
        }


        public void SetValue(object value)
        {
            // A null value is ignored, so a member cannot be set to null here; the write goes to
            // the stored target.
            if (value == null) return;
            switch (MemberInfo.MemberType)
            {
                case MemberTypes.Field:
                    ((FieldInfo)_MemberInfo).SetValue(_Target, value);
                    return;
                case MemberTypes.Property:
                    ((PropertyInfo)_MemberInfo).SetValue(_Target, value);
                    return;
                default:
                    throw new NotImplementedException();

            }
        }

        public void SetValue(Object target, object value)
        {
            if (value == null || target == null) return;
            _Target = target;
            switch (MemberInfo.MemberType)
            {
                case MemberTypes.Field:
                    ((FieldInfo)_MemberInfo).SetValue(_Target, value);
                    return;
                case MemberTypes.Property:
                    ((PropertyInfo)_MemberInfo).SetValue(_Target, value);
                    return;
                default:
                    throw new NotImplementedException();

            }
        }

        public Type GetPropertyType()
        {

            return MemberInfo.MemberType switch
            {
                MemberTypes.Field => ((FieldInfo)_MemberInfo).FieldType,
                MemberTypes.Property => ((PropertyInfo)_MemberInfo).PropertyType,
                _ => throw new NotImplementedException(),
            };
        }

        /// <summary>
        /// Changes only the target; the stored name and cached member stay as they are.
        /// </summary>
        public void UpdateTarget(Object target)
        {
            _Target = target;
        }
    }
}
