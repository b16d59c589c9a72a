/*
 * Reports, as the bool output value, whether the connected renderer has a material property block
 * set. Both GetValue and the cached delegate from GetDelegate run Main first, so each pull reads
 * the renderer's current state.
 */
using System;
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;
using Caffeine.Flow.Nodes;
using Sirenix.OdinInspector;
using Sirenix.OdinInspector.Editor;
using Sirenix.Utilities.Editor;
using Sirenix.Utilities;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Renderer/Renderer HasPropertyBlock ()")]
    public class TelraFen_RendererHasPropertyBlockNode : TelraFen_UpdatableNode {
        /// <summary>
        /// Has no inline field; the renderer arrives through a connection.
        /// </summary>
        [Node.Input(backingValue = Node.ShowBackingValue.Never, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public Renderer renderer;
        [Output] public bool value;

		public Func<bool> OutputValue;
		public override Delegate GetDelegate(string fieldName)
		{
			OutputValue = OutputValue ?? GetValue;
			return OutputValue;
		}
		public bool GetValue()
		{
			Main();
			return value;
		}
		
		public override void Main() {
			var rendererValue = GetInputPort("renderer").Connection;
			// A pulled renderer is stored in the field and kept there if the wire is later
			// removed.
			if (rendererValue != null) {
                this.renderer = GetInputValue<Renderer>("renderer", null);
			}
            // With no renderer the output is false rather than an error.
            if (renderer != null) {
                value = renderer.HasPropertyBlock();
            }
            else {
                value = false;
            }
        }
    }
}
