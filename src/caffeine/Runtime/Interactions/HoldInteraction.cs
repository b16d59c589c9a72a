/*
 * Holds the serialized settings for one hold interaction on a target collider. It defines what
 * happens when a hold starts, while it continues and when it ends. Action picks which group of
 * fields the inspector shows through ShowIf: UnityEvent lists, objective indexes, media, course
 * animations, animation attachments or interactive attachments. The hidden step lists feed the
 * three dropdown builders. Each builder turns a list into "index: title" entries, and the chosen
 * int is stored in the matching field.
 */
using Caffeine.Runtime.Course;
using System.Collections.Generic;
using Caffeine.Flow.Nodes.Events;
using Caffeine.Runtime.Attachments;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Caffeine.Runtime.Interactions
{
	[System.Serializable]
	public class HoldInteraction
	{
		/// <summary>
		/// The foldout groups use this string as their header through "$Title". For example, Name
		/// "Lever" gives "Hold Action for Lever".
		/// </summary>
		public string Title => $"Hold Action for {Name}";
	
		/// <summary>
		/// These hidden fields are never shown for editing. The dropdown methods read the three
		/// lists, and each returns an empty dropdown when its list is null.
		/// </summary>
		[HideInInspector]
		public int stepIndex;
		[HideInInspector]
		public List<Objective> stepObjectiveList;
		[HideInInspector]
		public List<AnimationAttachment> stepAnimationAttachments;
		[HideInInspector]
		public List<InteractiveAttachment> stepInteractiveAttachments;

		public string Name;

		[FoldoutGroup("$Title")]
		public bool VRTouchMode;

		[Required, FoldoutGroup("$Title")]
		public Collider target;
		[Required, FoldoutGroup("$Title")]
		public TriggerAction Action;

		/// <summary>
		/// Each phase has a plain UnityEvent list and a VectorEvent list.
		/// </summary>
		[ShowIf("Action", TriggerAction.UNITYEVENT), FoldoutGroup("$Title")]
		public List<UnityEvent> ActionStartHoldEvent;
		[ShowIf("Action", TriggerAction.UNITYEVENT), FoldoutGroup("$Title")]
		public List<VectorEvent> ActionStartHoldVectorEvent;
		[ShowIf("Action", TriggerAction.UNITYEVENT), FoldoutGroup("$Title")]
		public List<UnityEvent> ActionHoldEvent;
		[ShowIf("Action", TriggerAction.UNITYEVENT), FoldoutGroup("$Title")]
		public List<VectorEvent> ActionHoldVectorEvent;
		[ShowIf("Action", TriggerAction.UNITYEVENT), FoldoutGroup("$Title")]
		public List<UnityEvent> ActionEndHoldEvent;
		[ShowIf("Action", TriggerAction.UNITYEVENT), FoldoutGroup("$Title")]
		public List<VectorEvent> ActionEndHoldVectorEvent;
		
		/// <summary>
		/// -1 means no objective is chosen. Otherwise the value is a position in stepObjectiveList.
		/// </summary>
		[ShowIf("Action", TriggerAction.OBJECTIVE), ValueDropdown("stepObjectives"), FoldoutGroup("$Title")]
		public int ActionStartObjective = -1;
		[ShowIf("Action", TriggerAction.OBJECTIVE), ValueDropdown("stepObjectives"), FoldoutGroup("$Title")]
		public int ActionEndObjective = -1;

		[ShowIf("Action", TriggerAction.MEDIA), FoldoutGroup("$Title")]
		public ObjectiveAttachment ActionStartMedia;
		[ShowIf("Action", TriggerAction.MEDIA), FoldoutGroup("$Title")]
		public ObjectiveAttachment ActionEndMedia;
		
		[ShowIf("Action", TriggerAction.ANIMATION), FoldoutGroup("$Title")]
		public CourseAnimationEvent ActionStartAnim;

		[ShowIf("Action", TriggerAction.ANIMATION), FoldoutGroup("$Title")]
		public CourseAnimationEvent ActionEndnAim;

		/// <summary>
		/// -1 means none is chosen. Otherwise the value is a position in stepAnimationAttachments.
		/// </summary>
		[ShowIf("Action", TriggerAction.ANIMATION_ATTACHMENT), ValueDropdown("stepAnimations"), FoldoutGroup("$Title")]
		public int ActionStartAnimation = -1;

		[ShowIf("Action", TriggerAction.ANIMATION_ATTACHMENT), ValueDropdown("stepAnimations"), FoldoutGroup("$Title")]
		public int ActionEndAnimation = -1;

		/// <summary>
		/// -1 means none is chosen. Otherwise the value is a position in
		/// stepInteractiveAttachments.
		/// </summary>
		[ShowIf("Action", TriggerAction.MEDIA_ATTACHMENT), ValueDropdown("stepAttachments"), FoldoutGroup("$Title")]
		public int ActionStartAttachment = -1;

		[ShowIf("Action", TriggerAction.MEDIA_ATTACHMENT), ValueDropdown("stepAttachments"), FoldoutGroup("$Title")]
		public int ActionEndAttachment = -1;

		[HideInInspector]
		public List<TelraFen_CourseHoldInteractionNode> nodeEvents = new List<TelraFen_CourseHoldInteractionNode>();

		public HoldInteraction()
		{
			// Both the field initializer and this constructor leave nodeEvents as a new empty
			// list.
			nodeEvents = new List<TelraFen_CourseHoldInteractionNode>();
		}

		public ValueDropdownList<int> stepObjectives()
		{
			ValueDropdownList<int> objectivesList = new ValueDropdownList<int>();

			if ( stepObjectiveList == null ) return objectivesList;

			for ( int i = 0; i < stepObjectiveList.Count; i++ )
			{
				// Each entry's value is the list position i. For example, a third objective titled
				// "Open valve" becomes "2: Open valve" with value 2.
				objectivesList.Add( $"{i}: {stepObjectiveList[i].objectiveTitle}", i );
			}

			return objectivesList;
		}

		public ValueDropdownList<int> stepAnimations()
		{
			ValueDropdownList<int> animationsList = new ValueDropdownList<int>();
		
			if ( stepAnimationAttachments == null ) return animationsList;

			for ( int i = 0; i < stepAnimationAttachments.Count; i++ )
			{
				animationsList.Add( $"{i}: {stepAnimationAttachments[i].textTitleText}", i );
			}

			return animationsList;
		}

		public ValueDropdownList<int> stepAttachments()
		{
			ValueDropdownList<int> attachmentsList = new ValueDropdownList<int>();

			if ( stepInteractiveAttachments == null ) return attachmentsList;

			for ( int i = 0; i < stepInteractiveAttachments.Count; i++ )
			{
				// The label uses the title field that belongs to the attachment's type. A type
				// with no case here, such as NONE, adds no entry, but later entries still keep
				// their original list positions as values.
				switch ( stepInteractiveAttachments[i].type )
				{
					case Attachment_Type.PDF:
						attachmentsList.Add( $"{i}: {stepInteractiveAttachments[i].pdfTitleText}", i );
						break;

					case Attachment_Type.URL:
						attachmentsList.Add( $"{i}: {stepInteractiveAttachments[i].urlTitleText}", i );
						break;

					case Attachment_Type.TEXT:
						attachmentsList.Add( $"{i}: {stepInteractiveAttachments[i].textTitleText}", i );
						break;

					case Attachment_Type.IMAGE:
						attachmentsList.Add( $"{i}: {stepInteractiveAttachments[i].imageTitleText}", i );
						break;

					case Attachment_Type.AUDIO:
						attachmentsList.Add( $"{i}: {stepInteractiveAttachments[i].audioTitleText}", i );
						break;

					case Attachment_Type.VIDEO:
						attachmentsList.Add( $"{i}: {stepInteractiveAttachments[i].videoTitleText}", i );
						break;
				}
			}

			return attachmentsList;
		}
	}
}
