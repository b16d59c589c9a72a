using System;
using Caffeine.Runtime;
using Caffeine.Runtime.Course;
using UnityEngine;
using XNodeEditor;
using XNode;
using System.Linq;

namespace Caffeine.Flow.Nodes.Actions
{
    /// <summary>
    /// Raises an event for one interactive media attachment, picked by step ID and an index into
    /// that step's interactiveAttachments.
    /// </summary>
    [CreateNodeMenu("Flow/Actions/Media Attachment")]

    public class TelraFen_CourseMediaAttachmentNode : TelraFen_UpdatableNode
    {
        /// <summary>
        /// This is the step ID.
        /// The course needs to be able to determine the correct step from the ID that the user selects.
        /// </summary>
        public string stepID; 

        /// <summary>
        /// Index of the attachment. This is the index within the <see cref="Runtime.Course.Step.interactiveAttachments"/> list for the selected step.
        /// </summary>
        public int attachmentIndex = -1;

        /// <summary>
        /// Checks if step and attachment ids still exist. If they don't is deletes this node.
        /// </summary>
        public void ValidateCourseNode()
        {
            // An unset node (-1) is never removed, so new nodes survive until a selection is made.
            if (attachmentIndex == -1)
                return;

            var course = FindObjectOfType<Runtime.Course.Course>();
            // Each missing link removes the node and returns, so RemoveNode is called at most
            // once.
            if(course == null)
            {
                graph.RemoveNode(this);
                return;
            }
            
            var step = course.steps.FirstOrDefault(step => step.idString == stepID);
            if (step == null)
            {
                graph.RemoveNode(this);
                return;
            }
            
            // Indices at or past the count are stale, e.g. index 2 when only 2 attachments remain.
            if(step.interactiveAttachments.Count <= attachmentIndex)
            {
                graph.RemoveNode(this);          
            }
        }

        /// <summary>
        /// We want ot make sure things are valisated once a node connection has been created.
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
            // The stored ID and index are passed on unchecked, so validity depends on the last
            // connection-time check.
            FlowEditorResources.mediaAttachmentNodeEventSO.Raise(stepID, attachmentIndex);
        }
    }
}
