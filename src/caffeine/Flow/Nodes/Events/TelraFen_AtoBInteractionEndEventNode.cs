/*
 * Ties a graph node to one A-to-B interaction of a course step, chosen by stepIndex and
 * AtoBInteractionIndex into the scene's Course. ValidateCourseNode adds the node once to that
 * interaction's nodeEvents list, or removes the node from its graph when either index lies past
 * its list. Validation runs on enable, after each connection change, and from the editor.
 * OnDestroy takes the node back out of nodeEvents. The editor class labels the node with the step
 * and interaction names, or deletes it when they cannot be found.
 */
using Caffeine.Runtime.Course;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;
using System.Collections.Generic;
namespace Caffeine.Flow.Nodes.Events {


    [Node.CreateNodeMenu ("")]
    public class TelraFen_AtoBInteractionEndEventNode : TelraFen_CourseEvent {
        public string stepID;
        /// <summary>
        /// -1 marks an unbound node, and ValidateCourseNode then returns before looking anything
        /// up.
        /// </summary>
        public int stepIndex = -1;
        public int AtoBInteractionIndex = -1;
        
        public void OnEnable () {
            base.OnEnable ();
            name = "A to B End Event";
            ValidateCourseNode ();
        }

        /// <summary>
        /// Registers this node with its interaction once. If the indexed step or interaction is
        /// missing, the node removes itself from the graph.
        /// </summary>
        public override void ValidateCourseNode () {
            if (stepIndex == -1 || AtoBInteractionIndex == -1) return;
            // With no Course in the scene there is nothing to check, so the node is left as it is.
            Course course = FindObjectOfType<Course> ();
            if (course == null) return;
            // For example, with three steps a stepIndex of 3 fails the Count check, and the node
            // is deleted from the graph.
            if (course.steps.Count <= stepIndex || course.steps[stepIndex].AtoBInteractions.Count <= AtoBInteractionIndex) {
                graph.RemoveNode(this);
            } else {
                if( stepIndex != -1 && AtoBInteractionIndex != -1 && course.steps.Count > stepIndex && course.steps[stepIndex].AtoBInteractions.Count > AtoBInteractionIndex) {
                    // The Contains check keeps one entry per node, since validation repeats on
                    // every enable and connection change.
                    if (!course.steps[stepIndex].AtoBInteractions[AtoBInteractionIndex].nodeEvents.Contains(this)) {
                        course.steps[stepIndex].AtoBInteractions[AtoBInteractionIndex].nodeEvents.Add(this);
                    }
                }
            }
        }

        public override void OnCreateConnection (NodePort from, NodePort to) {
            base.OnCreateConnection (from, to);
            ValidateCourseNode ();
        }

        public override void OnRemoveConnection (NodePort port) {
            base.OnRemoveConnection (port);
            ValidateCourseNode ();
        }

        /// <summary>
        /// When node gets deleted on the graph.
        /// </summary>
        void OnDestroy () {
            Course course = FindObjectOfType<Course> ();
            // The same bounds checks as validation guard the removal, so a node whose indices no
            // longer fit is destroyed without touching the lists.
            if (course != null && stepIndex >= 0 && AtoBInteractionIndex >= 0 && course.steps.Count > stepIndex && course.steps[stepIndex].AtoBInteractions.Count > AtoBInteractionIndex && course.steps[stepIndex].AtoBInteractions[AtoBInteractionIndex].nodeEvents.Contains (this)) {
                course.steps[stepIndex].AtoBInteractions[AtoBInteractionIndex].nodeEvents.Remove (this);
            }
        }
    }


    [CustomNodeEditor (typeof (TelraFen_AtoBInteractionEndEventNode))]
    public class TelraFen_AtoBInteractionEndEventNodeEditor : TelraFen_EventNodeEditor {
        TelraFen_AtoBInteractionEndEventNode _node;
        /// <summary>
        /// Stays null until a Course is found, so each repaint before that validates the node and
        /// searches the scene again.
        /// </summary>
        Course course;

        TelraFen_AtoBInteractionEndEventNode Node {
            get {
                if (_node == null) {
                    _node = (TelraFen_AtoBInteractionEndEventNode) target;
                }

                return _node;
            }
        }

        public override void OnBodyGUI () {
            base.OnBodyGUI ();

            if (course == null) {
                Node.ValidateCourseNode ();
                course = Object.FindObjectOfType<Course> ();
            }

            // A missing Course counts the same as bad indices here, so drawing the node with no
            // Course in the scene removes it.
            if (course == null || Node.stepIndex < 0 || Node.AtoBInteractionIndex < 0 || course.steps.Count <= Node.stepIndex || course.steps[Node.stepIndex].AtoBInteractions.Count <= Node.AtoBInteractionIndex) {
                EditorGUILayout.LabelField ("CORRUPTED NODE");
                Node.graph.RemoveNode(Node);
            } else {
                // Indices display 1-based: stepIndex 0 shows as "Step: 1." followed by the step
                // title.
                EditorGUILayout.LabelField ("Step: " + (Node.stepIndex + 1) + ". " + course.steps[Node.stepIndex].titleText);
                EditorGUILayout.LabelField ("AtoB: " + (Node.AtoBInteractionIndex + 1) + ". " + course.steps[Node.stepIndex].AtoBInteractions[Node.AtoBInteractionIndex].Name);
            }
        }

        public override void OnCreate () {
            base.OnCreate ();
            Node.ValidateCourseNode ();
            course = Object.FindObjectOfType<Course> ();
        }
    }
}
