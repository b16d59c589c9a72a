/*
 * Holds the prompt text shown when asking the user to pick a course to import.
 */
using UnityEditor;
using UnityEngine;
using Caffeine.Services.Content;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Voice;
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Graphs.SceneGraphs;
using Debug = UnityEngine.Debug;
using XNodeEditor;
using Caffeine.Services;

namespace Caffeine.Editor
{
    public class ImportConst
    {
        public const string kImportTitle = "Please select a course you would like to import.";
    }
}
