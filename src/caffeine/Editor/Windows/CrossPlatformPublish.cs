using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caffeine.Editor.SO;
using Caffeine.Runtime.Core.Models;
using Caffeine.Scriptables.Cache;
using UnityEditor;
using UnityEngine;
using UnityEngine.UIElements;

namespace Caffeine.Editor.Windows
{
    /// <summary>
    /// The per-platform build rows of the publish view: one PublishPlatformCell per platform chosen in
    /// the Platforms tab (BuilderSettings BuildOptions), each building the archived scene package through
    /// BuildSO (BuildProcessor, a child Unity per platform), in parallel or one after another.
    /// </summary>
    public class CrossPlatformPublish : IView
    {
        private readonly VisualElement _root;
        private readonly PublishNode _parent;
        private readonly Dictionary<BuildTarget, PublishPlatformCell> _cells = new Dictionary<BuildTarget, PublishPlatformCell>();

        public SO.Build BuildSO { get; private set; }

        // The element each platform's cell lives in, by name.
        private static readonly Dictionary<BuildTarget, string> CellNames = new Dictionary<BuildTarget, string>
        {
            { BuildTarget.StandaloneWindows64, "WindowsPlatformCell" },
            { BuildTarget.StandaloneOSX, "MacPlatformCell" },
            { BuildTarget.Android, "AndroidPlatformCell" },
            { BuildTarget.iOS, "iOSPlatformCell" },
            { BuildTarget.VisionOS, "VisionOSPlatformCell" },
        };

        public CrossPlatformPublish(VisualElement element, PublishNode parent)
        {
            _root = element;
            _parent = parent;
            foreach (var pair in CellNames)
            {
                if (_root.Q<VisualElement>(pair.Value) is { } cell)
                    _cells[pair.Key] = new PublishPlatformCell(cell, this, pair.Key);
            }
        }

        public void Show()
        {
            _root.style.display = DisplayStyle.Flex;
            foreach (var pair in _cells)
            {
                if (SelectedTargets().Contains(pair.Key)) pair.Value.Show();
                else pair.Value.Hide();
            }
        }

        public void Hide() => _root.style.display = DisplayStyle.None;

        public void ToggleFoldoutState() { }

        public void Reset()
        {
            Hide();
            BuildSO = null;
        }

        private static List<BuildTarget> SelectedTargets()
        {
            var options = BuilderSettings.Instance.SerializedData.BuildOptions;
            var targets = new List<BuildTarget>();
            if (options.Win) targets.Add(BuildTarget.StandaloneWindows64);
            if (options.Mac) targets.Add(BuildTarget.StandaloneOSX);
            if (options.Android) targets.Add(BuildTarget.Android);
            if (options.iOS) targets.Add(BuildTarget.iOS);
            if (options.VisionOS) targets.Add(BuildTarget.VisionOS);
            return targets;
        }

        public async Task StartBuildPublish(CancellationToken token)
        {
            Node node = _parent.SelectedNode;
            BuildSO = ScriptableObject.CreateInstance<SO.Build>();
            BuildSO.Init(ref node);

            var cells = SelectedTargets().Where(_cells.ContainsKey).Select(t => _cells[t]).ToList();
            if (BuilderSettings.Instance.ParallelBuild)
            {
                await Task.WhenAll(cells.Select(c => c.StartBuildAndPublish(token)));
            }
            else
            {
                foreach (var cell in cells)
                {
                    token.ThrowIfCancellationRequested();
                    await cell.StartBuildAndPublish(token);
                }
            }
        }
    }
}
