/*
 * Returns the negation of the boolean input through a cached Func<bool> that reads the input again
 * on each call.
 */
using UnityEngine;
using XNode;
using System;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Logic
{
	[CreateNodeMenu("Flow/Logic/Not")]
	public class TelraFen_NotNode : Node
	{
		[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public bool input;
		[Output(typeConstraint = TypeConstraint.Strict)] public bool output;

		private Func<bool> outPut;

		public override Delegate GetDelegate(string fieldName)
		{
			if (outPut == null)
			{
				outPut = Inverse;
			}
			return outPut;
		}
		public bool Inverse()
		{
			// With nothing connected the input defaults to false, so this returns true.
			return !GetInputValue("input", false);
		}
	}
}
