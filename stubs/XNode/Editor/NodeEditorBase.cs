// Stand-in for the xNode fork's editor base (namespace XNodeEditor.Internal): a ScriptableObject that finds the custom
// editor class declared for a node or graph type with its attribute, creates one per target and hands it target,
// serializedObject and window.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEditor;
using UnityEngine;

namespace XNodeEditor.Internal
{
    public interface INodeEditorAttribute
    {
        Type GetInspectedType();
    }

    public abstract class NodeEditorBase<TEditor, TAttribute, TTarget> : ScriptableObject
        where TEditor : NodeEditorBase<TEditor, TAttribute, TTarget>
        where TAttribute : Attribute, INodeEditorAttribute
        where TTarget : UnityEngine.Object
    {
        private static Dictionary<Type, Type> editorTypes;
        private static readonly Dictionary<TTarget, TEditor> editors = new Dictionary<TTarget, TEditor>();

        public TTarget target;
        public SerializedObject serializedObject;
        public NodeEditorWindow window;

        public virtual void OnCreate() { }

        /// <summary>The editor of the target, created on first use from the closest [Custom…Editor] of its type.</summary>
        public static TEditor GetEditor(TTarget target, NodeEditorWindow window)
        {
            if (target == null) return null;
            if (!editors.TryGetValue(target, out TEditor editor))
            {
                editor = (TEditor)CreateInstance(EditorType(target.GetType()));
                editor.target = target;
                editor.serializedObject = new SerializedObject(target);
                editors[target] = editor;
                editor.window = window;
                editor.OnCreate();
            }
            editor.window = window;
            return editor;
        }

        private static Type EditorType(Type targetType)
        {
            if (editorTypes == null)
            {
                editorTypes = new Dictionary<Type, Type>();
                foreach (Type type in NodeEditorReflection.GetDerivedTypes(typeof(TEditor)))
                    foreach (TAttribute attribute in type.GetCustomAttributes<TAttribute>(false))
                        editorTypes[attribute.GetInspectedType()] = type;
            }
            for (Type type = targetType; type != null; type = type.BaseType)
                if (editorTypes.TryGetValue(type, out Type editorType)) return editorType;
            return typeof(TEditor);
        }
    }
}
