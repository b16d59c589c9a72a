/*
 * Per-step camera and VR panel settings for a course, edited in the inspector: pose, field of view
 * or orthographic size, optional bounds, lerp timing and an optional animation clip.
 * CopyPreviewCameraTransform fills these from the open scene. It takes the pose from the first
 * PreviewCamera found. If a CourseRoom exists, it then copies that room's three panel anchors into
 * the VR panel transforms, which must already be non-null.
 */
using Caffeine.Runtime.Tools;
using Caffeine.Runtime.VR.Tools;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace Caffeine.Runtime.Course
{
    [System.Serializable]
    public class CameraStepSettings
    {
            [Title("Camera Settings")]
            public Vector3 position;
            public Quaternion rotation = Quaternion.identity;
            public CameraBounds cameraBounds;
            public float fov = 60f;
            public bool orthographic = false;
            public float orthographicSize = 5f;
            
            [FoldoutGroup("VR Panels")][LabelText("Info Panel")]
            public VRPanelTransform infoPanelTransform;

            [FoldoutGroup("VR Panels")][LabelText("Attachments Panel")]
            public VRPanelTransform attachmentPanelTransform;       
            
            [FoldoutGroup("VR Panels")][LabelText("Proctoring Panel")]
            public VRPanelTransform proctorPanelTransform;

            [FoldoutGroup("VR Panels")][LabelText("Lerp Duration")]
            [PropertySpace(SpaceBefore = 5, SpaceAfter = 5)]
            public float vrPanelLerpDuration = 1f;
            
            [Tooltip("Check to enable Automatic Camera Animations")][LabelText("Lerp")]
            [PropertySpace(SpaceBefore = 5, SpaceAfter = 5)]
            [HorizontalGroup("Lerp Settings")]
            public bool shouldLerp = true;
            [HorizontalGroup("Lerp Settings")][ShowIf("shouldLerp", true)][LabelText("Duration")]
            [PropertySpace(SpaceBefore = 5, SpaceAfter = 5)]
            public float lerpDuration = 1f;

            [PropertySpace(SpaceBefore = 5, SpaceAfter = 5)]
            [LabelText("Animation Clip")]
            public AnimationClip cameraClip;

            /// <summary>
            /// Copies only world-space position and rotation; fov and the orthographic settings
            /// keep their values.
            /// </summary>
            public void CopyTransform(Transform transform)
            {
                position = transform.position;
                rotation = transform.rotation;
            }

            public void CopyPreviewCameraTransform()
            {
                // With no PreviewCamera in the scene, the stored pose is kept and the panel step
                // below still runs.
                PreviewCamera cam = Object.FindObjectOfType<PreviewCamera>();
                if (cam != null)
                {
                    CopyTransform(cam.transform);
                }

                CourseRoom cR = GameObject.FindObjectOfType<CourseRoom>();
                if (cR != null)
                {
                    LayoutElement mainSP = null;
                    // Finds the first LayoutElement under the info anchor, nested ones included,
                    // whose object name contains "mainsteppanel" in any case, e.g. "MainStepPanel
                    // (1)".
                    LayoutElement[] stepPanels = cR.stepInformationAnchorObj.GetComponentsInChildren<LayoutElement>();
                    foreach (LayoutElement item in stepPanels)
                    {
                        if (item.transform.name.ToLower().Contains("mainsteppanel"))
                        {
                            mainSP = item;
                            // This changes the live scene object, not only the stored settings.
                            mainSP.minHeight = 500;
                            break;
                        }
                    }
                    // mainSP stays null when no name matched and is passed on as null; the
                    // attachment and proctoring panels always get null here.
                    infoPanelTransform.CopyTransform(cR.stepInformationAnchorObj.transform, mainSP);
                    attachmentPanelTransform.CopyTransform(cR.stepAttachmentsAnchorObj.transform, null);
                    proctorPanelTransform.CopyTransform(cR.proctoringAnchorObj.transform, null);
                }
                    
            }
    }
}
