/*
 * Adds a custom inspector for CachedStateSystem that also draws a step-navigation overlay in the
 * Scene view. On first enable it loads GUI skins and textures from Resources. It then finds the
 * scene's CachedStateSystem and Course, hooks CustomOnSceneGUI into SceneView.duringSceneGui and
 * loads the first step. Overlay buttons go through GoToStep, which caches the step being left and
 * loads the chosen one. It then places the Scene view camera, preview camera and VR panels from
 * the step's stored settings. Record buttons write the camera pose or panel transforms back into
 * the step and mark scenes dirty. The current step id and index are static fields on
 * CachedStateSystem, shared with other editor code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Caffeine.Runtime.Course;
using Caffeine.Runtime.Tools;
using Caffeine.Runtime.VR.Tools;
using TMPro;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

namespace Caffeine.Editor
{
    /// <summary>
    /// Unity creates this editor when a CachedStateSystem is inspected, and its OnEnable then
    /// decides whether the overlay still needs setting up.
    /// </summary>
    [UnityEditor.CustomEditor(typeof(CachedStateSystem))]
    public class CachedStateSystemEditor : UnityEditor.Editor
    {
        /// <summary>
        /// Invoked at the end of Init, after Instance, system and the first step are in place, so
        /// subscribers can use them.
        /// </summary>
        public static Action OnInitialized;
        
        /// <summary>
        /// Set by each Init call, so it refers to the most recently initialised editor.
        /// </summary>
        public static CachedStateSystemEditor Instance { get; private set; }

        /// <summary>
        /// Filled by Loader from Resources; each stays null if no asset exists at its path.
        /// </summary>
        public static Texture backgroundTexture;
        public static Texture2D settingsWheelImage;
        public static AuthoringSettings TelraFenSettings;

        private Course course;
        public CachedStateSystem system;
        /// <summary>
        /// Static guard: only the first enabled editor runs Init and registers the overlay.
        /// UnregisterSceneUI clears it when the system is destroyed, so a later OnEnable sets
        /// everything up again.
        /// </summary>
        public static bool loaded = false;
        public static GUISkin cameraSkin;
        public static GUISkin copySkin;
        public static GUISkin ARSkin;

        /// <summary>
        /// Found once in Init; GoToStep skips it when no StepDetailsEditor exists in the scene.
        /// </summary>
        private StepDetailsEditor infoPanel;

        /// <summary>
        /// Position chosen in the step popup, zero-based; ReloadCase resets it to 0.
        /// </summary>
        private int index = 0;
        /// <summary>
        /// Pushed into the Scene view camera on every overlay frame and limited by the slider to
        /// 5–80. SceneCameraSetup overwrites it when a step is loaded.
        /// </summary>
        public float sceneFOV = 60;
        /// <summary>
        /// True only between a mouse-down on the AR button and the next mouse-up, so the AR view
        /// lasts only while the button is held.
        /// </summary>
        bool ARModeActive = false;
        
        private void OnEnable()
        {
            if (!loaded)
            {
                Loader();
                Init();                              
            }  
        }
        
        /// <summary>
        /// Unity runs this after every script reload, so the static assets exist before any editor
        /// is enabled; OnEnable calls it again when the overlay is not loaded.
        /// </summary>
        [UnityEditor.InitializeOnLoadMethod]
        static void Loader()
        {
            backgroundTexture = Resources.Load<Texture>("EditorAssets/BlankWhiteBackground");
            settingsWheelImage = Resources.Load<Texture2D>("EditorAssets/EditorButtons/settingsimg");
            TelraFenSettings = Resources.Load<AuthoringSettings>("EditorAssets/TelraFen Authoring Settings");
            cameraSkin = Resources.Load<GUISkin>("EditorAssets/EditorButtons/CameraButton");
            copySkin = Resources.Load<GUISkin>("EditorAssets/EditorButtons/CopyButton");
            ARSkin = Resources.Load<GUISkin>("EditorAssets/EditorButtons/EnableARButton");

            TelraFenSettings = Resources.Load<AuthoringSettings>("EditorAssets/TelraFen Authoring Settings");
        }

        /// <summary>
        /// Requires a CachedStateSystem in the open scene, because system is used directly once it
        /// is found.
        /// </summary>
        public void Init()
        {
            Instance = this;
            
            // Removing before adding keeps a single subscription even if Init runs again; removing
            // a handler that was never added does nothing.
            SceneView.duringSceneGui -= CustomOnSceneGUI;
            SceneView.RepaintAll();
            SceneView.duringSceneGui += CustomOnSceneGUI;
            loaded = true;
            
            system = FindObjectOfType<CachedStateSystem>();
            course = system.GetComponent<Course>();

            infoPanel = FindObjectOfType<StepDetailsEditor>();

            // Destroying the system unhooks the overlay and clears loaded, so a stale handler is
            // not left drawing.
            system.OnDestroyEvent += UnregisterSceneUI;
            ReloadCase();

            OnInitialized?.Invoke();
        }

        private void UnregisterSceneUI()
        {
            SceneView.duringSceneGui -= CustomOnSceneGUI;
            loaded = false;
        }

        /// <summary>
        /// Runs for each Scene view GUI event and rebuilds the whole overlay every time. It first
        /// repairs the current step, then draws the step panel, FoV slider and navigation buttons,
        /// then the AR and copy buttons near the bottom right.
        /// </summary>
        private void CustomOnSceneGUI(SceneView sceneView)
        {
            CachedStateSystem cachedStateSystem = system;
            // An empty id or one no longer among stepIds, for example after a step was removed,
            // falls back to the first step.
            if (string.IsNullOrEmpty(CachedStateSystem.currentStepId))
            {
                ReloadCase();
            }

            if (!cachedStateSystem.stepIds.ContainsValue(CachedStateSystem.currentStepId))
            {
                ReloadCase();
            }

            // Null when no course step has this id; later code uses null-conditionals and checks
            // before using it.
            Step currentStep = course.steps.FirstOrDefault(x => x.idString == CachedStateSystem.currentStepId);
            // Keeps only the first line of the title, splitting on CRLF, CR or LF: "Intro\r\nMore"
            // gives "Intro". The full title becomes the tooltip below.
            string shortTitle = currentStep?.titleText?.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None)[0];

            Handles.BeginGUI();
            GUILayout.BeginArea(new Rect(20, 20, 150, 220));
            EditorGUILayout.BeginVertical();
            GUI.Box(new Rect(0, 0, 220, 220), backgroundTexture);
            GUILayout.Space(10);
            // Labels are drawn black on the white background, and white is restored before images
            // and controls.
            GUI.color = Color.black;

            GUILayout.BeginHorizontal();
            GUILayout.Space(10);
            // Reverse lookup of the index whose value is the current id, plus one for display.
            // Index 2 shows "Current Step: 3"; with no match the default pair gives key 0, shown
            // as 1.
            int currentStepNumber = cachedStateSystem.stepIds
                .FirstOrDefault(x => x.Value == CachedStateSystem.currentStepId).Key + 1;
            GUILayout.Label("Current Step: " + currentStepNumber);
            GUILayout.FlexibleSpace();
            GUI.color = Color.white;
            if (GUILayout.Button(settingsWheelImage, GUIStyle.none, GUILayout.Height(20), GUILayout.Width(20)))
            {
                Selection.activeObject = TelraFenSettings;
            }
            GUI.color = Color.black;
            GUILayout.Space(10);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Space(10);
            GUIContent titleContent = new GUIContent("Title: " + shortTitle, currentStep?.titleText);
            GUILayout.Label(titleContent);
            GUILayout.EndHorizontal();
            GUILayout.Space(10);

            GUILayout.BeginHorizontal();
            GUILayout.Space(10);
            GUILayout.FlexibleSpace();
            GUILayout.Label("Choose Step");
            GUI.color = Color.white;
            GUILayout.FlexibleSpace();
            // Labels are the keys plus one, but the popup returns a list position, which is stored
            // in index and later passed to GoToStep as a stepIds key.
            index = EditorGUILayout.Popup(index,
                cachedStateSystem.stepIds.Keys.Select(x => (x + 1).ToString()).ToArray());
            GUILayout.Space(10);
            GUILayout.EndHorizontal();
            GUILayout.Space(10);

            GUILayout.BeginHorizontal();
            GUILayout.Space(10);
            if (GUILayout.Button("Go to Step"))
            {
                GoToStep(index);
            }
            GUILayout.Space(10);
            GUILayout.EndHorizontal();
            GUILayout.Space(10);

            GUILayout.BeginHorizontal();
            GUI.color = Color.black;
            GUILayout.Label("FoV");
            GUI.color = Color.white;
            sceneFOV = EditorGUILayout.Slider(sceneFOV, 5, 80);
            GUILayout.EndHorizontal();
            // Applied every frame, so the slider value replaces any FoV change made elsewhere in
            // the Scene view.
            SceneView.currentDrawingSceneView.cameraSettings.fieldOfView = sceneFOV;
            GUILayout.Space(10);
            GUILayout.Space(10);

            GUILayout.BeginHorizontal();
            GUILayout.Space(10);
            // The button is evaluated before the bounds check so it is drawn on every frame; a
            // click on step 0 is simply ignored.
            if (GUILayout.Button("Prev") && CachedStateSystem.currentStepIndex > 0)
            {
                GoToStep(CachedStateSystem.currentStepIndex - 1);
            }
            GUILayout.FlexibleSpace();
            GUIStyle cameraButtonStyle = new GUIStyle(cameraSkin.button);
            if (GUILayout.Button("", cameraButtonStyle))
            {
                // Stores the Scene view camera pose into the step at the current index.
                RecordCameraFrame(cachedStateSystem.stepIds[CachedStateSystem.currentStepIndex]);
            }
            GUILayout.FlexibleSpace();
            // Ignored on the last step, so the index never passes Count - 1.
            if (GUILayout.Button("Next") && CachedStateSystem.currentStepIndex < cachedStateSystem.stepIds.Count - 1)
            {
                GoToStep(CachedStateSystem.currentStepIndex + 1);
            }
            GUILayout.Space(10);
            GUILayout.EndHorizontal();
            GUILayout.Space(10);

            GUILayout.BeginHorizontal();
            GUILayout.Space(10);
            // M opens the mobile preview and D the desktop preview; VR records the current panel
            // transforms into the step.
            if (GUILayout.Button("M"))
            {
                PreviewCamera(true);
            }
            GUILayout.FlexibleSpace();
            if (GUILayout.Button("VR"))
            {
                RecordVRPanels(CachedStateSystem.currentStepId);
            }
            GUILayout.FlexibleSpace();
            if (GUILayout.Button("D"))
            {
                PreviewCamera(false);
            }
            GUILayout.Space(10);
            GUILayout.EndHorizontal();
            EditorGUILayout.EndVertical();
            GUILayout.EndArea();

            Camera sceneCamera = SceneView.currentDrawingSceneView.camera;

            // These areas are placed from the scene camera's pixel size, scaled by
            // GetWindowsScaling, to sit near the lower right corner.
            GUILayout.BeginArea(new Rect(GetWindowsScaling() * sceneCamera.pixelWidth - 50,
                GetWindowsScaling() * sceneCamera.pixelHeight - 100,
                GetWindowsScaling() * 150, GetWindowsScaling() * 220));
            GUIStyle arButtonStyle = new GUIStyle(ARSkin.button);
            Rect arButtonRect = new Rect(GetWindowsScaling() * sceneCamera.pixelWidth - 50,
                GetWindowsScaling() * sceneCamera.pixelHeight - 100,
                arButtonStyle.fixedHeight, arButtonStyle.fixedWidth);
            // The AR button is hit-tested by hand on raw mouse-down instead of using the Button
            // result, which reports a click only on release. The mouse point is converted to
            // screen pixels and y is flipped so it runs downward like the rectangle.
            Vector2 mousePosition = GetWindowsScaling() *
                                    HandleUtility.GUIPointToScreenPixelCoordinate(Event.current.mousePosition);
            mousePosition.y = GetWindowsScaling() * sceneCamera.scaledPixelHeight - mousePosition.y + 3;
            // rawType still reports the mouse event after another control has used it. AR is
            // entered only when the current step allows it.
            if (arButtonRect.Contains(mousePosition) && Event.current.rawType == EventType.MouseDown &&
                currentStep != null && currentStep.AR)
            {
                system.EnableAR(CachedStateSystem.currentStepId);
                ARModeActive = true;
            }

            // A release anywhere reloads the step normally, ending the held AR view.
            if (ARModeActive && Event.current.rawType == EventType.MouseUp)
            {
                system.LoadStep(CachedStateSystem.currentStepId);
                ARModeActive = false;
            }
            // Drawn only for its look; its click result is not used.
            GUILayout.Button("", arButtonStyle);
            GUILayout.EndArea();

            GUILayout.BeginArea(new Rect(GetWindowsScaling() * sceneCamera.pixelWidth - 50,
                GetWindowsScaling() * sceneCamera.pixelHeight - 50,
                GetWindowsScaling() * 150, GetWindowsScaling() * 220));
            GUIStyle copyButtonStyle = new GUIStyle(copySkin.button);
            if (GUILayout.Button("", copyButtonStyle))
            {
                CopyCachedStateWindow.ShowWindow(cachedStateSystem);
            }
            GUILayout.EndArea();
            Handles.EndGUI();
            SceneView.RepaintAll();
        }

        /// <summary>
        /// Applies a step's stored camera settings to the last active Scene view and the
        /// PreviewCamera, then places the VR panels. It returns early for an unknown step, and only
        /// the Scene view orthographic values are set when no PreviewCamera exists.
        /// </summary>
        public void SceneCameraSetup(string currentStepId)
        {
            Step stepToLoad = course.steps.FirstOrDefault(x => x.idString == currentStepId);
            if (stepToLoad == null) return;

            PreviewCamera previewCamera = FindObjectOfType<PreviewCamera>();
            
            SceneView scene = SceneView.lastActiveSceneView;
            // A fresh settings object; it reaches the Scene view only in the branch that assigns
            // scene.cameraSettings.
            SceneView.CameraSettings settings = new SceneView.CameraSettings();

            settings.speed = 0.5f;
            settings.nearClip = 0.1f;
            settings.farClip = 1000;

            scene.orthographic = stepToLoad.cameraSettings.orthographic;
            scene.camera.orthographicSize = stepToLoad.cameraSettings.orthographicSize;

            if (previewCamera == null)
                return;
            
            previewCamera.targetCamera.orthographic = stepToLoad.cameraSettings.orthographic;
            previewCamera.targetCamera.orthographicSize = stepToLoad.cameraSettings.orthographicSize;
            previewCamera.targetCamera.nearClipPlane = 0.1f;
            previewCamera.targetCamera.farClipPlane = 1000;

            // Without a clip the stored pose and FoV are applied and converted for the Scene view.
            // With a clip, its last frame (time = length) is sampled onto both the preview and
            // Scene view cameras.
            if (stepToLoad.cameraSettings.cameraClip == null)
            {
                Transform cameraTransform = previewCamera.transform;
                cameraTransform.position = stepToLoad.cameraSettings.position;
                cameraTransform.rotation = stepToLoad.cameraSettings.rotation;
                previewCamera.targetCamera.fieldOfView = stepToLoad.cameraSettings.fov;
                settings.fieldOfView = CameraToSceneViewFOV(previewCamera
                    .targetCamera.fieldOfView);
                sceneFOV = settings.fieldOfView;
            }
            else
            {
                stepToLoad.cameraSettings.cameraClip
                    .SampleAnimation(previewCamera.gameObject, stepToLoad.cameraSettings.cameraClip.length);
                stepToLoad.cameraSettings.cameraClip.SampleAnimation(scene.camera.gameObject,
                    stepToLoad.cameraSettings.cameraClip.length);
            }

            if (scene != null && !stepToLoad._CameraFocus)
            {
                if (!stepToLoad.cameraSettings.orthographic)
                {
                    // persp = 1/sin(FoV/2): for 60° it is 1/0.5 = 2, so the pivot lies 20 units
                    // ahead of the preview camera, viewed with size 10.
                    float persp = 1.0f / Mathf.Sin(Mathf.Deg2Rad * (settings.fieldOfView * 0.5f));

                    scene.LookAt(previewCamera.transform.position + previewCamera.transform.forward * 10f * persp,
                        previewCamera.transform.rotation, 10f);
                }
                else
                {
                    // In orthographic mode the pivot is the preview camera position, with the size
                    // taken from GetWeirdUnityFOVInverse(orthographicSize) and applied instantly.
                    scene.LookAt(previewCamera.transform.position,
                        previewCamera.transform.rotation,
                        GetWeirdUnityFOVInverse(stepToLoad.cameraSettings.orthographicSize),
                        stepToLoad.cameraSettings.orthographic, true);
                }

                scene.cameraSettings = settings;
            }
            else
            {
                // With _CameraFocus set, the Scene view keeps its own view and the FoV values fall
                // back to 60.
                settings.fieldOfView = 60;
                sceneFOV = 60;
            }

            CourseRoom roomComponent = FindObjectOfType<CourseRoom>();
            if (roomComponent == null ||
                stepToLoad._CameraFocus) return;

            LayoutElement infoLayoutElement = null;

            LayoutElement[] layoutElements =
                roomComponent.stepInformationAnchorObj.GetComponentsInChildren<LayoutElement>();
            // Takes the first LayoutElement whose object name contains "mainsteppanel" in any
            // letter case; PreviewVRPanel restores its height.
            foreach (LayoutElement stepPanelElement in layoutElements)
            {
                if (stepPanelElement.transform.name.ToLower().Contains("mainsteppanel"))
                {
                    infoLayoutElement = stepPanelElement;
                    break;
                }
            }
            PreviewVRPanel(stepToLoad.cameraSettings.infoPanelTransform, roomComponent.stepInformationAnchorObj, stepToLoad, infoLayoutElement);

            PreviewVRPanel(stepToLoad.cameraSettings.attachmentPanelTransform,
                roomComponent.stepAttachmentsAnchorObj,
                stepToLoad, null);
            PreviewVRPanel(stepToLoad.cameraSettings.proctorPanelTransform, roomComponent.proctoringAnchorObj, stepToLoad,
                null);
        }

        /// <summary>
        /// Copies the current info, attachment and proctoring anchor transforms into the step's
        /// camera settings. Panels targeted by a step object setting are skipped, since their pose
        /// comes from that clip.
        /// </summary>
        private void RecordVRPanels(string currentStepId)
        {
            Step stepToLoad = course.steps.FirstOrDefault(x => x.idString == currentStepId);

            CourseRoom courseRoom = FindObjectOfType<CourseRoom>();
            if (courseRoom != null)
            {
                LayoutElement infoLayoutElement = null;

                LayoutElement[] layoutElements =
                    courseRoom.stepInformationAnchorObj.GetComponentsInChildren<LayoutElement>();
                foreach (LayoutElement stepPanelElement in layoutElements)
                {
                    if (stepPanelElement.transform.name.ToLower().Contains("mainsteppanel"))
                    {
                        infoLayoutElement = stepPanelElement;
                        break;
                    }
                }
                
                if (!IsPanelAnimated(courseRoom.stepInformationAnchorObj, stepToLoad))
                    stepToLoad.cameraSettings.infoPanelTransform.CopyTransform(courseRoom.stepInformationAnchorObj.transform, infoLayoutElement);

                if (!IsPanelAnimated(courseRoom.stepAttachmentsAnchorObj, stepToLoad))
                    stepToLoad.cameraSettings.attachmentPanelTransform.CopyTransform(
                        courseRoom.stepAttachmentsAnchorObj.transform, null);

                if (!IsPanelAnimated(courseRoom.proctoringAnchorObj, stepToLoad))
                    stepToLoad.cameraSettings.proctorPanelTransform.CopyTransform(courseRoom.proctoringAnchorObj.transform, null);
            }

            // Marks scenes dirty so the edited step data is saved with the scene.
            EditorSceneManager.MarkAllScenesDirty();
        }

        /// <summary>
        /// Captures the Scene view camera pose, converted FoV and orthographic state into the step.
        /// It clears _CameraFocus so SceneCameraSetup applies the recorded view next time.
        /// </summary>
        private void RecordCameraFrame(string currentStepId)
        {
            Step stepToLoad = course.steps.FirstOrDefault(x => x.idString == currentStepId);

            SceneView scene = SceneView.lastActiveSceneView;

            if (scene != null && stepToLoad != null)
            {
                Transform cameraTransform = scene.camera.transform;

                stepToLoad._CameraFocus = false;

                stepToLoad.cameraSettings.position = cameraTransform.position;
                stepToLoad.cameraSettings.rotation = cameraTransform.rotation;
                stepToLoad.cameraSettings.fov = SceneViewtoCameraFOV(sceneFOV);
                stepToLoad.cameraSettings.orthographic = scene.orthographic;
                stepToLoad.cameraSettings.orthographicSize = scene.camera.orthographicSize;

            }
            
            EditorSceneManager.MarkAllScenesDirty();
        }

        /// <summary>
        /// Sets up the current step's camera before opening the window, so the preview shows that
        /// step's framing; no window opens without a PreviewCamera.
        /// </summary>
        private void PreviewCamera(bool mobile)
        {
            string previewText = mobile ? $"Mobile Preview: {TelraFenSettings.phonePreview}" : $"Desktop Preview: {TelraFenSettings.desktopPreview}";
            PreviewCamera previewCamera;

            previewCamera = FindObjectOfType<PreviewCamera>();
            SceneCameraSetup(CachedStateSystem.currentStepId);
            
            if (previewCamera == null)
                return;
            
            PreviewWindow.ShowWindow(previewText, previewCamera.targetCamera, mobile);
        }

        /// <summary>
        /// Copies the step's first title line and its instructions into the StepDetailsEditor text
        /// fields, doing nothing if the editor, step or either field is missing.
        /// </summary>
        private void SetUpPanel(string currentStepId)
        {
            StepDetailsEditor editor = FindObjectOfType<StepDetailsEditor>();
            if (editor == null) return;
            Step stepToLoad = course.steps.FirstOrDefault(x => x.idString == currentStepId);

            if (stepToLoad == null) return;
            if (editor.TitleStep == null || editor.StepText == null) return;
            string cutText = stepToLoad.titleText.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None)[0];
        
            editor.TitleStep.text = cutText;
            editor.StepText.text = stepToLoad.stepInstructions;
        }

        /// <summary>
        /// Order matters: Save caches state under the current id, so it must run before the id
        /// changes or the leaving step's edits would be lost. stepIndex must be a stepIds key; no
        /// bounds check is made here.
        /// </summary>
        public void GoToStep(int stepIndex)
        {           
            Save();
            CachedStateSystem.currentStepId = system.stepIds[stepIndex];
            CachedStateSystem.currentStepIndex = stepIndex;
            system.LoadStep(CachedStateSystem.currentStepId);
            SceneCameraSetup(CachedStateSystem.currentStepId);
            SetUpPanel(CachedStateSystem.currentStepId);
            // infoPanel comes from Init and is skipped when the scene has none.
            if (infoPanel != null)
                infoPanel.UpdateHeight();
            // Reloads course data on the selected object's editor so the inspector reflects the
            // new step.
            if (Selection.activeGameObject != null && CachedStateEditor.currentCachedStateEditor != null)
            {
                CachedStateEditor.currentCachedStateEditor.LoadCourseDataOnObject();
            }
            
            StepWindow.Redraw();
            EditorApplication.RepaintHierarchyWindow();
            EditorApplication.DirtyHierarchyWindowSorting();
            EditorSceneManager.MarkAllScenesDirty();
        }
        
        /// <summary>
        /// Lighter switch that only updates the static id and index and loads the step, without
        /// saving, camera setup or repaints. Empty ids and out-of-range indexes are ignored.
        /// </summary>
        public void QuickGoToStep(int stepIndex, string stepIdString)
        {
            if (string.IsNullOrEmpty(stepIdString) || !IndexInBounds(stepIndex))
                return;

            try
            {
                CachedStateSystem.currentStepId = stepIdString;
                CachedStateSystem.currentStepIndex = stepIndex;
                system.LoadStep(stepIdString);
            }
            catch (Exception e)
            {
                // Logs and rethrows with the original stack.
                Console.WriteLine(e);
                throw;
            }
           
        }

        /// <summary>
        /// Accepts 0 to Count - 1: with five steps, 0–4 pass and 5 fails.
        /// </summary>
        private bool IndexInBounds(int stepIndex)
        {
            int cachedStatesCount = system.stepIds.Count;
            return stepIndex >= 0 && stepIndex < cachedStatesCount;
        }

        /// <summary>
        /// Selects the targets of every label on the current step.
        /// </summary>
        void SelectLabelObjects()
        {
            Step stepToLoad = system.GetComponent<Course>().steps
                .FirstOrDefault(x => x.idString == CachedStateSystem.currentStepId);
            if (stepToLoad == null) return;

            List<GameObject> labelsToSelect = new List<GameObject>();

            foreach (var step in stepToLoad.labels)
            {
                labelsToSelect.Add(step.target);
            }

            var labelsSelection = labelsToSelect.ToArray();
            Selection.objects = labelsSelection;
        }

        /// <summary>
        /// In a portrait Scene view (aspect &lt; 1) the slider value is treated as horizontal and
        /// converted to vertical: 60° at aspect 0.5 becomes 2·atan(tan30°/0.5) ≈ 98.2°.
        /// </summary>
        private float SceneViewtoCameraFOV(float sceneFOV)
        {
            Camera sceneCamera = SceneView.currentDrawingSceneView.camera;
            if (sceneCamera.aspect < 1)
                return Camera.HorizontalToVerticalFieldOfView(sceneFOV, sceneCamera.aspect);
            return sceneFOV;
        }

        /// <summary>
        /// Inverse of SceneViewtoCameraFOV. In play mode it reads the last active Scene view
        /// instead of the one being drawn.
        /// </summary>
        private float CameraToSceneViewFOV(float cameraFOV)
        {
            Camera sceneCamera = Application.isPlaying
                ? SceneView.lastActiveSceneView.camera
                : SceneView.currentDrawingSceneView.camera;

            if (sceneCamera.aspect < 1)
                return Camera.VerticalToHorizontalFieldOfView(cameraFOV, sceneCamera.aspect);
            return cameraFOV;
        }

        /// <summary>
        /// Widens the half-angle tangent by 1/aspect for portrait views; 60° at aspect 0.5 gives ≈
        /// 98.2°, and landscape input is returned unchanged.
        /// </summary>
        private float GetVerticalFOV(float aspectNeutralFOV)
        {
            float aspectFactor = 1;
            Camera sceneCamera = SceneView.currentDrawingSceneView.camera;
            if (sceneCamera.aspect < 1)
                aspectFactor /= sceneCamera.aspect;

            float halfAngle = aspectNeutralFOV * 0.5f * Mathf.Deg2Rad;
            float halfTan = Mathf.Tan(halfAngle) * aspectFactor;
            return Mathf.Atan(halfTan) * 2 * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Divides the half-angle tangent by √2·√aspect: at aspect 2 the divisor is 2, so 60°
        /// becomes 2·atan(0.2887) ≈ 32.2°.
        /// </summary>
        private float GetWeirdUnityFOV(float aspectNeutralFOV)
        {
            float inverseSqrtTwo = 0.70710677f;
            float halfTan = Mathf.Tan(aspectNeutralFOV * 0.5f * Mathf.Deg2Rad) * inverseSqrtTwo /
                            Mathf.Sqrt(SceneView.currentDrawingSceneView.camera.aspect);
            return Mathf.Atan(halfTan) * 2 * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Multiplies the tangent by √aspect/(1/√2), reversing GetWeirdUnityFOV: at aspect 2, 60°
        /// becomes 2·atan(1.1547) ≈ 98.2°.
        /// </summary>
        private float GetWeirdUnityFOVInverse(float aspectNeutralFOV)
        {
            float inverseSqrtTwo = 0.70710677f;
            float halfTan = Mathf.Tan(aspectNeutralFOV * 0.5f * Mathf.Deg2Rad) *
                            Mathf.Sqrt(SceneView.currentDrawingSceneView.camera.aspect) / inverseSqrtTwo;
            return Mathf.Atan(halfTan) * 2 * Mathf.Rad2Deg;
        }

        /// <summary>
        /// True when any of the step's object settings targets this panel; a null settings list
        /// counts as not animated.
        /// </summary>
        private bool IsPanelAnimated(GameObject panel, Step step)
        {
            bool isAnimated = false;
            if (step.objectSettings == null)
                return isAnimated;

            foreach (StepObjectSetting objectSetting in step.objectSettings)
            {
                if (objectSetting.target == panel)
                {
                    isAnimated = true;
                    break;
                }
            }

            return isAnimated;
        }

        /// <summary>
        /// Restores the info panel's layout height when an element is given. It then applies the
        /// stored pose, or samples the final frame of the first object clip that targets the panel.
        /// </summary>
        private void PreviewVRPanel(VRPanelTransform panelData, GameObject panel, Step step,
            LayoutElement infoLayoutElement)
        {
            if (infoLayoutElement != null)
            {
                infoLayoutElement.minHeight = step.cameraSettings.infoPanelTransform.layoutElementPrefHeight;
            }

            if (!IsPanelAnimated(panel, step))
            {
                Transform panelTransform = panel.transform;
                panelTransform.position = panelData.position;
                panelTransform.rotation = panelData.rotation;
                panelTransform.localScale = panelData.scale;
            }
            else
            {
                foreach (StepObjectSetting objectSetting in step.objectSettings)
                {
                    if (objectSetting.target == panel)
                    {
                        objectSetting.objectClip.SampleAnimation(panel, objectSetting.objectClip.length);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes empty steps and validates the course before caching the current step's scene
        /// state under currentStepId.
        /// </summary>
        public void Save()
        {
            system.RemoveEmptySteps();

            system.GetComponent<Course>().OnValidate();
            system.CacheStep(CachedStateSystem.currentStepId);
        }

        /// <summary>
        /// Does nothing without a system. Indexes are reset to 0 before the empty check, so with no
        /// steps currentStepId is left as it was.
        /// </summary>
        public void ReloadCase()
        {
            if (system == null)
            {
                return;
            }

            system.UpdateSteps();
            CachedStateSystem.currentStepIndex = 0;
            index = 0;
            if (system.stepIds.Count <= 0) return;
            CachedStateSystem.currentStepId = system.stepIds[index];
            system.LoadStep(CachedStateSystem.currentStepId);
        }
        
        /// <summary>
        /// On Windows the factor is 96/dpi, for example 0.667 at 144 dpi; on other platforms it is
        /// a fixed 0.5.
        /// </summary>
        public float GetWindowsScaling()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return 96 / Screen.dpi;
            }
            else
            {
                return 0.5f;
            }
        }
    }
}
