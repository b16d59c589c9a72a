/*
 * Drives the editor's publish screen for one selected course node. It builds header, platform
 * list, cloud-backup, cross-platform-publish and footer sub-views from named children of a
 * "PublishViewContent" element, then runs the publish pipeline. Showing the view checks that the
 * node's scene exists locally and opens it, or else sends the user back to the selection view. A
 * publish first compiles and policy-checks scripts when enabled and writes the node metadata. It
 * then removes dangling interactables, captures a thumbnail, archives, and runs the platform build
 * and cloud backup either one after the other or together. A static flag and event announce when
 * any publish is running, and a cancellation source lets the footer stop it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caffeine.Auth.Tools;
using Caffeine.Editor.Utilities;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Course;
using Caffeine.Runtime.Interactions;
using Caffeine.Runtime.Tools;
using Caffeine.Scriptables.Cache;
using Doppio;
using Doppio.CustomAssembly;
using Doppio.Scripts;
using Doppio.Utils;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;

namespace Caffeine.Editor.Windows {
    using Nodes = Caffeine.Editor.Utilities.Nodes;
    
    public class PublishNode : IView {
        /// <summary>
        /// Static, so it reflects a publish started from any instance. StartButtonPressed sets it
        /// true at the start and false in its finally block, alongside the PublishInProgress event.
        /// </summary>
        public static bool IsPublishInProgress = false;
        private PublishView _parent;
        
        private VisualElement _root;
        private VisualElement _publishViewContent;

        private PublishNodeHeader _header;
        private PublishNodeFooter _footer;

        public Platforms _platforms;
        
        private CloudBackup _cloudBackup;
        private CrossPlatformPublish _platformPublish;
        
        public Node SelectedNode;
        public Course Course;
        /// <summary>
        /// Created fresh for each run in StartButtonPressed and disposed in its finally block.
        /// CancelButtonPressed signals it, and both the platform build and the cloud backup receive
        /// its token.
        /// </summary>
        private CancellationTokenSource _cts;

        /// <summary>
        /// Raised with true when a publish starts and with false when it ends, including when the
        /// run threw an exception.
        /// </summary>
        public static event Action<bool> PublishInProgress;
        
        
        /// <summary>
        /// Sub-views are built only if the element contains a "PublishViewContent" child. Otherwise
        /// every sub-view field stays null, and the null-conditional calls elsewhere do nothing.
        /// </summary>
        public PublishNode(VisualElement element, PublishView parent, Node node) {
            _root = element;
            _parent = parent;
            SelectedNode = node;

            if (_root.Q<VisualElement>("PublishViewContent") is {} content) {
                _publishViewContent = content;
                Init();
            }
        }
        
        /// <summary>
        /// Each sub-view is created only when its named child exists, so a missing element just
        /// leaves that field null. When the constructor received a node, Update runs at once, which
        /// starts the local-scene check.
        /// </summary>
        private void Init() {
            if (_publishViewContent != null) {
                if (_publishViewContent.Q<VisualElement>("PublishHeader") is {} header) {
                    _header = new PublishNodeHeader(header, this);
                }

                if (_publishViewContent.Q<VisualElement>("Platforms") is {} platforms) {
                    _platforms = new Platforms(platforms, this);
                }
                
                if (_publishViewContent.Q<VisualElement>("CloudBackup") is {} cloud) {
                    _cloudBackup = new CloudBackup(cloud, this);
                }
                
                if (_publishViewContent.Q<VisualElement>("CrossPlatformPublish") is {} platform) {
                    _platformPublish = new CrossPlatformPublish(platform, this);
                }
                
                if (_publishViewContent.Q<VisualElement>("PublishFooter") is {} footer) {
                    _footer = new PublishNodeFooter(footer, this);
                }

                if (SelectedNode != null) {
                    Update();
                }
            }
        }
        
        /// <summary>
        /// Show whatever is in this element
        /// </summary>
        public void Show()
        {
            if (_root == null) return;
            
            _root.style.display = DisplayStyle.Flex;
            // Update re-runs the local-course check on every Show, so showing the view may open a
            // scene or send the user back to the selection view.
            Update();
        }

        /// <summary>
        /// Hides whatever is in this element
        /// </summary>
        public void Hide()
        {
            if (_root == null) return;
            
            _root.style.display = DisplayStyle.None;
        }

        public void ToggleFoldoutState() {
            
        }

        /// <summary>
        /// Only stores the node; nothing refreshes until Show or Update runs.
        /// </summary>
        public void SetSelectedNode(Node node) {
            SelectedNode = node;
        }

        /// <summary>
        /// The header and platform list are shown here, while the backup and cross-platform panels
        /// stay hidden until StartButtonPressed reveals them.
        /// </summary>
        private void Update() {
            _header?.Show();
            _platforms?.Show();
            
            _cloudBackup?.Hide();
            
            _platformPublish?.Hide();
            

            CourseIsSelected();
        }

        /// <summary>
        /// Called fire-and-forget from Update, so the caller does not wait for scene opening or
        /// dialogs. A true result only caches the scene's Course; false resets both panels and
        /// switches back to the selection view.
        /// </summary>
        private async void CourseIsSelected() {
            if (SelectedNode == null) return;
            
            bool isLocalCourse = await CheckCourseNodeForLocalCourse();
            if (isLocalCourse) {
                Course = UnityEngine.Object.FindObjectOfType<Course>();
                return;
            }
            
            ResetButtonPressed();
        } 
        
        /// <summary>
        /// Check existing project for valid, matching course, Open scene and set node
        /// </summary>
        /// <returns>bool</returns>
        private async Task<bool> CheckCourseNodeForLocalCourse() {
            // Returns true only once the node's scene is active, or the user chose to keep the
            // already-active dirty copy, and Course has been looked up. Every false path has first
            // shown a dialog. A null node or an empty name fails immediately.
            if (SelectedNode == null || string.IsNullOrEmpty(SelectedNode.Name)) {
                EditorUtility.DisplayDialog("Failure",
                    "Unable to locate a valid course file locally. Try relaunching Unity.",
                    "Close");
                return false;
            }
            
            bool isLocal = CourseHelper.Instance.IsSceneLocalForNode(SelectedNode);
            if (isLocal) {

                string scenePath = CourseHelper.Instance.GetScenePathForNode(SelectedNode);
                if (!string.IsNullOrEmpty(scenePath) && File.Exists(scenePath)) {
                    // Check to see if there is a remote course and if one does not exists it should
                    // provide an option to delete since course was probably removed form the system and is invalid locally
                    bool doesMainNodeExist = false;
                    
                    // Only COURSE and COURSE_TEMPLATE nodes are matched against the cached lists.
                    // Any other type leaves the flag false and always goes to the remote lookup.
                    switch (SelectedNode.MetaData.DataType) {
                        case "COURSE" : 
                            doesMainNodeExist = Nodes.CourseNodes.Any(node => node.Id == SelectedNode.Id);
                            break;
                        case "COURSE_TEMPLATE" :
                            doesMainNodeExist = Nodes.TemplateNodes.Any(node => node.Id == SelectedNode.Id);
                            break;
                        default: break;
                    }

                    if (!doesMainNodeExist) {
                        // A null result is taken to mean the node no longer exists on the server.
                        // The user must confirm deletion twice, and whether or not they delete,
                        // SelectedNode is cleared and the check fails.
                        Node remoteNode = await Nodes.GetNodeAsync(SelectedNode.Id);
                        if (remoteNode == null) {
                            if (EditorUtility.DisplayDialog("Missing",
                                "Your course may have been removed from the server. If this was in error please contact an Admin. Would you like to delete your local copy?",
                                "Delete",
                                "Keep")) {
                                
                                if (EditorUtility.DisplayDialog("Delete",
                                    "Are you sure you want to delete your local copy?",
                                    "Yes",
                                    "No")
                                ) {
                                    SelectedNode?.DeleteLoadedNode();
                                }
                            }
                            SelectedNode = null;
                            return false;
                        }
                    }
                    
                    Scene activeScene = SceneManager.GetActiveScene();
                    // Opening a different scene in the default single mode replaces the active
                    // one, so the dirty check keeps its unsaved edits from being discarded
                    // silently. Choosing Cancel returns false, which sends the caller back to the
                    // selection view.
                    if (activeScene.path != scenePath) {
                        if (activeScene.isDirty) {
                            if (EditorUtility.DisplayDialog("Warning!",
                                "Your current scene has unsaved changes. Proceed without saving?",
                                "Continue",
                                "Cancel"
                            )) {
                                EditorSceneManager.OpenScene(scenePath);
                                Course = UnityEngine.Object.FindObjectOfType<Course>();
                                return true;
                            }

                            return false;
                        }
                        else {
                            EditorSceneManager.OpenScene(scenePath);
                            Course = UnityEngine.Object.FindObjectOfType<Course>();
                            return true;
                        }
                    }
                    
                    // The node's scene is already active here. If it is dirty and the user
                    // continues, it is not reopened and the unsaved edits stay in place; if it is
                    // clean, it is reloaded from disk below.
                    if (activeScene.isDirty) {
                        if (EditorUtility.DisplayDialog("Warning!",
                            "Your current scene has unsaved changes. Proceed without saving?",
                            "Continue",
                            "Cancel"
                        )) {
                            Course = UnityEngine.Object.FindObjectOfType<Course>();
                            return true;
                        }
                        else {
                            return false;
                        }
                    }
                    
                    EditorSceneManager.OpenScene(scenePath);
                    Course = UnityEngine.Object.FindObjectOfType<Course>();
                    return true;
                }
            }
            
            // Reached when the scene is not registered as local for the node, or when its path is
            // empty or missing on disk.
            EditorUtility.DisplayDialog("Failure",
                $"Unable to locate scene file for {SelectedNode.Name}. Try reimporting the case or relaunching Unity.",
                "Close");
            return false;
        }
        
        /// <summary>
        /// With SelectedNode null, a later Show skips the scene check until SetSelectedNode
        /// supplies a node.
        /// </summary>
        public void BackButtonPressed() {
            // clean the selected node and show publishes selection
            SelectedNode = null;
            _parent?.SwitchToPublishSelectionView();
        }

        /// <summary>
        /// Resets the backup and publish panels but keeps SelectedNode. StartButtonPressed's
        /// finally block also calls this, so every publish ends on the selection view.
        /// </summary>
        public void ResetButtonPressed()
        {
            _platformPublish?.Reset();
            _cloudBackup?.Reset();
            
            // just return to publish selection
            _parent.SwitchToPublishSelectionView();
        }
        
        /// <summary>
        /// Called prior to the Start
        /// </summary>
        public void PrePublishCheck()
        {
            // The work is deferred to the editor's next delayCall, so this method returns at once,
            // and the checks, dialogs and metadata write run outside the button's click handler.
            EditorApplication.delayCall += async () => {
                //this should never happen
                if (SelectedNode == null) {
                    Debug.Log("Active Course Node was lost.  Try again later.");
                    return;
                }

                bool continueWithPublish = true;

                // Script checks run only when the setting is on and the scripts belong to an
                // assembly definition. CollectAllScripts picks every collected script; otherwise
                // only scripts referenced from the active scene are compiled. A null or empty list
                // skips compilation, and the publish continues.
                if (BuilderSettings.Instance.EnableCaffeinePlus && CustomAssemblyProvider.AreScriptsAssociatedWithAsmdef()) {
                    //Check if user want to compile all scripts or just the ones in the scene
                    List<string> scriptsToCompile = null;
                    if (BuilderSettings.Instance.CollectAllScripts) {
                        List<string> allScripts = Assets.CollectAllScriptsForCaffeinePlus();
                        if (allScripts != null && allScripts.Count > 0) {
                            scriptsToCompile = allScripts;
                        }
                    }
                    else {
                        SceneScriptReferences referencedScripts = References.CollectScriptDependenciesFromActiveScene();
                        if (referencedScripts.scriptReferences != null && referencedScripts.scriptReferences.Count > 0) {
                            scriptsToCompile = referencedScripts.scriptReferences;
                        }
                    }
                    
                    if (scriptsToCompile != null && scriptsToCompile.Count > 0) {
                        // A null or empty output path means compilation failed, and the publish is
                        // stopped. Otherwise the access-policy result is a pair: the first flag
                        // blocks the publish, while the second only shows a warning and lets it
                        // proceed.
                        string compiledPath = Compiler.CompileScripts(scriptsToCompile);
                        if (string.IsNullOrEmpty(compiledPath)) {
                            EditorUtility.DisplayDialog("Error", 
                                "There were errors detected in script compilation. Aborting process", 
                                "Ok");
                            continueWithPublish = false;
                        } else {
                            var problems = AccessPolicy.CheckForRestrictedCode();
                            if (problems.Item1) {
                                EditorUtility.DisplayDialog("Error", 
                                    "Restricted code usage detected. Please check Unity console for further details.", 
                                    "Ok");
                                continueWithPublish = false;
                            }
                            else if (problems.Item2) {
                                EditorUtility.DisplayDialog("Warnings", 
                                    "Potential issues detected in code. Please check Unity console for further details.", 
                                    "Ok");
                            }
                        }
                    }
                }
                
                EditorUtility.DisplayProgressBar("Busy", "Please wait, updating metadata...", .25f);
                
                // Metadata is written even when a check above stopped the publish; only the
                // StartButtonPressed call depends on continueWithPublish.
                await SetMetaDataForCourse();
                
                EditorUtility.ClearProgressBar();

                if (continueWithPublish) {
                    StartButtonPressed();
                }
            };
        }
        
        /// <summary>
        /// Verifies current build state and publishes content to cloud storage & pulse
        /// </summary>
        public async void StartButtonPressed() {
            // This method is async void, so callers never see its exceptions. Anything thrown in
            // the pipeline is caught below and only logged. The finally block always re-enables
            // controls, resets the panels and returns to the selection view.
            if (SelectedNode == null) return;

            _cts = new CancellationTokenSource();

            PublishInProgress?.Invoke(true);
            IsPublishInProgress = true;
            int progressId = Progress.Start("Publishing in Progress...");
            try {
                _platforms?.DisableControls();
                _footer?.DisableControls();
                _header?.DisableControls();
                
                _footer?.PublishProcessStarted();

                //Validation & Corrections before publishing
                CheckForCourseConflicts();
                
                EditorUtility.DisplayProgressBar("Busy", "Please wait, generating assets...", .15f);
                
                // ConfigureAwait(true) keeps each continuation on the editor's main thread, where
                // the Unity editor calls that follow must run.
                await GenerateThumbnail().ConfigureAwait(true);
                
                EditorUtility.ClearProgressBar();
                
                // Archiving completes before the backup and publish panels are shown and before
                // either upload step starts.
                await _cloudBackup.StartArchiveForExport().ConfigureAwait(true);
                
                //Show current publish state for cloud and platforms
                _cloudBackup?.Show();
                _platformPublish?.Show();

                // Nothing is uploaded unless both panels exist. With PublishBeforeExport, the
                // backup starts only after the build publish completes. Otherwise both start
                // together, and Task.WhenAll waits for both, so a failure in either is thrown here
                // only after the other finishes.
                if (_platformPublish != null && _cloudBackup != null) {
                    // Do we need to publish before making backup ?? 
                    if (BuilderSettings.Instance.PublishBeforeExport) {
                        await _platformPublish.StartBuildPublish(_cts.Token).ConfigureAwait(true);
                        await _cloudBackup.StartCloudBackup(_cts.Token).ConfigureAwait(true);
                    }
                    else {
                        List<Task> tasks = new List<Task> {
                            _cloudBackup?.StartCloudBackup(_cts.Token),
                            _platformPublish?.StartBuildPublish(_cts.Token)
                        };
                         await Task.WhenAll(tasks);
                    }
                }

                // The outcome is judged from the token alone, so a cancel request at any point
                // reports the run as cancelled.
                EditorUtility.DisplayDialog("Build",
                    _cts.Token.IsCancellationRequested
                        ? $"Course {SelectedNode.Name} Build Process Cancelled"
                        : $"Course {SelectedNode.Name} Build Process Finished",
                    "Close ");
            }
            catch (Exception e) {
                Debug.Log("Exception With Publish: " + e.Message);
            }
            finally {
                if (Progress.Exists(progressId)) {
                    Progress.Remove(progressId);
                }
                
                _cts?.Dispose();
                
                // Controls are restored, and the footer swaps Cancel back to Reset, before
                // ResetButtonPressed leaves this view.
                _platforms?.EnableControls();
                _footer?.EnableControls();
                _header?.EnableControls();
                
                _footer?.PublishProcessFinished();

                ResetButtonPressed();
                
                // Cleared last, after the view has switched back, so listeners see false only once
                // cleanup is done.
                PublishInProgress?.Invoke(false);
                IsPublishInProgress = false;
            }
        }

        /// <summary>
        /// Only signals the token. Stages that observe it stop on their own, and StartButtonPressed
        /// still runs its finally cleanup.
        /// </summary>
        public void CancelButtonPressed() {
            _cts?.Cancel();
        }

        /// <summary>
        /// Generates a thumbnail from the first step and saves it to the image capture path
        /// </summary>
        private Task GenerateThumbnail() {
            // Turns the delayCall callback into an awaitable task. Early exits complete it with
            // true, while an exception faults it, so the await in StartButtonPressed throws into
            // its catch.
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

            EditorApplication.delayCall += async () => {
                try {
                    // No thumbnail is made without a selected node, an active session, a Course
                    // with at least one step, and a CachedStateSystem in the scene. Each of these
                    // early exits still completes the task normally.
                    if (SelectedNode == null || !Session.Active) {
                        tcs.SetResult(true);
                        return;
                    }

                    CachedStateSystem stateSystem = UnityEngine.Object.FindObjectOfType<CachedStateSystem>();
                    Course _course = UnityEngine.Object.FindObjectOfType<Course>();
                    if (_course == null || _course.steps.Count <= 0 || stateSystem == null) {
                        tcs.SetResult(true);
                        return;
                    }

                    // The course object is selected before capture. The capture uses the first
                    // visible step and also needs the cached-state-system editor to hold a system.
                    Selection.activeGameObject = _course.gameObject;

                    if (CachedStateSystemEditor.Instance.system != null) {
                        await StepImageCapture.GetThumbnailForNode(_course.steps[0], SelectedNode);
                    }

                    tcs.SetResult(true);
                }
                catch (Exception ex) {
                    Debug.Log("Error: " + ex.Message);
                    tcs.SetException(ex);
                }
            };

            return tcs.Task;
        }
        
        /// <summary>
        /// Set global meta-data used between all publish platforms
        /// </summary>
        private async Task SetMetaDataForCourse() {
            // The dialog is shown but the caller is not told; PrePublishCheck carries on either
            // way.
            if (SelectedNode == null) {
                EditorUtility.DisplayDialog("Unknown", "There was an issue setting MetaData for this Course.  Please verify publish and/or try publishing again.", "Ok");
                return;
            }
            
            // Records "SRC" when the package is a source package and "DLL" otherwise.
            SelectedNode.MetaData.AssemblyType = PackageUtilities.IsPackageSource ? "SRC" : "DLL";
            
            // -- URP, HDRP, Default - make sure to write they render pipeline type out.
            Course course = UnityEngine.Object.FindObjectOfType<Course>();
            // Without a pipeline asset on the course, all three pipeline fields are cleared to
            // empty strings. With one, the file name of its asset path becomes RenderPipeLineName;
            // for example, an asset at Assets/Settings/URP.asset gives "URP.asset".
            if (course != null && course.RenderPipeLine != null) {
                #pragma warning disable CS0618 // Type or member is obsolete
                string assetPath = AssetDatabase.GetAssetPath(course.RenderPipeLine);
                #pragma warning restore CS0618 // Type or member is obsolete
                string assetName = Path.GetFileName(assetPath);
                SelectedNode.MetaData.RenderPipeLineType = GetRenderPipelineType(course);
                SelectedNode.MetaData.RenderPipeLinePackageVersion = "14.0.10";
                SelectedNode.MetaData.RenderPipeLineName = assetName;
            }
            else {
                SelectedNode.MetaData.RenderPipeLineType = "";
                SelectedNode.MetaData.RenderPipeLinePackageVersion = "";
                SelectedNode.MetaData.RenderPipeLineName = "";
            }
            // Persists the updated metadata through the node's own write, awaited so that the
            // publish starts only afterwards.
            await SelectedNode.WriteLoadedNodeAsync();
        }
        
        /// <summary>
        /// Maps the asset's runtime type name: UniversalRenderPipelineAsset gives "URP",
        /// HDRenderPipelineAsset gives "HDRP", any other asset type gives "UNKNOWN", and a null
        /// asset gives "Built-In".
        /// </summary>
        private static string GetRenderPipelineType(Course course) {
            // no render pipeline asset means the built in render pipeline
            if (course.RenderPipeLine == null)
                return "Built-In";

            // Check if the render pipeline is URP or HDRP based on the asset type
            string assetType = Path.GetFileName(course.RenderPipeLine.GetType().Name);
            string renderPipelineTypeStr = assetType switch
            {
                "UniversalRenderPipelineAsset" => "URP",
                "HDRenderPipelineAsset" => "HDRP",
                _ => "UNKNOWN"
            };

            return renderPipelineTypeStr;
        }
        
        /// <summary>
        /// Checks for any interactiveObjects that have a reference that has been destroyed
        ///     This can happen when a course is opened and objects that were associated were
        ///     subsequently deleted.
        /// </summary>
        private void CheckForCourseConflicts() {
            Scene currentScene = SceneManager.GetActiveScene();
            // Runs only for scenes that CourseHelper maps to a GUID; an unknown scene returns
            // before the progress bar is shown.
            string guid = CourseHelper.Instance.GetGUIDWithPath(currentScene.path);
            if (string.IsNullOrEmpty(guid)) return;

            try {
                EditorUtility.DisplayProgressBar("Validation", "Inspecting your scene for null interactables", .25f);
                // Course for current scene
                Course course = UnityEngine.Object.FindObjectOfType<Course>(true);
                if (course == null) {
                    return;
                }
                
                if (course.steps == null || course.hiddenSteps == null) {
                    return;
                }
                
                // Visible and hidden steps are checked together; if either list is null, the whole
                // check is skipped.
                List<Step> steps = new List<Step>(course.steps);
                steps.AddRange(course.hiddenSteps);

                Dictionary<Step, List<InteractableObject>> sourceMap = new Dictionary<Step, List<InteractableObject>>();
                foreach (Step step in steps) {
                    foreach (InteractableObject interactable in step.interactables) {
                        // A null entry is only logged and stays in the list. Only entries whose
                        // inner interactable reference is missing are collected for removal,
                        // grouped by step.
                        if (interactable == null) {
                            Debug.Log("Invalid Reference");
                        }
                        else if (interactable.interactable == null) {
                            if (sourceMap.ContainsKey(step)) {
                                sourceMap[step].Add(interactable);
                            }
                            else {
                                List<InteractableObject> newlist = new List<InteractableObject>() { interactable };
                                sourceMap.Add(step, newlist);
                            }
                        }
                    }
                }

                // Nothing was found, so the scene is left unsaved.
                if (sourceMap.Count < 1) return;
                
                foreach (KeyValuePair<Step, List<InteractableObject>> map in sourceMap) {
                    Step step = map.Key;
                    List<InteractableObject> interactables = map.Value;
                    if (step == null || interactables == null) continue;

                    // The loop walks the collected list rather than step.interactables, so
                    // removing from the step's own list inside the loop is allowed.
                    foreach (InteractableObject interactable in interactables.Where(interactable =>
                        step.interactables.Contains(interactable))) {
                        step.interactables.Remove(interactable);
                    }
                }

                // Saves the cleaned scene to disk, so these removals persist without asking the
                // user.
                EditorSceneManager.SaveScene(currentScene);
            }
            catch (Exception ex) {
                Debug.Log("Course Conflicts Exception: " + ex.Message);
            }
            finally {
                EditorUtility.ClearProgressBar();
            }
        }
    }
}
