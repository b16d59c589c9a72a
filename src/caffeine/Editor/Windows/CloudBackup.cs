using System.Threading;
using System.Threading.Tasks;
using Caffeine.Editor.SO;
using Caffeine.Runtime.Core.Models;
using UnityEditor;
using UnityEngine;
using UnityEngine.UIElements;

namespace Caffeine.Editor.Windows
{
    /// <summary>
    /// The cloud backup row of the publish view: archives the course scene into a .unitypackage
    /// (Export / SceneZip) and uploads it as the node's SCENE_ZIP asset, showing the Export's progress.
    /// </summary>
    public class CloudBackup : IView
    {
        private readonly VisualElement _root;
        private readonly PublishNode _parent;
        private readonly ProgressBar _progressBar;
        private readonly Label _detailsLabel;
        private Export _export;

        public CloudBackup(VisualElement element, PublishNode parent)
        {
            _root = element;
            _parent = parent;
            _progressBar = _root.Q<ProgressBar>("CloudBackupProgress");
            _detailsLabel = _root.Q<Label>("CloudBackupDetails");
        }

        public void Show() => _root.style.display = DisplayStyle.Flex;

        public void Hide() => _root.style.display = DisplayStyle.None;

        public void ToggleFoldoutState() { }

        public void Reset()
        {
            Hide();
            SetProgress(0, "");
        }

        /// <summary>
        /// Packages the selected node's scene; the upload in StartCloudBackup sends this package.
        /// </summary>
        public async Task StartArchiveForExport()
        {
            Node node = _parent.SelectedNode;
            _export = ScriptableObject.CreateInstance<Export>();
            _export.Init(ref node);
            SetProgress(0, _export.ZipPrepareUploadMessage);
            await _export.ArchiveForExport();
            SetProgress(0, _export.DidError() ? "Archive failed" : "Archive ready");
        }

        public async Task StartCloudBackup(CancellationToken token)
        {
            if (_export == null) return;
            var upload = _export.StartArchiveExport(token);
            while (!upload.IsCompleted)
            {
                SetProgress(_export.ZipProgress, _export.ZipUploadProgressDetails);
                await Task.Delay(100);
            }
            await upload;
            SetProgress(_export.DidError() ? _export.ZipProgress : 100, _export.DidError() ? "Cloud backup failed" : "Cloud backup finished");
        }

        private void SetProgress(double progress, string details)
        {
            if (_progressBar != null) _progressBar.value = (float)progress;
            if (_detailsLabel != null) _detailsLabel.text = details ?? "";
        }
    }
}
