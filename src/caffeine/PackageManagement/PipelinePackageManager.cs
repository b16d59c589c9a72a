/*
 * Installs Unity packages and then runs a static method that the caller names once the editor has
 * settled. InstallPackage stores the method's full name in SessionState, which survives domain
 * reloads, and starts a Package Manager add. The static constructor runs on each editor load,
 * finds the stored name and schedules it. InvokeStoredMethod waits on EditorApplication.update
 * until compilation is finished, then ExecuteMethod resolves the name by reflection, calls the
 * method and clears the stored name. If the install fails, the callback is scheduled right away.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEditor;
using UnityEditor.PackageManager;
using UnityEditor.PackageManager.Requests;
using UnityEngine;


namespace Caffeine.PackageManagement
{
    [InitializeOnLoad]
    public static class PipelinePackageManager
    {
        public const string kPackageInstallationCallBack = "PackageInstallationCallBack";
        static PipelinePackageManager()
        {
            string installationCallBacks = SessionState.GetString(kPackageInstallationCallBack, null);

            if (string.IsNullOrEmpty(installationCallBacks))
                return;

            InvokeStoredMethod(installationCallBacks);
        }

        private static void InvokeStoredMethod(string classFunction)
        {
            EditorApplication.CallbackFunction callback = null;
            // Runs on every editor tick but returns early while scripts compile or inside an asset
            // import worker. It then unsubscribes itself, so the method runs only once.
            callback = () =>
            {
                if (EditorApplication.isCompiling || AssetDatabase.IsAssetImportWorkerProcess())
                    return;

                EditorApplication.update -= callback;
                ExecuteMethod(classFunction);
            };

            EditorApplication.update -= callback;
            EditorApplication.update += callback;
        }

        private static void ExecuteMethod(string classFunction)
        {
            if (string.IsNullOrEmpty(classFunction) || !classFunction.Contains("."))
            {
                Debug.LogError($"Invalid method format: {classFunction}");
                return;
            }

            // Splits at the last dot: "Tools.Setup.Run" gives class Tools.Setup and method Run.
            int lastDotIndex = classFunction.LastIndexOf('.');
            string className = classFunction.Substring(0, lastDotIndex);
            string methodName = classFunction.Substring(lastDotIndex + 1);

            // Matches the full type name across every loaded assembly, and the first match is
            // used.
            var type = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(assembly => assembly.GetTypes())
                .FirstOrDefault(t => t.FullName == className);

            if (type == null)
            {
                Debug.LogError($"Class not found: {className}");
                return;
            }

            // Only static methods are found, public or not, and they are invoked with no
            // arguments.
            var method = type.GetMethod(methodName,
                BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);

            if (method == null)
            {
                Debug.LogError($"Method not found: {classFunction}");
                return;
            }

            try
            {
                method.Invoke(null, null);
            }
            catch (Exception ex)
            {
                Debug.LogError($"Exception invoking method {classFunction}: {ex}");
                throw;
            }
            finally
            {
                // Clears the stored name whether the call succeeds or throws. The earlier returns
                // for a bad format, a missing class or a missing method leave the name stored.
                SessionState.SetString(kPackageInstallationCallBack, null);
            }
        }

        public static async void InstallPackage(string packageName, string callBackMethod)
        {
            if (!string.IsNullOrEmpty(callBackMethod))
            {
                SessionState.SetString(kPackageInstallationCallBack, callBackMethod);
            }

            var addRequest = Client.Add(packageName);

            // Polls every 100 ms without blocking the editor thread.
            while (!addRequest.IsCompleted)
            {
                await Task.Delay(100);
            }

            if (addRequest.Status == StatusCode.Failure)
            {
                if (!string.IsNullOrEmpty(callBackMethod))
                {
                    InvokeStoredMethod(callBackMethod);
                }
            }
        }

        public static bool IsPackageInstalled(string packageName)
        {
            // Blocks the calling thread, sleeping 10 ms between checks, until the list request in
            // offline mode completes.
            ListRequest listRequest = Client.List(true);

            while (!listRequest.IsCompleted)
            {
                System.Threading.Thread.Sleep(10);
            }

            if (listRequest.Status == StatusCode.Failure)
            {
                Debug.LogError(listRequest.Error.message);
                return false;
            }

            bool isInstalled = listRequest.Result.Any(package => package.name == packageName);
            return isInstalled;
        }
    }
}
