/*
 * Replaces the material in one slot of a renderer's material array, only while the application is
 * playing. Each input comes from its connection when present, otherwise from the value stored in
 * the editor. The renderer and index are checked before the material is read.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Material/Set Material")]
    public class TelraFen_SetMaterialNode : TelraFen_UpdatableNode
    {

        [Node.Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Renderer renderer;

        [Node.Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int index;
        
        [Node.Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Material material;


        public override void Main()
        {
            // Outside play mode the node does nothing at all, including reading inputs.
            if (!Application.isPlaying) return;

            renderer = GetInputPort("renderer").Connection != null ? GetInputValue<Renderer>("renderer", null) : renderer;
            if (renderer == null) return;

            index = GetInputPort("index").Connection != null ? GetInputValue<int>("index", 0) : index;
            // Valid slots run from 0 to Length-1: with 3 materials, 0, 1 and 2 are written, while
            // -1 or 3 return without change.
            if (index < 0 || index > renderer.materials.Length - 1) return;

            material = GetInputPort("material").Connection != null ? GetInputValue<Material>("material", null) : material;
            // renderer.materials returns an array copy, so the slot is changed in the copy and the
            // whole array is assigned back. A null material is stored as is.
            Material[] materials = renderer.materials;
            materials[index] = material;
            renderer.materials = materials;
        }
    }
}
