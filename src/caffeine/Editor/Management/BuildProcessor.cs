/*
 * Launches builds of a scene package for Windows, Mac, iOS, Android, visionOS and a local
 * standalone test target by starting a separate batch-mode Unity editor on a per-platform builder
 * project. Each BuildTarget method checks disk space and the builder project's health, assembles a
 * command line, and runs it through BuildProcessManager, either at once or through a shared
 * one-at-a-time queue depending on BuilderSettings.ParallelBuild. It then copies the output for
 * the node and clears the builder's previous attempt. Each platform method stores its node and
 * publish cell in static fields, and UpdateMessageFromBuild and UpdateIdleTimeFor later use those
 * cells to route progress text from a running build to the matching UI cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Caffeine.Editor.Windows;
using Caffeine.Runtime.Assets;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Tools;
using UnityEditor;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Application = UnityEngine.Application;
using Session = Caffeine.Auth.Tools.Session;
using Directory = System.IO.Directory;
using File = System.IO.File;
using Object = UnityEngine.Object;
using RuntimeInformation = System.Runtime.InteropServices.RuntimeInformation;
using OSPlatform = System.Runtime.InteropServices.OSPlatform;
using Caffeine.Runtime.Course;
using Caffeine.Scriptables.Cache;

namespace Caffeine.Editor.Management
{
    public static class BuildProcessor
    {
		/// <summary>
		/// Application.dataPath points at the Assets folder, so stripping "/Assets" or "\Assets"
		/// leaves the project root, e.g. "C:/Proj/Assets" becomes "C:/Proj"; PathForNode builds
		/// node work paths from this root.
		/// </summary>
		static string _myProjectPath = Application.dataPath.Replace("/Assets", "").Replace("\\Assets", "");
		/// <summary>
		/// Fully qualified static method that the child editor runs through -executeMethod; it must
		/// exist in the builder project, not in this one.
		/// </summary>
		static string _buildMethod = "Caffeine.Editor.Management.Processes.ImportProcess.StartBuildForScenePackagePath";

		/// <summary>
		/// Public per-platform busy flags; this class only reads them, through ProcessingBuilds and
		/// ProcessingTestBuild, and never assigns them.
		/// </summary>
		public static bool ProcessingWindowsBuild = false;
		public static bool ProcessingMacBuild = false;
		public static bool ProcessingIOSBuild = false;
		public static bool ProcessingAndroidBuild = false;
		public static bool ProcessingStandaloneBuild = false;
		public static bool ProcessingVisionBuild = false;

		#region BUILDS RUNNING STATE
		/// <summary>
		/// True only when the visionOS builder project reports no availability problems;
		/// ProcessingBuilds uses it to decide whether the visionOS flag counts.
		/// </summary>
		static bool VisionOS()
		{
			BuilderProjectManager.BuildAvailabilityReason visionProblems = BuilderProjectManager.IsVisionOSBuildProjectAvailable();
			return visionProblems == BuilderProjectManager.BuildAvailabilityReason.None;

        }

        /// <summary>
        /// Reports whether any publish build is flagged as running; the visionOS flag is ignored
        /// whenever its builder project is unavailable, and the standalone flag is never part of
        /// this check.
        /// </summary>
        public static bool ProcessingBuilds() {

			if (VisionOS())
			{
				return ProcessingWindowsBuild || ProcessingMacBuild || ProcessingIOSBuild || ProcessingAndroidBuild || ProcessingVisionBuild;
			}
			else
			{
				return ProcessingWindowsBuild || ProcessingMacBuild || ProcessingIOSBuild || ProcessingAndroidBuild;
			}

		}

		/// <summary>
		/// The standalone test build is tracked apart from the publish builds so a test run does
		/// not count as a publish in ProcessingBuilds.
		/// </summary>
		public static bool ProcessingTestBuild() {
            return ProcessingStandaloneBuild;
        }
		#endregion

		#region BUILD CONFIGURATIONS
		/// <summary>
		/// Node passed to the most recent build call for each target; read again after the child
		/// build finishes to copy its output into that node's location.
		/// </summary>
		static Node _nodeForWindows;
		static Node _nodeForMac;
		static Node _nodeForIOS;
		static Node _nodeForAndroid;
		static Node _nodeForStandalone;
		static Node _nodeForVisionOS;

		/// <summary>
		/// Publish cell of the most recent build call per platform, used as the message sink for
		/// UpdateMessageFromBuild and UpdateIdleTimeFor; a later build on the same platform
		/// replaces it, so messages go to the newer cell. Standalone has no cell.
		/// </summary>
		static PublishPlatformCell _windowsPublishCell;
		static PublishPlatformCell _macPublishCell;
		static PublishPlatformCell _iosPublishCell;
		static PublishPlatformCell _androidPublishCell;
		static PublishPlatformCell _visionPublishCell;


		#endregion

		#region Build Queue
		/// <summary>
		/// Pending serial builds, each paired with a completion source that its enqueuing caller
		/// awaits; only used when ParallelBuild is off.
		/// </summary>
		static Queue<(Func<CancellationToken, Task> buildTaskFunc, TaskCompletionSource<object> cts)> _buildQueue = new Queue<(Func<CancellationToken, Task> buildTaskFunc, TaskCompletionSource<object> cts)>();
		/// <summary>
		/// Set while ProcessBuildQueue is draining, so later enqueuers just add their entry and
		/// wait instead of starting a second drain loop.
		/// </summary>
		static bool _isProcessingQueue = false;

		/// <summary>
		/// Adds a build to the queue and waits for that build's own completion source. The first
		/// caller while the queue is idle runs the drain loop itself, so its await also covers
		/// every build enqueued during the drain; later callers only wait on their entry. A failed
		/// or cancelled entry rethrows from the final await.
		/// </summary>
		static async Task EnqueueBuildTask(Func<CancellationToken, Task> buildTaskFunc, CancellationToken token)
		{
			var completionSource = new TaskCompletionSource<object>();
			_buildQueue.Enqueue((buildTaskFunc, completionSource));

			if (!_isProcessingQueue)
			{
				// The token given here is the one every queued build receives, since the drain
				// loop passes it to each entry; tokens of later enqueuers are only checked before
				// they enqueue.
				await ProcessBuildQueue(token);
			}

			// Wait for the enqueued build task to complete
			await completionSource.Task;
		}

		/// <summary>
		/// Runs queued builds strictly one after another. A normal exception fails only the current
		/// entry's task and the loop continues with the next build; an OperationCanceledException
		/// cancels the current entry and every remaining one.
		/// </summary>
		static async Task ProcessBuildQueue(CancellationToken token)
		{
			_isProcessingQueue = true;
			try
			{
				while (_buildQueue.Count > 0)
				{
					var (nextBuildTaskFunc, completionSource) = _buildQueue.Dequeue();
					try
					{
						await nextBuildTaskFunc(token);
						completionSource.SetResult(null);
					}
					catch (OperationCanceledException)
					{
						// Cancellation stops the whole queue. The current entry and all remaining
						// queued builds are marked cancelled and removed.
						completionSource.SetCanceled();
						while (_buildQueue.Count > 0)
						{
							_buildQueue.Dequeue().cts.SetCanceled();
						}
						break;
					}
					catch (Exception ex)
					{
						completionSource.SetException(ex);
					}
				}
			}
			finally
			{
				// Cleared in finally so a new enqueue can restart the drain even if the loop exits
				// through cancellation or an unexpected throw.
				_isProcessingQueue = false;
			}
        }
		#endregion

		#region Main Actions
		/// <summary>
		/// Windows publish build. A null node or empty package path returns silently with no
		/// dialog. Cancellation is checked between every step and surfaces as
		/// OperationCanceledException to the caller. The copy and cleanup at the end run only if
		/// the build await returns without throwing.
		/// </summary>
		public static async Task BuildTargetWindows(string scenePackagePath, Node node, bool byPassUpload, PublishPlatformCell cell, CancellationToken token)
		{
			if (node == null || string.IsNullOrEmpty(scenePackagePath)) return;
			_nodeForWindows = node;
			_windowsPublishCell = cell;

			token.ThrowIfCancellationRequested();
			// A missing package file also fails this check, so that case shows the disk-space
			// dialog too.
			if (!IsRequiredSpaceAvailableForBuildsOfScenePackage(scenePackagePath))
			{
				EditorUtility.DisplayDialog("Disk Space", "There isn't enough available disk space for this request.", "Ok");
				cell.SetBuildUpdateMessage("Build Process Cancelled");
				return;
			}

			token.ThrowIfCancellationRequested();
			// Computed before the builder check so the node path is ready for the optional
			// -nodePath and -jwtPath arguments.
			string nodePath = PathForNode(_nodeForWindows);
			BuilderProjectManager.BuildAvailabilityReason builderProblems = BuilderProjectManager.IsWindowsBuildProjectAvailable();

			if (builderProblems == BuilderProjectManager.BuildAvailabilityReason.None)
			{
				// Produces a command like: -batchmode -projectPath "<builder>" -buildTarget
				// StandaloneWindows64 -executeMethod <method> -scenePath "<zip>", followed by the
				// optional flags below.
				string launchCode = $@"-batchmode -projectPath ""{BuilderProjectManager.WinBuildProjectPath}"" -buildTarget {BuildTarget.StandaloneWindows64} -executeMethod {_buildMethod} -scenePath ""{scenePackagePath}""";

				if (!string.IsNullOrEmpty(nodePath))
				{
					// The session token file path is passed only together with a node path, so the
					// child build only gets credentials when it has a node to work on.
					launchCode += $@" -nodePath ""{nodePath}"" -jwtPath ""{Session.FilePath}""";
				}

				if (byPassUpload)
				{
					launchCode += $" -bypassUpload";
				}

				// The pipeline name may be empty, which still adds the flag with an empty quoted
				// value.
				launchCode += $@" -renderPipeline ""{GetPipelineNameFromCourse()}""";

				// Parallel mode awaits the child build directly so several platforms can run at
				// once; otherwise the build waits its turn in the shared queue.
				if (BuilderSettings.Instance.ParallelBuild)
				{
					token.ThrowIfCancellationRequested();
					await BuildProcessManager.ExecuteBuild(BuilderProjectManager.EditorPath(), launchCode, BuilderProjectManager.WinBuildProjectPath, BuildTarget.StandaloneWindows64, token);
				}
				else
				{
					token.ThrowIfCancellationRequested();
					await EnqueueBuildTask(
					(childToken) => BuildProcessManager.ExecuteBuild(BuilderProjectManager.EditorPath(), launchCode, BuilderProjectManager.WinBuildProjectPath, BuildTarget.StandaloneWindows64, childToken),
					token);
				}
				token.ThrowIfCancellationRequested();
				// Output is copied for the node first, and only afterwards is the builder's
				// previous attempt removed, so the copy reads the fresh output before cleanup.
				BuildProcessManager.CopyBuildForNode(BuilderProjectManager.Platforms.Win, _nodeForWindows);
				BuildProcessManager.RemovePreviousBuildAttemptForPath(BuilderProjectManager.WinBuildProjectPath);
			}
			else
			{
				EditorUtility.DisplayDialog("Builder Error", "There was an issue with Windows build process. Try restarting Unity.", "Ok");
                cell.SetBuildUpdateMessage("Build Process Failed");
            }
        }

		/// <summary>
		/// Mac publish build; identical in flow to the Windows method but uses the Mac builder
		/// project, StandaloneOSX and the Mac node and cell fields.
		/// </summary>
		public static async Task BuildTargetMac(string scenePackagePath, Node node, bool byPassUpload, PublishPlatformCell cell, CancellationToken token)
		{
			if (node == null || string.IsNullOrEmpty(scenePackagePath)) return;
			_nodeForMac = node;
			_macPublishCell = cell;

			token.ThrowIfCancellationRequested();
			if (!IsRequiredSpaceAvailableForBuildsOfScenePackage(scenePackagePath))
			{
				EditorUtility.DisplayDialog("Disk Space", "There isn't enough available disk space for this request.", "Ok");
				cell.SetBuildUpdateMessage("Build Process Cancelled");
				return;
			}

			token.ThrowIfCancellationRequested();
			string nodePath = PathForNode(_nodeForMac);

			BuilderProjectManager.BuildAvailabilityReason builderProblems = BuilderProjectManager.IsMacBuildProjectAvailable();
			if (builderProblems == BuilderProjectManager.BuildAvailabilityReason.None)
			{
				string launchCode = $@"-batchmode -projectPath ""{BuilderProjectManager.MacBuildProjectPath}"" -buildTarget {BuildTarget.StandaloneOSX} -executeMethod {_buildMethod} -scenePath ""{scenePackagePath}""";

				if (!string.IsNullOrEmpty(nodePath))
				{
					launchCode += $@" -nodePath ""{nodePath}"" -jwtPath ""{Session.FilePath}""";
				}

				if (byPassUpload)
				{
					launchCode += $" -bypassUpload";
				}

				launchCode += $@" -renderPipeline ""{GetPipelineNameFromCourse()}""";

				if (BuilderSettings.Instance.ParallelBuild)
				{
					token.ThrowIfCancellationRequested();
					await BuildProcessManager.ExecuteBuild(BuilderProjectManager.EditorPath(), launchCode, BuilderProjectManager.MacBuildProjectPath, BuildTarget.StandaloneOSX, token);
				}
				else
				{
					token.ThrowIfCancellationRequested();
					await EnqueueBuildTask(
						(childToken) => BuildProcessManager.ExecuteBuild(BuilderProjectManager.EditorPath(), launchCode, BuilderProjectManager.MacBuildProjectPath, BuildTarget.StandaloneOSX, childToken),
						token);
				}
				token.ThrowIfCancellationRequested();
				BuildProcessManager.CopyBuildForNode(BuilderProjectManager.Platforms.Mac, _nodeForMac);
				BuildProcessManager.RemovePreviousBuildAttemptForPath(BuilderProjectManager.MacBuildProjectPath);
			}
			else
			{
				EditorUtility.DisplayDialog("Builder Error", "There was an issue with Mac build process. Try restarting Unity.", "Ok");
				cell.SetBuildUpdateMessage("Build Process Failed");
			}
		}

		/// <summary>
		/// Android publish build; same flow as the Windows method, using the Android builder
		/// project, the Android build target and the Android node and cell fields.
		/// </summary>
		public static async Task BuildTargetAndroid(string scenePackagePath, Node node, bool byPassUpload, PublishPlatformCell cell, CancellationToken token)
		{
			if (node == null || string.IsNullOrEmpty(scenePackagePath)) return;
			_nodeForAndroid = node;
			_androidPublishCell = cell;

			token.ThrowIfCancellationRequested();
			if (!IsRequiredSpaceAvailableForBuildsOfScenePackage(scenePackagePath))
			{
				EditorUtility.DisplayDialog("Disk Space", "There isn't enough available disk space for this request.", "Ok");
				cell.SetBuildUpdateMessage("Build Process Cancelled");
				return;
			}

			token.ThrowIfCancellationRequested();
			string nodePath = PathForNode(_nodeForAndroid);

			BuilderProjectManager.BuildAvailabilityReason builderProblems = BuilderProjectManager.IsAndroidBuildProjectAvailable();
			if (builderProblems == BuilderProjectManager.BuildAvailabilityReason.None)
			{
				string launchCode = $@"-batchmode -projectPath ""{BuilderProjectManager.AndroidBuildProjectPath}"" -buildTarget {BuildTarget.Android} -executeMethod {_buildMethod} -scenePath ""{scenePackagePath}""";

				if (!string.IsNullOrEmpty(nodePath))
				{
					launchCode += $@" -nodePath ""{nodePath}"" -jwtPath ""{Session.FilePath}""";
				}

				if (byPassUpload)
				{
					launchCode += $" -bypassUpload";
				}


				launchCode += $@" -renderPipeline ""{GetPipelineNameFromCourse()}""";

				if (BuilderSettings.Instance.ParallelBuild)
				{
					token.ThrowIfCancellationRequested();
					await BuildProcessManager.ExecuteBuild(BuilderProjectManager.EditorPath(), launchCode, BuilderProjectManager.AndroidBuildProjectPath, BuildTarget.Android, token);
				}
				else
				{
					token.ThrowIfCancellationRequested();
					await EnqueueBuildTask(
						(childToken) => BuildProcessManager.ExecuteBuild(BuilderProjectManager.EditorPath(), launchCode, BuilderProjectManager.AndroidBuildProjectPath, BuildTarget.Android, childToken),
						token);
				}
				token.ThrowIfCancellationRequested();
				BuildProcessManager.CopyBuildForNode(BuilderProjectManager.Platforms.Android, _nodeForAndroid);
				BuildProcessManager.RemovePreviousBuildAttemptForPath(BuilderProjectManager.AndroidBuildProjectPath);
			}	
			else
            {
				EditorUtility.DisplayDialog("Builder Error", "There was an issue with Android build process. Try restarting Unity.", "Ok");
				cell.SetBuildUpdateMessage("Build Process Failed");
			}
		}

		/// <summary>
		/// iOS publish build; same flow as the Windows method, using the iOS builder project, the
		/// iOS build target and the iOS node and cell fields.
		/// </summary>
		public static async Task BuildTargetIOS(string scenePackagePath, Node node, bool byPassUpload, PublishPlatformCell cell, CancellationToken token)
		{
			if (node == null || string.IsNullOrEmpty(scenePackagePath)) return;
			_nodeForIOS = node;
			_iosPublishCell = cell;

			token.ThrowIfCancellationRequested();
			if (!IsRequiredSpaceAvailableForBuildsOfScenePackage(scenePackagePath))
			{
				EditorUtility.DisplayDialog("Disk Space", "There isn't enough available disk space for this request.", "Ok");
				cell.SetBuildUpdateMessage("Build Process Cancelled");
				return;
			}

			token.ThrowIfCancellationRequested();
			string nodePath = PathForNode(_nodeForIOS);

			BuilderProjectManager.BuildAvailabilityReason builderProblems = BuilderProjectManager.IsIOSBuildProjectAvailable();
			if (builderProblems == BuilderProjectManager.BuildAvailabilityReason.None)
			{
				string launchCode = $@"-batchmode -projectPath ""{BuilderProjectManager.IosBuildProjectPath}"" -buildTarget {BuildTarget.iOS} -executeMethod {_buildMethod} -scenePath ""{scenePackagePath}""";

				if (!string.IsNullOrEmpty(nodePath))
				{
					launchCode += $@" -nodePath ""{nodePath}"" -jwtPath ""{Session.FilePath}""";
				}

				if (byPassUpload)
				{
					launchCode += $" -bypassUpload";
				}

				launchCode += $@" -renderPipeline ""{GetPipelineNameFromCourse()}""";

				if (BuilderSettings.Instance.ParallelBuild)
				{
					token.ThrowIfCancellationRequested();
					await BuildProcessManager.ExecuteBuild(BuilderProjectManager.EditorPath(), launchCode, BuilderProjectManager.IosBuildProjectPath, BuildTarget.iOS, token);
				}
				else
				{
					token.ThrowIfCancellationRequested();
					await EnqueueBuildTask(
						(childToken) => BuildProcessManager.ExecuteBuild(BuilderProjectManager.EditorPath(), launchCode, BuilderProjectManager.IosBuildProjectPath, BuildTarget.iOS, childToken),
						token);
				}
				token.ThrowIfCancellationRequested();
				BuildProcessManager.CopyBuildForNode(BuilderProjectManager.Platforms.iOS, _nodeForIOS);
				BuildProcessManager.RemovePreviousBuildAttemptForPath(BuilderProjectManager.IosBuildProjectPath);
			}
			else
			{
				EditorUtility.DisplayDialog("Builder Error", "There was an issue with iOS build process. Try restarting Unity.", "Ok");
				cell.SetBuildUpdateMessage("Build Process Failed");
			}
		}

		/// <summary>
		/// visionOS publish build; same flow as the Windows method, with the visionOS builder
		/// project and fields.
		/// </summary>
		public static async Task BuildTargetVisionOS(string scenePackagePath, Node node, bool byPassUpload, PublishPlatformCell cell, CancellationToken token)
		{
			if (node == null || string.IsNullOrEmpty(scenePackagePath)) return;
			_nodeForVisionOS = node;
			_visionPublishCell = cell;

			token.ThrowIfCancellationRequested();
			if (!IsRequiredSpaceAvailableForBuildsOfScenePackage(scenePackagePath))
			{
				EditorUtility.DisplayDialog("Disk Space", "There isn't enough available disk space for this request.", "Ok");
				cell.SetBuildUpdateMessage("Build Process Cancelled");
				return;
			}

			token.ThrowIfCancellationRequested();
			string nodePath = PathForNode(_nodeForVisionOS);

			BuilderProjectManager.BuildAvailabilityReason builderProblems = BuilderProjectManager.IsVisionOSBuildProjectAvailable();
			if (builderProblems == BuilderProjectManager.BuildAvailabilityReason.None)
			{
				// Here the -buildTarget value is written as the literal VisionOS, while
				// ExecuteBuild still receives BuildTarget.VisionOS.
				string launchCode = $@"-batchmode -projectPath ""{BuilderProjectManager.VisionOSBuildProjectPath}"" -buildTarget VisionOS -executeMethod {_buildMethod} -scenePath ""{scenePackagePath}""";

				if (!string.IsNullOrEmpty(nodePath))
				{
					launchCode += $@" -nodePath ""{nodePath}"" -jwtPath ""{Session.FilePath}""";
				}

				if (byPassUpload)
				{
					launchCode += $" -bypassUpload";
				}

				launchCode += $@" -renderPipeline ""{GetPipelineNameFromCourse()}""";

				if (BuilderSettings.Instance.ParallelBuild)
				{
					token.ThrowIfCancellationRequested();
					await BuildProcessManager.ExecuteBuild(BuilderProjectManager.EditorPath(), launchCode, BuilderProjectManager.VisionOSBuildProjectPath, BuildTarget.VisionOS, token);
				}
				else
				{
					token.ThrowIfCancellationRequested();
					await EnqueueBuildTask(
						(childToken) => BuildProcessManager.ExecuteBuild(BuilderProjectManager.EditorPath(), launchCode, BuilderProjectManager.VisionOSBuildProjectPath, BuildTarget.VisionOS, childToken),
						token);
				}
				token.ThrowIfCancellationRequested();
				BuildProcessManager.CopyBuildForNode(BuilderProjectManager.Platforms.VisionOS, _nodeForVisionOS);
				BuildProcessManager.RemovePreviousBuildAttemptForPath(BuilderProjectManager.VisionOSBuildProjectPath);
			}
			else
			{
				EditorUtility.DisplayDialog("Builder Error", "There was an issue with VisionOS build process. Try restarting Unity.", "Ok");
				cell.SetBuildUpdateMessage("Build Process Failed");
			}
		}

		/// <summary>
		/// Local test build for the host OS. Unlike the publish methods it has no publish cell,
		/// ignores ParallelBuild and never uses the queue, and on a broken builder project it
		/// offers automatic repair instead of a plain error.
		/// </summary>
		public static async Task BuildTargetStandalone(string scenePackagePath, Node node, Action completion, CancellationToken token)
        {
			if (node == null || string.IsNullOrEmpty(scenePackagePath)) return;
			_nodeForStandalone = node;

			token.ThrowIfCancellationRequested();
			if (!IsRequiredSpaceAvailableForBuildsOfScenePackage(scenePackagePath))
            {
                EditorUtility.DisplayDialog("Disk Space", "There isn't enough available disk space for this request.", "Ok");
				return;
            }

			token.ThrowIfCancellationRequested();
			string nodePath = PathForNode(_nodeForStandalone);

			BuilderProjectManager.BuildAvailabilityReason builderProblems = BuilderProjectManager.IsStandaloneBuildProjectAvailable();

			string target = "";
			// The target follows the machine running the editor: on macOS StandaloneOSX, on any
			// other OS StandaloneWindows64.
			target = RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? BuildTarget.StandaloneOSX.ToString() : BuildTarget.StandaloneWindows64.ToString();

			if (builderProblems == BuilderProjectManager.BuildAvailabilityReason.None)
            {
                // Earlier standalone output for this node is removed before launching, not after,
                // so the copy step below only sees the new build.
                BuildProcessManager.RemovePreviousStandaloneBuilds(BuilderProjectManager.Platforms.Standalone, _nodeForStandalone);

				string launchCode = $@"-batchmode -projectPath ""{BuilderProjectManager.StandaloneBuildProjectPath}"" -buildTarget {target} -executeMethod {_buildMethod} -scenePath ""{scenePackagePath}""";

				if (!string.IsNullOrEmpty(nodePath))
				{
					// With a node path, -bypassUpload is always added, so a test build with a node
					// never uploads; without one the flag is left off.
					launchCode += $@" -nodePath ""{nodePath}"" -jwtPath ""{Session.FilePath}""";
					launchCode += $" -bypassUpload";
				}

				launchCode += $@" -renderPipeline ""{GetPipelineNameFromCourse()}""";

				token.ThrowIfCancellationRequested();
				// Awaited directly regardless of ParallelBuild, so a test build can run alongside
				// queued publish builds.
				await BuildProcessManager.ExecuteStandaloneBuild(BuilderProjectManager.EditorPath(), launchCode, BuilderProjectManager.StandaloneBuildProjectPath, token);
				
				token.ThrowIfCancellationRequested();
				BuildProcessManager.CopyBuildForNode(BuilderProjectManager.Platforms.Standalone, _nodeForStandalone);
				BuildProcessManager.RemovePreviousBuildAttemptForPath(BuilderProjectManager.StandaloneBuildProjectPath);
			}
            else
            {
                // Repair runs only on "Yes". The problem value is a bit flag set, so each problem
                // is handled independently and several can be acted on in one pass. No build is
                // retried afterwards.
                if (EditorUtility.DisplayDialog("Builder Errors", "There are issue(s) with the standalone build project. Would you like attempt automatic repair?", "Yes", "No"))
				{
					// An invalid builder project path leads to removing the standalone builder
					// project.
					if ((builderProblems & BuilderProjectManager.BuildAvailabilityReason.InvalidUnityProjectPath) != 0)
					{
					    BuilderProjectManager.RemoveBuilderProjectFor(BuilderProjectManager.Platforms.Standalone);
					}

					// A missing package leads to removing the platform's package symlinks.
					if ((builderProblems & BuilderProjectManager.BuildAvailabilityReason.CaffeinePackageNotInstalled) != 0)
					{
						BuilderProjectManager.RemovePackageSymLinksForPlatform(BuilderProjectManager.Platforms.Standalone);
					}

					if ((builderProblems & BuilderProjectManager.BuildAvailabilityReason.MissingBuildModule) != 0)
					{
						// A missing build module cannot be repaired here; the user is only told to
						// install it.
						EditorUtility.DisplayDialog("Missing", "Build module support for Standalone is missing. Please exit Unity and through Unity Hub install Mac Build support.", "Ok");
					}
				}
			}
		}
		#endregion

		#region Misc Methods
		/// <summary>
		/// Maps the render pipeline asset on the scene's Course to a short name for the child
		/// build. The type name is lower-cased before matching, so "UniversalRenderPipelineAsset"
		/// gives "URP" and "HDRenderPipelineAsset" gives "HDRP". No Course, no pipeline asset
		/// (built-in pipeline) or any other type gives an empty string.
		/// </summary>
		static string GetPipelineNameFromCourse() {
            Course course = Object.FindObjectOfType<Course>();
            if (course == null || course.RenderPipeLine == null) return "";
            string renderPipelineName = course.RenderPipeLine.GetType().Name.ToLower();
            return renderPipelineName switch
            {
                "universalrenderpipelineasset" => "URP",
                "hdrenderpipelineasset" => "HDRP",
                _ => ""
            };
        }
		/// <summary>
		/// Joins the project root with the node's work path from CourseHelper; if that work path is
		/// already rooted, Path.Combine returns it unchanged.
		/// </summary>
		static string PathForNode(Node node)
        {
			return Path.Combine(_myProjectPath, CourseHelper.Instance.GetWorkPathForNode(node));
		}

		/// <summary>
		/// Estimates space as the package size times the builds requested plus one. Example: a 500
		/// MB package with the default of one build needs 2 × 500 = 1000 MB, and passes only if the
		/// drive's free space is strictly greater.
		/// </summary>
		static bool IsRequiredSpaceAvailableForBuildsOfScenePackage(string scenePackagePath, int requestedBuilds = 1)
		{
            // Does the zip exist?
            FileInfo fileInfo = new FileInfo(scenePackagePath);
            if (!fileInfo.Exists) return false;

            // Add one to account for the extracted Scenepackage project
            requestedBuilds += 1;

            // How big (in bytes) will our buils use?
            long requiredSpace = fileInfo.Length * requestedBuilds;

            // How much space is left?
            string appPath = Application.dataPath;
            // Free space is measured on the drive that holds this project's Assets folder, not
            // where the builder projects or package live; on macOS the root is "/".
            DriveInfo driveInfo = new DriveInfo(System.IO.Path.GetPathRoot(appPath));

            return requiredSpace < driveInfo.AvailableFreeSpace;
		}

		/// <summary>
		/// Routes a progress line from a running build to that platform's publish cell. A line
		/// starting with "-upload" switches the cell to upload style, and the prefix plus leading
		/// spaces are removed, so "-upload 40%" shows as "40%"; any other line is shown as build
		/// text. Empty messages are dropped, and targets not listed (including standalone) are
		/// ignored.
		/// </summary>
		public static void UpdateMessageFromBuild(BuildTarget target, string message)
		{
			if (string.IsNullOrEmpty(message)) return;
			switch (target)
			{
				case BuildTarget.StandaloneWindows64:
					// Upload
					if (message.StartsWith("-upload"))
					{
						message = message.Substring("-upload".Length).TrimStart();
						// The null-conditional skips the update when no build for this platform
						// has set a cell yet.
						_windowsPublishCell?.SetCurrentLogStatus(PublishPlatformCell.LogStyle.UPLOAD);
						_windowsPublishCell?.SetUploadUpdateMessage( message );
					}
					else
					{
						_windowsPublishCell?.SetCurrentLogStatus(PublishPlatformCell.LogStyle.BUILD);
						_windowsPublishCell?.SetBuildUpdateMessage( message );
					}
					break;
				case BuildTarget.StandaloneOSX:
					// Upload
					if (message.StartsWith("-upload"))
					{
						message = message.Substring("-upload".Length).TrimStart();
						_macPublishCell?.SetCurrentLogStatus(PublishPlatformCell.LogStyle.UPLOAD);
						_macPublishCell?.SetUploadUpdateMessage( message );
					}
					else
					{
						_macPublishCell?.SetCurrentLogStatus(PublishPlatformCell.LogStyle.BUILD);
						_macPublishCell?.SetBuildUpdateMessage( message );
					}
					break;
				case BuildTarget.iOS:
					// Upload
					if (message.StartsWith("-upload"))
					{
						message = message.Substring("-upload".Length).TrimStart();
						_iosPublishCell?.SetCurrentLogStatus(PublishPlatformCell.LogStyle.UPLOAD);
						_iosPublishCell?.SetUploadUpdateMessage( message );
					}
					else
					{
						_iosPublishCell?.SetCurrentLogStatus(PublishPlatformCell.LogStyle.BUILD);
						_iosPublishCell?.SetBuildUpdateMessage( message );
					}
					break;
				case BuildTarget.Android:
					// Upload
					if (message.StartsWith("-upload"))
					{
						message = message.Substring("-upload".Length).TrimStart();
						_androidPublishCell?.SetCurrentLogStatus(PublishPlatformCell.LogStyle.UPLOAD);
						_androidPublishCell?.SetUploadUpdateMessage( message );
					}
					else
					{
						_androidPublishCell?.SetCurrentLogStatus(PublishPlatformCell.LogStyle.BUILD);
						_androidPublishCell?.SetBuildUpdateMessage( message );
					}
					break;
				case BuildTarget.VisionOS:
					// Upload
					if (message.StartsWith("-upload"))
					{
						message = message.Substring("-upload".Length).TrimStart();
						_visionPublishCell?.SetCurrentLogStatus(PublishPlatformCell.LogStyle.UPLOAD);
						_visionPublishCell?.SetUploadUpdateMessage(message);
					}
					else
					{
						_visionPublishCell?.SetCurrentLogStatus(PublishPlatformCell.LogStyle.BUILD);
						_visionPublishCell?.SetBuildUpdateMessage(message);
					}
					break;
			}
		}

		/// <summary>
		/// Forwards an idle-time text to the platform's publish cell; empty text is dropped and
		/// unlisted targets are ignored.
		/// </summary>
		public static void UpdateIdleTimeFor(BuildTarget target, string message)
        {
			if (string.IsNullOrEmpty(message)) return;
			switch (target)
			{
				case BuildTarget.StandaloneWindows64:
					_windowsPublishCell.UpdateIdleTime(message);
					break;
				case BuildTarget.StandaloneOSX:
					_macPublishCell?.UpdateIdleTime(message);
					break;
				case BuildTarget.iOS:
					_iosPublishCell?.UpdateIdleTime(message);
					break;
				case BuildTarget.Android:
					_androidPublishCell?.UpdateIdleTime(message);
					break;
				case BuildTarget.VisionOS:
					_visionPublishCell?.UpdateIdleTime(message);
					break;
			}
		}
		#endregion
	}
}
