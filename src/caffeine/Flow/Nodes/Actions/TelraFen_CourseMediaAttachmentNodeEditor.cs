/*
 * Draws the body of a TelraFen_CourseMediaAttachmentNode as two popup-style buttons: one picks a
 * course step, the other one of that step's interactive attachments. The node stores only the
 * step's idString and an attachment index. This editor resolves them against the Course found in
 * the open scene and caches that Course and the resolved Step. A button click queues a GenericMenu
 * on the window's late GUI callback, and choosing an item calls SetStep or SetAttachment, which
 * write the node under Undo. With no Course in the scene the body draws nothing.
 */
using System;
using System.Linq;
using Caffeine.Runtime.Interactions;
using Caffeine.Runtime.Course;
using UnityEditor;
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{

    [CustomNodeEditor(typeof(TelraFen_CourseMediaAttachmentNode))]
    public class TelraFen_CourseMediaAttachmentNodeEditor : TelraFen_UpdatableNodeEditor
    {
        /// <summary>
        /// Found lazily with FindObjectOfType and reused across repaints; it is looked up again
        /// only while null.
        /// </summary>
        private Caffeine.Runtime.Course.Course course;
        private int stepIndex;
        private GUIStyle PopupLabelStyle;
        private string stepName;
        private string attachmentName;

        /// <summary>
        /// Step resolved from node.stepID. The OnBodyGUI labels, the attachment menu and SetStep
        /// all share it.
        /// </summary>
        private Step step;

        public override void OnBodyGUI()
        {
            if (course == null) course = UnityEngine.Object.FindObjectOfType<Caffeine.Runtime.Course.Course>();
            if (course == null) return;

            TelraFen_CourseMediaAttachmentNode node = target as TelraFen_CourseMediaAttachmentNode;
            base.OnBodyGUI();

            PopupLabelStyle = new GUIStyle(GUI.skin.label)
                {fontSize = 12, alignment = TextAnchor.UpperLeft, padding = new RectOffset(4, 14, 0, 0)};

            // reload serialized object
            serializedObject.Update();

            EditorGUILayout.LabelField("Step and Attachment:");
            Rect popupR = GUILayoutUtility.GetRect(GUIContent.none, GUIStyle.none);

            // Each button is width/2.1 wide, just under half, and the second starts at the
            // midpoint, which leaves a small gap. For example, a width of 210 gives two 100-wide
            // buttons at x and x+105.
            Rect buttonR = new Rect(popupR.position, new Vector2(popupR.width / 2.1f, popupR.height + 2));

            Rect buttonR2 = new Rect(new Vector2(popupR.x + popupR.width / 2, popupR.y),
                new Vector2(popupR.width / 2.1f, popupR.height + 2));

            // The button has no content of its own; the selected name is drawn over it afterwards
            // by GUI.Label.
            if (GUI.Button(buttonR, GUIContent.none,
                new GUIStyle(EditorStyles.popup) {fixedHeight = popupR.height + 2}))
            {
                // The menu is not opened here. It is registered with onLateGUI, which runs
                // ShowStepsAtMouse later in the window's GUI pass.
                NodeEditorWindow.current.onLateGUI += ShowStepsAtMouse;
            }

            if (!string.IsNullOrEmpty(node.stepID))
            {
                // On the repaint that first resolves step, stepName is left as it was; the
                // numbered name is built on the next repaint. Numbering is 1-based, so the third
                // step shows as "3. " plus its title.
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
                new GUIStyle(EditorStyles.popup) {fixedHeight = popupR.height + 2}))
            {
                NodeEditorWindow.current.onLateGUI += ShowAttachmentsAtMouse;
            }

            if (!string.IsNullOrEmpty(node.stepID) && node.attachmentIndex != -1)
            {
                // attachmentName is refreshed only when the index fits the cached step's list;
                // otherwise the last built name stays on the label. An index of -1 means nothing
                // is chosen and draws no label.
                if (step != null && node.attachmentIndex < step.interactiveAttachments.Count)
                    attachmentName = (node.attachmentIndex + 1).ToString() + ". " +
                                     AttachmentTitle(step.interactiveAttachments[node.attachmentIndex]);
                GUI.Label(buttonR2, attachmentName, PopupLabelStyle);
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
                // Copying i gives each menu callback its own index; otherwise every closure would
                // share the single for-loop variable.
                int index = i;
                menu.AddItem(new GUIContent((i + 1).ToString() + ". " + course.steps[i].titleText), false,
                    () =>
                    {
                        SetStep(index);
                    });
            }

            // A zero-size rect at the mouse position anchors the dropdown where the click
            // happened.
            Rect pos = new Rect(Event.current.mousePosition, new Vector2(0, 0));
            menu.DropDown(pos);
        }

        public void ShowAttachmentsAtMouse()
        {
            if (course == null) course = UnityEngine.Object.FindObjectOfType<Caffeine.Runtime.Course.Course>();
            if (course == null) return;

            // Re-resolves step from the node each time, so the menu lists the attachments of the
            // step currently stored. With no matching step, no menu opens.
            step = course.steps.FirstOrDefault(step => step.idString == (target as TelraFen_CourseMediaAttachmentNode).stepID);

            if (step == null) return;

            GenericMenu menu = new GenericMenu();
            for (int i = 0; i < step.interactiveAttachments.Count; i++)
            {
                int index = i;
                menu.AddItem(new GUIContent((i + 1).ToString() + ". " + AttachmentTitle(step.interactiveAttachments[i])),
                    false,
                    () =>
                    {
                        SetAttachment(index);
                    });
            }

            Rect pos = new Rect(Event.current.mousePosition, new Vector2(0, 0));
            menu.DropDown(pos);
        }

        private string AttachmentTitle(InteractiveAttachment attachment)
        {
            // Picks the title field that matches the attachment's type; NONE and any unlisted type
            // show "None Set".
            return attachment.type switch
            {
                Attachment_Type.NONE =>  "None Set",
                Attachment_Type.AUDIO => attachment.audioTitleText,
                Attachment_Type.VIDEO => attachment.videoTitleText,
                Attachment_Type.TEXT => attachment.textTitleText,
                Attachment_Type.IMAGE => attachment.imageTitleText,
                Attachment_Type.PDF =>  attachment.pdfTitleText,
                Attachment_Type.URL =>  attachment.urlTitleText,
                _=> "None Set",
            };
        }

        public void SetStep(int stepIndex)
        {
            // A new step is written only when it differs, with an Undo entry. attachmentIndex is
            // reset to -1 because indices from the old step do not carry over; reselecting the
            // same step keeps the chosen attachment.
            if ((target as TelraFen_CourseMediaAttachmentNode).stepID != course.steps[stepIndex].idString)
            {
                Undo.RecordObject(target, "Set Step");
                (target as TelraFen_CourseMediaAttachmentNode).stepID = course.steps[stepIndex].idString;
                (target as TelraFen_CourseMediaAttachmentNode).attachmentIndex = -1;
                EditorUtility.SetDirty(target);
            }
             step = course.steps.FirstOrDefault(step => step.idString == (target as TelraFen_CourseMediaAttachmentNode).stepID);

            // The fields were set directly on target, so the serialized object is flushed and then
            // reloaded to match them.
            serializedObject.ApplyModifiedProperties();
            serializedObject.Update();
        }

        public void SetAttachment(int oIndex)
        {
            // Records Undo and marks the node dirty on every call, even when the same index is
            // chosen again.
            Undo.RecordObject(target, "Set Attachment");
            (target as TelraFen_CourseMediaAttachmentNode).attachmentIndex = oIndex;
            EditorUtility.SetDirty(target);

            serializedObject.ApplyModifiedProperties();
            serializedObject.Update();
        }

        /// <summary>
        /// Fixed node width in pixels, shared by the two side-by-side popups.
        /// </summary>
        public override int GetWidth()
        {
            return 250;
        }
    }
}
