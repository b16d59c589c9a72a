/*
 * Builds the Unity inspector for BuilderSettings from a UXML layout, binds each toggle and the CLI
 * text field to fields under _serializedData, and saves the settings instance whenever one of them
 * changes. CreateUIElements must run first, because it loads the tree and fills the element
 * fields; BindActions then adds the side effects, such as creating or removing per-platform
 * builder projects and adding or removing the custom assembly. Refresh runs on a later editor
 * update and recomputes which controls are enabled or visible from the publish state, the builder
 * folders on disk, the host OS and VisionOS eligibility. It runs again when publishing starts or
 * stops, when builders are reset and when builder creation finishes.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Caffeine.Editor;
using Caffeine.Editor.Windows;
using Doppio.CustomAssembly;
using UnityEngine;
using UnityEditor;
using UnityEditor.UIElements;
using UnityEditorInternal;
using UnityEngine.UIElements;
using Application = UnityEngine.Application;
using Version = System.Version;

namespace Caffeine.Scriptables.Cache
{
    [CustomEditor(typeof(BuilderSettings))]
    public class BuilderSettingsEditor : UnityEditor.Editor
    {
        private static bool BuildersAvailable;
        /// <summary>
        /// Cloned layout root, assigned in CreateUIElements and read later by the delayed closure
        /// in Refresh, so it must be set before any Refresh call runs.
        /// </summary>
        private TemplateContainer root;
        /// <summary>
        /// Option toggles; each is bound to a matching bool under _serializedData in
        /// CreateUIElements.
        /// </summary>
        private Toggle _staggeredToggle, _parallelToggle, _publishBeforeExportToggle, _rememberBuildChoices, _threadPriority, _caffeinePlusToggle, _collectAllScriptsToggle;
        private Label _builderProjectSizeElement, _staggeredTooltipLabel;
        /// <summary>
        /// Opt-in platform toggles; any of them is null if the UXML lacks the named element, which
        /// the ?. calls at binding time tolerate.
        /// </summary>
        private Toggle _visionOS, _windowsOS, _macOS, _androidOS, _iOS;
        private Label _visionOSNoteLabel, _macNoteLabel, _windowsNoteLabel, _androidNoteLabel, _iOSNoteLabel;
        
        /// <summary>
        /// Shows free space on the drive that holds the project's Assets folder; it is filled by
        /// SetProgressBarDiskSpace.
        /// </summary>
        private ProgressBar _diskSpaceAvailableElement;
        private Button _applyButton, _cancelButton, _resetBuildersButton, _createBuilderProjectsButton;
        private TextField _cliParametersField;

        /// <summary>
        /// Unlike the Project Settings page, the plain inspector path wires the actions straight
        /// after the elements exist, because BindActions dereferences the fields that
        /// CreateUIElements fills.
        /// </summary>
        public override VisualElement CreateInspectorGUI()
        {
            // The Project Settings page binds the actions itself, one tick after building the UI.
            var inspector = CreateUIElements();
            BindActions();
            return inspector;
        }

        /// <summary>
        /// Returns the cloned tree with bindings and change-save callbacks attached, but without
        /// the action callbacks; callers must call BindActions afterwards to get them.
        /// </summary>
        public VisualElement CreateUIElements()
        {
            // Requires this UXML at this package path; if the load returns null, CloneTree on the
            // next line throws.
            VisualTreeAsset visualTree = AssetDatabase.LoadAssetAtPath<VisualTreeAsset>("Packages/com.caffeine/Runtime/ScriptableCache/Settings/BuildSettings/UI/BuilderSettings.uxml");
            root = visualTree.CloneTree();

            // Binding the whole tree to the serialized object comes before the explicit
            // BindProperty calls below, which then point each control at its nested
            // _serializedData path by name.
            root.Bind(serializedObject);

            // Element lookups go by name and must match the UXML names; a missing name leaves the
            // field null.
            _threadPriority = root.Q<Toggle>("ThreadPriority");
            _staggeredToggle = root.Q<Toggle>("StaggeredBuild");
            _parallelToggle = root.Q<Toggle>("ParallelBuild");
            _publishBeforeExportToggle = root.Q<Toggle>("PublishBeforeExport");
            _rememberBuildChoices = root.Q<Toggle>("RememberBuildPlatforms");
            
            _builderProjectSizeElement = root.Q<Label>("BuilderProjectsSize");
            _diskSpaceAvailableElement = root.Q<ProgressBar>("DiskProgress");
            
            _resetBuildersButton = root.Q<Button>("ResetBuildersButton");
            _createBuilderProjectsButton = root.Q<Button>("CreateBuildersButton");
            _staggeredTooltipLabel = root.Q<Label>("StaggeredTooltip");
            _cliParametersField = root.Q<TextField>("CLIParametersField");
            _caffeinePlusToggle = root.Q<Toggle>("CaffeinePlusToggle");
            _collectAllScriptsToggle = root.Q<Toggle>("CollectAllScripts");

            _visionOS = root.Q<Toggle>("EnableVisionOS");
            _windowsOS = root.Q<Toggle>("EnableWindows");
            _macOS = root.Q<Toggle>("EnableMac");
            _iOS = root.Q<Toggle>("EnableiOS");
            _androidOS = root.Q<Toggle>("EnableAndroid");

            _visionOSNoteLabel = root.Q<Label>("VisionOSNoteLabel");
            _windowsNoteLabel = root.Q<Label>("WindowsNoteLabel");
            _macNoteLabel = root.Q<Label>("MacNoteLabel");
            _androidNoteLabel = root.Q<Label>("AndroidNoteLabel");
            _iOSNoteLabel = root.Q<Label>("iOSNoteLabel");

            #region BINDING VALUES

            //BIND VALUES
            _staggeredToggle.BindProperty(serializedObject.FindProperty("_serializedData.StaggeredBuild"));
            // Each property path must name an existing serialized field; FindProperty returns null
            // for a wrong path, and the control then stays unbound.
            _parallelToggle.BindProperty(serializedObject.FindProperty("_serializedData.ParallelBuild"));
            _publishBeforeExportToggle.BindProperty(serializedObject.FindProperty("_serializedData.PublishBeforeExport"));
            _rememberBuildChoices.BindProperty(serializedObject.FindProperty("_serializedData.RememberBuildChoices"));
            _threadPriority.BindProperty(serializedObject.FindProperty("_serializedData.ThreadPriority"));
            _cliParametersField.BindProperty(serializedObject.FindProperty("_serializedData.CLIParameters"));
            _caffeinePlusToggle.BindProperty(serializedObject.FindProperty("_serializedData.EnableCaffeinePlus"));
            _collectAllScriptsToggle.BindProperty(serializedObject.FindProperty("_serializedData.CollectAllScripts"));

            //OPT-IN PLATFORMS
            _visionOS?.BindProperty(serializedObject.FindProperty("_serializedData.EnableVisionOS"));
            _windowsOS?.BindProperty(serializedObject.FindProperty("_serializedData.EnableWindows"));
            _macOS?.BindProperty(serializedObject.FindProperty("_serializedData.EnableMac"));
            _iOS?.BindProperty(serializedObject.FindProperty("_serializedData.EnableiOS"));
            _androidOS?.BindProperty(serializedObject.FindProperty("_serializedData.EnableAndroid"));

            #endregion

            // Registers the save callbacks after binding so they observe the bound controls.
            PropertyBindingsOnValueChanges();
            
            // Removing the handler before adding it keeps one subscription even when the UI is
            // built again for the same editor instance, so Refresh is not queued twice per publish
            // event.
            PublishNode.PublishInProgress -= PublishStateChanged;
            PublishNode.PublishInProgress += PublishStateChanged;

            // The first Refresh is queued here so the initial enabled and visible state is set
            // once the tree is in place.
            Refresh();

            return root;
        }
        
        /// <summary>
        /// Every field gets the same callback: an event whose old and new values are equal does not
        /// trigger a save. The platform toggles are null-checked when bound but not here, so this
        /// method needs all five to exist in the UXML.
        /// </summary>
        private void PropertyBindingsOnValueChanges()
        {
            _parallelToggle.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                OnPropertyModified();
            });
            
            _staggeredToggle.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                OnPropertyModified();
            });
            
            _publishBeforeExportToggle.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                OnPropertyModified();
            });

            _rememberBuildChoices.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                OnPropertyModified();
            });
            
            _threadPriority.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                OnPropertyModified();
            });
            
            _visionOS.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                OnPropertyModified();
            });
            
            _windowsOS.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                OnPropertyModified();
            });
            
            _macOS.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                OnPropertyModified();
            });
            
            _androidOS.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                OnPropertyModified();
            });
            
            _iOS.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                OnPropertyModified();
            });
            
            _cliParametersField.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                OnPropertyModified();
            });
            _caffeinePlusToggle.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                OnPropertyModified();
            });
            _collectAllScriptsToggle.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                OnPropertyModified();
            });
        }

        /// <summary>
        /// Writes the whole BuilderSettings singleton at once, so each changed value is persisted
        /// as soon as it changes rather than on an explicit apply.
        /// </summary>
        private void OnPropertyModified()
        {
            BuilderSettings.Instance.SaveData();
        }

        /// <summary>
        /// Adds callbacks beyond the save in PropertyBindingsOnValueChanges, so one platform toggle
        /// change both persists the value and creates or removes that platform's builder project.
        /// </summary>
        public void BindActions()
        {
            // Turning a platform on only checks for an existing builder and enables support;
            // turning it off removes that platform's builder project. The same pattern repeats for
            // Mac, Android, iOS and VisionOS.
            _windowsOS?.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                if (evt.newValue)
                {
                    //Check for already created builder and enable the target platform if it's already built
                    BuilderProjectManager.CheckForAndEnableBuildSupportFor(BuilderProjectManager.Platforms.Win);
                }
                else
                {
                    BuilderProjectManager.RemoveBuilderProjectFor(BuilderProjectManager.Platforms.Win);
                }
            
            });
            _macOS?.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                if (evt.newValue)
                {
                    //Check for already created builder and enable the target platform if it's already built
                    BuilderProjectManager.CheckForAndEnableBuildSupportFor(BuilderProjectManager.Platforms.Mac);
                }
                else
                {
                    BuilderProjectManager.RemoveBuilderProjectFor(BuilderProjectManager.Platforms.Mac);
                }
            
            });
            _androidOS?.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                if (evt.newValue)
                {
                    //Check for already created builder and enable the target platform if it's already built
                    BuilderProjectManager.CheckForAndEnableBuildSupportFor(BuilderProjectManager.Platforms.Android);
                }
                else
                {
                    BuilderProjectManager.RemoveBuilderProjectFor(BuilderProjectManager.Platforms.Android);
                }
            });

            // RegisterCallback<ChangeEvent<bool>> receives the same events as
            // RegisterValueChangedCallback, so iOS and VisionOS behave like the other platforms.
            _iOS?.RegisterCallback<ChangeEvent<bool>>(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                if (evt.newValue)
                {
                    //Check for already created builder and enable the target platform if it's already built
                    BuilderProjectManager.CheckForAndEnableBuildSupportFor(BuilderProjectManager.Platforms.iOS);
                }
                else
                {
                    BuilderProjectManager.RemoveBuilderProjectFor(BuilderProjectManager.Platforms.iOS);
                }
            });
            
            _visionOS?.RegisterCallback<ChangeEvent<bool>>(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                if (evt.newValue)
                {
                    //Check for already created builder and enable the target platform if it's already built
                    BuilderProjectManager.CheckForAndEnableBuildSupportFor(BuilderProjectManager.Platforms.VisionOS);
                }
                else
                {
                    BuilderProjectManager.RemoveBuilderProjectFor(BuilderProjectManager.Platforms.VisionOS);
                }
            });

            // This callback has no equality guard and only changes enabled state; clearing the
            // staggered value when parallel is off happens in Refresh.
            _parallelToggle?.RegisterValueChangedCallback(evt =>
            {
                //If Parallel isn't enabled, don't allow the stagger toggle to be enabled
                _staggeredToggle.SetEnabled(evt.newValue);
                _staggeredTooltipLabel.SetEnabled(evt.newValue);
            });

            // Turning the option off first clears and disables CollectAllScripts, then removes the
            // custom assembly and refreshes the AssetDatabase so the removal is imported; turning
            // it on re-enables CollectAllScripts and calls CustomAssemblyProvider.Init.
            _caffeinePlusToggle?.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                if (!evt.newValue)
                {
                    _collectAllScriptsToggle.value = false;
                    _collectAllScriptsToggle.SetEnabled(false);
                    CustomAssemblyProvider.RemoveCustomAssembly();
                    AssetDatabase.Refresh();
                }
                else
                {
                    _collectAllScriptsToggle.SetEnabled(true);
                    CustomAssemblyProvider.Init();
                }
            });
            
            
            if (_resetBuildersButton != null)
            {
                // RemoveBuilderProjects reports success; on true the reset button hides and the
                // create button shows, on false they stay as they were. Both branches queue
                // Refresh, which recomputes the buttons again from what is actually on disk.
                _resetBuildersButton.clicked += () =>
                {
                    if (BuilderProjectManager.RemoveBuilderProjects())
                    {
                        _resetBuildersButton.visible = false;
                        
                        if (_createBuilderProjectsButton != null)
                            _createBuilderProjectsButton.visible = true;
                        
                        Refresh();
                    }
                    else
                    {
                        _resetBuildersButton.visible = true;
                        
                        if (_createBuilderProjectsButton != null)
                            _createBuilderProjectsButton.visible = false;
                        
                        Refresh();
                    }
                };
            }

            if (_createBuilderProjectsButton != null)
            {
                _createBuilderProjectsButton.clicked += () =>
                {
                    // The button is disabled so it cannot start creation again; Refresh enables it
                    // again only if no builders are found on disk.
                    _createBuilderProjectsButton.SetEnabled(false);
                    // Unsubscribing first means repeated clicks leave one Refresh handler on
                    // BuilderCreationFinished.
                    BuilderProjectManager.BuilderCreationFinished -= Refresh;
                    BuilderProjectManager.BuilderCreationFinished += Refresh;
                    BuilderProjectManager.Init();
                };
            }
        }
        
        /// <summary>
        /// Ignores the flag and lets Refresh read PublishNode.IsPublishInProgress itself.
        /// </summary>
        void PublishStateChanged(bool isPublishing)
        {
            Refresh();
        }

        /// <summary>
        /// The work is queued on EditorApplication.delayCall, so it runs on a later editor update
        /// and each call queues one more run; every run reads current state, so repeated runs give
        /// the same result.
        /// </summary>
        void Refresh()
        {
            EditorApplication.delayCall += () =>
            {
                // Disables the whole inspector while a publish is running and enables it again on
                // the next Refresh after publishing ends.
                root.SetEnabled(!PublishNode.IsPublishInProgress);
                
                // Forces staggered off as well as disabling it, so a stored true is cleared
                // whenever parallel is off.
                if (!_parallelToggle.value)
                {
                    _staggeredToggle.SetEnabled(false);
                    _staggeredToggle.value = false;
                }
                
                //Only allow thread priority setting to show on windows
                if (_threadPriority != null)
                {
                    // On a macOS editor the thread-priority value is cleared both in the settings
                    // data and in the control, and the control's parent container is hidden.
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                    {
                        BuilderSettings.Instance.SerializedData.ThreadPriority = false;
                        _threadPriority.value = false;
                        _threadPriority.parent.style.display = DisplayStyle.None;
                    }
                }
                
                _caffeinePlusToggle?.SetEnabled(false);
                
                // Shown as a two-decimal figure with a GB suffix, e.g. 3.456 becomes "3.46 GB".
                double buildersFoundOnDisk = BuilderProjectManager.BuildersSizeOnDisk;

                //Display disk space used by Builders dir
                if (_builderProjectSizeElement != null)
                {
                    _builderProjectSizeElement.text = string.Format("{0:F2} GB", buildersFoundOnDisk);
                }
                
                //Display Progress bar for disk space
                if (_diskSpaceAvailableElement != null)
                {
                    SetProgressBarDiskSpace(_diskSpaceAvailableElement);
                }
                
                //Display Reset Button depending if builders have been created
                int builderProjectCount = -1;
                // -1 marks a missing builders root folder, as opposed to 0 for an existing but
                // empty one.
                DirectoryInfo builderRoot = new DirectoryInfo(BuilderProjectManager.BuildersRoot);
                if (builderRoot.Exists)
                {
                    builderProjectCount = builderRoot.GetDirectories().Length;
                }

                // Create shows when nothing is measured on disk or the root folder is missing;
                // otherwise Reset shows. An existing root with zero subfolders but a positive size
                // still shows Reset.
                if (buildersFoundOnDisk <= 0 || builderProjectCount == -1)
                {
                    _createBuilderProjectsButton.visible = true;
                    _createBuilderProjectsButton.SetEnabled(true);
                    _resetBuildersButton.visible = false;
                }
                else
                {
                    _createBuilderProjectsButton.visible = false;
                    _createBuilderProjectsButton.SetEnabled(false);
                    _resetBuildersButton.visible = true;
                }
                
                //VisionOS
                if (_visionOS != null)
                {
                    // The note text is chosen by the host OS and matches the two minimum versions
                    // checked in VisionOSSupportAvailable.
                    if (VisionOSSupportAvailable())
                    {
                        _visionOS.SetEnabled(true);
                        _visionOSNoteLabel.text = "* Enables VisionOS support.";
                    }
                    else
                    {
                        _visionOS.SetEnabled(false);
                        _visionOSNoteLabel.text = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ?
                            "* Unity Pro License and minimum version of Unity 2022.3.23f1 required." 
                            : "* Unity Pro License and minimum version of Unity 2022.3.20f1 required.";
                    }
                }
            };
        }

        /// <summary>
        /// Checks for Unity Pro and correct editor version to allow VisionOS to be exported.
        /// </summary>
        /// <returns>True if able to export for VisionOS</returns>
        public static bool VisionOSSupportAvailable()
        {
            // A license that is not free counts as Pro here.
            bool hasProLicense = !InternalEditorUtility.HasFreeLicense();
            string unityVersion = Application.unityVersion;
            Version parsedVersion = ParseUnityVersion(unityVersion);

            Version macMinVersion = new Version("2022.3.20");
            Version winMinVersion = new Version("2022.3.23");

            bool isMac = Application.platform == RuntimePlatform.OSXEditor;
            bool isWin = Application.platform == RuntimePlatform.WindowsEditor;

            // Only macOS and Windows editors can qualify; a Linux editor always returns false.
            if (isMac)
            {
                return hasProLicense && parsedVersion >= macMinVersion;
            }
            else if (isWin)
            {
                return hasProLicense && parsedVersion >= winMinVersion;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a three-part Version from the editor version string. For example, "2022.3.20f1"
        /// splits into "2022", "3" and "20f1", the patch keeps its leading digits "20", and the
        /// result is 2022.3.20. It returns null for fewer than three dot-separated parts, and
        /// int.Parse throws if the major or minor part is not numeric or the patch has no leading
        /// digit.
        /// </summary>
        private static Version ParseUnityVersion(string version)
        {
            string[] versionParts = version.Split('.');

            // Ensure there are at least three parts (major, minor, patch)
            if (versionParts.Length < 3)
            {
                return null;
            }

            // Parse major and minor versions
            int major = int.Parse(versionParts[0]);
            int minor = int.Parse(versionParts[1]);

            // Extract the numeric part of the patch
            string patchString = new string(versionParts[2].TakeWhile(char.IsDigit).ToArray());
            int patch = int.Parse(patchString);
            return new Version(major, minor, patch);
        }

        private void SetProgressBarDiskSpace(ProgressBar bar)
        {
            string diskPath = Application.dataPath;
            // Uses the root of the drive that holds Application.dataPath, so the figures describe
            // that drive and not the builders folder.
            DriveInfo _driveInfo = new (Path.GetPathRoot(diskPath));
            
            long totalSpace = _driveInfo.TotalSize;
            long availableSpace = _driveInfo.AvailableFreeSpace;
            // The free fraction of the drive, e.g. 100 GB free of 500 GB gives 0.2.
            float usableSpace = (float)availableSpace / totalSpace;

            Color green = new Color(0.13333334f, 0.54509807f, 0.13333334f, 1);
            Color yellow = new Color(1, 0.8745098f, 0.07058824f, 1);
            Color red = new Color(0.8039216f, 0.14901961f, 0.14901961f, 1);
            // Below 0.25 free is red, below 0.75 is yellow, otherwise green; the 0.2 example above
            // is red.
            Color barColor = usableSpace < 0.25f ? red : usableSpace < 0.75f ? yellow : green;
             
            bar.value = usableSpace;
            bar.title = $"{BytesToGigabytes(availableSpace):F2} free of {BytesToGigabytes(totalSpace):F2} GB";
            
            // Progress bar visual settings
            VisualElement downloadInProgress = bar.Q(classList: "unity-progress-bar");
            VisualElement progressBar = downloadInProgress?.Children().FirstOrDefault();
            VisualElement progressFill = progressBar?.Children().FirstOrDefault();
            if (progressFill != null)
            {
                progressFill.style.backgroundColor = new StyleColor(barColor);
            }
        }

        /// <summary>
        /// Uses binary gigabytes (1024³ bytes), e.g. 536870912000 bytes gives 500.00.
        /// </summary>
        private double BytesToGigabytes(long bytes)
        {
            return bytes / (1024.0 * 1024.0 * 1024.0);
        }
    }
}
