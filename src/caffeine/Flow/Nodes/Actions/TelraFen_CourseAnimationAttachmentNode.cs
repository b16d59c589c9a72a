/*
 * When run, the node raises a shared event with a course step ID and an animation attachment
 * index. It deletes itself from its graph once that pair stops resolving against the scene's
 * course.
 */
using System;
using Caffeine.Runtime.Course;
using UnityEngine;
using XNodeEditor;
using XNode;
using System.Linq;
 
namespace Caffeine.Flow.Nodes.Actions
{ 
	[CreateNodeMenu("Flow/Actions/Animation Attachment")]

	public class TelraFen_CourseAnimationAttachmentNode : TelraFen_UpdatableNode
	{
		public string stepID;
		public int attachmentIndex = -1;

		public void ValidateCourseNode()
		{
			// -1 marks an unselected attachment; such nodes are kept.
			if (attachmentIndex == -1)
				return;
			var course = FindObjectOfType<Runtime.Course.Course>();
			var step = course != null ? course.steps.FirstOrDefault(step => step.idString == stepID) : null;
			
			// The node is removed if there is no course, no step has the stored ID, or the index
			// reaches the step's attachment count.
			if (course == null || step == null || step.animationAttachments.Count <= attachmentIndex)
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
			FlowEditorResources.animAttachmentNodeEventSO.Raise(stepID, attachmentIndex);
		}
	}
}
