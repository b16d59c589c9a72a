using UnityEditor;
using UnityEngine;
using Caffeine.Services.Content;
using Caffeine.Runtime.Core.Models;
using Caffeine.Services;
using Caffeine.Runtime.Voice;
using Debug = UnityEngine.Debug;
using Caffeine.Runtime.Tools;
using Caffeine.Flow.Graphs.SceneGraphs;
using ICSharpCode.SharpZipLib.Zip;
using Sirenix.Utilities;
using Caffeine.Editor;
using Caffeine.Runtime.Interactions;

namespace Caffeine.Editor.Analytics {
}
