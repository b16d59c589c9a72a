/*
 * Marks a course objective, chosen by step idString and index; its Main does nothing. On each
 * connection change the node checks that reference against the scene's Course.
 */
using UnityEngine;
using Caffeine.Runtime.Course;
using XNode;
using System.Linq;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Objective Completion")]
    public class TelraFen_ObjectiveCompletionNode : TelraFen_UpdatableNode
    {
        public int objectiveIndex = -1;
        public string stepID;

        public void ValidateCourseNode()
        {
            if (objectiveIndex == -1) return;
            var course = FindObjectOfType<Caffeine.Runtime.Course.Course>();
            var step = course != null ? course.steps.FirstOrDefault(step => step.idString == stepID) : null;
            // The node removes itself from the graph when the Course, the step or the objective
            // index is missing. An index of -1 skips the check.
            if (course == null || step == null || step.objectives.Count <= objectiveIndex)
            {
                graph.RemoveNode(this);
            }
        }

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
        }
    }
}
