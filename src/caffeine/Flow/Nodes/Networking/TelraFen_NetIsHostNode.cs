/*
 * Outputs whether this client is the host, evaluated each time the port is read. The value is the
 * networked manager's IsHost answer, or true when no manager is set.
 */
using System;
using UnityEngine;
using XNode;
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Networking
{
	[Node.CreateNodeMenu("Flow/Networking/Net Is Host")]
	public class TelraFen_NetIsHostNode : TelraFen_NetActionNode
	{
		[Node.Output(backingValue = Node.ShowBackingValue.Never, typeConstraint = Node.TypeConstraint.None, dynamicPortList = false)]
		public bool isHost = true;

		/// <summary>
		/// Built once on the first GetDelegate call and returned for any field name.
		/// </summary>
		private Func<bool> output;
		public override Delegate GetDelegate(string fieldName)
		{
			if (output == null)
			{
				output = Output;
			}
			return output;
		}

		public bool Output()
		{
            if (netNodeActionManager != null)
            {
                isHost = netNodeActionManager.IsHost();
            }
            else
            {
                isHost = true; //if not connect to server we will return true
            }
			return isHost;
		}

        public override void Main()
        {
            
        }
    }
}
