using UnityEditor;
using UnityEngine;
using Caffeine.Runtime.Chat;
using Solmetro.Models.Presentation.Core;
using Caffeine.Services.Content;
using Caffeine.Runtime.Core.Models;
using Caffeine.Services;
using Caffeine.Runtime.Voice;
using Caffeine.Runtime.Core.Settings;
using Debug = UnityEngine.Debug;
using Solmetro.Models.Presentation.Serializable;
using Caffeine.Runtime.Tools;
using Caffeine.Flow.Graphs.SceneGraphs;
using Caffeine.Flow.Delirium.Api;
using Caffeine.Runtime.Audio;
using ICSharpCode.SharpZipLib.Zip;
using Sirenix.Utilities;
using Caffeine.Editor;
using Caffeine.Runtime.Interactions;

namespace Caffeine.Editor.Analytics {
}
