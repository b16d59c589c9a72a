/*
 * Serializable inspector description of how a pair of colliders reacts on trigger enter, exit and
 * stay within one course step. The TriggerAction chosen for enter, and separately for exit,
 * decides which fields the Odin inspector shows: UnityEvent lists, an index into the step's
 * objectives, animation attachments or interactive attachments, a media attachment, or a course
 * animation event. The index fields take their choices from stepObjectives, stepAnimations and
 * stepAttachments. Those read the hidden step lists. All fields sit in one foldout titled by
 * Title.
 */
using Caffeine.Flow.Nodes.Events;
using Caffeine.Runtime.Attachments;
using Caffeine.Runtime.Course;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;

namespace Caffeine.Runtime.Interactions
{
    [Serializable]
    public class TriggerInteraction
    {
        /// <summary>
        /// stepIndex and the three lists below are hidden. Each list must be non-null before its
        /// dropdown is drawn, because the builders read Count directly.
        /// </summary>
        [HideInInspector]
        public int stepIndex;
        [HideInInspector]
        public List<Objective> stepObjectiveList;
        [HideInInspector]
        public List<AnimationAttachment> stepAnimationAttachments;
        [HideInInspector]
        public List<InteractiveAttachment> stepInteractiveAttachments;

        /// <summary>
        /// Feeds Title. For example, Name "Door" gives the foldout "Trigger for Door".
        /// </summary>
        public string Name;
        [Required]
        [FoldoutGroup("$Title")]
        public Collider colliderReceiver;
        [Required]
        [FoldoutGroup("$Title")]
        public Collider target;
        [Required]
        [TitleAttribute("Trigger Enter")]
        [FoldoutGroup("$Title")]
        public TriggerAction TriggerEnter;
        [ShowIf("TriggerEnter", TriggerAction.UNITYEVENT)]
        [FoldoutGroup("$Title")]
        public List<UnityEvent> TriggerEnterEvent;
        [ShowIf("TriggerEnter", TriggerAction.UNITYEVENT)]
        [FoldoutGroup("$Title")]
        public List<VectorEvent> TriggerEnterVectorEvent;
        /// <summary>
        /// Holds a list position, not an ID. The dropdown stores i, so reordering the step's
        /// objectives changes which objective this points to.
        /// </summary>
        [ShowIf("TriggerEnter", TriggerAction.OBJECTIVE)]
        [ValueDropdown("stepObjectives")]
        [FoldoutGroup("$Title")]
        public int TriggerEnterObjective;
        /// <summary>
        /// Position in stepAnimationAttachments, chosen through stepAnimations.
        /// </summary>
        [ShowIf("TriggerEnter", TriggerAction.ANIMATION_ATTACHMENT)]
        [ValueDropdown("stepAnimations")]
        [FoldoutGroup("$Title")]
        public int TriggerEnterAnimation;
        /// <summary>
        /// Position in stepInteractiveAttachments, chosen through stepAttachments.
        /// </summary>
        [ShowIf("TriggerEnter", TriggerAction.MEDIA_ATTACHMENT)]
        [ValueDropdown("stepAttachments")]
        [FoldoutGroup("$Title")]
        public int TriggerEnterAttachment;
        /// <summary>
        /// For MEDIA, a direct attachment is used instead of an index.
        /// </summary>
        [ShowIf("TriggerEnter", TriggerAction.MEDIA)]
        [FoldoutGroup("$Title")]
        public ObjectiveAttachment TriggerEntermedia;
        [ShowIf("TriggerEnter", TriggerAction.ANIMATION)]
        [FoldoutGroup("$Title")]
        public CourseAnimationEvent TriggerEnterAnim;
        /// <summary>
        /// The exit fields mirror the enter ones and depend only on TriggerExit, so enter and exit
        /// can use different kinds of action.
        /// </summary>
        [Required]
        [TitleAttribute("Trigger Exit")]
        [FoldoutGroup("$Title")]
        public TriggerAction TriggerExit;
        [ShowIf("TriggerExit", TriggerAction.UNITYEVENT)]
        [FoldoutGroup("$Title")]
        public List<UnityEvent> TriggerExitEvent;
        [ShowIf("TriggerExit", TriggerAction.UNITYEVENT)]
        [FoldoutGroup("$Title")]
        public List<VectorEvent> TriggerExitVectorEvent;
        [ShowIf("TriggerExit", TriggerAction.OBJECTIVE)]
        [ValueDropdown("stepObjectives")]
        [FoldoutGroup("$Title")]
        public int TriggerExitObjective;
        [ShowIf("TriggerExit", TriggerAction.ANIMATION_ATTACHMENT)]
        [ValueDropdown("stepAnimations")]
        [FoldoutGroup("$Title")]
        public int TriggerExitAnimation;
        [ShowIf("TriggerExit", TriggerAction.MEDIA_ATTACHMENT)]
        [ValueDropdown("stepAttachments")]
        [FoldoutGroup("$Title")]
        public int TriggerExitAttachment;
        [ShowIf("TriggerExit", TriggerAction.MEDIA)]
        [FoldoutGroup("$Title")]
        public ObjectiveAttachment TriggerExitmedia;
        [ShowIf("TriggerExit", TriggerAction.ANIMATION)]
        [FoldoutGroup("$Title")]
        public CourseAnimationEvent TriggerExitAnim;
        /// <summary>
        /// Stay events have no action selector and are always shown.
        /// </summary>
        [TitleAttribute("Trigger Stay")]
        [FoldoutGroup("$Title")]
        public List<UnityEvent> TriggerStayEvent;
        [FoldoutGroup("$Title")]
        public List<VectorEvent> TriggerStayVectorEvent;

        /// <summary>
        /// Odin resolves "$Title" in every FoldoutGroup to this property, so all fields share one
        /// foldout named after Name.
        /// </summary>
        public string Title => "Trigger for " + Name;

        /// <summary>
        /// Starts empty here and in the constructor, so a new instance has an empty list rather
        /// than null.
        /// </summary>
        [HideInInspector]
        public List<TelraFen_CourseTriggerInteractionNode> nodeEvents = new List<TelraFen_CourseTriggerInteractionNode>();
        //Constructor
        public TriggerInteraction()
        {
            nodeEvents = new List<TelraFen_CourseTriggerInteractionNode>();
        }


        /// <summary>
        /// Labels each entry as "index: title" and stores the index as its value. For example,
        /// objective 2 titled "Open valve" shows as "2: Open valve" and stores 2.
        /// </summary>
        public ValueDropdownList<int> stepObjectives()
        {
            ValueDropdownList<int> objDropDown = new ValueDropdownList<int>();
            for (int i = 0; i < stepObjectiveList.Count; i++)
            {
                objDropDown.Add(i + ": " + stepObjectiveList[i].objectiveTitle, i);
            }
            return objDropDown;

        }

        /// <summary>
        /// Same scheme over the animation attachments, labelled by textTitleText.
        /// </summary>
        public ValueDropdownList<int> stepAnimations()
        {
            ValueDropdownList<int> objDropDown = new ValueDropdownList<int>();
            for (int i = 0; i < stepAnimationAttachments.Count; i++)
            {
                objDropDown.Add(i + ": " + stepAnimationAttachments[i].textTitleText, i);
            }
            return objDropDown;

        }
        /// <summary>
        /// Labels each interactive attachment with the title field that matches its type. A type
        /// outside these six cases gets no entry, so the listed indices can skip numbers while
        /// still matching list positions.
        /// </summary>
        public ValueDropdownList<int> stepAttachments()
        {
            ValueDropdownList<int> objDropDown = new ValueDropdownList<int>();
            for (int i = 0; i < stepInteractiveAttachments.Count; i++)
            {
                switch (stepInteractiveAttachments[i].type)
                {
                    case Attachment_Type.PDF:
                        {
                            objDropDown.Add(i + ": " + stepInteractiveAttachments[i].pdfTitleText, i);
                            break;
                        }
                    case Attachment_Type.URL:
                        {
                            objDropDown.Add(i + ": " + stepInteractiveAttachments[i].urlTitleText, i);
                            break;
                        }
                    case Attachment_Type.TEXT:
                        {
                            objDropDown.Add(i + ": " + stepInteractiveAttachments[i].textTitleText, i);
                            break;
                        }
                    case Attachment_Type.IMAGE:
                        {
                            objDropDown.Add(i + ": " + stepInteractiveAttachments[i].imageTitleText, i);
                            break;
                        }
                    case Attachment_Type.AUDIO:
                        {
                            objDropDown.Add(i + ": " + stepInteractiveAttachments[i].audioTitleText, i);
                            break;
                        }
                    case Attachment_Type.VIDEO:
                        {
                            objDropDown.Add(i + ": " + stepInteractiveAttachments[i].videoTitleText, i);
                            break;
                        }
                }
            }
            return objDropDown;

        }
    }

    /// <summary>
    /// A UnityEvent with one Vector3 argument, declared as a concrete serializable class so Unity
    /// can store it.
    /// </summary>
    [System.Serializable]
    public class VectorUnityEvent : UnityEvent<Vector3>
    {
    }
}
