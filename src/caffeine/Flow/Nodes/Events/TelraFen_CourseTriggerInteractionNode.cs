/*
 * Binds a flow event node to one trigger interaction of one course step, identified by stepIndex
 * and triggerInteractionIndex, where -1 means unassigned. ValidateCourseNode runs on enable, on
 * every connection change and from the editor. It removes the node from its graph when the indices
 * no longer fit the scene's course, and otherwise adds the node once to that interaction's
 * nodeEvents list. TriggerEvent fires the flow only for the chosen TriggerEventType. OnDestroy
 * unregisters the node. The editor draws the type field and 1-based step and trigger labels, and
 * deletes nodes with stale indices.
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
    public class TelraFen_CourseTriggerInteractionNode : TelraFen_CourseEvent
    {
        public int stepIndex = -1;
        public int triggerInteractionIndex = -1;
        
        /// <summary>
        /// Filters incoming trigger events. Only a matching TriggerEventType passed to TriggerEvent
        /// fires the node.
        /// </summary>
        [NodeEnum] public TriggerEventType type;

        public string stepID;

        public void OnEnable()
        {
            base.OnEnable();
            name = "Trigger Course Event";
            ValidateCourseNode();
        }

        public override void ValidateCourseNode()
        {
            // Nodes with either index still at -1 are skipped, and so is validation when no course
            // exists in the scene.
            if (stepIndex == -1 || triggerInteractionIndex == -1) return;

            var course = FindObjectOfType<Course.Course>();
            if (course == null) return;
            // Example: with a 2-step course and stepIndex 2, the node removes itself from its
            // graph and registers nowhere.
            if( course.steps.Count <= stepIndex ||
                course.steps[stepIndex].triggerInteractions.Count <= triggerInteractionIndex)
            {
                graph.RemoveNode(this);
                return;
            }

            if (stepIndex == -1 || triggerInteractionIndex == -1 ||
                course.steps.Count <= stepIndex ||
                course.steps[stepIndex].triggerInteractions.Count <= triggerInteractionIndex) return;

            // The Contains guard makes validation idempotent, so the node appears at most once in
            // nodeEvents.
            if (course.steps[stepIndex].triggerInteractions[triggerInteractionIndex].nodeEvents.Contains(this)) return;
            course.steps[stepIndex].triggerInteractions[triggerInteractionIndex].nodeEvents.Add(this);

        }

        public void TriggerEvent(TriggerEventType eventType)
        {
            // A non-matching type does nothing. A matching type runs InitEvent, which is skipped
            // while the node has no graph.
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

            // Same bounds checks as validation, so destroying a node with stale indices does not
            // throw.
            if (stepIndex == -1 || triggerInteractionIndex == -1 || course.steps.Count <= stepIndex || course.steps[stepIndex].triggerInteractions.Count <= triggerInteractionIndex) return;
            if (!course.steps[stepIndex].triggerInteractions[triggerInteractionIndex].nodeEvents.Contains(this)) return;
            course.steps[stepIndex].triggerInteractions[triggerInteractionIndex].nodeEvents.Remove(this);
        }
    }

    [CustomNodeEditor(typeof(TelraFen_CourseTriggerInteractionNode))]
    public class TelraFen_CourseTriggerInteractionNodeEditor : TelraFen_EventNodeEditor
    {

        private TelraFen_CourseTriggerInteractionNode _node;
        private TelraFen_CourseTriggerInteractionNode Node
        {
            get
            {
                if (_node == null)
                {
                    _node = (TelraFen_CourseTriggerInteractionNode)target;
                }

                return _node;
            }
        }

        /// <summary>
        /// Cached course. It stays null until one is found, so every draw until then repeats
        /// validation and the scene search.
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

            // An unassigned node shows only the base body.
            if (Node.stepIndex == -1 || Node.triggerInteractionIndex == -1) return;

            if (course == null || course.steps.Count <= Node.stepIndex || course.steps[Node.stepIndex].triggerInteractions.Count <= Node.triggerInteractionIndex)
            {
                EditorGUILayout.LabelField("CORRUPTED NODE");
                // An absent course or out-of-range indices make the node delete itself while it is
                // drawn.
                Node.graph.RemoveNode(Node);
                return;
            }

            EditorGUILayout.PropertyField(serializedObject.FindProperty("type"));

            EditorGUILayout.LabelField("Step: " + (Node.stepIndex + 1) + ". " + course.steps[Node.stepIndex].titleText);
            // Shown 1-based, e.g. triggerInteractionIndex 1 reads "Trigger: 2." followed by the
            // interaction name.
            EditorGUILayout.LabelField("Trigger: " + (Node.triggerInteractionIndex + 1) + ". " + course.steps[Node.stepIndex].triggerInteractions[Node.triggerInteractionIndex].Name);
        }

        public override void OnCreate()
        {
            base.OnCreate();
            Node.ValidateCourseNode();
            course = FindObjectOfType<Course.Course>();
        }
    }
}
