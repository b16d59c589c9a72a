/*
 * Draws the body of a TelraFen_ObjectiveCompletionNode with the same two-popup layout as the media
 * attachment editor, except that the second popup lists the chosen step's objectives. The node
 * keeps a step idString and an objective index; this editor resolves the step in the scene's
 * Course and caches both. Clicks queue ShowStepsAtMouse or ShowObjectivesAtMouse on the window's
 * late GUI callback. Menu choices call SetStep or SetObjective, which write the node under Undo.
 * Nothing is drawn when the scene has no Course.
 */
using System;
using System.Linq;
using Caffeine.Runtime.Course;
using UnityEditor;
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_ObjectiveCompletionNode))]
    public class TelraFen_ObjectiveCompletionNodeEditor : TelraFen_UpdatableNodeEditor
    {
        private Caffeine.Runtime.Course.Course course;
        private int stepIndex;
        private GUIStyle PopupLabelStyle;
        private string stepName;
        private string objectiveName;

        private Step step;

        public override void OnBodyGUI()
        {
            // The Course is searched for only while the cached reference is null. If none is
            // found, the whole body is skipped, base fields included.
            if (course == null) course = UnityEngine.Object.FindObjectOfType<Caffeine.Runtime.Course.Course>();
            if (course == null) return;

            TelraFen_ObjectiveCompletionNode node = target as TelraFen_ObjectiveCompletionNode;
            base.OnBodyGUI();

            PopupLabelStyle = new GUIStyle(GUI.skin.label)
                { fontSize = 12, alignment = TextAnchor.UpperLeft, padding = new RectOffset(4, 14, 0, 0) };

            // reload serialized object
            serializedObject.Update();

            EditorGUILayout.LabelField("Step and Objective:");
            Rect popupR = GUILayoutUtility.GetRect(GUIContent.none, GUIStyle.none);

            // Two buttons just under half width each (width/2.1), the second starting at the
            // midpoint.
            Rect buttonR = new Rect(popupR.position, new Vector2(popupR.width / 2.1f, popupR.height + 2));

            Rect buttonR2 = new Rect(new Vector2(popupR.x + popupR.width / 2, popupR.y),
                new Vector2(popupR.width / 2.1f, popupR.height + 2));

            if (GUI.Button(buttonR, GUIContent.none,
                new GUIStyle(EditorStyles.popup) { fixedHeight = popupR.height + 2 }))
            {
                NodeEditorWindow.current.onLateGUI += ShowStepsAtMouse;
            }

            if (!string.IsNullOrEmpty(node.stepID))
            {
                // The first resolution of step leaves stepName unchanged until the next repaint.
                // That repaint builds a 1-based label, such as "2. " plus the title.
                if (step == null)
                {
                    step = course.steps.FirstOrDefault(step => step.idString == node.stepID);
                }
                else
                {
                    stepName = (course.steps.IndexOf(step) + 1).ToString() + ". " +
                               step.titleText;
                }

                GUI.Label(buttonR, stepName, PopupLabelStyle);
            }

            if (GUI.Button(buttonR2, GUIContent.none,
                new GUIStyle(EditorStyles.popup) { fixedHeight = popupR.height + 2 }))
            {
                NodeEditorWindow.current.onLateGUI += ShowObjectivesAtMouse;
            }

            if (!string.IsNullOrEmpty(node.stepID) && node.objectiveIndex != -1)
            {
                // objectiveName updates only while the index is within the cached step's
                // objectives; a stale index keeps the previous label.
                if (step != null && node.objectiveIndex < step.objectives.Count)
                    objectiveName = (node.objectiveIndex + 1).ToString() + ". " +
                                    step.objectives[node.objectiveIndex].objectiveTitle;
                GUI.Label(buttonR2, objectiveName, PopupLabelStyle);
            }

            serializedObject.ApplyModifiedProperties();
        }

        public void ShowStepsAtMouse()
        {
            if (course == null) course = UnityEngine.Object.FindObjectOfType<Caffeine.Runtime.Course.Course>();
            if (course == null) return;

            GenericMenu menu = new GenericMenu();
            for (int i = 0; i < course.steps.Count; i++)
            {
                int index = i;
                menu.AddItem(new GUIContent((i + 1).ToString() + ". " + course.steps[i].titleText), false,
                    () =>
                    {
                        SetStep(index);
                    });
            }

            Rect pos = new Rect(Event.current.mousePosition, new Vector2(0, 0));
            menu.DropDown(pos);
        }

        public void ShowObjectivesAtMouse()
        {
            if (course == null) course = UnityEngine.Object.FindObjectOfType<Caffeine.Runtime.Course.Course>();
            if (course == null) return;

            // The step is looked up again from the node's stored id, so the objective list follows
            // the latest SetStep.
            step = course.steps.FirstOrDefault(step => step.idString == (target as TelraFen_ObjectiveCompletionNode).stepID);

            if (step == null) return;

            GenericMenu menu = new GenericMenu();
            for (int i = 0; i < step.objectives.Count; i++)
            {
                // Local copy, so each menu callback keeps its own objective index rather than the
                // shared loop variable.
                int index = i;
                menu.AddItem(new GUIContent((i + 1).ToString() + ". " + step.objectives[i].objectiveTitle), false,
                    () =>
                    {
                        SetObjective(index);
                    });
            }

            Rect pos = new Rect(Event.current.mousePosition, new Vector2(0, 0));
            menu.DropDown(pos);
        }

        public void SetStep(int stepIndex)
        {
            // Changing steps resets objectiveIndex to -1, since the old index refers to another
            // step's objectives. Choosing the same step leaves the node untouched.
            if ((target as TelraFen_ObjectiveCompletionNode).stepID != course.steps[stepIndex].idString)
            {
                Undo.RecordObject(target, "Set Step");
                (target as TelraFen_ObjectiveCompletionNode).stepID = course.steps[stepIndex].idString;
                (target as TelraFen_ObjectiveCompletionNode).objectiveIndex = -1;
                EditorUtility.SetDirty(target);
            }
             step = course.steps.FirstOrDefault(step => step.idString == (target as TelraFen_ObjectiveCompletionNode).stepID);

            // Flush and reload, so serializedObject sees the values written directly on target.
            serializedObject.ApplyModifiedProperties();
            serializedObject.Update();
        }

        public void SetObjective(int oIndex)
        {
            // Always records an Undo entry and marks the node dirty, even when the current index
            // is chosen again.
            Undo.RecordObject(target, "Set Objective");
            (target as TelraFen_ObjectiveCompletionNode).objectiveIndex = oIndex;
            EditorUtility.SetDirty(target);

            serializedObject.ApplyModifiedProperties();
            serializedObject.Update();
        }

        public override int GetWidth()
        {
            return 250;
        }
    }
}
