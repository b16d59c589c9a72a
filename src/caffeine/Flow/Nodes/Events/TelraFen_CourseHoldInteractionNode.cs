/*
 * Binds a flow event node to one hold interaction of one course step, identified by stepIndex and
 * holdInteractionIndex, where -1 means unassigned. ValidateCourseNode runs on enable, on every
 * connection change and from the editor. It removes the node from its graph when the indices no
 * longer fit the scene's course, and otherwise adds the node once to that interaction's nodeEvents
 * list. HoldEvent fires the flow only for the selected HoldEventType. OnDestroy unregisters the
 * node. The editor shows the type field plus the step and hold labels by 1-based number.
 */
using Caffeine.Flow.Scripts;
using System.Linq;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;
using Course = Caffeine.Runtime.Course;

namespace Caffeine.Flow.Nodes.Events
{
    [CreateNodeMenu("")]
    public class TelraFen_CourseHoldInteractionNode : TelraFen_CourseEvent
    {
        public int stepIndex = -1;
        public int holdInteractionIndex = -1;

        /// <summary>
        /// Only hold events of this type fire the node. The editor draws it as a plain property
        /// field.
        /// </summary>
        [NodeEnum] public HoldEventType type;

        public string stepID;

        public void OnEnable()
        {
            base.OnEnable();
            name = "Hold Course Event";
            ValidateCourseNode();
        }

        public override void ValidateCourseNode()
        {
            // Unassigned nodes are neither validated nor removed, and nothing happens when no
            // course is in the scene.
            if (stepIndex == -1 || holdInteractionIndex == -1) return;

            var course = FindObjectOfType<Course.Course>();
            if (course == null) return;
            // Example: if step 1 has 2 hold interactions and holdInteractionIndex is 2, this check
            // fails and the node removes itself from its graph.
            if( course.steps.Count <= stepIndex ||
                course.steps[stepIndex].holdInteractions.Count <= holdInteractionIndex)
            {
                graph.RemoveNode(this);
                return;
            }

            if (stepIndex == -1 || holdInteractionIndex == -1 ||
                course.steps.Count <= stepIndex ||
                course.steps[stepIndex].holdInteractions.Count <= holdInteractionIndex) return;

            // The Contains check keeps repeated validation from adding the node to nodeEvents
            // twice.
            if (course.steps[stepIndex].holdInteractions[holdInteractionIndex].nodeEvents.Contains(this)) return;
            course.steps[stepIndex].holdInteractions[holdInteractionIndex].nodeEvents.Add(this);

        }

        public void HoldEvent(HoldEventType eventType)
        {
            // Other event types are ignored. A matching type goes through InitEvent, which does
            // nothing while the node has no graph.
            if (eventType == type) InitEvent();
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

            // Repeats the range checks so that teardown with stale indices returns instead of
            // throwing.
            if (stepIndex == -1 || holdInteractionIndex == -1 || course.steps.Count <= stepIndex || course.steps[stepIndex].holdInteractions.Count <= holdInteractionIndex) return;
            if (!course.steps[stepIndex].holdInteractions[holdInteractionIndex].nodeEvents.Contains(this)) return;
            course.steps[stepIndex].holdInteractions[holdInteractionIndex].nodeEvents.Remove(this);
        }
    }

    [CustomNodeEditor(typeof(TelraFen_CourseHoldInteractionNode))]
    public class TelraFen_CourseHoldInteractionNodeEditor : TelraFen_EventNodeEditor
    {

        private TelraFen_CourseHoldInteractionNode _node;
        private TelraFen_CourseHoldInteractionNode Node
        {
            get
            {
                if (_node == null)
                {
                    _node = (TelraFen_CourseHoldInteractionNode)target;
                }

                return _node;
            }
        }

        /// <summary>
        /// Cached course. While it is null, each draw validates the node and searches the scene
        /// again.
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

            // Unassigned nodes draw only the base body.
            if (Node.stepIndex == -1 || Node.holdInteractionIndex == -1) return;
            if (course == null || course.steps.Count <= Node.stepIndex || course.steps[Node.stepIndex].holdInteractions.Count <= Node.holdInteractionIndex)
            {
                EditorGUILayout.LabelField("CORRUPTED NODE");
                // A missing course or out-of-range indices make the drawn node delete itself.
                Node.graph.RemoveNode(Node);
                return;
            }

            EditorGUILayout.PropertyField(serializedObject.FindProperty("type"));

            // Indices are shown 1-based, e.g. holdInteractionIndex 0 reads "Hold: 1." followed by
            // the interaction name.
            EditorGUILayout.LabelField("Step: " + (Node.stepIndex + 1) + ". " + course.steps[Node.stepIndex].titleText);
            EditorGUILayout.LabelField("Hold: " + (Node.holdInteractionIndex + 1) + ". " + course.steps[Node.stepIndex].holdInteractions[Node.holdInteractionIndex].Name);
        }

        public override void OnCreate()
        {
            base.OnCreate();
            Node.ValidateCourseNode();
            course = FindObjectOfType<Course.Course>();
        }
    }
}
