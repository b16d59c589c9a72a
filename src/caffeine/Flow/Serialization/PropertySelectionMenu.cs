/*
 * Builds and opens a Unity editor dropdown listing public properties and fields whose type exactly
 * equals the System.Type of a SerializedType, so the user can bind one of them into a
 * SerializedObjProperty. Each Show method creates a fresh GenericMenu in the shared static _Menu,
 * adds a disabled header, fills it through the Add helpers, then drops it down at the mouse. The
 * helpers group entries under slash-separated submenu paths, one per source, each with its own
 * Properties and Fields headers. Choosing an entry stores the member and its owning object, marks
 * the edited object dirty and refreshes its SerializedObject.
 */
namespace Caffeine.Flow.Serialization
{
    using System.Linq;
    using System.Reflection;
    using UnityEditor;
    using UnityEngine;

    internal static class PropertySelectionMenu
    {
        /// <summary>
        /// Every Show method replaces this menu and every Add helper writes into it, so the public
        /// Add methods fill whichever menu was created last and need a Show call to have run first.
        /// </summary>
        private static GenericMenu _Menu;

        public static void ShowMenu(Rect area, GameObject target, SerializedType sType, SerializedObjProperty serializedObjProperty, SerializedProperty serializedProperty)
        {
            if (target == null) return;
            _Menu = new GenericMenu();
            Component[] components = target.GetComponents<Component>();

            // Maps the enum to a System.Type, e.g. SerializedType.Vector3 to typeof(Vector3); None
            // yields null, which no member type equals, so only the top header appears.
            var type = SerializedParameter.GetArgumentType(sType);

            AddHeader("", sType + " available references");

            // Matching is by exact type equality on the GameObject's public members, so a member
            // declared as a base or derived type, or as a nullable form of the type, is not
            // listed.
            var objProperties = target.GetType().GetProperties().Where(p => p.PropertyType == type).ToArray();
            var objFields = target.GetType().GetFields().Where(f => f.FieldType == type).ToArray();

            if (objProperties.Length > 0)
            {
                AddProperties(target, objProperties, type, "GameObject/", serializedObjProperty, serializedProperty);
            }

            if (objFields.Length > 0)
            {
                _Menu.AddSeparator("GameObject/");
                AddFields(target, objFields, type, "GameObject/", serializedObjProperty, serializedProperty);
            }

            // Each component gets its own submenu after the GameObject entries, in the order
            // GetComponents returned them.
            foreach (Component component in components)
            {
                AddComponentItems(component, type, serializedObjProperty, serializedProperty);
            }

            Rect rect = new Rect(Event.current.mousePosition, new Vector2(0f, 0f));

            _Menu.DropDown(rect);

            System.GC.Collect();
        }

        /// <summary>
        /// Lists members declared on the GameObject type without an instance, so entries are bound
        /// with a null target and are ticked when the stored target is null and the name matches.
        /// </summary>
        public static void ShowDynamicGameObjectMenu(Rect area, SerializedType sType, SerializedObjProperty serializedObjProperty, SerializedProperty serializedProperty)
        {

            _Menu = new GenericMenu();

            var type = SerializedParameter.GetArgumentType(sType);

            AddHeader("", sType + " available references");

            var objProperties = typeof(GameObject).GetProperties().Where(p => p.PropertyType == type).ToArray();
            var objFields = typeof(GameObject).GetFields().Where(f => f.FieldType == type).ToArray();

            if (objProperties.Length > 0)
            {
                AddProperties(null, objProperties, type, "GameObject/", serializedObjProperty, serializedProperty);
            }

            if (objFields.Length > 0)
            {
                _Menu.AddSeparator("GameObject/");
                AddFields(null, objFields, type, "GameObject/", serializedObjProperty, serializedProperty);
            }

            Rect rect = new Rect(Event.current.mousePosition, new Vector2(0f, 0f));

            _Menu.DropDown(rect);

            System.GC.Collect();
        }

        /// <summary>
        /// Lists members of a component type without an instance; a chosen entry is stored with a
        /// null target.
        /// </summary>
        public static void ShowComponentMenu(Rect area, System.Type componentType, SerializedType sType, SerializedObjProperty serializedObjProperty, SerializedProperty serializedProperty)
        {
            if (componentType == null) return;
            _Menu = new GenericMenu();

            var type = SerializedParameter.GetArgumentType(sType);

            AddHeader("", sType + " available references");

            AddComponentTypeItems(componentType, type, serializedObjProperty, serializedProperty);

            Rect rect = new Rect(Event.current.mousePosition, new Vector2(0f, 0f));

            _Menu.DropDown(rect);

            System.GC.Collect();

        }


        /// <summary>
        /// The submenu path uses the type's ToString, its namespace-qualified name, e.g.
        /// UnityEngine.Transform/position for a Vector3 query.
        /// </summary>
        public static void AddComponentTypeItems(System.Type componentType, System.Type type, SerializedObjProperty serializedObjProperty, SerializedProperty serializedProperty)
        {
            if (componentType == null) return;

            var objProperties = componentType.GetProperties().Where(p => p.PropertyType == type).ToArray();
            var objFields = componentType.GetFields().Where(f => f.FieldType == type).ToArray();

            if (objProperties.Length > 0)
            {
                AddProperties(null, objProperties, type, componentType + "/", serializedObjProperty, serializedProperty);
            }

            if (objFields.Length > 0)
            {
                _Menu.AddSeparator(componentType + "/");
                AddFields(null, objFields, type, componentType + "/", serializedObjProperty, serializedProperty);
            }
        }

        /// <summary>
        /// Same as AddComponentTypeItems, but reads the component's runtime type and binds chosen
        /// entries to that component instance; null entries are skipped.
        /// </summary>
        public static void AddComponentItems(Component component, System.Type type, SerializedObjProperty serializedObjProperty, SerializedProperty serializedProperty)
        {
            if (component == null) return;

            var objProperties = component.GetType().GetProperties().Where(p => p.PropertyType == type).ToArray();
            var objFields = component.GetType().GetFields().Where(f => f.FieldType == type).ToArray();

            if (objProperties.Length > 0)
            {
                AddProperties(component, objProperties, type, component.GetType() + "/", serializedObjProperty, serializedProperty);
            }

            if (objFields.Length > 0)
            {
                _Menu.AddSeparator(component.GetType() + "/");
                AddFields(component, objFields, type, component.GetType() + "/", serializedObjProperty, serializedProperty);
            }
        }

        /// <summary>
        /// An entry is ticked when the SerializedObjProperty already points at this same target
        /// object and a member with the same name.
        /// </summary>
        private static void AddProperties(Object target, PropertyInfo[] properties, System.Type type, string prefix, SerializedObjProperty serializedObjProperty, SerializedProperty serializedProperty)
        {
            if (properties.Length == 0) return;

            AddHeader(prefix, "Properties");

            foreach (PropertyInfo p in properties)
            {
                // The foreach variable is fresh on each iteration, so each lambda keeps its own p
                // and target for when the menu later invokes it.
                _Menu.AddItem(new GUIContent(prefix + p.Name), serializedObjProperty.Target == target && serializedObjProperty.PropertyName == p.Name, () =>
                {
                    serializedObjProperty.SetProperty(p, target);
                    // The binding is changed directly rather than through SerializedProperty, so
                    // the object is marked dirty for saving and Update reloads the serialized view
                    // so it stops showing the old binding.
                    EditorUtility.SetDirty(serializedProperty.serializedObject.targetObject);
                    serializedProperty.serializedObject.Update();
                });
            }
        }

        private static void AddFields(Object target, FieldInfo[] fields, System.Type type, string prefix, SerializedObjProperty serializedObjProperty, SerializedProperty serializedProperty)
        {
            if (fields.Length == 0) return;

            AddHeader(prefix, "Fields");

            foreach (FieldInfo f in fields)
            {
                _Menu.AddItem(new GUIContent(prefix + f.Name), serializedObjProperty.Target == target && serializedObjProperty.PropertyName == f.Name, () =>
                {
                    serializedObjProperty.SetProperty(f, target);
                    EditorUtility.SetDirty(serializedProperty.serializedObject.targetObject);
                    serializedProperty.serializedObject.Update();
                });
            }
        }

        /// <summary>
        /// Adds a greyed-out title item and a separator in the submenu named by prefix; an empty
        /// prefix puts them at the menu's top level.
        /// </summary>
        private static void AddHeader(string prefix, string name)
        {
            _Menu.AddDisabledItem(new GUIContent(prefix + name));
            _Menu.AddSeparator(prefix);
        }
    }
}
