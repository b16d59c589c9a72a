/*
 * Binds a flow event node to one click interaction of one course step, identified by stepIndex and
 * clickInteractionIndex, where -1 means unassigned. ValidateCourseNode runs on enable, on every
 * connection change and from the editor. It removes the node from its graph when the indices no
 * longer fit the course in the scene, and otherwise adds the node once to that interaction's
 * nodeEvents list. OnDestroy takes the node back out of that list. The editor shows the step and
 * the interaction by 1-based number and name, and it deletes nodes whose indices have gone out of
 * range.
 */
using System.Linq;
using UnityEditor;
using XNode;
using XNodeEditor;
using Course = Caffeine.Runtime.Course;

namespace Caffeine.Flow.Nodes.Events
{
    [CreateNodeMenu("")]
    public class TelraFen_CourseClickInteractionNode : TelraFen_CourseEvent
    {
        public int stepIndex = -1;
        public int clickInteractionIndex = -1;

        public string stepID;

        public void OnEnable()
        {
            base.OnEnable();
            name = "Click Course Event";
            ValidateCourseNode();
        }

        public override void ValidateCourseNode()
        {
            // Unassigned nodes are left alone. With no course in the scene, nothing is checked or
            // removed either.
            if (stepIndex == -1 || clickInteractionIndex == -1) return;

            var course = FindObjectOfType<Course.Course>();
            if (course == null) return;
            // Example: with a 3-step course and stepIndex 3, this check fails and the node deletes
            // itself from its graph.
            if( course.steps.Count <= stepIndex ||
                course.steps[stepIndex].clickInteractions.Count <= clickInteractionIndex)
            {
                graph.RemoveNode(this);
                return;
            }

            if (stepIndex == -1 || clickInteractionIndex == -1 ||
                course.steps.Count <= stepIndex ||
                course.steps[stepIndex].clickInteractions.Count <= clickInteractionIndex) return;

            // The Contains guard keeps repeated validation from registering the same node twice.
            if (course.steps[stepIndex].clickInteractions[clickInteractionIndex].nodeEvents.Contains(this)) return;
            course.steps[stepIndex].clickInteractions[clickInteractionIndex].nodeEvents.Add(this);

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

        private void OnDestroy()
        {
            var course = FindObjectOfType<Course.Course>();
            if (course == null) return;

            // Uses the same range checks as validation, so an out-of-range index cannot throw
            // during teardown.
            if (stepIndex == -1 || clickInteractionIndex == -1 || course.steps.Count <= stepIndex || course.steps[stepIndex].clickInteractions.Count <= clickInteractionIndex) return;
            if (!course.steps[stepIndex].clickInteractions[clickInteractionIndex].nodeEvents.Contains(this)) return;
            course.steps[stepIndex].clickInteractions[clickInteractionIndex].nodeEvents.Remove(this);
        }
    }

    [CustomNodeEditor(typeof(TelraFen_CourseClickInteractionNode))]
    public class TelraFen_CourseClickInteractionNodeEditor : TelraFen_EventNodeEditor
    {

        private TelraFen_CourseClickInteractionNode _node;
        private TelraFen_CourseClickInteractionNode Node
        {
            get
            {
                if (_node == null)
                {
                    _node = (TelraFen_CourseClickInteractionNode)target;
                }

                return _node;
            }
        }

        /// <summary>
        /// Cached course. It stays null until a course is found, so the lookup and validation
        /// repeat on every draw while no course exists.
        /// </summary>
        private Course.Course course;

        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            if (course == null)
            {
                Node.ValidateCourseNode();
                course = FindObjectOfType<Course.Course>();
            }

            // Unassigned nodes draw only the base body, with no step labels.
            if (Node.stepIndex == -1 || Node.clickInteractionIndex == -1) return;

            if (course == null || course.steps.Count <= Node.stepIndex || course.steps[Node.stepIndex].clickInteractions.Count <= Node.clickInteractionIndex)
            {
                EditorGUILayout.LabelField("CORRUPTED NODE");
                // When assigned indices no longer match the scene course, or no course exists,
                // drawing the node deletes it.
                Node.graph.RemoveNode(Node);
                return;
            }

            // Indices are stored 0-based and shown 1-based, so stepIndex 0 reads "Step: 1."
            // followed by the title.
            EditorGUILayout.LabelField("Step: " + (Node.stepIndex + 1) + ". " + course.steps[Node.stepIndex].titleText);
            EditorGUILayout.LabelField("Click: " + (Node.clickInteractionIndex + 1) + ". " + course.steps[Node.stepIndex].clickInteractions[Node.clickInteractionIndex].Name);
        }

        public override void OnCreate()
        {
            base.OnCreate();
            Node.ValidateCourseNode();
            course = FindObjectOfType<Course.Course>();
        }
    }
}
