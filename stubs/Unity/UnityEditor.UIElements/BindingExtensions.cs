// Stand-in for UI Toolkit's editor binding (UnityEditor.UIElements): a bound field shows its serialized
// property's value and writes its changes back to the property.
using UnityEngine.UIElements;

namespace UnityEditor.UIElements
{
    public interface IPropertyBinding
    {
        void BindProperty(SerializedProperty property);
    }
    public static class BindingExtensions
    {
        public static void BindProperty(this IBindable field, SerializedProperty property) => (field as IPropertyBinding)?.BindProperty(property);

        // Binds every field below the element that names a property by its bindingPath.
        public static void Bind(this VisualElement element, SerializedObject obj)
        {
            foreach (var field in element.QueryAll<VisualElement>())
                if (field is IBindable bindable && !string.IsNullOrEmpty(bindable.bindingPath))
                    bindable.BindProperty(obj.FindProperty(bindable.bindingPath));
        }
    }
}
