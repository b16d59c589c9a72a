/*
 * When the flow runs this node, it clears the Paintable assigned in the node's field by calling
 * its Clear method.
 */
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Runtime.Paint;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Paint
{
    [Node.CreateNodeMenu("Flow/Paint/Clear Paint")]
	public class TelraFen_ClearPaintable : TelraFen_UpdatableNode
	{
		public Paintable paintable;

		public override void Main()
		{
			paintable.Clear();
		}
    }
}
