/*
 * Configures what happens when one collider is clicked (or touched in VR) during a course step.
 * The Action enum picks which payload field the inspector shows and uses. The three hidden step
 * lists are filled in from outside, and the dropdown methods turn them into index pickers.
 * ActionObjective, ActionAnimation and ActionAttachment therefore store positions in those lists,
 * not references to the items.
 */
using Caffeine.Flow.Nodes.Events;
using Caffeine.Runtime.Attachments;
using Caffeine.Runtime.Course;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Caffeine.Runtime.Interactions
{

    [System.Serializable]
    public class ClickInteraction
    {
        [HideInInspector]
        public int stepIndex;

        /// <summary>
        /// These lists back the dropdowns only. Reordering them changes which item a stored index
        /// points at.
        /// </summary>
        [HideInInspector]
        public List<Objective> stepObjectiveList;
        [HideInInspector]
        public List<AnimationAttachment> stepAnimationAttachments;
        [HideInInspector]
        public List<InteractiveAttachment> stepInteractiveAttachments;
        public string Title { get => "Action for " + Name; }
        public string Name;
        [FoldoutGroup("$Title")]
        public bool VRTouchMode;
        [FoldoutGroup("$Title"), Required]
        public Collider target;
        /// <summary>
        /// Only the fields whose ShowIf matches this value are shown. The others keep whatever
        /// values they had.
        /// </summary>
        [FoldoutGroup("$Title"), Required]
        public TriggerAction Action;
        [FoldoutGroup("$Title"), ShowIf("Action", TriggerAction.UNITYEVENT)]
        public List<UnityEvent> ActionEvent;
        [FoldoutGroup("$Title"), ShowIf("Action", TriggerAction.UNITYEVENT)]
        public List<VectorEvent> ActionVectorEvent;
        /// <summary>
        /// This holds an index into stepObjectiveList, chosen through stepObjectives.
        /// </summary>
        [FoldoutGroup("$Title"), ShowIf("Action", TriggerAction.OBJECTIVE), ValueDropdown("stepObjectives")]
        public int ActionObjective;
        [FoldoutGroup("$Title"), ShowIf("Action", TriggerAction.ANIMATION_ATTACHMENT), ValueDropdown("stepAnimations")]
        public int ActionAnimation;
        [FoldoutGroup("$Title"), ShowIf("Action", TriggerAction.MEDIA_ATTACHMENT), ValueDropdown("stepAttachments")]
        public int ActionAttachment;
        [FoldoutGroup("$Title"), ShowIf("Action", TriggerAction.MEDIA)]
        public ObjectiveAttachment Media;
        [FoldoutGroup("$Title"), ShowIf("Action", TriggerAction.ANIMATION)]
        public CourseAnimationEvent Animation;
        /// <summary>
        /// The constructor assigns this list as well, so every instance starts with an empty list
        /// of click nodes.
        /// </summary>
        [HideInInspector]
        public List<TelraFen_CourseClickInteractionNode> nodeEvents = new List<TelraFen_CourseClickInteractionNode>();

        public ClickInteraction()
        {
            nodeEvents = new List<TelraFen_CourseClickInteractionNode>();
        }
        /// <summary>
        /// Each entry is labelled "index: title" and stores the index itself. For example,
        /// objective 2 titled "Open valve" appears as "2: Open valve" with the value 2.
        /// </summary>
        public ValueDropdownList<int> stepObjectives()
        {
            ValueDropdownList<int> dropdown = new ValueDropdownList<int>();

            for (int i = 0; i < stepObjectiveList.Count; i++)
            {
                dropdown.Add(i.ToString() + ": " + stepObjectiveList[i].objectiveTitle, i);
            }

            return dropdown;
        }
        public ValueDropdownList<int> stepAnimations()
        {
            ValueDropdownList<int> dropdown = new ValueDropdownList<int>();

            for (int i = 0; i < stepAnimationAttachments.Count; i++)
            {
                dropdown.Add(i.ToString() + ": " + stepAnimationAttachments[i].textTitleText, i);
            }

            return dropdown;
        }

        /// <summary>
        /// The label uses whichever title field matches each attachment's type. An attachment whose
        /// type has no case gets no entry, but the others keep their own positions as values, so
        /// the indices can skip (0, 2, …).
        /// </summary>
        public ValueDropdownList<int> stepAttachments()
        {
            ValueDropdownList<int> dropdown = new ValueDropdownList<int>();

            for (int i = 0; i < stepInteractiveAttachments.Count; i++)
            {
                switch (stepInteractiveAttachments[i].type)
                {
                    case Attachment_Type.PDF:
                        dropdown.Add(i.ToString() + ": " + stepInteractiveAttachments[i].pdfTitleText, i);
                        break;
                    case Attachment_Type.URL:
                        dropdown.Add(i.ToString() + ": " + stepInteractiveAttachments[i].urlTitleText, i);
                        break;
                    case Attachment_Type.TEXT:
                        dropdown.Add(i.ToString() + ": " + stepInteractiveAttachments[i].textTitleText, i);
                        break;
                    case Attachment_Type.IMAGE:
                        dropdown.Add(i.ToString() + ": " + stepInteractiveAttachments[i].imageTitleText, i);
                        break;
                    case Attachment_Type.AUDIO:
                        dropdown.Add(i.ToString() + ": " + stepInteractiveAttachments[i].audioTitleText, i);
                        break;
                    case Attachment_Type.VIDEO:
                        dropdown.Add(i.ToString() + ": " + stepInteractiveAttachments[i].videoTitleText, i);
                        break;
                }
            }

            return dropdown;
        }
    }
}
