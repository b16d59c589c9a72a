using UnityEditor;
using UnityEngine;
using Caffeine.Services.Content;
using Caffeine.Runtime.Core.Models;
using DarkTonic.MasterAudio;
using Solmetro.Models.Presentation.Core;
using Caffeine.Runtime.Voice;
using Caffeine.Runtime.Core.Settings;
using Caffeine.Flow.Graphs;
using Caffeine.Runtime.Chat;
using Caffeine.Flow.Graphs.SceneGraphs;
using Flow.Graphs.LevelTraversalGraphs;
using Debug = UnityEngine.Debug;
using XNodeEditor;
using Caffeine.Flow.Delirium.Api;
using Caffeine.Services;
using Caffeine.Flow.Components;

namespace Caffeine.Editor
{
    public class ImportConst
    {
        /// <summary>
        /// Heading text shown when the user is asked to pick a course to import.
        /// </summary>
        public const string kImportTitle = "Please select a course you would like to import.";
    }
}
