using UnityEngine;
using UnityEditor;
using System.Linq;
using UnityEngine.UI;
using Caffeine.Runtime.Course;
using Caffeine.Runtime.Tools;

namespace Caffeine.Editor
{
    //Classes to create a window/popup to select a step to transfer the state of the currently selected object to.
    public class CopyCachedStateWindow : EditorWindow
    {
        //Fields
        int index = 0;
        CachedStateSystem system;

        //Show the CopyCachedStateWindow with the given CachedStateSystem.
        public static void ShowWindow(CachedStateSystem currentSystem)
        {
            CopyCachedStateWindow window = CreateWindow<CopyCachedStateWindow>("Copy Objects properties");
            window.system = currentSystem;
            // Centres a 300x90 popup on the scene view being drawn; this reads
            // SceneView.currentDrawingSceneView, so it expects to be called while a scene view is
            // drawing.
            window.position = new Rect(SceneView.currentDrawingSceneView.position.center.x - 150, SceneView.currentDrawingSceneView.position.center.y - 100, 300, 90);
            // Min and max size are equal, which pins the window at 300x90 and stops resizing.
            window.minSize = new Vector2(300, 90);
            window.maxSize = new Vector2(300, 90);
        }

        //Construct the GUI for the window.
        void OnGUI()
        {
            GUILayout.Space(10);
            EditorGUILayout.BeginHorizontal();
            EditorGUILayout.LabelField("Choose a step to transfer the state of the currently selected object to: ");
            // Labels are one-based for display: a key of 0 shows as "1". The popup's selected
            // position is then used directly as a key into stepIds, so positions and keys are
            // assumed to line up from 0.
            index = EditorGUILayout.Popup(index, system.stepIds.Keys.Select(x => (x + 1).ToString()).ToArray());
            EditorGUILayout.EndHorizontal();
            GUILayout.Space(10);
            EditorGUILayout.BeginHorizontal();
            //If the button "Accept" is clicked, transfer the state and close the window.
            if (GUILayout.Button("Accept"))
            {
                CopyCachedState(index);
                Close();
            }
            EditorGUILayout.EndHorizontal();
            GUILayout.Space(10);
            EditorGUILayout.BeginHorizontal();
            //If the button "Apply to all steps" is clicked,
            //transfer the state to all steps and close the window.
            if (GUILayout.Button("Apply to all steps"))
            {
                // Writes the selected objects' current state into every step in stepIds,
                // overwriting whatever each step had cached.
                foreach(int key in system.stepIds.Keys)
                {
                    CopyCachedState(key);
                }
                Close();
            }
            EditorGUILayout.EndHorizontal();
        }

        //Transfer the cached state to the given step.
        public void CopyCachedState(int stepIndex)
        {
            //Fetch the step id.
            string stepId = system.stepIds[stepIndex];
            // Either lookup may return null; SavePanels then skips all panel copying for this
            // step.
            CourseRoom room = FindObjectOfType<CourseRoom>();
            Course course = FindObjectOfType<Course>();
            //Loop through each GameObject that is selected.
            foreach (GameObject g in UnityEditor.Selection.gameObjects)
            {
                //If the GameObject has a CachedState component, save the state.
                if(g.GetComponent<CachedState>() != null)
                {
                    g.GetComponent<CachedState>().SaveStepCache(stepId);
                }
                //Loop through each CachedState in each child of the GameObject and save the state.
                CachedState[] states = g.GetComponentsInChildren<CachedState>(true);
                foreach(CachedState state in states)
                {
                    state.SaveStepCache(stepId);
                }
                SavePanels(g, room, course, stepId);
                // Only the first VRStepPosition found under the object is saved; any others are
                // left untouched.
                VRStepPosition pos = g.GetComponentInChildren<VRStepPosition>(true);
                if(pos != null) pos.SaveStepCache(stepId);
            }
        }

        private void SavePanels(GameObject rootGameObject, CourseRoom courseRoom, Course course, string stepId)
        {
            Transform[] transforms = rootGameObject.GetComponentsInChildren<Transform>(true);

            foreach (Transform transform in transforms)
            {
                GameObject gameObject = transform.gameObject;

                // A panel anchor matches only when it is the selected object or one of its
                // descendants; each anchor's transform is copied into the matching step's camera
                // settings.
                if (courseRoom != null && course != null && gameObject == courseRoom.stepInformationAnchorObj)
                {
                    // FirstOrDefault yields null when no step has this id, and the next access
                    // would then throw.
                    var step = course.steps.FirstOrDefault(x => x.idString == stepId);
                    LayoutElement paperModelLayoutElement = null;
                    var layouts = courseRoom.stepInformationAnchorObj.GetComponentsInChildren<LayoutElement>();
                    foreach (var layout in layouts)
                    {
                        // Case-insensitive name match; the first layout whose name contains
                        // "mainsteppanel" is used, and the copy gets null when none matches.
                        if (layout.transform.name.ToLower().Contains("mainsteppanel"))
                        {
                            paperModelLayoutElement = layout;
                            break;
                        }
                    }

                    step.cameraSettings.infoPanelTransform.CopyTransform(courseRoom.stepInformationAnchorObj.transform, paperModelLayoutElement);
                }
                if (courseRoom != null && course != null && gameObject == courseRoom.stepAttachmentsAnchorObj)
                {
                    var step = course.steps.FirstOrDefault(x => x.idString == stepId);

                    step.cameraSettings.attachmentPanelTransform.CopyTransform(courseRoom.stepAttachmentsAnchorObj.transform, null);
                }
                if (courseRoom != null && course != null && gameObject == courseRoom.proctoringAnchorObj)
                {
                    var step = course.steps.FirstOrDefault(x => x.idString == stepId);

                    step.cameraSettings.proctorPanelTransform.CopyTransform(courseRoom.proctoringAnchorObj.transform, null);
                }
            }
        }

        
    }
}
