/*
 * Custom body for the A-to-B reset node with two popup-styled buttons: one picks a course step,
 * the other one of that step's A-to-B interactions. A click queues a GenericMenu on the window's
 * late-GUI callback. Picking an item calls SetStep or SetAToB, which write the node's fields with
 * undo and dirty marking. The labels drawn over the buttons come from the cached step and the
 * stepName and aToBName fields, so they show the last text computed. The course is found in the
 * open scene and cached; without one the body draws nothing.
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
	[CustomNodeEditor(typeof(TelraFen_AtoBResetNode))]

	public class TelraFen_AtoBResetNodeEditor : TelraFen_UpdatableNodeEditor
	{
		private Runtime.Course.Course course;
		private int stepIndex;

		private GUIStyle PopupLabelStyle;

		public override void OnBodyGUI()
		{
			// The search runs only while the cached reference is null, so it repeats on each
			// repaint until a course exists.
			if (course == null)
				course = FindObjectOfType<Runtime.Course.Course>();
			if (course == null)
				return;

			TelraFen_AtoBResetNode node = (TelraFen_AtoBResetNode)target;

			base.OnBodyGUI();
			PopupLabelStyle = new GUIStyle(GUI.skin.label)
			{
				fontSize = 12,
				alignment = TextAnchor.MiddleLeft,
				padding = new RectOffset(4, 14, 0, 0)
			};
			serializedObject.Update();
			EditorGUILayout.LabelField("Step and A to B:");

			// One layout line is reserved and split by hand: each field is the line width divided
			// by 2.1, and the second starts at the midpoint, leaving a gap; a 210 px line gives
			// two 100 px fields at x 0 and 105.
			var labelRect = GUILayoutUtility.GetRect(GUIContent.none, GUIStyle.none);
			float numberDataFieldWidth = labelRect.width / 2.1f;
			var numberFieldRect = new Rect(labelRect.position, new Vector2(numberDataFieldWidth, labelRect.height + 2));
			var maskDataFieldRect = new Rect(new Vector2(labelRect.x + labelRect.width / 2,labelRect.y), new Vector2(numberDataFieldWidth, labelRect.height + 2));

			// The buttons have no content; the selected names are drawn over them as labels.
			if (GUI.Button(numberFieldRect, GUIContent.none, new GUIStyle(EditorStyles.popup)
			{
				fixedHeight = labelRect.height + 2
			}))
			{
				// The menu opens after the current GUI pass, not inside the button handler.
				NodeEditorWindow.current.onLateGUI += () => ShowStepsAtMouse();
			}
			if (!string.IsNullOrEmpty(node.stepID))
			{
				// On the first pass the step is only looked up, so its name appears from the next
				// repaint; the number is its 1-based position in the course.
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
				NodeEditorWindow.current.onLateGUI += () => ShowAToBsAtMouse();
			}
			if (!string.IsNullOrEmpty(node.stepID) && node.aToBIndex != -1)
			{
				// The name is refreshed only while the index is in range; otherwise the previous
				// text is drawn.
				if (step != null && node.aToBIndex < step.AtoBInteractions.Count)
					aToBName = (node.aToBIndex + 1) + ". " + step.AtoBInteractions[node.aToBIndex].Title;
				GUI.Label(maskDataFieldRect, aToBName, PopupLabelStyle);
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
			// Items are numbered from 1, and each closure captures its own copy of the loop index
			// so each item selects its own step.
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

		public void ShowAToBsAtMouse()
		{
			if (course == null)
				course = FindObjectOfType<Runtime.Course.Course>();
			if (course == null)
				return;
			// The step is resolved again from the node's stored ID when the menu opens; with no
			// step chosen, no menu appears.
			step = course.steps.FirstOrDefault(step => step.idString == ((TelraFen_AtoBResetNode)target).stepID);
			if (step == null)
				return;
			var menu = new GenericMenu();
			for (int i = 0; i < step.AtoBInteractions.Count; i++)
			{
				int index = i;
				menu.AddItem(new GUIContent((i + 1) + ". " + step.AtoBInteractions[i].Title), false, () => {
					SetAToB(index);
				});
			}
			// Display the menu under the mouse position
			var pos = new Rect(Event.current.mousePosition, new Vector2(0, 0));
			menu.DropDown(pos);
		}

		public void SetStep(int stepIndex)
		{
			// A different step clears the A-to-B index to -1, since an index only has meaning
			// within its step. Picking the same step again changes nothing and records no undo.
			if (((TelraFen_AtoBResetNode)target).stepID != course.steps[stepIndex].idString)
			{
				Undo.RecordObject(target, "Set Step");
				((TelraFen_AtoBResetNode)target).stepID = course.steps[stepIndex].idString;
				((TelraFen_AtoBResetNode)target).aToBIndex = -1;
				EditorUtility.SetDirty(target);
			}
			// The cached step is refreshed either way, so the labels and the second menu follow
			// the selection.
			step = course.steps.FirstOrDefault(step => step.idString == ((TelraFen_AtoBResetNode)target).stepID);
			serializedObject.ApplyModifiedProperties();
			serializedObject.Update();
		}

		public void SetAToB(int oIndex)
		{
			Undo.RecordObject(target, "Set A to B");
			((TelraFen_AtoBResetNode)target).aToBIndex = oIndex;
			EditorUtility.SetDirty(target);
			serializedObject.ApplyModifiedProperties();
			serializedObject.Update();
		}

		Step step;
		string stepName;
		string aToBName;

		public override int GetWidth()
		{
			return 250;
		}
	}
}
