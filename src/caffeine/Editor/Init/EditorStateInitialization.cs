/*
 * At editor load outside batch mode, defers until the editor has finished loading, then calls
 * KillExistingPublishes on the existing CaffeineWindow instance if one exists.
 */
using Caffeine.Editor.Windows;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor.Init
{
    [InitializeOnLoad]
    public static class EditorStateInitialization
    {
        static EditorStateInitialization()
        {
            if (Application.isBatchMode) return;

            EditorApplication.delayCall += () =>
            {
                CaffeineWindow instance = CaffeineWindow.Instance;
                if (instance != null)
                {
                    instance.KillExistingPublishes();
                }
            };
        }
    }
}
