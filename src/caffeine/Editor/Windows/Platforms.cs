/*
 * Drives the platform-selection section of a Unity editor publish panel built with UI Toolkit. The
 * constructor looks up named widgets under a root element, wires the foldout, settings and
 * per-platform fix buttons, and binds each toggle to stored build options when the remember
 * setting is on. Show applies the foldout state and calls Update. Update asks
 * CheckEnabledPlatforms which platforms the project settings enable, runs one availability check
 * per enabled platform, and shows either that platform's toggle or its fix button. Fix buttons
 * rebuild builder support and queue another Update. GetBuildTargets turns visible, checked toggles
 * into Unity BuildTarget values, and through the shared BuilderSettings.Instance singleton it also
 * saves the selections when remembering is on.
 */
#nullable enable

using System;
using System.Collections.Generic;
using Caffeine.Scriptables.Cache;
using UnityEditor;
using UnityEngine.UIElements;
using BuildTarget = UnityEditor.BuildTarget;

namespace Caffeine.Editor.Windows
{
    /// <summary>
    /// Implements IView so the parent can show, hide, enable and disable this section. The user's
    /// platform choices live in the toggles and in BuilderSettings, not in fields of this class.
    /// </summary>
    public class Platforms : IView
    {
        /// <summary>
        /// Starts true so the body is visible the first time Show runs. ToggleFoldoutState flips
        /// it, and Show applies it again each time the view appears.
        /// </summary>
        private bool _expanded = true; // Initial state of the foldout


        /// <summary>
        /// Only Update reads this, to check SelectedNode. With no parent or no selected node,
        /// Update returns before touching any widget.
        /// </summary>
        private readonly PublishNode _parent;
        /// <summary>
        /// Every Q lookup is scoped to this element. Show and Hide switch its display, and
        /// SetEnabled on it also affects every child control.
        /// </summary>
        private readonly VisualElement _root; // Root element for the Init section
        private VisualElement _body; // Body element for the foldout
        /// <summary>
        /// Nullable because the layout may lack a "NoPlatforms" element. Update shows it only when
        /// the settings enable no platform at all.
        /// </summary>
        private VisualElement? _noPlatformsContent;
        private Button _foldoutButton;
        private Button _settingsButton;

        /// <summary>
        /// Each fix button is hidden in the constructor. Update shows it only while the matching
        /// platform check reports an issue, and it then takes the place of that platform's toggle.
        /// </summary>
        private Button _fixWindowsButton;
        private Button _fixIOSButton;
        private Button _fixAndroidButton;
        private Button _fixMacButton;
        private Button _fixVisionOSButton;

        /// <summary>
        /// Whole per-platform rows. CheckEnabledPlatforms hides a row when the settings disable
        /// that platform.
        /// </summary>
        private VisualElement _windows;
        private VisualElement _mac;
        private VisualElement _visionOS;
        private VisualElement _android;
        private VisualElement _iOS;

        /// <summary>
        /// Labels are greyed out together with their toggles by CheckEnabledPlatforms.
        /// </summary>
        private Label _windowsLabel;
        private Label _androidLabel;
        private Label _iOSLabel;
        private Label _macLabel;
        private Label _visionOSLabel;

        /// <summary>
        /// The toggles are what GetBuildTargets reads. Update decides whether each one is
        /// displayed, and that display state is also a condition for a platform being returned as a
        /// build target.
        /// </summary>
        private Toggle _windowsToggle;
        private Toggle _macToggle;
        private Toggle _androidToggle;
        private Toggle _iOSToggle;
        private Toggle _VisionOSToggle;

        /// <summary>
        /// Every element is queried into a local first and copied to its field only when found. Q
        /// returns null for a missing name, so a layout without some widgets still constructs. No
        /// refresh happens here; Show triggers the first one.
        /// </summary>
        public Platforms(VisualElement element, PublishNode parent)
        {
            _root = element;
            _parent = parent;

            Toggle windowsToggle = _root.Q<Toggle>("WindowsToggle");
            Toggle macToggle = _root.Q<Toggle>("MacToggle");
            Toggle androidToggle = _root.Q<Toggle>("AndroidToggle");
            Toggle iOSToggle = _root.Q<Toggle>("IOSToggle");
            Toggle visionOSToggle = _root.Q<Toggle>("VisionOSToggle");

            var foldout = _root.Q<Button>("Foldout");
            var body = _root.Q<VisualElement>("Body");
            var noPlatforms = _root.Q<VisualElement>("NoPlatforms");
            var settingsButton = _root.Q<Button>("Settings");

            var fixWindowsButton = _root.Q<Button>("FixWindowsButton");
            var fixIOSButton = _root.Q<Button>("FixIOSButton");
            var fixMacButton = _root.Q<Button>("FixMacButton");
            var fixAndroidButton = _root.Q<Button>("FixAndroidButton");
            var fixVisionOSButton = _root.Q<Button>("FixVisionOSButton");

            // These rows and labels are stored without checks. CheckEnabledPlatforms null-checks
            // them before use.
            _iOS = _root.Q<VisualElement>("iOS");
            _iOSLabel = _root.Q<Label>("iOSLabel");
            _android = _root.Q<VisualElement>("Android");
            _androidLabel = _root.Q<Label>("AndroidLabel");
            _windows = _root.Q<VisualElement>("Windows");
            _windowsLabel = _root.Q<Label>("WindowsLabel");
            _mac = _root.Q<VisualElement>("Mac");
            _macLabel = _root.Q<Label>("MacLabel");
            _visionOS = _root.Q<VisualElement>("VisionOS");
            _visionOSLabel = _root.Q<Label>("VisionOSLabel");

            // QOL, shouldn't need conditionals, but just in case!
            if (noPlatforms != null)
            {
                _noPlatformsContent = noPlatforms;
            }

            if (settingsButton != null)
            {
                // The handler is attached only when the button exists, so a layout without it
                // simply has no settings shortcut.
                _settingsButton = settingsButton;

                _settingsButton.clicked += () =>
                {
                    // Opens the editor's Project Settings window at the builder's build-settings
                    // page.
                    SettingsService.OpenProjectSettings("Project/BriraDor/Build Settings");
                };
            }

            // Toggle states
            var isRememberBuildChoices = BuilderSettings.Instance.RememberBuildChoices;
            // The remember flag is read once at construction. If it is off, toggles keep their
            // layout default and no change callback is bound; turning it on later adds no binding
            // until a new Platforms is built.
            if (windowsToggle != null)
            {
                _windowsToggle = windowsToggle;

                if (isRememberBuildChoices)
                {
                    // Seeds the toggle from the stored Win option, then writes every user change
                    // straight back into SerializedData. Saving to disk happens only in
                    // GetBuildTargets.
                    BindToggle(_windowsToggle,
                        getter: () => BuilderSettings.Instance.SerializedData.BuildOptions.Win,
                        setter: (v) => BuilderSettings.Instance.SerializedData.BuildOptions.Win = v);
                }
            }

            if (macToggle != null)
            {
                _macToggle = macToggle;

                if (isRememberBuildChoices)
                {
                    BindToggle(_macToggle,
                        getter: () => BuilderSettings.Instance.SerializedData.BuildOptions.Mac,
                        setter: (v) => BuilderSettings.Instance.SerializedData.BuildOptions.Mac = v);
                }
            }

            if (androidToggle != null)
            {
                _androidToggle = androidToggle;

                if (isRememberBuildChoices)
                {
                    BindToggle(_androidToggle,
                        getter: () => BuilderSettings.Instance.SerializedData.BuildOptions.Android,
                        setter: (v) => BuilderSettings.Instance.SerializedData.BuildOptions.Android = v);
                }
            }

            if (iOSToggle != null)
            {
                _iOSToggle = iOSToggle;

                if (isRememberBuildChoices)
                {
                    BindToggle(_iOSToggle,
                        getter: () => BuilderSettings.Instance.SerializedData.BuildOptions.iOS,
                        setter: (v) => BuilderSettings.Instance.SerializedData.BuildOptions.iOS = v);
                }
            }

            if (visionOSToggle != null)
            {
                _VisionOSToggle = visionOSToggle;

                if (isRememberBuildChoices)
                {
                    BindToggle(_VisionOSToggle,
                        getter: () => BuilderSettings.Instance.SerializedData.BuildOptions.VisionOS,
                        setter: (v) => BuilderSettings.Instance.SerializedData.BuildOptions.VisionOS = v);
                }
            }

            if (foldout != null)
            {
                _foldoutButton = foldout;
                // Clicking the foldout flips _expanded and updates the body's display together
                // with the arrow rotation.
                _foldoutButton.clicked += ToggleFoldoutState;
            }

            if (fixVisionOSButton != null)
            {
                _fixVisionOSButton = fixVisionOSButton;
                // Hidden until Update finds a problem, so a platform with no issue shows only its
                // toggle.
                _fixVisionOSButton.style.display = DisplayStyle.None;

                // The click handler returns right away. FixPlatformAsync refreshes the view by
                // queuing Update once the awaited support check finishes.
                _fixVisionOSButton.clicked += async () => await FixPlatformAsync(BuilderProjectManager.Platforms.VisionOS);
            }

            if (fixAndroidButton != null)
            {
                _fixAndroidButton = fixAndroidButton;
                _fixAndroidButton.style.display = DisplayStyle.None;

                _fixAndroidButton.clicked += async () => await FixPlatformAsync(BuilderProjectManager.Platforms.Android);
            }

            if (fixMacButton != null)
            {
                _fixMacButton = fixMacButton;
                _fixMacButton.style.display = DisplayStyle.None;

                _fixMacButton.clicked += async () => await FixPlatformAsync(BuilderProjectManager.Platforms.Mac);
            }

            if (fixWindowsButton != null)
            {
                _fixWindowsButton = fixWindowsButton;
                _fixWindowsButton.style.display = DisplayStyle.None;

                // The enum member for Windows is Win, matching the settings field and the case in
                // Update.
                _fixWindowsButton.clicked += async () => await FixPlatformAsync(BuilderProjectManager.Platforms.Win);
            }

            if (fixIOSButton != null)
            {
                _fixIOSButton = fixIOSButton;
                _fixIOSButton.style.display = DisplayStyle.None;

                _fixIOSButton.clicked += async () => await FixPlatformAsync(BuilderProjectManager.Platforms.iOS);
            }

            if (body != null)
            {
                _body = body;
            }
        }

        /// <summary>
        /// Re-applies the stored foldout state, because the body may have been left in either
        /// state, and then refreshes platform availability each time the section is shown.
        /// </summary>
        public void Show()
        {
            if (_root == null) return;
            _root.style.display = DisplayStyle.Flex;

            if (_expanded)
            {
                if (_body != null)
                {
                    _body.style.display = DisplayStyle.Flex;
                }
            }
            else
            {
                if (_body != null)
                {
                    _body.style.display = DisplayStyle.None;
                }
            }

            // Runs the availability checks again, so changes to settings or installed modules made
            // while the view was hidden appear as soon as it is shown.
            Update();
        }

        public void Hide()
        {
            // Only the root is hidden. The body's display and _expanded are kept, so the next Show
            // restores the same fold state.
            if (_root == null) return;
            _root.style.display = DisplayStyle.None;
        }

        /// <summary>
        /// Assigns the stored value before registering the callback, so seeding the toggle is not
        /// echoed back through the setter. Later assignments, such as those in Update, do fire the
        /// callback, but they write back the same value.
        /// </summary>
        private void BindToggle(Toggle toggle, Func<bool> getter, Action<bool> setter)
        {
            toggle.value = getter();

            toggle.RegisterValueChangedCallback(evt =>
            {
                setter(evt.newValue);
            });
        }

        /// <summary>
        /// SetEnabled on the root greys out and blocks every child control, including the fix
        /// buttons and the foldout.
        /// </summary>
        public void EnableControls()
        {
            _root?.SetEnabled(true);
        }

        public void DisableControls()
        {
            _root.SetEnabled(false);
        }

        /// <summary>
        /// Rotates the foldout button 90 degrees when expanded and back to 0 when collapsed, so it
        /// works as a disclosure arrow, and sets the body's display to match.
        /// </summary>
        public void ToggleFoldoutState()
        {
            _expanded = !_expanded;
            _foldoutButton.style.rotate = _expanded ? new Rotate(90) : new Rotate(0);

            if (_expanded)
            {
                if (_body != null)
                {
                    _body.style.display = DisplayStyle.Flex;
                }
            }
            else
            {
                if (_body != null)
                {
                    _body.style.display = DisplayStyle.None;
                }
            }
        }

        /// <summary>
        /// Removes the platform's existing builder project before awaiting the build-support check,
        /// so support is set up again from scratch. The refresh goes through
        /// EditorApplication.delayCall, so Update runs once on a later editor tick instead of
        /// inside the await continuation.
        /// </summary>
        private async System.Threading.Tasks.Task FixPlatformAsync(BuilderProjectManager.Platforms platform)
        {
            BuilderProjectManager.RemoveBuilderProjectFor(platform);
            await BuilderProjectManager.CheckForAndEnableBuildSupportFor(platform);

            EditorApplication.delayCall += Update;
        }

        /// <summary>
        /// The whole refresh pipeline: enabled platforms, then one check each, then toggle or
        /// fix-button visibility for each. It returns immediately when no node is selected.
        /// </summary>
        private void Update()
        {
            if (_parent?.SelectedNode == null) return;

            // Removing before adding keeps exactly one subscription per instance. Removing a
            // delegate that is not subscribed does nothing, so three Show calls still leave one
            // handler, and an installed platform triggers one refresh.
            BuilderProjectManager.BuilderPlatformInstalled -= Update;
            BuilderProjectManager.BuilderPlatformInstalled += Update;

            // Besides returning the list, this call also shows or hides each platform row and
            // enables or disables its controls.
            var platforms = CheckEnabledPlatforms();

            if (platforms.Count > 0)
            {
                if (_noPlatformsContent != null)
                {
                    _noPlatformsContent.style.display = DisplayStyle.None;
                }
            }
            else
            {
                if (_noPlatformsContent != null)
                {
                    _noPlatformsContent.style.display = DisplayStyle.Flex;
                }
            }

            // One PlatformIssue per enabled platform, built in the order CheckEnabledPlatforms
            // returns them. Platforms disabled in settings are never checked.
            var listOfProblems = new List<PlatformIssue>();
            foreach (var platform in platforms)
            {
                switch (platform)
                {
                    case BuilderProjectManager.Platforms.VisionOS:
                        listOfProblems.Add(CheckForVisionOSSupport());
                        break;
                    case BuilderProjectManager.Platforms.Android:
                        listOfProblems.Add(CheckForAndroidSupport());
                        break;
                    case BuilderProjectManager.Platforms.Mac:
                        listOfProblems.Add(CheckForMacSupport());
                        break;
                    case BuilderProjectManager.Platforms.Win:
                        listOfProblems.Add(CheckForWindowsSupport());
                        break;
                    case BuilderProjectManager.Platforms.iOS:
                        listOfProblems.Add(CheckForIOSSupport());
                        break;
                }
            }

            // When remembering is on, each refresh reloads the toggle values from SerializedData.
            // A toggle that reappears after a fix therefore shows the stored choice rather than
            // whatever it held before.
            var isRememberBuildChoices = BuilderSettings.Instance.RememberBuildChoices;
            foreach (var issue in listOfProblems)
            {
                switch (issue.Platform)
                {
                    case BuilderProjectManager.Platforms.Win:
                        if (_windowsToggle != null)
                        {
                            // An issue hides the toggle and shows the fix button; no issue does
                            // the reverse. GetBuildTargets skips hidden toggles, so a platform
                            // with an issue is not returned even if its toggle is still checked.
                            _windowsToggle.style.display = issue.HasIssue ? DisplayStyle.None : DisplayStyle.Flex;
                            if (isRememberBuildChoices)
                            {
                                _windowsToggle.value = BuilderSettings.Instance.SerializedData.BuildOptions.Win;
                            }
                        }

                        // Shows the fix button exactly when the Windows toggle is hidden, so each
                        // enabled platform displays one of the two controls.
                        _fixWindowsButton.style.display = issue.HasIssue ? DisplayStyle.Flex : DisplayStyle.None;
                        break;

                    case BuilderProjectManager.Platforms.Mac:
                        if (_macToggle != null)
                        {
                            // Same swap as for Windows: a Mac issue hides the toggle and the fix
                            // button takes its place.
                            _macToggle.style.display = issue.HasIssue ? DisplayStyle.None : DisplayStyle.Flex;
                            if (isRememberBuildChoices)
                            {
                                _macToggle.value = BuilderSettings.Instance.SerializedData.BuildOptions.Mac;
                            }
                        }

                        _fixMacButton.style.display = issue.HasIssue ? DisplayStyle.Flex : DisplayStyle.None;
                        break;

                    case BuilderProjectManager.Platforms.Android:
                        if (_androidToggle != null)
                        {
                            // Same swap for Android, with the stored Android choice reloaded when
                            // remembering is on.
                            _androidToggle.style.display = issue.HasIssue ? DisplayStyle.None : DisplayStyle.Flex;
                            if (isRememberBuildChoices)
                            {
                                _androidToggle.value = BuilderSettings.Instance.SerializedData.BuildOptions.Android;
                            }
                        }

                        _fixAndroidButton.style.display = issue.HasIssue ? DisplayStyle.Flex : DisplayStyle.None;
                        break;

                    case BuilderProjectManager.Platforms.iOS:
                        if (_iOSToggle != null)
                        {
                            // Same swap for iOS.
                            _iOSToggle.style.display = issue.HasIssue ? DisplayStyle.None : DisplayStyle.Flex;
                            if (isRememberBuildChoices)
                            {
                                _iOSToggle.value = BuilderSettings.Instance.SerializedData.BuildOptions.iOS;
                            }
                        }

                        _fixIOSButton.style.display = issue.HasIssue ? DisplayStyle.Flex : DisplayStyle.None;
                        break;

                    case BuilderProjectManager.Platforms.VisionOS:
                        if (_VisionOSToggle != null)
                        {
                            // Same swap for VisionOS.
                            _VisionOSToggle.style.display = issue.HasIssue ? DisplayStyle.None : DisplayStyle.Flex;
                            if (isRememberBuildChoices)
                            {
                                _VisionOSToggle.value = BuilderSettings.Instance.SerializedData.BuildOptions.VisionOS;
                            }
                        }

                        _fixVisionOSButton.style.display = issue.HasIssue ? DisplayStyle.Flex : DisplayStyle.None;
                        break;
                }
            }
        }

        /// <summary>
        /// Applies the project-level enable flags to the UI and returns the enabled platforms in
        /// table order. For example, if only EnableWindows and EnableIOS are true, it returns [Win,
        /// iOS], hides the Mac, Android and VisionOS rows, and disables their toggles and labels.
        /// </summary>
        private List<BuilderProjectManager.Platforms> CheckEnabledPlatforms()
        {
            var validTargets = new List<BuilderProjectManager.Platforms>();

            // Each tuple holds the current widget references, the matching BuilderSettings flag
            // and the enum value. Any missing widget is passed through as null and checked in the
            // loop.
            var platformMappings = new[]
            {
                (_windows, _windowsLabel, _windowsToggle, BuilderSettings.Instance.EnableWindows, BuilderProjectManager.Platforms.Win),
                (_mac, _macLabel, _macToggle, BuilderSettings.Instance.EnableMac, BuilderProjectManager.Platforms.Mac),
                (_android, _androidLabel, _androidToggle, BuilderSettings.Instance.EnableAndroid, BuilderProjectManager.Platforms.Android),
                (_iOS, _iOSLabel, _iOSToggle, BuilderSettings.Instance.EnableIOS, BuilderProjectManager.Platforms.iOS),
                (_visionOS, _visionOSLabel, _VisionOSToggle, BuilderSettings.Instance.EnableVisionOS, BuilderProjectManager.Platforms.VisionOS)
            };

            foreach (var (element, label, toggle, isEnabled, platform) in platformMappings)
            {
                if (element != null)
                {
                    // Hides the whole row for a disabled platform instead of just greying it, so
                    // disabled platforms take no space.
                    element.style.display = isEnabled ? DisplayStyle.Flex : DisplayStyle.None;
                }

                // Widgets that are absent are skipped through the null-conditional calls, so a
                // platform can still count as enabled without any UI.
                toggle?.SetEnabled(isEnabled);
                label?.SetEnabled(isEnabled);

                // Enabled status depends only on the settings flag, not on whether the platform's
                // widgets were found.
                if (isEnabled)
                {
                    validTargets.Add(platform);
                }
            }

            return validTargets;
        }


        /// <summary>
        /// Asks BuilderProjectManager whether the Windows builder is available. Any result other
        /// than Available marks an issue. The result is a flags value, so the repair action tests
        /// each reason separately and may run several steps: InvalidUnityProjectPath together with
        /// MissingBuildModule removes the builder project and then shows the dialog.
        /// </summary>
        private PlatformIssue CheckForWindowsSupport()
        {
            var platformIssue = new PlatformIssue { Platform = BuilderProjectManager.Platforms.Win };

            var builderProblems = BuilderProjectManager.IsWindowsBuildProjectAvailable();
            if (builderProblems != BuilderProjectManager.BuildAvailabilityReason.Available)
            {
                platformIssue.HasIssue = true;
                platformIssue.IssueMessage = "Windows Builder Issue.";
                // The lambda captures the problems found at check time, so running it acts on that
                // snapshot rather than querying availability again.
                platformIssue.RepairAction = () =>
                {
                    if (builderProblems.HasFlag(BuilderProjectManager.BuildAvailabilityReason.InvalidUnityProjectPath))
                    {
                        BuilderProjectManager.RemoveBuilderProjectFor(BuilderProjectManager.Platforms.Win);
                    }

                    if (builderProblems.HasFlag(BuilderProjectManager.BuildAvailabilityReason.CaffeinePackageNotInstalled))
                    {
                        BuilderProjectManager.RemovePackageSymLinksForPlatform(BuilderProjectManager.Platforms.Win);
                    }

                    if (builderProblems.HasFlag(BuilderProjectManager.BuildAvailabilityReason.MissingBuildModule))
                    {
                        // A missing build module cannot be repaired from here. The dialog only
                        // tells the user to install Windows build support and restart the editor.
                        EditorUtility.DisplayDialog("Missing",
                            "Build module support for Windows is missing. Please exit Unity and through Unity Hub install Windows Build support.",
                            "Ok");
                    }
                };
            }

            return platformIssue;
        }

        /// <summary>
        /// Same structure as the Windows check, using the Mac availability query and Mac-specific
        /// repairs.
        /// </summary>
        private PlatformIssue CheckForMacSupport()
        {
            var platformIssue = new PlatformIssue { Platform = BuilderProjectManager.Platforms.Mac };

            var builderProblems = BuilderProjectManager.IsMacBuildProjectAvailable();
            if (builderProblems != BuilderProjectManager.BuildAvailabilityReason.Available)
            {
                platformIssue.HasIssue = true;
                platformIssue.IssueMessage = "Mac Builder Issue";
                platformIssue.RepairAction = () =>
                {
                    if (builderProblems.HasFlag(BuilderProjectManager.BuildAvailabilityReason.InvalidUnityProjectPath))
                    {
                        BuilderProjectManager.RemoveBuilderProjectFor(BuilderProjectManager.Platforms.Mac);
                    }

                    if (builderProblems.HasFlag(BuilderProjectManager.BuildAvailabilityReason.CaffeinePackageNotInstalled))
                    {
                        BuilderProjectManager.RemovePackageSymLinksForPlatform(BuilderProjectManager.Platforms.Mac);
                    }

                    if (builderProblems.HasFlag(BuilderProjectManager.BuildAvailabilityReason.MissingBuildModule))
                    {
                        EditorUtility.DisplayDialog("Missing",
                            "Build module support for Mac is missing. Please exit Unity and through Unity Hub install Mac Build support.",
                            "Ok");
                    }
                };
            }

            return platformIssue;
        }

        /// <summary>
        /// Same structure as the Windows check, using the Android availability query and
        /// Android-specific repairs.
        /// </summary>
        private PlatformIssue CheckForAndroidSupport()
        {
            var platformIssue = new PlatformIssue { Platform = BuilderProjectManager.Platforms.Android };

            var builderProblems = BuilderProjectManager.IsAndroidBuildProjectAvailable();
            if (builderProblems != BuilderProjectManager.BuildAvailabilityReason.Available)
            {
                platformIssue.HasIssue = true;
                platformIssue.IssueMessage = "Android Builder Issue";
                platformIssue.RepairAction = () =>
                {
                    if (builderProblems.HasFlag(BuilderProjectManager.BuildAvailabilityReason.InvalidUnityProjectPath))
                    {
                        BuilderProjectManager.RemoveBuilderProjectFor(BuilderProjectManager.Platforms.Android);
                    }

                    if (builderProblems.HasFlag(BuilderProjectManager.BuildAvailabilityReason.CaffeinePackageNotInstalled))
                    {
                        BuilderProjectManager.RemovePackageSymLinksForPlatform(BuilderProjectManager.Platforms.Android);
                    }

                    if (builderProblems.HasFlag(BuilderProjectManager.BuildAvailabilityReason.MissingBuildModule))
                    {
                        EditorUtility.DisplayDialog("Missing",
                            "Build module support for Android is missing. Please exit Unity and through Unity Hub install Android Build support.",
                            "Ok");
                    }
                };
            }

            return platformIssue;
        }

        /// <summary>
        /// Same structure as the Windows check, using the iOS availability query and iOS-specific
        /// repairs.
        /// </summary>
        private PlatformIssue CheckForIOSSupport()
        {
            var platformIssue = new PlatformIssue { Platform = BuilderProjectManager.Platforms.iOS };

            var builderProblems = BuilderProjectManager.IsIOSBuildProjectAvailable();
            if (builderProblems != BuilderProjectManager.BuildAvailabilityReason.Available)
            {
                platformIssue.HasIssue = true;
                platformIssue.IssueMessage = "iOS Builder Issue";
                platformIssue.RepairAction = () =>
                {
                    if (builderProblems.HasFlag(BuilderProjectManager.BuildAvailabilityReason.InvalidUnityProjectPath))
                    {
                        BuilderProjectManager.RemoveBuilderProjectFor(BuilderProjectManager.Platforms.iOS);
                    }

                    if (builderProblems.HasFlag(BuilderProjectManager.BuildAvailabilityReason.CaffeinePackageNotInstalled))
                    {
                        BuilderProjectManager.RemovePackageSymLinksForPlatform(BuilderProjectManager.Platforms.iOS);
                    }

                    if (builderProblems.HasFlag(BuilderProjectManager.BuildAvailabilityReason.MissingBuildModule))
                    {
                        EditorUtility.DisplayDialog("Missing",
                            "Build module support for iOS is missing. Please exit Unity and through Unity Hub install iOS Build support.",
                            "Ok");
                    }
                };
            }

            return platformIssue;
        }

        /// <summary>
        /// Same structure as the Windows check for VisionOS. Its missing-module dialog also notes
        /// that this build support requires Apple Silicon.
        /// </summary>
        private PlatformIssue CheckForVisionOSSupport()
        {
            var platformIssue = new PlatformIssue { Platform = BuilderProjectManager.Platforms.VisionOS };

            var builderProblems = BuilderProjectManager.IsVisionOSBuildProjectAvailable();
            if (builderProblems != BuilderProjectManager.BuildAvailabilityReason.Available)
            {
                platformIssue.HasIssue = true;
                platformIssue.IssueMessage = "VisionOS Builder Issue";
                platformIssue.RepairAction = () =>
                {
                    if (builderProblems.HasFlag(BuilderProjectManager.BuildAvailabilityReason.InvalidUnityProjectPath))
                    {
                        BuilderProjectManager.RemoveBuilderProjectFor(BuilderProjectManager.Platforms.VisionOS);
                    }

                    if (builderProblems.HasFlag(BuilderProjectManager.BuildAvailabilityReason.CaffeinePackageNotInstalled))
                    {
                        BuilderProjectManager.RemovePackageSymLinksForPlatform(BuilderProjectManager.Platforms.VisionOS);
                    }

                    if (builderProblems.HasFlag(BuilderProjectManager.BuildAvailabilityReason.MissingBuildModule))
                    {
                        EditorUtility.DisplayDialog("Missing",
                            "Build module support for VisionOS is missing. Please exit Unity and through Unity Hub install VisionOS Build support available only on Apple Silicon.",
                            "Ok");
                    }
                };
            }

            return platformIssue;
        }

        /// <summary>
        /// Includes a platform only if its toggle exists, its own display is not None (the state
        /// Update sets when no issue was found), and it is checked. Results come in fixed order:
        /// StandaloneWindows64, StandaloneOSX, Android, iOS, VisionOS. For example, checked Windows
        /// and iOS with a Mac issue returns [StandaloneWindows64, iOS].
        /// </summary>
        public List<BuildTarget> GetBuildTargets()
        {
            var buildTargets = new List<BuildTarget>();

            if (_windowsToggle != null && _windowsToggle.style.display != DisplayStyle.None && _windowsToggle.value)
            {
                buildTargets.Add(BuildTarget.StandaloneWindows64);
            }

            if (_macToggle != null && _macToggle.style.display != DisplayStyle.None && _macToggle.value)
            {
                buildTargets.Add(BuildTarget.StandaloneOSX);
            }

            if (_androidToggle != null && _androidToggle.style.display != DisplayStyle.None && _androidToggle.value)
            {
                buildTargets.Add(BuildTarget.Android);
            }

            if (_iOSToggle != null && _iOSToggle.style.display != DisplayStyle.None && _iOSToggle.value)
            {
                buildTargets.Add(BuildTarget.iOS);
            }

            if (_VisionOSToggle != null &&
                _VisionOSToggle.style.display != DisplayStyle.None &&
                _VisionOSToggle.value)
            {
                buildTargets.Add(BuildTarget.VisionOS);
            }

            //we only store the current selected build platforms in settings
            //if we want the editor to remember them, other wise intensions
            //are to default back to all platforms
            var isRememberBuildChoices = BuilderSettings.Instance.RememberBuildChoices;

            // Saves every existing toggle's value, including hidden ones, and then persists the
            // settings with SaveData. This is the only place in this class that writes the choices
            // to disk.
            if (isRememberBuildChoices)
            {
                if (_androidToggle != null)
                    BuilderSettings.Instance.SerializedData.BuildOptions.Android = _androidToggle.value;

                if (_windowsToggle != null)
                    BuilderSettings.Instance.SerializedData.BuildOptions.Win = _windowsToggle.value;

                if (_macToggle != null)
                    BuilderSettings.Instance.SerializedData.BuildOptions.Mac = _macToggle.value;

                if (_iOSToggle != null)
                    BuilderSettings.Instance.SerializedData.BuildOptions.iOS = _iOSToggle.value;

                if (_VisionOSToggle != null)
                    BuilderSettings.Instance.SerializedData.BuildOptions.VisionOS = _VisionOSToggle.value;

                BuilderSettings.Instance.SaveData();
            }

            return buildTargets;
        }
    }
}
