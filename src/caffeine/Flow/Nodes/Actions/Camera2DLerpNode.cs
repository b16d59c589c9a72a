/*
 * Stores a camera pose on a flow-graph node and pushes it back onto the scene's PreviewCamera and
 * the last active scene view, with a custom node editor. RecordCamera copies the scene view's
 * position, rotation, FOV and orthographic settings into cameraSettings. GoToCamera later applies
 * that pose to both cameras, converting the FOV between the scene view's and the camera's
 * convention by aspect ratio. Main resolves lerpTime and reaches GoToCamera through
 * LerpCameraForDurationToPositionWithRotation. The editor adds Record and preview buttons, and
 * after each recording it renders a 256×256 thumbnail from the PreviewCamera.
 */
using Caffeine.Runtime;
using Caffeine.Runtime.Course;
using Caffeine.Editor;
using Caffeine.Runtime.Tools;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Camera/2D Camera Lerp")]
    public class TelraFen_2DCameraLerpNode : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float lerpTime;
        /// <summary>
        /// The recorded pose that GoToCamera applies. GoToCamera does nothing while it is null.
        /// </summary>
        public CameraStepSettings cameraSettings;

        public override void Main()
        {
            // A connected port wins over the inline field. The 0f is the fallback GetInputValue
            // returns when the connection yields no value.
            float lerp = GetInputPort("lerpTime").IsConnected ? GetInputValue("lerpTime", 0f) : this.lerpTime;

            LerpCameraForDurationToPositionWithRotation(cameraSettings, lerp);
        }

        public void LerpCameraForDurationToPositionWithRotation(CameraStepSettings settings, float time)
        {
            GoToCamera(true);
        }

        public void RecordCamera()
        {
            // Without a last active scene view nothing is captured, and the previous settings stay
            // unchanged.
            SceneView scene = SceneView.lastActiveSceneView;
            if (scene != null)
            {
                Transform origin = scene.camera.transform;
                // A fresh settings object replaces the old one, so earlier values are discarded
                // rather than merged.
                cameraSettings = new CameraStepSettings();
                cameraSettings.position = origin.position;
                cameraSettings.rotation = origin.rotation;
                // Stored in Camera.fieldOfView's vertical convention, so a portrait scene view's
                // FOV is converted before it is saved.
                cameraSettings.fov = SceneViewtoCameraFOV(SceneView.lastActiveSceneView.cameraSettings.fieldOfView);
                cameraSettings.orthographic = scene.orthographic;
                cameraSettings.orthographicSize = scene.camera.orthographicSize;
            }
            EditorSceneManager.MarkAllScenesDirty();
        }

        public void GoToCamera(bool LerpToCamera = true)
        {
            // Needs both a PreviewCamera in the loaded scenes and recorded settings; otherwise
            // neither camera changes.
            PreviewCamera preview = FindObjectOfType<PreviewCamera>();
            if (preview == null || this.cameraSettings == null)
                return;
            SceneView scene = SceneView.lastActiveSceneView;
            if (scene == null)
                return;

            // This local shares the field's name. From here on, cameraSettings is the scene view's
            // new settings and this.cameraSettings is the recorded pose. Speed and clip planes are
            // fixed values that replace the scene view's own when this object is assigned at the
            // end.
            SceneView.CameraSettings cameraSettings = new SceneView.CameraSettings();
            cameraSettings.speed = 0.5f;
            cameraSettings.nearClip = 0.1f;
            cameraSettings.farClip = 1000f;
            // The scene view and the preview camera get the same projection mode and size, so both
            // frame the shot alike.
            scene.orthographic = this.cameraSettings.orthographic;
            scene.camera.orthographicSize = this.cameraSettings.orthographicSize;
            preview.targetCamera.orthographic = this.cameraSettings.orthographic;
            preview.targetCamera.orthographicSize = this.cameraSettings.orthographicSize;
            preview.targetCamera.nearClipPlane = 0.1f;
            preview.targetCamera.farClipPlane = 1000f;
            Transform cameraTR = preview.transform;
            cameraTR.position = this.cameraSettings.position;
            cameraTR.rotation = this.cameraSettings.rotation;
            preview.targetCamera.fieldOfView = this.cameraSettings.fov;
            // Converts the stored vertical FOV back to the scene view's convention. For a portrait
            // scene view with aspect 0.5, a vertical 98.2° becomes a horizontal 60°; at aspect 1
            // or wider it is unchanged.
            cameraSettings.fieldOfView = CameraToSceneViewFOV(preview.targetCamera.fieldOfView);
            float targetFOV = cameraSettings.fieldOfView;

            // Records the scene-view FOV in the shared editor state singleton.
            CachedStateSystemEditor.Instance.sceneFOV = targetFOV;

            if (LerpToCamera)
            {
                if (!this.cameraSettings.orthographic)
                {
                    // r1 = 1/sin(fov/2) scales the pivot offset. With fov 60, sin 30° = 0.5 gives
                    // r1 = 2, so the pivot sits 20 units ahead of the preview camera and LookAt
                    // gets view size 10. The scene view places its camera behind the pivot at a
                    // distance derived from size and FOV.
                    float r1 = 1 / Mathf.Sin(Mathf.Deg2Rad * cameraSettings.fieldOfView * .5f);
                    scene.LookAt(preview.transform.position + (preview.transform.forward * 10 * r1), preview.transform.rotation, 10);
                }
                else
                {
                    // In orthographic mode the pivot is the camera position itself, and instant =
                    // true makes the scene view jump to it instead of animating.
                    scene.LookAt(preview.transform.position, preview.transform.rotation, GetWeirdUnityFOVInverse(this.cameraSettings.orthographicSize), this.cameraSettings.orthographic, true);
                }
                
            }

            // Assigned last, so the scene view adopts the converted FOV, speed and clip planes set
            // above.
            scene.cameraSettings = cameraSettings;
        }
        
        public void PreviewDesktop()
        {
            PreviewCamera(false);
        }

        public void PreviewMobile()
        {
            PreviewCamera(true);
        }

        private void PreviewCamera(bool mobile)
        {
            // The window title carries the preview setting's ToString text after a fixed prefix.
            string previewName = mobile ? "Mobile Preview: " + CachedStateSystemEditor.TelraFenSettings.phonePreview.ToString()
                : "Desktop Preview: " + CachedStateSystemEditor.TelraFenSettings.desktopPreview.ToString();
            PreviewCamera preview = FindObjectOfType<PreviewCamera>();
            // GoToCamera runs before the null check and returns early by itself when no
            // PreviewCamera exists, so the window opens only when one was found.
            GoToCamera();
            if (preview == null)
                return;
            PreviewWindow.ShowWindow(previewName, preview.targetCamera, mobile);
        }

        /// <summary>
        /// In portrait (aspect &lt; 1) the scene FOV is treated as horizontal and turned into
        /// vertical. Example: aspect 0.5, 60° gives 2·atan(tan 30° / 0.5) = 2·atan(1.1547) ≈ 98.2°.
        /// At aspect 1 or wider it passes through.
        /// </summary>
        private float SceneViewtoCameraFOV(float sceneFOV)
        {
            if (SceneView.lastActiveSceneView.camera.aspect < 1)
                return Camera.HorizontalToVerticalFieldOfView(sceneFOV, SceneView.lastActiveSceneView.camera.aspect);
            else
                return sceneFOV;
        }

        /// <summary>
        /// Inverse of SceneViewtoCameraFOV. It round-trips only if the scene view's aspect is the
        /// same as when the pose was recorded.
        /// </summary>
        private float CameraToSceneViewFOV(float cameraFOV)
        {
            if (SceneView.lastActiveSceneView.camera.aspect < 1)
                return Camera.VerticalToHorizontalFieldOfView(cameraFOV, SceneView.lastActiveSceneView.camera.aspect);
            else
                return cameraFOV;
        }

        /// <summary>
        /// Halves the angle, takes its tangent, multiplies by sensorLength, divides by the square
        /// root of the scene view's aspect, then doubles the arctangent. Example: aspect 1 and 90°
        /// give 2·atan(0.7071) ≈ 70.53°.
        /// </summary>
        private float GetWeirdUnityFOV(float aspectNeutralFOV)
        {
            float sensorLength = 0.7071068f;
            float num3 = Mathf.Tan((aspectNeutralFOV * 0.5f) * Mathf.Deg2Rad) * sensorLength / Mathf.Sqrt(SceneView.lastActiveSceneView.camera.aspect);
            return (Mathf.Atan(num3) * 2f) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Same steps with the multiply and divide swapped. Example: aspect 1 and 90° give tan 45°
        /// = 1, then 1 / 0.7071068 = 1.4142, atan 54.74°, result 109.47°.
        /// </summary>
        private float GetWeirdUnityFOVInverse(float aspectNeutralFOV)
        {
            float sensorLength = 0.7071068f;
            float num3 = Mathf.Tan((aspectNeutralFOV * 0.5f) * Mathf.Deg2Rad) * Mathf.Sqrt(SceneView.lastActiveSceneView.camera.aspect) / sensorLength;
            return (Mathf.Atan(num3) * 2f) * Mathf.Rad2Deg;
        }
    }

    [CustomNodeEditor(typeof(TelraFen_2DCameraLerpNode))]
    public class TelraFen_2DCameraLerpNodeEditor : TelraFen_UpdatableNodeEditor
    {
        /// <summary>
        /// Cast from target each time it is needed, not kept across editor instances.
        /// </summary>
        private TelraFen_2DCameraLerpNode node;
        /// <summary>
        /// Thumbnail drawn in the node body. It is replaced and destroyed on each RecordSnapshot.
        /// </summary>
        public Texture snapshot;
        public override void OnCreate()
        {
            base.OnCreate();
            // Renders a thumbnail as soon as the node is created, using whatever settings it
            // already holds.
            RecordSnapshot();
        }

        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            // Only lerpTime is drawn. cameraSettings changes only through the Record button.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("lerpTime"), true);
            node = (TelraFen_2DCameraLerpNode)target;
            if (GUILayout.Button("Record"))
            {
                node.RecordCamera();
                // The snapshot is rendered after recording, so the thumbnail shows the newly
                // stored pose.
                RecordSnapshot();
            }
            if (GUILayout.Button("Preview"))
            {
                node.GoToCamera();
            }
            if (GUILayout.Button("Desktop Preview"))
            {
                node.PreviewDesktop();
            }
            if (GUILayout.Button("Mobile Preview"))
            {
                node.PreviewMobile();
            }

            if (snapshot != null)
            {
                // Places the texture 25 px below the last button, spanning its width, 168 px tall.
                Rect snapPos = GUILayoutUtility.GetLastRect();
                snapPos.position += new Vector2(0, 25);
                snapPos.height = 168 * 1;
                GUI.DrawTexture(snapPos, snapshot);
                // Reserves the same 168 px in the layout so later controls are not drawn over the
                // texture.
                EditorGUILayout.Space(168 * 1);
            }

            serializedObject.ApplyModifiedProperties();

        }

        public void RecordSnapshot()
        {
            node = (TelraFen_2DCameraLerpNode)target;
            PreviewCamera preview = FindObjectOfType<PreviewCamera>();
            if (preview)
            {
                // Moves the preview camera to the stored pose without LookAt, so the scene view's
                // framing is not animated.
                node.GoToCamera(false);
                // A new RenderTexture is created on every call and is assigned as the camera's
                // target only while rendering.
                RenderTexture rt = new RenderTexture(256, 256, 16);
                rt.Create();
                RenderTexture previousTarget = preview.targetCamera.targetTexture;
                preview.targetCamera.targetTexture = rt;                
                preview.targetCamera.Render();
                // CPU-side copy in RGBAHalf format with no mipmaps, matching the 256×256 render
                // size.
                var tex = new Texture2D(256, 256, TextureFormat.RGBAHalf, false);

                RenderTexture previousActive = RenderTexture.active;
                // ReadPixels copies from RenderTexture.active, so rt must be active here.
                RenderTexture.active = rt;
                Rect rect = new Rect(0, 0, 256, 256);
                tex.ReadPixels(rect, 0, 0);
                // Apply uploads the read pixels so GUI.DrawTexture shows them.
                tex.Apply();
                // Restores the global active target and the camera's own target, leaving later
                // rendering unaffected.
                RenderTexture.active = previousActive;
                preview.targetCamera.targetTexture = previousTarget;
                rt.Release();
                UnityEngine.Object.DestroyImmediate(rt);
                // The old thumbnail is destroyed before being replaced, so repeated recordings
                // keep only one texture alive.
                if (snapshot != null)
                    UnityEngine.Object.DestroyImmediate(snapshot);

                snapshot = tex;
            }
        }
    }
}
