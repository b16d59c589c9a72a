// Stand-in for Unity's serializer as Instantiate uses it: a new object of the same type receives a deep copy of the
// serialized fields (public or [SerializeField], not [NonSerialized]); lists, arrays and [Serializable] classes are
// copied, references to UnityEngine.Objects are kept, or pointed at their copies inside an instantiated hierarchy.
// As Unity's serializer, it leaves no serialized string, list, array or [Serializable] class field null (FillDefaults).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        public static Object CloneObject(Object original, Dictionary<Object, Object> map)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            map ??= new Dictionary<Object, Object>();
            CopySerializedFields(original, copy, map);
            return copy;
        }

        public static void CopySerializedFields(object from, object to, Dictionary<Object, Object> map)
        {
            if (from is ISerializationCallbackReceiver before) before.OnBeforeSerialize();
            CopyFields(from, to, map, 0);
            FillDefaults(to);
            if (to is ISerializationCallbackReceiver after) after.OnAfterDeserialize();
        }

        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var stop = new HashSet<Type> { typeof(object), typeof(Object), typeof(ScriptableObject), typeof(Component),
                typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };
            for (var t = type; t != null && !stop.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && f.GetCustomAttribute<SerializeReference>() == null) continue;
                    if (!IsSerializable(f.FieldType) && f.GetCustomAttribute<SerializeReference>() == null) continue;
                    yield return f;
                }
        }

        // A new or deserialized object as Unity's serializer leaves it: null strings become "", lists and arrays
        // empty, [Serializable] classes new instances filled the same way; object references stay null.
        public static void FillDefaults(object obj, int depth = 0)
        {
            if (depth > 10) return;
            foreach (var f in SerializedFields(obj.GetType()))
            {
                var type = f.FieldType;
                if (type.IsValueType || typeof(Object).IsAssignableFrom(type) || f.GetCustomAttribute<SerializeReference>() != null) continue;
                var value = f.GetValue(obj);
                if (value == null)
                    f.SetValue(obj, value = type == typeof(string) ? "" : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : New(type));
                if (!(value is string) && !(value is IList)) FillDefaults(value, depth + 1);
            }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            return t.Namespace == "UnityEngine" && t.IsValueType || t.IsSerializable && t.Assembly != typeof(object).Assembly;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case string _: return value;
                case Object o: return map != null && map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, map, depth + 1));
                    return copy;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || depth > 10) return value;
            if (type.IsValueType && type.Namespace == "UnityEngine") return value;
            // Every occurrence is copied on its own, so two fields that share one instance end up
            // with two copies. Unity keeps that sharing for [SerializeReference] fields.
            var clone = type.IsValueType ? System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(value) : New(type);
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }

        static object New(Type type)
        {
            try { return Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
        }
    }
}
