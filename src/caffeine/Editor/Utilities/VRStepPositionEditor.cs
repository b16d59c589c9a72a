/*
 * Custom inspector for VRStepPosition that draws only the teleport parameters of the step in
 * CachedStateSystem.currentStepId. It reads stepIDs and teleportParameters at the same index, so
 * the two lists must stay aligned. The step is saved to the cache when the inspector is enabled,
 * and again while drawing if its id is missing.
 */
using Caffeine.Runtime.Tools;
using System;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor.Utilities
{
    [CustomEditor(typeof(VRStepPosition))]
    public class VRStepPositionEditor : UnityEditor.Editor
    {
        SerializedProperty teleportParameters;

        void OnEnable()
        {
            teleportParameters = serializedObject.FindProperty("teleportParameters");
            VRStepPosition t = (VRStepPosition)target;
            t.SaveStepCache(CachedStateSystem.currentStepId);
        }

        public override void OnInspectorGUI()
        {
            serializedObject.Update();
            VRStepPosition myTarget = (VRStepPosition)target;
            // IndexOf returns -1 when the current step isn't in stepIDs, so the
            // step is cached first and nothing is drawn if it is still missing.
            int index = myTarget.stepIDs.IndexOf(CachedStateSystem.currentStepId);
            if (index < 0)
            {
                myTarget.SaveStepCache(CachedStateSystem.currentStepId);
                // Refreshes the serialized object so teleportParameters reflects whatever
                // SaveStepCache changed before the index is used.
                serializedObject.Update();
                index = myTarget.stepIDs.IndexOf(CachedStateSystem.currentStepId);
                if (index < 0)
                {
                    return;
                }
            }
            var currentStepElement = teleportParameters.GetArrayElementAtIndex(index);
            EditorGUILayout.PropertyField(currentStepElement);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
