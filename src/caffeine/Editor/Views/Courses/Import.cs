/*
 * Runs a course import for a given node and reports the outcome in an editor dialog. NewImport
 * sets the node and callback, raises an importing flag when called off a background thread, then
 * starts the asynchronous import without waiting for it. Whether the import succeeds or throws,
 * assets are refreshed and the callback runs.
 */
using System;
using System.Net.Http;
using System.Threading;
using Caffeine.Editor.Helpers;
using Caffeine.Runtime.Core.Models;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using UnityEngine.SceneManagement;
using ICSharpCode.SharpZipLib.Zip;
using Caffeine.Auth.Tools;
using Newtonsoft.Json;

namespace Caffeine.Editor.Views.Courses
{
    public class Import: ImportBase
    {
        public static Import NewImport(Node node, Action completion)
        {
            // SessionState values last for the current editor session.
            if (!Thread.CurrentThread.IsBackground)
            {
                SessionState.SetBool("ContentImporting", true);
            }
            
            var import = new Import()
            {
                CourseNode = node,
                Completion = completion
            };
            import.StartImportProcess();
            
            return import;
        }

        private async void StartImportProcess()
        {
            try
            {
                await StartImport();
                
                EditorUtility.DisplayDialog("Complete", $"Course {CourseNode.Name} import complete", "Close");
            }
            catch (Exception e)
            {
                EditorUtility.DisplayDialog("Error", e.Message, "Close");
            }
            finally
            {
                // Runs after either dialog, so files written by a partial import also show up.
                AssetDatabase.Refresh();
                Completion?.Invoke();
            }
        }

        private bool IsCourseSelected => CourseNode != null;
    }
}
