/*
 * Sends API errors to a handler that, for a 401 code, shows a session-expired dialog once per
 * editor session and signs the user out. Init subscribes after each script reload. HandleApiError
 * only schedules the deferred HandleAuthErrorAsync, which checks a SessionState flag so repeated
 * 401s don't show the dialog again.
 */
using Caffeine.Auth.Tools;
using Caffeine.Editor.Windows;
using Caffeine.Runtime.Core.Errors;
using Caffeine.Runtime.Core.Utilities;
using System;
using System.Net.Http;
using UnityEditor;
using UnityEngine;
using Application = UnityEngine.Application;

namespace Caffeine.Editor.Utilities.Errors
{
    public class ApiErrorHandler
    {
        [InitializeOnLoadMethod]
        public static void Init()
        {
            // We first unsubscribe to avoid having multiple subscriptions due to script reloading
            API.ApiErrorOcurred -= HandleApiError;
            API.ApiErrorOcurred += HandleApiError;
        }

        public static void HandleApiError(object sender, Error error)
        {
            if( error.Code == 401 )
            {
                // delayCall runs the handler later on the editor's update loop, not inside the
                // raising call. Any other error code is ignored.
                EditorApplication.delayCall += HandleAuthErrorAsync;
            }
        }

        async static void HandleAuthErrorAsync()
        {
            if (Application.isBatchMode) return;
            // SessionState survives script reloads but resets when the editor restarts. The flag
            // is set after the dialog closes, so only the first 401 in a session shows it.
            if (SessionState.GetBool("AlreadyLoggedOut", false))
            {
                return;
            }
            EditorUtility.DisplayDialog("Authentication Error (1001)", "Your session has expired, please sign in again.", "Ok");
            SessionState.SetBool("AlreadyLoggedOut", true);
            if (CaffeineWindow.Instance != null)
            {
                await CaffeineWindow.Instance.Logout();
            }
            else // If the window is not available, fallback to the SDK
            {
                await Session.LogoutAsync();
            }
            
        }
    }
}
