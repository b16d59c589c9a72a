/*
 * Caches this GameObject's active flag and local position, rotation and scale per step ID, so a
 * step can put the object back as it was when saved. The lists are parallel: one index refers to
 * the same step in every list. SaveStepCache, EraseStep and ReinstateCachedState all find that
 * index with stepIDs.IndexOf.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Caffeine.Runtime.Tools
{
    public class VRStepPosition : MonoBehaviour
    {
        #region Position and State Cache
        /// <summary>
        /// IDs of the steps whose states are cached.
        /// </summary>
        [HideInInspector] public List<string> stepIDs; 

        /// <summary>
        /// Holds each step's gameObject.activeSelf, which is restored with SetActive.
        /// </summary>
        [HideInInspector] public List<bool> rePosition;  

        [HideInInspector] public List<Vector3> localpositionState;     

        [HideInInspector] public List<Quaternion> localrotationState;   

        [HideInInspector] public List<Vector3> localScaleState;   

        /// <summary>
        /// Gets a new default entry for each new step. Saving an existing step leaves its entry
        /// unchanged.
        /// </summary>
        [HideInInspector] public List<TeleportParameters> teleportParameters; 
        /// <summary>
        /// Saves a StepPosition State of the current stepID if it does not exist, otherwise it replaces the current on existing
        /// </summary>
        /// <param name="stepID"></param>
        public void SaveStepCache(string stepID)
        {         
            // If any list is missing, all of them are recreated, stepIDs included, so previously
            // saved IDs are dropped.
            if (rePosition == null || localpositionState == null || localrotationState == null || localScaleState == null || teleportParameters == null)
            {
                 rePosition = new List<bool>();
                 localpositionState = new List<Vector3>();                
                 localrotationState = new List<Quaternion>();    
                 localScaleState = new List<Vector3>();               
                 teleportParameters = new List<TeleportParameters>();              
                 stepIDs = new List<string>();
            }

            // A new ID is appended only while the four state lists match stepIDs in length.
            // teleportParameters is not part of this check.
            if(!(stepIDs.Contains(stepID))  && (rePosition.Count == stepIDs.Count) && (localpositionState.Count == stepIDs.Count) && (localrotationState.Count == stepIDs.Count) && (localScaleState.Count == stepIDs.Count))
            {
                rePosition.Add(gameObject.activeSelf);
                localpositionState.Add(gameObject.transform.localPosition);
                localrotationState.Add(gameObject.transform.localRotation);
                localScaleState.Add(gameObject.transform.localScale);
                teleportParameters.Add(new TeleportParameters());
                stepIDs.Add(stepID);
            }
            else if(stepIDs.Contains(stepID) && rePosition.Count == stepIDs.Count && localpositionState.Count == stepIDs.Count && localrotationState.Count == stepIDs.Count && localScaleState.Count == stepIDs.Count)
            {
                int index = stepIDs.IndexOf(stepID);

                rePosition[index] = gameObject.activeSelf;
                localpositionState[index] = gameObject.transform.localPosition;
                localrotationState[index] = gameObject.transform.localRotation;
                localScaleState[index] = gameObject.transform.localScale;
            }
            else
            {
                // Reached when the list lengths disagree, and nothing is saved.
                Debug.LogError("Inconsistent cache", this);
            }           
        }
        /// <summary>
        /// Erases the cache of the associated stepID 
        /// </summary>
        /// <param name="stepID"></param>
        public void EraseStep(string stepID)
        {
            // The ID must be present: IndexOf returns -1 for a missing ID, and RemoveAt(-1)
            // throws.
            int i = stepIDs.IndexOf(stepID);
            stepIDs.RemoveAt(i);
            localpositionState.RemoveAt(i);
            localrotationState.RemoveAt(i);
            localScaleState.RemoveAt(i);
            teleportParameters.RemoveAt(i);
            rePosition.RemoveAt(i);         
        }
       
        /// <summary>
        /// Returns the object to its cached transform
        /// </summary>
        /// <param name="stepID"></param>
        public void ReinstateCachedState(string stepID)
        {
            // Returns quietly when nothing was saved, when the lists disagree in length, or when
            // the ID is unknown.
            if (rePosition == null || localpositionState == null || localrotationState == null || localScaleState == null) return;

            // No State has been saved
            if (rePosition.Count != stepIDs.Count || localpositionState.Count != stepIDs.Count || localrotationState.Count != stepIDs.Count || localScaleState.Count != stepIDs.Count || !stepIDs.Contains(stepID)) return;

            int i = stepIDs.IndexOf(stepID);
            // Activation is restored before the transform, and the transform values are applied
            // whether or not the object ends up active.
            gameObject.SetActive(rePosition[i]);
            gameObject.transform.localPosition = localpositionState[i];
            gameObject.transform.localRotation = localrotationState[i];
            gameObject.transform.localScale = localScaleState[i];
        }
        #endregion
    }
}
