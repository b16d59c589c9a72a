/*
 * Holds the authored content of one course step: info text and audio, appearance overrides,
 * labels, highlights and animations, media and animation attachments, objectives, four kinds of
 * interactions, interactables and preview camera settings. Each step gets a GUID in its
 * constructor that serves as its stable reference. Whenever an attachment or interaction list
 * changes in the inspector, SetInteractionSteps copies this step's stepIndex and its objective and
 * attachment lists onto every trigger, click and hold interaction. It then calls
 * UpdateCourseNodeEvents, which prunes node events tagged with another step's id and stamps the
 * rest with their interaction index and step index. The After callbacks give each newly added
 * trigger, click or hold interaction an empty node event list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;
using Caffeine.Runtime.Interactions;
using Caffeine.Runtime.Attachments;
using Sirenix.OdinInspector;
using Caffeine.Editor.CustomAttributes;
using UnityEngine.Events;
using UnityEditor;
using Caffeine.Flow.Nodes.Events;
using Caffeine.Flow.Nodes.Actions;
using Sirenix.OdinInspector.Editor;
using Sirenix.Utilities.Editor;
using Sirenix.Utilities;
using Caffeine.Runtime.Tools;

namespace Caffeine.Runtime.Course
{
    [Serializable]
    public class Step
    {
        [HideInInspector]
        public int index;
        /// <summary>
        /// Objective.StepValues matches this GUID string when choosing a step to change to, and
        /// UpdateCourseNodeEvents compares it with each node event's stepID. If it changes, node
        /// events that carry the old id are removed on the next update.
        /// </summary>
        [ExportForMetaData]
        [HideInInspector]
        public string idString;

        [TabGroup("Course", "Info")]
        public Boolean AR;

        [TabGroup("Course", "Info")]
        [TextArea(1, 40)]
        [LabelText("Slide")]
        [HideInInspector]
        public string slideText;

        [TabGroup("Course", "Info")]
        [TextArea(5, 40)]
        public string stepInstructions;

        [Tooltip("Double Click The Audio Clip Below To Play")]
        [TabGroup("Course", "Info")]
        [AssetsOnly]
        public AudioClip audioClip;

        /// <summary>
        /// SetInteractionSteps and UpdateCourseNodeEvents copy this value onto interactions and
        /// node events. It must be current before they run, or they stamp an outdated value; the
        /// separate index field is not read in this class.
        /// </summary>
        [HideInInspector]
        public int stepIndex;

        [TabGroup("Course", "Appearance")]
        [FoldoutGroup("Course/Appearance/Scene Setup")]
        [PropertyOrder(1)]
        [HideInInspector]
        public GameObject[] visibility_show_targets;

        [TabGroup("Course", "Appearance")]
        [FoldoutGroup("Course/Appearance/Scene Setup")]
        [HideInInspector]
        public GameObject[] visibility_hide_targets;

        [TabGroup("Course", "Appearance")]
        [FoldoutGroup("Course/Appearance/Transform Override")]
        [HideInInspector]
        [PropertyOrder(0)]
        public Vector3 _position;

        [TabGroup("Course", "Appearance")]
        [FoldoutGroup("Course/Appearance/Transform Override")]
        [HideInInspector]

        [PropertyOrder(0)]
        public Vector3 _rotation;

        /// <summary>
        /// Scale and zoom default to the identity values (1, 1, 1) and 1, while position and
        /// rotation default to zero vectors.
        /// </summary>
        [HideInInspector]

        [PropertyOrder(0)]
        [TabGroup("Course", "Appearance")]
        [FoldoutGroup("Course/Appearance/Transform Override")]
        public Vector3 _scale = new Vector3(1, 1, 1);

        [HideInInspector]
        [PropertyOrder(0)]
        [TabGroup("Course", "Appearance")]
        [FoldoutGroup("Course/Appearance/Transform Override")]
        public float _zoomScale = 1;

        [TabGroup("Course", "Appearance")]
        [FoldoutGroup("Course/Appearance/Labeling")]
        [LabelText("Labels")]
        [PropertyOrder(2)]
        public List<CourseLabel> labels;




        [PropertyOrder(3)]
        [LabelText("Highlights")]
        [TabGroup("Course", "Appearance")]
        [FoldoutGroup("Course/Appearance/Highlights")]
        public List<CourseHighlight3D> highLights;

        [PropertyOrder(4)]
        [LabelText("Animations")]
        [TabGroup("Course", "Appearance")]
        [FoldoutGroup("Course/Appearance/Animations")]
        public List<CourseAnimation> animations;

        /// <summary>
        /// This is the only list here given an initial empty value; the others may be null, which
        /// is why the interaction methods check each list for null before use.
        /// </summary>
        [HideInInspector]
        [PropertyOrder(5)]
        [TabGroup("Course", "Appearance")]
        [FoldoutGroup("Course/Appearance/Material Swap")]
        public List<SwapTarget> swapTargets = new List<SwapTarget>();


        [Tooltip("This toggle allows the user to select an object and pull it to their hands in VR.")]
        [TabGroup("Course", "Interactivity")]
        [LabelText("Allow Examination")]
        [PropertySpace(5f, 5f)]
        public Boolean allowExamination;

        /// <summary>
        /// Interactions hold references to this list, so any change re-runs SetInteractionSteps to
        /// hand them the current list.
        /// </summary>
        [Tooltip("Supporting Model Materials (i.e. Video Files, Images, Text")]
        [TabGroup("Course", "Interactivity")]
        [LabelText("Media Attachments")]
        [OnValueChanged("SetInteractionSteps")]
        public List<InteractiveAttachment> interactiveAttachments;

        [TabGroup("Course", "Interactivity")]
        [LabelText("Animation Attachments")]
        [OnValueChanged("SetInteractionSteps")]
        public List<AnimationAttachment> animationAttachments;

        [Tooltip("Step Level Objectives (i.e. Actions like selecting a model)")]
        [TabGroup("Course", "Interactivity")]
        [LabelText("Objectives")]
        [ListDrawerSettings(ShowFoldout = true, ShowIndexLabels = true, ListElementLabelName = "objectiveTitle")]
        [ExportForMetaData]
        public List<Objective> objectives;

        /// <summary>
        /// Besides re-running SetInteractionSteps, adding to or removing from this list goes
        /// through the Before/After pair named here; the After handler resets the new element's
        /// node events.
        /// </summary>
        [TabGroup("Course", "Interactivity")]
        [LabelText("Trigger Interactions")]
        [OnValueChanged("SetInteractionSteps")]
        [OnCollectionChanged("BeforeTriggerInteractions", "AfterTriggerInteractions")]
        public List<TriggerInteraction> triggerInteractions;

        [TabGroup("Course", "Interactivity")]
        [LabelText("Click Interactions")]
        [OnValueChanged("SetInteractionSteps")]
        [OnCollectionChanged("BeforeClickInteractions", "AfterClickInteractions")]
        public List<ClickInteraction> clickInteractions;

        [TabGroup("Course", "Interactivity")]
        [LabelText("Hold Interactions")]
        [OnValueChanged("SetInteractionSteps")]
        [OnCollectionChanged("BeforeHoldInteractions", "AfterHoldInteractions")]
        public List<HoldInteraction> holdInteractions;

        /// <summary>
        /// A to B interactions have no collection-change handlers, so a newly added one keeps
        /// whatever nodeEvents it was created with, and SetInteractionSteps gives them only the
        /// step index.
        /// </summary>
        [TabGroup("Course", "Interactivity")]
        [LabelText("A to B Interactions")]
        [OnValueChanged("SetInteractionSteps")]
        public List<AtoBInteraction> AtoBInteractions;


        [HideInInspector]
        [TabGroup("Course", "Info")]
        [LabelText("Heatmapping")]
        public Boolean recordHeatmap = false;

        [TabGroup("Course", "Interactivity")]
        [LabelText("Interactables")]
        public List<InteractableObject> interactables;

        [HideInInspector]
        public string displayIndex;

        [TabGroup("Course", "Preview")]
        [LabelText("Block Next Navigation")]
        public Boolean disableNextNavigation;

        [TabGroup("Course", "Preview")]
        [LabelText("Camera Auto Focus")]
        public Boolean _CameraFocus = false;

        /// <summary>
        /// Shown only while camera auto focus is off.
        /// </summary>
        [HideLabel]
        [HideIf("_CameraFocus", true)]
        [TabGroup("Course", "Preview")]
        public CameraStepSettings cameraSettings;

        [PropertySpace(SpaceBefore = 5, SpaceAfter = 0)]
        [LabelText("Object Animations")]
        [TabGroup("Course", "Preview")]
        public List<StepObjectSetting> objectSettings;


        /// <summary>
        /// idString has no initializer, so it is null when the constructor body runs and the check
        /// always passes; every new Step starts with a fresh GUID.
        /// </summary>
        public Step()
        {
            if(string.IsNullOrEmpty(idString))
            {
                idString = System.Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// Defaults to an empty title; this is the label shown for the step in the step-change
        /// dropdown built by Objective.StepValues.
        /// </summary>
        [TabGroup("Course", "Info")]
        [TextArea(1, 40)]
        [LabelText("Title")]
        [ExportForMetaData]
        public string titleText = "";



        /// <summary>
        /// Invoked through the OnValueChanged attributes above and also callable from code.
        /// Trigger, click and hold interactions receive the step's own list objects rather than
        /// copies, so later in-place edits to those lists are visible to them, while replacing a
        /// list needs another call. A null objectives or attachment list is passed on as null.
        /// </summary>
        public void SetInteractionSteps()
        {
            if (triggerInteractions != null)
            {
                foreach (TriggerInteraction interaction in triggerInteractions)
                {
                    interaction.stepIndex = this.stepIndex;
                    interaction.stepObjectiveList = this.objectives;
                    interaction.stepAnimationAttachments = this.animationAttachments;
                    interaction.stepInteractiveAttachments = this.interactiveAttachments;
                }
            }

            if (clickInteractions != null)
            {
                foreach (ClickInteraction interaction in clickInteractions)
                {
                    interaction.stepIndex = this.stepIndex;
                    interaction.stepObjectiveList = this.objectives;
                    interaction.stepAnimationAttachments = this.animationAttachments;
                    interaction.stepInteractiveAttachments = this.interactiveAttachments;
                }
            }

            if (holdInteractions != null)
            {
                foreach (HoldInteraction interaction in holdInteractions)
                {
                    interaction.stepIndex = this.stepIndex;
                    interaction.stepObjectiveList = this.objectives;
                    interaction.stepAnimationAttachments = this.animationAttachments;
                    interaction.stepInteractiveAttachments = this.interactiveAttachments;
                }
            }

            // A to B interactions carry no objective or attachment references; they only receive
            // the step index.
            if (AtoBInteractions != null)
            {
                foreach (AtoBInteraction interaction in AtoBInteractions)
                {
                    interaction.stepIndex = this.stepIndex;
                }
            }
            // Runs last so node events pick up the stepIndex just assigned.
            UpdateCourseNodeEvents();

        }

        /// <summary>
        /// Every trigger, click, hold and A to B interaction reached here must have a non-null
        /// nodeEvents list; null entries inside a list are skipped.
        /// </summary>
        public void UpdateCourseNodeEvents()
        {
            if (clickInteractions != null)
            {
                for (int i = 0; i < clickInteractions.Count; i++)
                {
                    // Walks backwards so removing an entry does not shift entries not yet visited.
                    // Example: with nodes [A, B, C] and B from another step, C is seen at 2, B at
                    // 1 is removed leaving [A, C], then A is seen at 0, so nothing is skipped.
                    for (int node = clickInteractions[i].nodeEvents.Count - 1; node >= 0; node--)
                    {
                        var clickNode = clickInteractions[i].nodeEvents[node];

                        if (clickNode == null)
                        {
                            continue;
                        }
                        else
                        {
                            // A node with an empty stepID counts as belonging to this step and is
                            // kept. Example: if this step's id is "x", a node tagged "y" is
                            // removed, while nodes tagged "x" or "" stay.
                            if (!String.IsNullOrEmpty(clickNode.stepID) && clickNode.stepID != this.idString)
                            {
                                clickInteractions[i].nodeEvents.Remove(clickNode);
                            }
                            // i is the interaction's position in clickInteractions, so reordering
                            // the list changes the stamped value on the next run.
                            clickNode.clickInteractionIndex = i;
                            clickNode.stepIndex = this.stepIndex;

                        }
                    }
                }
            }
            // The same pruning and stamping applies to trigger interactions, writing
            // triggerInteractionIndex.
            if (triggerInteractions != null)
            {
                for (int i = 0; i < triggerInteractions.Count; i++)
                {
                    for (int node = triggerInteractions[i].nodeEvents.Count - 1; node >= 0; node--)
                    {
                        var triggerNode = triggerInteractions[i].nodeEvents[node];

                        if (triggerNode == null)
                        {
                            continue;
                        }
                        else
                        {
                            if (!String.IsNullOrEmpty(triggerNode.stepID) && triggerNode.stepID != this.idString)
                            {
                                triggerInteractions[i].nodeEvents.Remove(triggerNode);
                            }
                            triggerNode.triggerInteractionIndex = i;
                            triggerNode.stepIndex = this.stepIndex;
                        }
                    }
                }
            }
            // The same applies to hold interactions, writing holdInteractionIndex.
            if (holdInteractions != null)
            {
                for (int i = 0; i < holdInteractions.Count; i++)
                {
                    for (int node = holdInteractions[i].nodeEvents.Count - 1; node >= 0; node--)
                    {
                        var holdNode = holdInteractions[i].nodeEvents[node];

                        if (holdNode == null)
                        {
                            continue;
                        }
                        else
                        {
                            if (!String.IsNullOrEmpty(holdNode.stepID) && holdNode.stepID != this.idString)
                            {
                                holdInteractions[i].nodeEvents.Remove(holdNode);
                            }

                            holdNode.holdInteractionIndex = i;
                            holdNode.stepIndex = this.stepIndex;
                        }
                    }

                }
            }
            // The same applies to A to B interactions, writing AtoBInteractionIndex.
            if (AtoBInteractions != null)
            {
                for (int i = 0; i < AtoBInteractions.Count; i++)
                {
                    for (int node = AtoBInteractions[i].nodeEvents.Count - 1; node >= 0; node--)
                    {
                        var atoBEvent = AtoBInteractions[i].nodeEvents[node];

                        if (atoBEvent == null)
                        {
                            continue;
                        }
                        else
                        {
                            if (!String.IsNullOrEmpty(atoBEvent.stepID) && atoBEvent.stepID != this.idString)
                            {
                                AtoBInteractions[i].nodeEvents.Remove(atoBEvent);
                            }
                            atoBEvent.AtoBInteractionIndex = i;
                            atoBEvent.stepIndex = this.stepIndex;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Empty before handler; the collection-change attribute on triggerInteractions names both
        /// a before and an after method.
        /// </summary>
        public void BeforeTriggerInteractions(CollectionChangeInfo info, object value)
        {
        }

        /// <summary>
        /// Acts only on additions, where info.Value is the new element; it gets an empty node event
        /// list so it starts without nodes. Removals and other changes are ignored.
        /// </summary>
        public void AfterTriggerInteractions(CollectionChangeInfo info, object value)
        {
            if (info.ChangeType == CollectionChangeType.Add)
            {
                ((TriggerInteraction)info.Value).nodeEvents = new List<TelraFen_CourseTriggerInteractionNode>();
            }
        }
        public void BeforeClickInteractions(CollectionChangeInfo info, object value)
        {
        }

        /// <summary>
        /// Same reset for a newly added click interaction.
        /// </summary>
        public void AfterClickInteractions(CollectionChangeInfo info, object value)
        {
            if (info.ChangeType == CollectionChangeType.Add)
            {
                ((ClickInteraction)info.Value).nodeEvents = new List<TelraFen_CourseClickInteractionNode>();

            }
        }
        public void BeforeHoldInteractions(CollectionChangeInfo info, object value)
        {
        }

        /// <summary>
        /// Same reset for a newly added hold interaction.
        /// </summary>
        public void AfterHoldInteractions(CollectionChangeInfo info, object value)
        {
            if (info.ChangeType == CollectionChangeType.Add)
            {
                ((HoldInteraction)info.Value).nodeEvents = new List<TelraFen_CourseHoldInteractionNode>();
            }
        }
    }
}
