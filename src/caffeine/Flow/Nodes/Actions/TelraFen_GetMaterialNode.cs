/*
 * Outputs one material of a renderer during play mode, taking the renderer and the slot index from
 * connected inputs or from their inline values. Init caches the getter so that GetDelegate returns
 * the same delegate for any field name.
 */
using System;
using Caffeine.Flow.Serialization;
using UnityEngine;
using XNode;
using Object = UnityEngine.Object;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Material/Get Material")]
    public class TelraFen_GetMaterialNode : TelraFen_Node
    {
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override, backingValue = Node.ShowBackingValue.Unconnected)]
        public Renderer renderer;

        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override, backingValue = Node.ShowBackingValue.Unconnected)]
        public int index;

        [Node.Output(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Never, connectionType = Node.ConnectionType.Multiple)]
        public Material material;

        Func<Material> _getMaterial;


        protected override void Init()
        {
            _getMaterial = GetMaterial;
        }

        public override Delegate GetDelegate(string fieldName)
        {
            return _getMaterial;
        }

        Material GetMaterial()
        {
            // Outside play mode the getter returns null without reading the renderer.
            if (!Application.isPlaying) return default;
            // A connected port overrides the inline value, and the result is written back into the
            // field, so after a disconnect the field keeps the last connected renderer; the index
            // line below works the same way.
            renderer = GetInputPort("renderer").Connection != null ? GetInputValue("renderer", renderer) : renderer;
            if (renderer == null) return default;
            index = GetInputPort("index").Connection != null ? GetInputValue("index", index) : index;
            // Valid slots run from 0 to Length - 1: with two materials, index 2 or -1 returns
            // null.
            if (index < 0 || index > renderer.materials.Length - 1) return default;
            return renderer.materials[index];
        }
    }
}
