using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Caffeine.Runtime.Tools
{
    /// <summary>
    /// The step runtime beside a Course: maps step indexes to step ids and saves, restores and
    /// prunes every CachedState and VRStepPosition of the scene for a step.
    /// </summary>
    public class CachedStateSystem : MonoBehaviour
    {
        public static string currentStepId;
        public static int currentStepIndex;

        /// <summary>
        /// Step index to step id, in the Course's step order.
        /// </summary>
        public Dictionary<int, string> stepIds = new Dictionary<int, string>();

        public event Action OnDestroyEvent;

        public void UpdateSteps()
        {
            stepIds = new Dictionary<int, string>();
            var course = GetComponent<Course.Course>();
            if (course == null || course.steps == null) return;
            foreach (var step in course.steps.Where(s => s != null))
            {
                stepIds[step.stepIndex] = step.idString;
            }
        }

        public void CacheStep(string stepId)
        {
            if (string.IsNullOrEmpty(stepId)) return;
            foreach (var state in FindObjectsOfType<CachedState>(true)) state.SaveStepCache(stepId);
            foreach (var position in FindObjectsOfType<VRStepPosition>(true)) position.SaveStepCache(stepId);
        }

        public void LoadStep(string stepId)
        {
            foreach (var state in FindObjectsOfType<CachedState>(true)) state.ReinstateCachedState(stepId);
            foreach (var position in FindObjectsOfType<VRStepPosition>(true)) position.ReinstateCachedState(stepId);
        }

        /// <summary>
        /// Erases the cached entries of steps the Course no longer has.
        /// </summary>
        public void RemoveEmptySteps()
        {
            UpdateSteps();
            foreach (var state in FindObjectsOfType<CachedState>(true))
            {
                foreach (var stepId in (state.stepIDs ?? new List<string>()).Where(id => !stepIds.ContainsValue(id)).ToList()) state.EraseStep(stepId);
            }
            foreach (var position in FindObjectsOfType<VRStepPosition>(true))
            {
                foreach (var stepId in (position.stepIDs ?? new List<string>()).Where(id => !stepIds.ContainsValue(id)).ToList()) position.EraseStep(stepId);
            }
        }

        public void EnableAR(string stepId)
        {
            foreach (var state in FindObjectsOfType<CachedState>(true)) state.EnableAR(stepId);
        }

        private void OnDestroy()
        {
            OnDestroyEvent?.Invoke();
        }
    }
}
