/*
 * Sends an incoming event to the node wired to the first case port whose string equals the
 * Condition input. If nothing matches, the event goes to the Default output instead. Case ports
 * are named "CasesList {index}", matching the list entries by position.
 */
using Caffeine.Flow.Nodes.Actions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Logic
{
	[CreateNodeMenu("Flow/Logic/Switch")]
	public class TelraFen_SwitchNode : TelraFen_UpdatableNode
	{
		[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public string Condition;

		[Output(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public EventPort Default;
		public List<string> CasesList;

		public TelraFen_SwitchNode()
		{
			CasesList = new();
		}

		public override void Main()
		{

		}
		/// <summary>
		/// Kick the node connected to the first case matching the condition, or the default port
		/// </summary>
		public override void Event()
		{
			if (!initialized)
				InitializeConnectedNodes();

			string condition = GetInputValue<string>("Condition");
			List<string> cases = CasesList;

			// A null or empty condition skips the case search and goes straight to Default.
			if (string.IsNullOrEmpty(condition))
			{
				DefaultRoute();
				return;
			}

			bool caseMatched = false;

			foreach (var caseString in cases.Where(caseString => condition == caseString))
			{
				caseMatched = true;
				// IndexOf returns the first position holding this string. With cases ["a","b","a"]
				// and condition "a", the port looked up is "CasesList 0".
				int caseIndex = cases.IndexOf(caseString);
				NodePort port = GetPort($"CasesList {caseIndex}");

				if ((port?.Connection) == null)
					continue;

				((TelraFen_UpdatableNode)port?.Connection.node)?.Event();
				break;
			}

			if (!caseMatched)
			{
				DefaultRoute();
				return;
			}
		}

		void DefaultRoute()
		{
			// Connection is null when Default is unwired, and the null-conditional then skips the
			// call.
			NodePort port = GetOutputPort("Default").Connection;
			((TelraFen_UpdatableNode)port?.node)?.Event();
		}
	}
}
