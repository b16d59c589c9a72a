/*
 * Fires the flow when the course step whose idString equals stepID is loaded. On initialization
 * the node raises the shared stepLoadedNodeEventSO with itself, then wires its enabled and entry
 * ports like the base node. StepLoaded compares the loaded step's id and calls InitEvent on a
 * match. ValidateCourseNode removes the node from its graph when a course exists but has no step
 * with that id, and does nothing for an empty stepID. The editor shows a popup-style button that
 * opens a menu of all steps after the GUI pass. Picking a step records an undo, stores its id and
 * caches the step for the label.
 */
using Caffeine.Flow.Nodes.Actions;
using System.Linq;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;
using Course = Caffeine.Runtime.Course;

namespace Caffeine.Flow.Nodes.Events
{
    [CreateNodeMenu("Flow/Events/OnStepLoaded")]
    public class TelraFen_OnStepLoadedEventNode : TelraFen_CourseEvent
    {
        public string stepID;

        public void OnEnable()
        {
            base.OnEnable();
            ValidateCourseNode();
        }
        
        /// <summary>
        /// The step is passed by ref but only read. Steps with other ids, and an empty stepID
        /// against a non-empty id, do not fire.
        /// </summary>
        public void StepLoaded(ref Course.Step step)
        {
            if (step.idString == stepID)
            {
                InitEvent();
            }
        }

        #region Base Events
        /// <summary>
        /// Unlike the base version, raises the step-loaded event with this node before wiring its
        /// ports. After that, initialized keeps InitEvent from calling this again.
        /// </summary>
        public override void InitializeEventConnectedNodes()
        {
            // Register this node to the StepLoaded event
            FlowEditorResources.stepLoadedNodeEventSO.Raise(this);

            // Get enabled node
            var priorEnabledPort = GetInputPort("enabled");
            _enabledNode = priorEnabledPort.Connection != null ? priorEnabledPort.Connection.node : null;
            if (_enabledNode == null)
            {
                _allowEvent = true; // Default to true if there is no enabled node.
            }
            else if (GetInputValue("enabled", false))
            {
                _allowEvent = GetInputValue("enabled", false);
            }

            // Get entry node
            var nextNodePort = GetOutputPort("entry");
            _nextNode = nextNodePort.Connection != null ? nextNodePort.Connection.node as TelraFen_UpdatableNode : null;

            initialized = true;
        }
        #endregion Base Events
        
        public override void ValidateCourseNode()
        {
            // A node with no step chosen is kept. Only a stepID missing from an existing course
            // removes the node.
            if (string.IsNullOrEmpty(stepID)) return;
            var course = FindObjectOfType<Course.Course>();
            if (course == null) return;
            // If several steps share an id, the first match counts.
            Course.Step step = course.steps.FirstOrDefault(step => step.idString == stepID);

            if (step == null)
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
    }

    [CustomNodeEditor(typeof(TelraFen_OnStepLoadedEventNode))]
    public class TelraFen_OnStepLoadedEventNodeEditor : TelraFen_EventNodeEditor
    {

        private TelraFen_OnStepLoadedEventNode _node;
        private TelraFen_OnStepLoadedEventNode Node
        {
            get
            {
                if (_node == null)
                {
                    _node = (TelraFen_OnStepLoadedEventNode)target;
                }
                return _node;
            }
        }

        /// <summary>
        /// Cached course, step and label text. stepName is rebuilt only on draws where step is
        /// already cached, so on the draw that first finds the step, the label still shows the
        /// older or empty text.
        /// </summary>
        Course.Course course;
        Course.Step step;
        string stepName;

        GUIStyle PopupLabelStyle;

        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            // Built lazily inside OnBodyGUI because GUI.skin can only be read during GUI calls.
            if(PopupLabelStyle == null)
            {
                PopupLabelStyle = new GUIStyle(GUI.skin.label) {
                    fontSize = 12,
                    alignment = TextAnchor.MiddleLeft,
                    padding = new RectOffset(4, 14, 0, 0)
                };
            }

            if (course == null)
            {
                Node.ValidateCourseNode();
                course = FindObjectOfType<Course.Course>();
            }

            // remove node if there is still no course...
            if (course == null)
            {
                // If no course exists even after the lookup, the node deletes itself, whatever its
                // stepID.
                EditorGUILayout.LabelField("CORRUPTED NODE");
                Node.graph.RemoveNode(Node);
                return;
            }

            serializedObject.Update();

            EditorGUILayout.LabelField("Step:");

            // Label
            Rect stepLabel = GUILayoutUtility.GetRect(GUIContent.none, GUIStyle.none);

            // Create button rect
            Rect buttonRect = new Rect(stepLabel.position, new Vector2(stepLabel.width / 1.2f, stepLabel.height + 2));

            // The button covers the row width divided by 1.2 (a 240 px row gives 200 px) and is 2
            // px taller than the row. The step label is drawn over it afterwards.
            if (GUI.Button(buttonRect, GUIContent.none, new GUIStyle(EditorStyles.popup) { fixedHeight = stepLabel.height + 2 }))
            {
                // Deferred to onLateGUI so the menu opens after the graph finishes drawing. A new
                // handler is added on each click.
                NodeEditorWindow.current.onLateGUI += () => ShowStepsAtMouse();
            }

            if (!string.IsNullOrEmpty(Node.stepID))
            {
                if(this.step == null)
                {
                    this.step = course.steps.FirstOrDefault(step => step.idString == Node.stepID);
                } else
                {
                    // IndexOf gives a 0-based position shown 1-based, so the third step reads "3.
                    // " followed by its title.
                    stepName = (course.steps.IndexOf(this.step) + 1) + ". " + this.step.titleText;
                }

                GUI.Label(buttonRect, stepName, PopupLabelStyle);
            }
            serializedObject.ApplyModifiedProperties();
        }

        
        public void ShowStepsAtMouse()
        {
            if (course == null) course = FindObjectOfType<Course.Course>();
            if (course == null) return;

            GenericMenu menu = new GenericMenu();
            
            for (int i = 0; i < course.steps.Count; i++)
            {
                // Copied on each iteration so that every menu item's closure captures its own
                // index instead of the shared loop variable.
                int index = i;
                menu.AddItem(new GUIContent((i + 1) + ". " + course.steps[i].titleText), false, () =>
                {
                    SetStep(index);
                });
            }

            // A zero-size rect anchors the dropdown at the mouse position.
            Rect popupRect = new Rect(Event.current.mousePosition, new Vector2(0, 0));
            menu.DropDown(popupRect);
        }

        public void SetStep(int stepIndex)
        {
            // Undo and dirty marking happen only when the id actually changes, so picking the same
            // step again records nothing.
            if (Node.stepID != course.steps[stepIndex].idString)
            {
                Undo.RecordObject(Node, "Change Step");
                Node.stepID = course.steps[stepIndex].idString;
                EditorUtility.SetDirty(Node);
            }

            // The cache is refreshed even when the step is unchanged, so the label follows the
            // selection on the next draw.
            this.step = course.steps.FirstOrDefault(step => step.idString == Node.stepID);

            serializedObject.ApplyModifiedProperties();
            serializedObject.Update();
        }

        /// <summary>
        /// Validation runs before the course is cached, so a node whose step is missing can be
        /// removed as soon as it is created.
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();
            Node.ValidateCourseNode();
            course = FindObjectOfType<Course.Course>();
        }
    }
}
