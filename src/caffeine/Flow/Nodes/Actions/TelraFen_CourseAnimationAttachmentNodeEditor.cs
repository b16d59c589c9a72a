/*
 * Custom body for the animation attachment node with two popup-styled buttons: one picks a course
 * step, the other one of that step's animation attachments, listed by textTitleText. A click
 * queues a GenericMenu on the window's late-GUI callback, and picking an item calls SetStep or
 * SetAttachment to write the node's fields with undo and dirty marking. The labels drawn over the
 * buttons come from the cached step and from stepName and attachmentName, which keep their last
 * computed text. The course is found in the scene and cached; without one the body draws nothing.
 */
using XNodeEditor;
using UnityEngine;
using Caffeine.Flow.Nodes.Events;
using UnityEditor;
using System;
using Caffeine.Runtime.Course;
using System.Linq;

namespace Caffeine.Flow.Nodes.Actions
{
	[CustomNodeEditor(typeof(TelraFen_CourseAnimationAttachmentNode))]

	public class TelraFen_CourseAnimationAttachmentNodeEditor : TelraFen_UpdatableNodeEditor
	{
		private Runtime.Course.Course course;
		private int stepIndex;

		private GUIStyle PopupLabelStyle;

		public override void OnBodyGUI()
		{
			// The course is searched for again on each repaint while none has been found.
			if (course == null)
				course = FindObjectOfType<Runtime.Course.Course>();
			if (course == null)
				return;

			TelraFen_CourseAnimationAttachmentNode node = (TelraFen_CourseAnimationAttachmentNode)target;

			base.OnBodyGUI();
			PopupLabelStyle = new GUIStyle(GUI.skin.label)
			{
				fontSize = 12,
				alignment = TextAnchor.MiddleLeft,
				padding = new RectOffset(4, 14, 0, 0)
			};
			serializedObject.Update();
			EditorGUILayout.LabelField("Step and Attachment:");

			// One layout line is split by hand into two fields, each the line width divided by
			// 2.1, the second starting at the midpoint; a 420 px line gives 200 px fields at x 0
			// and 210.
			var labelRect = GUILayoutUtility.GetRect(GUIContent.none, GUIStyle.none);
			float numberDataFieldWidth = labelRect.width / 2.1f;
			var numberFieldRect = new Rect(labelRect.position, new Vector2(numberDataFieldWidth, labelRect.height + 2));
			var maskDataFieldRect = new Rect(new Vector2(labelRect.x + labelRect.width / 2,labelRect.y), new Vector2(numberDataFieldWidth, labelRect.height + 2));

			// The empty popup buttons only catch clicks; the selected names are drawn over them as
			// labels afterward.
			if (GUI.Button(numberFieldRect, GUIContent.none, new GUIStyle(EditorStyles.popup)
			{
				fixedHeight = labelRect.height + 2
			}))
			{
				// The menu is deferred to the late-GUI callback so it opens after the current GUI
				// pass.
				NodeEditorWindow.current.onLateGUI += () => ShowStepsAtMouse();
			}
			if (!string.IsNullOrEmpty(node.stepID))
			{
				// The first pass only resolves the step, so its 1-based position and title appear
				// from the next repaint.
				if (step == null)
				{
					step = course.steps.FirstOrDefault(step => step.idString == node.stepID);
				}
				else
				{
					stepName = (course.steps.IndexOf(step) + 1) + ". " + step.titleText;
				}
				GUI.Label(numberFieldRect, stepName, PopupLabelStyle);
			}

			if (GUI.Button(maskDataFieldRect, GUIContent.none, new GUIStyle(EditorStyles.popup)
			{
				fixedHeight = labelRect.height + 2
			}))
			{
				NodeEditorWindow.current.onLateGUI += () => ShowAttachmentsAtMouse();
			}
			if (!string.IsNullOrEmpty(node.stepID) && node.attachmentIndex != -1)
			{
				// An out-of-range index leaves the previous attachment text in place.
				if (step != null && node.attachmentIndex < step.animationAttachments.Count)
					attachmentName = (node.attachmentIndex + 1) + ". " + step.animationAttachments[node.attachmentIndex].textTitleText;
				GUI.Label(maskDataFieldRect, attachmentName, PopupLabelStyle);
			}
			serializedObject.ApplyModifiedProperties();
		}

		public void ShowStepsAtMouse()
		{
			if (course == null)
				course = FindObjectOfType<Runtime.Course.Course>();
			if (course == null)
				return;
			var menu = new GenericMenu();
			// Each closure captures its own index copy, so each numbered item selects its own
			// step.
			for (int i = 0; i < course.steps.Count; i++)
			{
				int index = i;
				menu.AddItem(new GUIContent((i + 1) + ". " + course.steps[i].titleText), false, () => {
					SetStep(index);
				});
			}
			// Display the menu under the mouse position
			var pos = new Rect(Event.current.mousePosition, new Vector2(0, 0));
			menu.DropDown(pos);
		}

		public void ShowAttachmentsAtMouse()
		{
			if (course == null)
				course = FindObjectOfType<Runtime.Course.Course>();
			if (course == null)
				return;
			// The step is resolved from the node's stored ID when the menu opens; with no step
			// selected, no menu is shown.
			step = course.steps.FirstOrDefault(step => step.idString == ((TelraFen_CourseAnimationAttachmentNode)target).stepID);
			if (step == null)
				return;
			var menu = new GenericMenu();
			for (int i = 0; i < step.animationAttachments.Count; i++)
			{
				int index = i;
				menu.AddItem(new GUIContent((i + 1) + ". " + step.animationAttachments[i].textTitleText), false, () => {
					SetAttachment(index);
				});
			}
			// Display the menu under the mouse position
			var pos = new Rect(Event.current.mousePosition, new Vector2(0, 0));
			menu.DropDown(pos);
		}

		public void SetStep(int stepIndex)
		{
			// Undo is recorded before the comparison, so picking the same step again still adds an
			// undo entry and marks the node dirty.
			Undo.RecordObject(target, "Set Step");
			// A new step resets the attachment index to -1, because an index only has meaning
			// within its step.
			if (((TelraFen_CourseAnimationAttachmentNode)target).stepID != course.steps[stepIndex].idString)
			{
				((TelraFen_CourseAnimationAttachmentNode)target).stepID = course.steps[stepIndex].idString;
				((TelraFen_CourseAnimationAttachmentNode)target).attachmentIndex = -1;
			}
			// The cached step follows the node's stored ID, so the labels and the attachment menu
			// match the selection.
			step = course.steps.FirstOrDefault(step => step.idString == ((TelraFen_CourseAnimationAttachmentNode)target).stepID);
			EditorUtility.SetDirty(target);
			serializedObject.ApplyModifiedProperties();
			serializedObject.Update();
		}

		public void SetAttachment(int oIndex)
		{
			Undo.RecordObject(target, "Set Attachment");
			((TelraFen_CourseAnimationAttachmentNode)target).attachmentIndex = oIndex;
			EditorUtility.SetDirty(target);
			serializedObject.ApplyModifiedProperties();
			serializedObject.Update();
		}

		Step step;
		string stepName;
		string attachmentName;

		public override int GetWidth()
		{
			return 250;
		}
	}
}
