/*
 * Editor-side root component for a course: it holds the ordered step list, the hidden steps and
 * course-wide settings, keeps step indexes and ids consistent when the inspector changes them, and
 * drives heatmap export. Inspector callbacks (SetStepIndex, OnValidate, CaffeinePlusToggled) push
 * changes into each step, the CachedStateSystem and the builder settings. Heatmap work is deferred
 * through EditorApplication.update. SyncHeatmapSteps saves the active scene and completes a task
 * that callers await. QueueOnMainThread later runs RecordObjHeatmapForSteps, which puts the scene
 * into each requested step's state through the state system and exports it to an .obj file.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caffeine.Editor;
using Caffeine.Editor.CustomAttributes;
using Caffeine.Editor.Heatmaps;
using Caffeine.Runtime.Attachments;
using Caffeine.Runtime.Attributes;
using Caffeine.Runtime.Core.Models;
using Caffeine.Scriptables.Cache;
using Caffeine.Runtime.Tools;

using Doppio.CustomAssembly;
using Sirenix.OdinInspector;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Caffeine.Runtime.Course
{
    [RequireComponent(typeof(CachedStateSystem))]
    [ExecuteInEditMode]
    [HideMonoScriptAttribute]
    public class Course : MonoBehaviour
    {
        private Course _course;

        [FoldoutGroup("Course Settings")]
        [FoldoutGroup("Course Settings/CaffeinePlus")]
        [LabelText("Enabled")]
        [OnValueChanged("CaffeinePlusToggled")]
        public bool CaffeinePlus;
        /// <summary>
        /// Only editable while CaffeinePlus is on. CaffeinePlusToggled copies this value into the
        /// builder settings, and it stores false there whenever CaffeinePlus is off.
        /// </summary>
        [EnableIf("CaffeinePlus")]
        [FoldoutGroup("Course Settings/CaffeinePlus")]
        public bool CollectAllScripts;

        [HorizontalGroup("Course Settings/General")]
        public RenderPipelineAsset RenderPipeLine;

        [Tooltip("Check this box if you want a history of visited steps instead of a pre-populated linear table of contents.")]
        [HorizontalGroup("Course Settings/Navigation")]
        [ExportForMetaData]
        public bool openNavigation = false;
        [Tooltip("Check this box if you want to prevent teleportation on VR Platform")]
        [HorizontalGroup("Course Settings/Teleportation")]
        public bool lockTeleportation = false;

        /// <summary>
        /// List order matters: SetStepIndex writes each step's list position into stepIndex, which
        /// also names that step's heatmap file, and UpdateIndexLabel builds the label shown for
        /// each element.
        /// </summary>
        [ListDrawerSettings(ShowFoldout = true, OnBeginListElementGUI = "UpdateIndexLabel", ListElementLabelName = "displayIndex")]
        [PropertySpace(10)]
        [OnValueChanged("SetStepIndex")]
        [ExportForMetaData]
        [Tutorial(1)]
        public List<Step> steps;

        [ListDrawerSettings(ShowFoldout = true, ListElementLabelName = "displayIndex")]
        [PropertySpace(10)]
        public List<Step> hiddenSteps;

        /// <summary>
        /// Builds the label from the one-based position and the title's first line; index 2 with a
        /// two-line title "Open valve" then "Wait" gives "3 : Open valve". A step with no title
        /// keeps its previous label, and a null list or step falls through to that same empty-title
        /// check and returns there.
        /// </summary>
        private void UpdateIndexLabel(int index)
        {
            if (steps?.Count <= 0) return;

            var step = steps?[index];
            var displayIndex = index + 1;

            if (string.IsNullOrEmpty(step?.titleText)) return;

            // All three line-break styles are split on, so Windows, old Mac and Unix line endings
            // each end the first line.
            var titleFirstLine = step.titleText.Split(
                new[] {"\r\n", "\r", "\n"},
                System.StringSplitOptions.None
            )[0];

            step.displayIndex = $"{displayIndex} : {titleFirstLine}";
        }

        /// <summary>
        /// Makes sure the state system used by RecordObjHeatmapForSteps is cached, adding one if
        /// none is found on this object, then selects the course object in the editor.
        /// </summary>
        private void Start()
        {
            _stateSystem = GetComponent<CachedStateSystem>();
            if (_stateSystem == null)
            {
                _stateSystem = gameObject.AddComponent<CachedStateSystem>();
            }
            Selection.activeGameObject = gameObject;
        }

        /// <summary>
        /// Step count seen at the previous OnValidate; a rise tells OnValidate that a step was
        /// appended. Zero means no count has been recorded yet.
        /// </summary>
        private int lastStepCount = 0;

        private CachedStateSystem _stateSystem;
        /// <summary>
        /// Null until the first SyncHeatmapSteps call, so GetHeatmapSyncTask returns null before
        /// then.
        /// </summary>
        private TaskCompletionSource<bool> _heatmapSyncCompletionSource;

        /// <summary>
        /// Saving is deferred to the next editor update so it runs on the editor loop; callers
        /// await GetHeatmapSyncTask, which completes after that save attempt. A call while a save
        /// is still pending shares that save.
        /// </summary>
        public void SyncHeatmapSteps()
        {
            if (_heatmapSyncCompletionSource?.Task.IsCompleted == false) return;
            _heatmapSyncCompletionSource = new TaskCompletionSource<bool>();
            EditorApplication.update += SyncHeatmapStepsEditorLoop;
        }


        /// <summary>
        /// Returns the task of the most recent sync, which is already completed once that save
        /// attempt has run.
        /// </summary>
        public Task<bool> GetHeatmapSyncTask()
        {
            return _heatmapSyncCompletionSource?.Task;
        }

        // allows saving scene first BEFORE heatmaps
        private void SceneSync()
        {
            try
            {
                var scene = SceneManager.GetActiveScene();
                // An invalid active scene is skipped without saving, and the task is still
                // completed in the finally block.
                if (scene.IsValid())
                {
                    EditorSceneManager.SaveScene(scene);
                }
            }
            catch (System.Exception e)
            {
                Debug.Log($"SyncHeatmapSteps: {e.Message}");
            }
            finally
            {
                // Completing with true in finally lets awaiting callers resume even when saving
                // threw, so the result does not say whether the save succeeded.
                _heatmapSyncCompletionSource.SetResult(true);
            }
        }

        /// <summary>
        /// Runs once: it unsubscribes itself after the first editor update, so each
        /// SyncHeatmapSteps call saves a single time.
        /// </summary>
        private void SyncHeatmapStepsEditorLoop()
        {
            SceneSync();
            EditorApplication.update -= SyncHeatmapStepsEditorLoop;
        }


        /// <summary>
        /// Writes the toggle to the shared builder settings and saves them, then sets up or removes
        /// the custom assembly and refreshes the asset database so the change is picked up. When
        /// turning off, CollectAllScripts is stored as false, although this component's own field
        /// keeps its value.
        /// </summary>
        public void CaffeinePlusToggled()
        {
            if (CaffeinePlus)
            {
                BuilderSettings.Instance.SerializedData.EnableCaffeinePlus = true;
                BuilderSettings.Instance.SerializedData.CollectAllScripts = CollectAllScripts;
                BuilderSettings.Instance.SaveData();
                CustomAssemblyProvider.Init();
                AssetDatabase.Refresh();
            }
            else
            {
                BuilderSettings.Instance.SerializedData.EnableCaffeinePlus = false;
                BuilderSettings.Instance.SerializedData.CollectAllScripts = false;
                BuilderSettings.Instance.SaveData();
                CustomAssemblyProvider.RemoveCustomAssembly();
                AssetDatabase.Refresh();
            }
        }

        /// <summary>
        /// Each call subscribes its own local function that captures args. Several queued calls
        /// therefore each run once on the next editor update and then unsubscribe.
        /// </summary>
        public void QueueOnMainThread(HeatmapObjStepsRetriever.StepObjHeatmapArgs args)
        {
            EditorApplication.update += QueueOnMainThreadLoop;
            return;

            void QueueOnMainThreadLoop()
            {
                RecordObjHeatmapForSteps(args);
                EditorApplication.update -= QueueOnMainThreadLoop;
            }
        }

        /// <summary>
        /// Finishes arg.onCompletion in every path: with the updated list on success, with the
        /// exception on failure, or through the finally block on the early returns.
        /// </summary>
        public void RecordObjHeatmapForSteps(
            HeatmapObjStepsRetriever.StepObjHeatmapArgs arg)
        {
            try
            {
                var node = CourseHelper.Instance.GetLoadedNode();
                if (node == null)
                {
                    // don't throw, exit quietly!
                    return;
                }

                // A null request list is treated as empty, so the loop below does nothing and the
                // empty list is returned.
                var stepObjs = arg.data ?? new List<HeatmapObjStepsRetriever.StepObjPath>();

                if (steps is not {Count: > 0})
                {
                    return;
                }

                // for every step build an obj for it
                var heatmapsPath = CourseHelper.Instance.HeatmapsPathForNode(node);
                if (string.IsNullOrEmpty(heatmapsPath))
                {
                    return;
                }

                int index = 0;
                // Count is at least one whenever the loop body runs, so the progress division
                // cannot divide by zero. With 4 entries the bar shows 0.25, 0.5, 0.75 and 1.0.
                int count = stepObjs.Count();

                foreach (var stepObj in stepObjs)
                {
                    index++;
                    // calculate progress between 0.0f and 1.0f
                    float progress = (float)index / count;
                    
                    EditorUtility.DisplayProgressBar(
                        "Heatmap Data",
                        "Generating Heatmap Data Objects",
                        progress);

                    // Requests are matched to steps by id. A request with no matching step is
                    // skipped and is returned without a file path.
                    var step = steps.FirstOrDefault(s => s.idString == stepObj.stepGuid);
                    if (step == null || step.Equals(null))
                    {
                        continue;
                    }

                    // The shared current-step id and index are set before LoadStep, so the scene
                    // is in this step's state when it is exported below.
                    CachedStateSystem.currentStepId = step.idString;
                    CachedStateSystem.currentStepIndex = step.stepIndex;
                    _stateSystem.LoadStep(step.idString);
                    // The file is named by stepIndex, not by id; stepIndex 3 writes "<heatmaps
                    // path>/3.obj". Reordering steps through SetStepIndex therefore changes which
                    // file a step uses.
                    var heatmapPath = heatmapsPath + "/" + step.stepIndex + ".obj";
                    if (string.IsNullOrEmpty(heatmapPath))
                    {
                        continue;
                    }

                    // Any old file is removed first. If deletion fails this is only logged, and
                    // the export still targets the same path.
                    if (System.IO.File.Exists(heatmapPath))
                    {
                        try
                        {
                            System.IO.File.Delete(heatmapPath);
                        }
                        catch (System.Exception e)
                        {
                            Debug.Log($"Unable To Remove Existing Heatmap Data Object");
                        }
                    }

                    var objExporter = ScriptableObject.CreateInstance<ObjExporterSO>();
                    // Exports the hierarchy of the course's parent transform. When the export
                    // fails, the entry keeps its earlier path and name.
                    if (!objExporter.DoExport(true, gameObject.transform.parent, heatmapPath))
                    {
                        continue;
                    }

                    stepObj.objFilePath = heatmapPath;
                    stepObj.displayName = step.titleText;
                }

                arg.onCompletion.SetResult(stepObjs);
            }
            catch (System.Exception e)
            {
                Debug.Log($"Heatmap Error: {e.Message}");
                // The TrySetResult in finally then does nothing, because the task is already
                // faulted.
                arg.onCompletion.SetException(e);
            }
            finally
            {
                // With no loaded node, no steps or no heatmaps path nothing is exported, and the
                // list is handed back unchanged so an awaiting caller resumes.
                arg.onCompletion.TrySetResult(arg.data ?? new List<HeatmapObjStepsRetriever.StepObjPath>());
                EditorUtility.ClearProgressBar();
            }
        }

        /// <summary>
        /// Runs on every inspector change, so the builder settings are rewritten and the asset
        /// database refreshed each time, even when only the step list changed.
        /// </summary>
        public void OnValidate()
        {
            CaffeinePlusToggled();
            if (steps == null) return;

            // The first validation only records the current count, so steps that are already
            // present are not treated as new.
            if (lastStepCount == 0)
            {
                lastStepCount = steps.Count;
            }

            foreach (var step in steps)
            {
                // Gives every other step that shares this step's id a fresh GUID, so the earliest
                // step keeps the id. With steps A, B and C all using id x, the first pass leaves A
                // with x and gives B and C new ids.
                var similarSteps = steps.Where(s => step.idString.Equals(s.idString) & step != s);

                if (similarSteps.Any())
                {
                    foreach (var similarStep in similarSteps)
                    {
                        if (similarStep != step) similarStep.idString = System.Guid.NewGuid().ToString();
                    }
                }

                step.UpdateCourseNodeEvents();
            }

            // Uses the first state system found in the loaded scenes, which need not be the one on
            // this object, and refreshes its step data.
            var cachedStateSystem = Object.FindObjectOfType<CachedStateSystem>();

            if (cachedStateSystem != null)
                cachedStateSystem.UpdateSteps();

            // assume that this flow only happens on creation of new prefab
            if (steps.Count >= 2)
            {
                // Applies only when the list grew since the last validation and the new last step
                // has no camera settings. Going from 3 to 4 steps copies step 3's position,
                // rotation, field of view and bounds into step 4. The previous step's camera
                // settings and bounds are read directly, so they must be set.
                if (steps.Count > lastStepCount && steps[steps.Count - 1].cameraSettings == null)
                {
                    CameraStepSettings tempCloudSettings = new CameraStepSettings
                    {
                        position = steps[steps.Count - 2].cameraSettings.position,
                        rotation = steps[steps.Count - 2].cameraSettings.rotation,
                        fov = steps[steps.Count - 2].cameraSettings.fov,
                        cameraBounds = new CameraBounds
                        {
                            customBounds = steps[steps.Count - 2].cameraSettings.cameraBounds.customBounds,
                            panningBounds = steps[steps.Count - 2].cameraSettings.cameraBounds.panningBounds
                        }
                    };

                    steps[steps.Count - 1].cameraSettings = tempCloudSettings;
                }
            }

            // Recorded after each validation so the next one can detect appended steps.
            lastStepCount = steps.Count;
        }

        /// <summary>
        /// Rewrites every stepIndex to match list order before any step refreshes its interactions,
        /// so each step sees the final indexes. It then refreshes the state system's step data.
        /// </summary>
        public void SetStepIndex()
        {
            if (steps == null)
                return;

            // Enforce step indexes
            for (var i = 0; i < steps.Count; i++)
            {
                steps[i].stepIndex = i;
            }

            foreach (var step in steps)
            {
                step.SetInteractionSteps();
            }

            var cachedStateSystem = Object.FindObjectOfType<CachedStateSystem>();
            if (cachedStateSystem != null)
                cachedStateSystem.UpdateSteps();
        }
    }
}
