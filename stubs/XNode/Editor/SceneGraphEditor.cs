// Stand-in for the xNode fork's SceneGraphEditor (namespace XNodeEditor): the inspector base for SceneGraph
// components, giving the inspected component and the graph type it holds.
using System;
using UnityEditor;
using XNode;

namespace XNodeEditor
{
    public class SceneGraphEditor : Editor
    {
        /// <summary>Set while the inspector asks to confirm removing the graph.</summary>
        protected bool removeSafely;

        protected SceneGraph sceneGraph => target as SceneGraph;

        /// <summary>T of the inspected SceneGraph&lt;T&gt;, or null for a plain SceneGraph.</summary>
        protected Type graphType
        {
            get
            {
                for (Type type = target.GetType(); type != null; type = type.BaseType)
                    if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(SceneGraph<>)) return type.GetGenericArguments()[0];
                return null;
            }
        }
    }
}
