/*
 * When run, the node raises a shared event carrying a course step ID and an A-to-B interaction
 * index. It removes itself from its graph once that pair no longer resolves against the course in
 * the scene.
 */
using System;
using Caffeine.Runtime.Course;
using UnityEngine;
using XNodeEditor;
using XNode;
using System.Linq;
 
namespace Caffeine.Flow.Nodes.Actions
{ 
	[CreateNodeMenu("Flow/Actions/Reset A to B")]

	public class TelraFen_AtoBResetNode : TelraFen_UpdatableNode
	{
		public string stepID;
		public int aToBIndex = -1;

		public void ValidateCourseNode()
		{
			// An index of -1 means nothing is picked yet, so an unset node is kept.
			if (aToBIndex == -1)
				return;
			var course = FindObjectOfType<Runtime.Course.Course>();
			var step = course != null ? course.steps.FirstOrDefault(step => step.idString == stepID) : null;
			
			// The node is removed when there is no course, no step has the ID, or the index is
			// past the end, e.g. index 3 with three interactions.
			if (course == null || step == null || step.AtoBInteractions.Count <= aToBIndex)
			{
				graph.RemoveNode(this);
			}
		}

		/// <summary>
		/// Validation runs whenever a connection is added or removed.
		/// </summary>
		public override void OnCreateConnection(NodePort from, NodePort to)
		{
			base.OnCreateConnection(from, to);
			ValidateCourseNode();
		}

		public override void OnRemoveConnection(NodePort port)
		{
			base.OnRemoveConnection(port);
			ValidateCourseNode();
		}

		public override void Main()
		{
			FlowEditorResources.aToBNodeEventSO.Raise(stepID, aToBIndex);
		}
	}
}
