/*
 * Shows build and upload progress for a single BuildTarget inside a publish panel. The constructor
 * caches the named child elements, then Init shows the build panel and resets the labels, the
 * upload bar and the duration timer. StartBuildAndPublish passes this cell, the target and a
 * cancellation token to the parent's BuildSO. Progress arrives through SetCurrentLogStatus, which
 * only records which panel should show, and through SetBuildUpdateMessage or
 * SetUploadUpdateMessage, which switch panels if that style changed and then update the text.
 * While build messages arrive, DurationUpdate runs on the editor update loop and counts the
 * seconds since the latest message.
 */
using Caffeine.Editor.Windows;
using System.Threading;
using System.Threading.Tasks;
using UnityEditor;
using UnityEngine;
using UnityEngine.UIElements;

namespace Caffeine.Editor.Windows
{
    public class PublishPlatformCell : IView
    {
        /// <summary>
        /// Selects which panel the cell shows: BUILD shows the build status panel and UPLOAD shows
        /// the upload status panel.
        /// </summary>
        public enum LogStyle
        {
            BUILD,
            UPLOAD
        }

        private CrossPlatformPublish _parent;
        private VisualElement _root;
        private VisualElement _waitingForUploadElement;
        private VisualElement _uploadProgressElement;
        private VisualElement _buildVisualElement;
        private VisualElement _uploadVisualElement;
        private ProgressBar _progressBar;
        private ProgressBar _uploadProgressBar;
        private Label _buildTargetLabel;
        private Label _buildProgressLabel;
        private Label _buildUploadTargetLabel;
        private Label _uploadDetailsLabel;
        private Label _progressDurationLabel;
        private Label _idleLabel;

        private BuildTarget _target;
        private const string _startingBuildText = "Waiting for build process to start...";
        /// <summary>
        /// _style is the requested panel and _lastLogStyle is the one last applied. Both start as
        /// BUILD, the enum's default, so nothing switches until UPLOAD is requested.
        /// </summary>
        private LogStyle _style;
        private LogStyle _lastLogStyle;
        double _lastUpdateTime;
        /// <summary>
        /// Seconds elapsed since the latest build message, accumulated from
        /// EditorApplication.timeSinceStartup deltas; _lastUpdateTime holds the previous tick's
        /// timestamp.
        /// </summary>
        double _timeSinceLastUpdate;

        public PublishPlatformCell(VisualElement element, CrossPlatformPublish parent, BuildTarget target)
        {
            _root = element;
            _parent = parent;
            _target = target;

            // Assign build visual elements
            var buildStatusElement = _root.Q<VisualElement>("BuildStatus");
            var buildTargetLabel = _root.Q<Label>("BuildPlatformLabel");
            var buildProgressLabel = _root.Q<Label>("BuildDetails");
            var durationLabel = _root.Q<Label>("Duration");
            var idleLabel = _root.Q<Label>("SubDuration");

            // Every element is optional: a missing one leaves its field null, and most methods
            // below null-check before using it.
            if (buildStatusElement != null)
                _buildVisualElement = buildStatusElement;
            if (buildTargetLabel != null)
                _buildTargetLabel = buildTargetLabel;
            if (buildProgressLabel != null)
                _buildProgressLabel = buildProgressLabel;
            if (durationLabel != null)
                _progressDurationLabel = durationLabel;
            if (idleLabel != null)
                _idleLabel = idleLabel;

            // Assign upload visual elements
            var uploadStatusElement = _root.Q<VisualElement>("UploadStatus");
            var uploadTargetLabel = _root.Q<Label>("UploadPlatformLabel");
            ProgressBar uploadProgressBar = _root.Q<ProgressBar>("UploadProgress");
            var uploadDetailsLabel = _root.Q<Label>("UploadDetails");

            if (uploadStatusElement != null)
                _uploadVisualElement = uploadStatusElement;
            if (uploadTargetLabel != null)
                _buildUploadTargetLabel = uploadTargetLabel;

            if (uploadProgressBar != null)
                _uploadProgressBar = uploadProgressBar;

            if (uploadDetailsLabel != null)
                _uploadDetailsLabel = uploadDetailsLabel;

            // Init runs after all the lookups because it writes to the cached labels and bar.
            Init();
        }

        void Init()
        {
            ShowBuildProgressVisual();
            SetBuildProgressCleanState();
        }

        /// <summary>
        /// Targets other than the five listed return "Unknown".
        /// </summary>
        string PrettyPlatformText()
        {
            switch (_target)
            {
                case BuildTarget.StandaloneWindows64:
                    return "Windows";
                case BuildTarget.StandaloneOSX:
                    return "Mac";
                case BuildTarget.iOS:
                    return "iOS";
                case BuildTarget.Android:
                    return "Android";
                case BuildTarget.VisionOS:
                    return "VisionOS";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Returns the cell to its idle look. The timer stops and the progress label is disabled,
        /// the platform names are set, the default waiting text is shown and the upload bar sits at
        /// 0 of 100.
        /// </summary>
        void SetBuildProgressCleanState()
        {
            StopTrackingProgressUpdates();
            // Set build label to target name if it's not empty
            if ((_buildTargetLabel != null) && _target != BuildTarget.NoTarget)
            {
                // With NoTarget the build label keeps its UXML text; the upload label below is set
                // either way.
                _buildTargetLabel.text = PrettyPlatformText();
            }

            // Default "starting build" message
            if (_buildProgressLabel != null)
            {
                _buildProgressLabel.text = _startingBuildText;
            }

            // Reset upload elements
            if (_buildUploadTargetLabel != null)
            {
                _buildUploadTargetLabel.text = PrettyPlatformText(); // Assume upload target = build target
            }

            if (_uploadProgressBar != null)
            {
                _uploadProgressBar.value = 0;
                _uploadProgressBar.title = "0 / 100";
            }

            if (_uploadDetailsLabel != null)
            {
                _uploadDetailsLabel.text = "Waiting for connection";
            }
        }

        public void Show()
        {
            if (_root == null)
                return;

            _root.style.display = UnityEngine.UIElements.DisplayStyle.Flex;
        }
        public void Hide()
        {
            if (_root != null)
            {
                _root.style.display = UnityEngine.UIElements.DisplayStyle.None;
            }
        }

        public void ToggleFoldoutState()
        {

        }

        /// <summary>
        /// Throws OperationCanceledException if the token is already cancelled before the build
        /// starts; with no parent, the returned task completes without building.
        /// </summary>
        public async Task StartBuildAndPublish(CancellationToken token)
        {
            // build the scene
            if (_parent != null)
            {
                token.ThrowIfCancellationRequested();
                await _parent.BuildSO.StartBuildForTarget(_target, this, token);
            }
        }

        /// <summary>
        /// Only records the style; the panel changes on the next SetBuildUpdateMessage or
        /// SetUploadUpdateMessage call, through EnforceLogStyle.
        /// </summary>
        public void SetCurrentLogStatus(LogStyle style)
        {
            _style = style;
        }

        /// <summary>
        /// Comparing against the last applied style means the display is switched only when the
        /// style changes, not on every message.
        /// </summary>
        private void EnforceLogStyle()
        {
            if (_lastLogStyle != _style)
            {
                SwitchLogStyleTo(_style);
                _lastLogStyle = _style;
            }
        }

        private void SwitchLogStyleTo(LogStyle style)
        {
            if (style == LogStyle.BUILD)
            {
                ShowBuildProgressVisual();
            }
            else
            {
                ShowUploadElement();
            }
        }

        /// <summary>
        /// Called for each build message: it enables the progress label, resets the elapsed time to
        /// zero and starts counting from now. Removing the handler before adding it keeps a single
        /// subscription however many messages arrive, and removing one that is not attached has no
        /// effect.
        /// </summary>
        void TrackNewProgressUpdate()
        {
            // Enable the element when a valid update is received
            _buildProgressLabel?.SetEnabled(true);
            _timeSinceLastUpdate = 0;
            _lastUpdateTime = EditorApplication.timeSinceStartup;

            // Subscribe to the editor loop to track time
            EditorApplication.update -= DurationUpdate;
            EditorApplication.update += DurationUpdate;
        }

        /// <summary>
        /// The duration label keeps its last value; only the counter and the subscription are
        /// reset.
        /// </summary>
        void StopTrackingProgressUpdates()
        {
            // Disable the element if no valid update is received
            _buildProgressLabel?.SetEnabled(false);
            _timeSinceLastUpdate = 0;

            // Unsubscribe from the editor loop
            EditorApplication.update -= DurationUpdate;
        }

        private void DurationUpdate()
        {
            double currentTime = EditorApplication.timeSinceStartup;
            // Adds the time between editor ticks, so the total is the wall time elapsed since
            // TrackNewProgressUpdate last reset it.
            _timeSinceLastUpdate += currentTime - _lastUpdateTime;
            _lastUpdateTime = currentTime;

            UpdateDurationLabel();
        }

        private void UpdateDurationLabel()
        {
            if (_progressDurationLabel == null)
                return;

            // Convert _timeSinceLastUpdate to hours, minutes, and seconds
            int totalSeconds = (int)System.Math.Floor(_timeSinceLastUpdate);
            // Example: 3725.8 seconds floors to 3725, which gives 1 hour, 2 minutes and 5 seconds,
            // shown as 01:02:05. D2 pads to two digits but does not cut longer values, so 100
            // hours shows as 100.
            int hours = totalSeconds / 3600;
            int minutes = (totalSeconds % 3600) / 60;
            int seconds = totalSeconds % 60;

            // Format the label text with hours, minutes, and seconds
            _progressDurationLabel.text = $"Duration: {hours:D2}:{minutes:D2}:{seconds:D2}";
        }

        /// <summary>
        /// Writes the message as given; with no SubDuration label this does nothing.
        /// </summary>
        public void UpdateIdleTime(string message)
        {
            if (_idleLabel != null)
                _idleLabel.text = message;
        }

        private void ShowBuildProgressVisual()
        {
            if (_buildVisualElement != null)
                _buildVisualElement.style.display = UnityEngine.UIElements.DisplayStyle.Flex;

            if (_uploadVisualElement != null)
                _uploadVisualElement.style.display = UnityEngine.UIElements.DisplayStyle.None;
        }

        /// <summary>
        /// Switching to the upload panel ends build timing, since no more build messages are
        /// expected.
        /// </summary>
        private void ShowUploadElement()
        {
            // no more updates expected, stop tracking build progress
            StopTrackingProgressUpdates();

            if (_buildVisualElement != null)
                _buildVisualElement.style.display = UnityEngine.UIElements.DisplayStyle.None;

            if (_uploadVisualElement != null)
                _uploadVisualElement.style.display = UnityEngine.UIElements.DisplayStyle.Flex;
        }

        /// <summary>
        /// Order matters here. The timer restarts first and EnforceLogStyle runs after it. If
        /// UPLOAD was requested since the last message, that switch stops the new timer and hides
        /// the build panel, so the text still goes to the now-hidden build label.
        /// </summary>
        public void SetBuildUpdateMessage(string message)
        {
            // This is an exact, case-sensitive match. Setting visible to false hides the duration
            // label while it keeps its layout space.
            if (message == "Publish Succeeded")
            {
                if(_progressDurationLabel != null)
                {
                    _progressDurationLabel.visible = false;
                }
            }

            // build visual is always forced onto screen
            TrackNewProgressUpdate();

            // force showing build info
            EnforceLogStyle();

            // Set the progress message
            if (_buildProgressLabel != null)
            {
                _buildProgressLabel.text = message;
            }
        }

        /// <summary>
        /// Expects "details -progress number", matched case-insensitively at the first occurrence.
        /// Example: "Sending files -progress 42.7" sets the details label to "Sending files" and
        /// the bar to 42, shown as "42 / 100".
        /// </summary>
        public void SetUploadUpdateMessage(string message)
        {
            // force showing upload info
            EnforceLogStyle();

            if (!string.IsNullOrEmpty(message))
            {
                // Locate the '-progress' delimiter
                int delimiterIndex = message.IndexOf("-progress", System.StringComparison.OrdinalIgnoreCase);

                if (delimiterIndex >= 0)
                {
                    // Extract the details (everything before the delimiter)
                    string details = message.Substring(0, delimiterIndex).Trim();

                    // Extract the numeric portion (everything after the delimiter)
                    string progressSubstring = message.Substring(delimiterIndex + "-progress".Length).Trim();

                    // Update the details label with the extracted details
                    if (!string.IsNullOrEmpty(details))
                    {
                        if (_uploadDetailsLabel != null)
                            _uploadDetailsLabel.text = details;
                    }

                    // An empty or unparseable number leaves the bar at its previous value, just as
                    // empty details leave the previous label text.
                    if (!string.IsNullOrEmpty(progressSubstring))
                    {
                        // Parse only the numeric portion
                        if (double.TryParse(progressSubstring, out var progress))
                        {
                            if (_uploadProgressBar != null)
                            {
                                // The cast truncates toward zero before clamping, so 99.9 shows
                                // 99, 150 shows 100 and -5 shows 0. TryParse reads the number in
                                // the current culture's format.
                                int clampedProgress = Mathf.Clamp((int)progress, 0, 100);

                                _uploadProgressBar.value = clampedProgress;
                                _uploadProgressBar.title = $"{clampedProgress} / 100";
                            }
                        }
                    }
                }
                else
                {
                    // Without the delimiter the whole message is discarded and the bar is reset to
                    // zero.
                    _uploadDetailsLabel.text = "Invalid format: '-progress' not found";
                    _uploadProgressBar.value = 0;
                    _uploadProgressBar.title = "0 / 100";
                }
            }
            else
            {
                // A null or empty message is reported as a transfer error and resets the bar.
                _uploadDetailsLabel.text = "Unknown Error with Transfer";
                _uploadProgressBar.value = 0;
                _uploadProgressBar.title = "0 / 100";
            }
        }
    }
}
