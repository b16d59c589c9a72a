/*
 * Holds the editor settings for one A-to-B step, in which a clickable collider (A) is moved to a
 * target object (B), and it can record a camera pose for that step. RecordCamera copies the last
 * active scene view into cameraSettings. GoToCamera applies that stored pose to the scene's
 * PreviewCamera and to the scene view. InitializeSnapShot positions that camera and renders it
 * into the snapshot thumbnail. Nothing camera-related happens until RecordCamera has filled
 * cameraSettings, because GoToCamera returns early while it is null.
 */
using Caffeine.Editor;
using Caffeine.Flow.Nodes.Events;
using Caffeine.Runtime.Course;
using Caffeine.Runtime.Interactions;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using Caffeine.Runtime.Tools;

namespace Caffeine.Runtime.Interactions
{
    [System.Serializable]
    public class AtoBInteraction
    {

        [HideInInspector]
        public int stepIndex;
        /// <summary>
        /// Every "$Title" group path resolves through this property, so each instance gets its own
        /// foldout; for example, Name "Valve" gives "AtoB for Valve".
        /// </summary>
        public string Title { get => "AtoB for " + Name; }
        public string Name;
        [FoldoutGroup("$Title")]
        [Tooltip("The Distance at which our Object will have reached its target"), Range(0.0001f, 100)]
        [BoxGroup("$Title/Settings")]
        public float distanceLimit = 0.2f;
        [FoldoutGroup("$Title")]
        [Tooltip("The Angle in rotation at which our Object will have reached its target"), Range(0.001f, 180)]
        [BoxGroup("$Title/Settings")]
        public float angleLimit = 30.0f;
        [FoldoutGroup("$Title"), Required, LabelText("Clickable Object (A)")]
        [Tooltip("The Object to be interacted with")]
        public Collider clickableObject;
        [FoldoutGroup("$Title"), LabelText("Target (B)")]
        [Tooltip("The Target B for our Object")]
        public GameObject target;
        /// <summary>
        /// The animator and clip are shown when either the 2D or the XR motion is Animation, so
        /// they are shared by both modes.
        /// </summary>
        [FoldoutGroup("$Title"), ShowIf("@motion2D==AtoBMotion.Animation || motionXR==AtoBMotion.Animation")]
        [BoxGroup("$Title/Settings")]
        public Animator animator;
        [FoldoutGroup("$Title"), ShowIf("@motion2D==AtoBMotion.Animation || motionXR==AtoBMotion.Animation")]
        [BoxGroup("$Title/Settings")]
        public AnimationClip animationClip;
        /// <summary>
        /// Like the animation fields, lerpTime is shown when either motion mode is Lerp.
        /// </summary>
        [FoldoutGroup("$Title"), ShowIf("@motion2D==AtoBMotion.Lerp || motionXR==AtoBMotion.Lerp")]
        [BoxGroup("$Title/Settings")]
        public float lerpTime;
        [FoldoutGroup("$Title"), BoxGroup("$Title/2D")]
        [LabelText("Type of Motion")]
        public AtoBMotion motion2D;
        [FoldoutGroup("$Title"), BoxGroup("$Title/2D/Camera")]
        [LabelText("Camera Lerp")]
        public bool cameraMove;
        [LabelText("Lerp Time"), FoldoutGroup("$Title"), BoxGroup("$Title/2D/Camera"), ShowIf("cameraMove")]
        public float lerpCameraTime = 1.0f;
        [FoldoutGroup("$Title"), BoxGroup("$Title/2D/Camera"), ShowIf("cameraMove"), LabelText("Camera Target")]
        public GameObject targetCamera;
        [BoxGroup("$Title/2D/Camera"), ShowIf("cameraMove")]
        public bool showPreview = true;
        /// <summary>
        /// Written only by RecordCamera and read by GoToCamera; while it is null, GoToCamera and
        /// everything that calls it do nothing.
        /// </summary>
        [HideInInspector]
        public CameraStepSettings cameraSettings;
        [FoldoutGroup("$Title"), BoxGroup("$Title/XR")]
        [LabelText("Type of Motion")]
        public AtoBMotion motionXR;
        // Those need to be here
        [HideInInspector]
        public List<TelraFen_AtoBInteractionEndEventNode> nodeEvents = new List<TelraFen_AtoBInteractionEndEventNode>();
        /// <summary>
        /// Because it is NonSerialized, the thumbnail is never saved; InitializeSnapShot rebuilds
        /// it when the inspector opens, and the ShowIf hides the preview until that happens.
        /// </summary>
        [BoxGroup("$Title/2D/Camera"), ShowIf("@this.cameraMove && this.snapshot!=null && this.showPreview")]
        [System.NonSerialized, ShowInInspector, PreviewField(158), ReadOnly]
        public Texture snapshot;

        /// <summary>
        /// Runs only when a PreviewCamera exists and cameraMove is set. It snaps the camera to the
        /// recorded pose with no lerp, renders one frame off-screen and copies the pixels into a
        /// new 256x256 texture.
        /// </summary>
        [OnInspectorInit]
        private void InitializeSnapShot()
        {
            PreviewCamera targetCamera = Object.FindObjectOfType<PreviewCamera>();
            if (targetCamera != null && cameraMove)
            {
                GoToCamera(false);

                // This temporary target is released and destroyed below once the pixels are
                // copied, so each refresh allocates it only briefly.
                RenderTexture renderTargetTexture = new RenderTexture(256, 256, 16, RenderTextureFormat.ARGB32);
                renderTargetTexture.Create();
                // The camera's own target texture is saved here and put back afterwards, so the
                // PreviewCamera keeps rendering wherever it did before.
                RenderTexture previousTarget = targetCamera.targetCamera.targetTexture;
                targetCamera.targetCamera.targetTexture = renderTargetTexture;
                targetCamera.targetCamera.Render();

                Texture2D targetTexture = new Texture2D(256, 256, TextureFormat.RGBAHalf, false, false);
                // ReadPixels reads from RenderTexture.active, so the render target is made active
                // only for the copy and the previous one is restored afterwards.
                RenderTexture previousActive = RenderTexture.active;
                RenderTexture.active = renderTargetTexture;
                targetTexture.ReadPixels(new Rect(0, 0, 256, 256), 0, 0);
                targetTexture.Apply();
                RenderTexture.active = previousActive;
                targetCamera.targetCamera.targetTexture = previousTarget;
                renderTargetTexture.Release();
                Object.DestroyImmediate(renderTargetTexture);
                // The previous thumbnail is destroyed before it is replaced, so repeated refreshes
                // do not pile up textures.
                if (snapshot != null)
                    Object.DestroyImmediate(snapshot);

                snapshot = targetTexture;
            }
        }
        /// <summary>
        /// Records the pose, projection and FOV of the last active scene view, then refreshes the
        /// thumbnail. If no scene view exists, the earlier cameraSettings is kept, but the
        /// thumbnail is still rebuilt.
        /// </summary>
        [BoxGroup("$Title/2D/Camera"), ShowIf("cameraMove")]
        [Button("Record")]
        public void RecordCamera()
        {
            SceneView sceneView = SceneView.lastActiveSceneView;

            if (sceneView != null)
            {
                Transform camTransform = sceneView.camera.transform;

                cameraSettings = new CameraStepSettings();
                cameraSettings.position = camTransform.position;
                cameraSettings.rotation = camTransform.rotation;
                // The scene view FOV is converted to the camera convention; GoToCamera applies the
                // reverse conversion when it writes the value back.
                cameraSettings.fov = SceneViewtoCameraFOV(SceneView.lastActiveSceneView.cameraSettings.fieldOfView);
                cameraSettings.orthographic = sceneView.orthographic;
                cameraSettings.orthographicSize = sceneView.camera.orthographicSize;
            }
            InitializeSnapShot();
            // Marking the scenes dirty makes the recorded values count as an unsaved scene change.
            EditorSceneManager.MarkAllScenesDirty();

        }
        [BoxGroup("$Title/2D/Camera"), ShowIf("cameraMove")]
        [Button("Preview")]
        public void GoToCameraPreview()
        {
            GoToCamera();
        }
        /// <summary>
        /// Copies cameraSettings onto the PreviewCamera and the scene view and fixes the clip
        /// planes of both at 0.1 to 1000. With lerpCamera false, only the settings are applied and
        /// LookAt is skipped; InitializeSnapShot uses this to place the camera without moving the
        /// view.
        /// </summary>
        public void GoToCamera(bool lerpCamera = true)
        {
            PreviewCamera targetCamera = Object.FindObjectOfType<PreviewCamera>();

            if (targetCamera == null || cameraSettings == null)
                return;

            SceneView view = SceneView.lastActiveSceneView;
            SceneView.CameraSettings settings = new SceneView.CameraSettings();
            settings.speed = .5f;
            settings.nearClip = .1f;
            settings.farClip = 1000.0f;

            // The scene view's projection mode and orthographic size are set before LookAt, so the
            // framing below uses the recorded projection.
            view.orthographic = cameraSettings.orthographic;
            view.camera.orthographicSize = cameraSettings.orthographicSize;

            targetCamera.targetCamera.orthographic = cameraSettings.orthographic;
            targetCamera.targetCamera.orthographicSize = cameraSettings.orthographicSize;
            targetCamera.targetCamera.nearClipPlane = .1f;
            targetCamera.targetCamera.farClipPlane = 1000.0f;
            Transform transform = targetCamera.transform;
            transform.position = cameraSettings.position;
            transform.rotation = cameraSettings.rotation;
            targetCamera.targetCamera.fieldOfView = cameraSettings.fov;

            // The camera's vertical FOV is converted back to the scene view's convention, using
            // the same aspect test as RecordCamera.
            settings.fieldOfView = CameraToSceneViewFOV(targetCamera.targetCamera.fieldOfView);
            if (lerpCamera)
            {
                if (!cameraSettings.orthographic)
                {
                    // The pivot is set 10/sin(fov/2) units ahead of the camera with a size of 10.
                    // For example, fov 60 gives sin 30° = 0.5, so calcFOV is 2 and the pivot sits
                    // 20 units ahead.
                    float calcFOV = 1 / Mathf.Sin(Mathf.Deg2Rad * settings.fieldOfView * 0.5f);
                    view.LookAt(targetCamera.transform.position + targetCamera.transform.forward * 10f * calcFOV, targetCamera.transform.rotation, 10.0f);

                }
                else
                {
                    // In orthographic mode the pivot is the camera position itself. The size
                    // passed is the orthographicSize run through GetWeirdUnityFOVInverse, with the
                    // instant flag set.
                    view.LookAt(targetCamera.transform.position, targetCamera.transform.rotation, GetWeirdUnityFOVInverse(cameraSettings.orthographicSize), cameraSettings.orthographic, true);
                }

            }
            // The settings are assigned after LookAt, so the speed, clip planes and converted FOV
            // are what the scene view ends up with.
            view.cameraSettings = settings;
        }
        [BoxGroup("$Title/2D/Camera"), ShowIf("cameraMove")]
        [Button("D")]
        public void PreviewDesktop()
        {
            PreviewCamera(false);
        }
        [BoxGroup("$Title/2D/Camera"), ShowIf("cameraMove")]
        [Button("M")]
        public void PreviewMobile()
        {
            PreviewCamera(true);
        }
        /// <summary>
        /// GoToCamera runs before the null check, and it returns on its own when no PreviewCamera
        /// exists; the preview window opens only when a camera is found.
        /// </summary>
        private void PreviewCamera(bool mobile)
        {
            string previewName = mobile ? "Mobile Preview: " + CachedStateSystemEditor.TelraFenSettings.phonePreview : "Desktop Preview: " + CachedStateSystemEditor.TelraFenSettings.desktopPreview;
            PreviewCamera targetCamera = Object.FindObjectOfType<PreviewCamera>();
            GoToCamera();
            if (targetCamera == null)
                return;
            PreviewWindow.ShowWindow(previewName, targetCamera.targetCamera, mobile);
        }
        /// <summary>
        /// For a portrait scene view (aspect below 1) the value is treated as horizontal and turned
        /// into a vertical FOV; otherwise it passes through unchanged. For example, 90° at aspect
        /// 0.5 becomes 2·atan(tan 45° / 0.5) ≈ 126.9°.
        /// </summary>
        private float SceneViewtoCameraFOV(float sceneFOV)
        {
            if (SceneView.lastActiveSceneView.camera.aspect < 1.0f)
                return Camera.HorizontalToVerticalFieldOfView(sceneFOV, SceneView.lastActiveSceneView.camera.aspect);
            else
                return sceneFOV;
        }
        /// <summary>
        /// This is the inverse of SceneViewtoCameraFOV and uses the same aspect test, so a recorded
        /// FOV goes back to the scene view unchanged.
        /// </summary>
        private float CameraToSceneViewFOV(float cameraFOV)
        {
            if (SceneView.lastActiveSceneView.camera.aspect < 1.0f)
                return Camera.VerticalToHorizontalFieldOfView(cameraFOV, SceneView.lastActiveSceneView.camera.aspect);
            else
                return cameraFOV;
        }
        /// <summary>
        /// Scales tan(input/2) by the square root of the scene view's aspect, divides by the
        /// constant, and turns the result back into an angle. At aspect 1, an input of 90 gives tan
        /// 45° = 1, then 1/0.7071 ≈ 1.414, and 2·atan(1.414) ≈ 109.5.
        /// </summary>
        private float GetWeirdUnityFOVInverse(float aspectNeutralFOV)
        {
            float unityMagic = 0.707106781f;

            //control focal lenght
            float focalLength = Mathf.Tan(aspectNeutralFOV * 0.5f * Mathf.Deg2Rad) * Mathf.Sqrt(SceneView.lastActiveSceneView.camera.aspect) / unityMagic;

            // The arctangent keeps the result below 180 degrees for any finite input.
            float fov = Mathf.Atan(focalLength) * 2.0f * Mathf.Rad2Deg;
            return fov;
        }
    }
}
