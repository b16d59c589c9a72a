/*
 * Keeps, for each step ID, a snapshot of this GameObject's active flag, local transform, parent
 * and shared materials in parallel lists, and can restore the snapshot for a given step.
 * SaveStepCache adds or overwrites the entry at the step's index, ReinstateCachedState reads it
 * back, and EraseStep deletes it, so all of them rely on every list staying index-aligned with
 * stepIDs. A separate list of step IDs decides visibility in AR, and additions to it also pass up
 * to parent objects that carry this component. The remaining methods find the scene's Course, look
 * up a step by idString, and add or reuse highlight, hold-interaction, label and interactable
 * entries for this object. Their Remove counterparts return actions that make the change only when
 * invoked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caffeine.Runtime.Attachments;
using Caffeine.Runtime.Course;
using Caffeine.Runtime.Interactions;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Runtime.Tools
{
    public class CachedState : MonoBehaviour
    {
        /// <summary>
        /// Key list for the snapshot: the entry at index i of each per-step state list belongs to
        /// stepIDs[i], so those lists must keep the same count and order. HideInInspector keeps
        /// these fields serialized but hides them in the Inspector.
        /// </summary>
        [HideInInspector]
        public List<string> stepIDs;

        [HideInInspector]
        public List<bool> activeState;

        [HideInInspector]
        public List<Vector3> localpositionState;

        [HideInInspector]
        public List<Quaternion> localrotationState;
        [HideInInspector]
        public List<Vector3> localScaleState;

        /// <summary>
        /// One entry per step; its materials array is null when the object had no Renderer at save
        /// time.
        /// </summary>
        [HideInInspector] public List<MaterialArray> materialState;
        /// <summary>
        /// Parent at save time, null for a root object.
        /// </summary>
        [HideInInspector]
        public List<Transform> parentState;
        /// <summary>
        /// Step IDs in which EnableAR shows the object; this list is not index-aligned with
        /// stepIDs.
        /// </summary>
        [HideInInspector]
        public List<string> ARStepObject;
        /// <summary>
        /// Restores the snapshot saved under stepID onto this object.
        /// </summary>
        public void ReinstateCachedState(string stepID)
        {
            if (activeState == null || localpositionState == null || localrotationState == null || localScaleState == null || stepIDs == null || parentState == null)
                return;
            
            // Leaves the object unchanged when list lengths disagree or the step was never saved,
            // so the index found below is valid for the checked lists.
            if ((activeState.Count != stepIDs.Count || localpositionState.Count != stepIDs.Count || localrotationState.Count != stepIDs.Count || localScaleState.Count != stepIDs.Count) || !stepIDs.Contains(stepID))
                return;

            int index = stepIDs.IndexOf(stepID);

            // Example: a step saved while inactive deactivates the object here, and the transform
            // below is still written.
            this.gameObject.SetActive(activeState[index]);

            //This allows for the object to be reparented if it has gone missing
            if (transform.parent != parentState[index] && parentState[index] != null)
                transform.SetParent(parentState[index]);
            
            // These values are local to the parent set just above, so restoring them after
            // reparenting puts the object back where it was relative to that parent.
            transform.localPosition = localpositionState[index];
            transform.localRotation = localrotationState[index];
            transform.localScale = localScaleState[index];
            
            Renderer r = this.GetComponent<Renderer>();
            if (r != null)
            {
                // Only applied when a Renderer exists now; a null array saved from a Renderer-less
                // state is assigned as it is.
                r.sharedMaterials = materialState[index].materials;
            }
        }
        
        /// <summary>
        /// Records the object's current state under stepID, appending for a new step or overwriting
        /// an existing one.
        /// </summary>
        public void SaveStepCache(string stepID)
        {
            // If any list is missing, all lists are recreated empty, which discards whatever the
            // others held and rebuilds the cache from this call.
            if (activeState == null || localpositionState == null || localrotationState == null || localScaleState == null || materialState == null || parentState == null)
            {
                activeState = new List<bool>();
                localpositionState = new List<Vector3>();
                localrotationState = new List<Quaternion>();
                localScaleState = new List<Vector3>();
                materialState = new List<MaterialArray>();
                parentState = new List<Transform>();
                stepIDs = new List<string>();

            }

            // New step: one value is appended to each list so they share a position. Example: with
            // two steps saved, the new step gets index 2 everywhere.
            if (!stepIDs.Contains(stepID) && activeState.Count == stepIDs.Count && localpositionState.Count == stepIDs.Count && localrotationState.Count == stepIDs.Count && localScaleState.Count == stepIDs.Count && materialState.Count == stepIDs.Count)
            {
                activeState.Add(gameObject.activeSelf);
                localpositionState.Add(transform.localPosition);
                localrotationState.Add(transform.localRotation);
                localScaleState.Add(transform.localScale);
                parentState.Add(transform.parent);
                // Stays null when there is no Renderer.
                Material[] m = null;
                Renderer r = GetComponent<Renderer>();
                if (r != null)
                {
                    m = r.sharedMaterials;
                }

                materialState.Add(new MaterialArray() {materials = m});
                
                // The key is appended last, so the list counts match again for the next call's
                // checks.
                stepIDs.Add(stepID);
            }
            
            else if (stepIDs.Contains(stepID) && activeState.Count == stepIDs.Count && localpositionState.Count == stepIDs.Count && localrotationState.Count == stepIDs.Count && localScaleState.Count == stepIDs.Count && materialState.Count == stepIDs.Count)
            {
                // An existing step keeps its index, and only its values are replaced.
                int index = stepIDs.IndexOf(stepID);
                activeState[index] = gameObject.activeSelf;
                localpositionState[index] = transform.localPosition;
                localrotationState[index] = transform.localRotation;
                parentState[index] = transform.parent;
                localScaleState[index] = transform.localScale;
                Material[] m = null;
                Renderer r = GetComponent<Renderer>();
                if (r != null)
                {
                    m = r.sharedMaterials;
                }

                materialState[index] = new MaterialArray() {materials = m};
            }
            else
            {
                // Lists of differing length are only logged; nothing is written.
                Debug.LogError("Inconsistent cache", this);
            }

            // Marks the component as changed so the editor saves the updated serialized lists.
            // This also runs after the error branch.
            EditorUtility.SetDirty(this);
        }

        /// <summary>
        /// Shows the object only when stepID is listed. A null list or an unlisted step hides it.
        /// </summary>
        public void EnableAR(string stepID)
        {
            if (ARStepObject != null && ARStepObject.Contains(stepID))
            {
                this.gameObject.SetActive(true);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Registers stepID once, then repeats on the parent while parents carry CachedState.
        /// Because an inactive parent hides its children in Unity, this chain of ancestors becomes
        /// visible in the same step.
        /// </summary>
        public void AddARObject(string stepID)
        {
            if (ARStepObject == null)
            {
                ARStepObject = new List<string>();
            }
            if (!ARStepObject.Contains(stepID))
            {
                ARStepObject.Add(stepID);
            }
            if (transform.parent != null && transform.parent.GetComponent<CachedState>() != null)
            {
                transform.parent.GetComponent<CachedState>().AddARObject(stepID);
            }
        }

        /// <summary>
        /// Removes the step only from this object. Parents registered by AddARObject keep it.
        /// </summary>
        public void RemoveARObject(string stepID)
        {
            if (ARStepObject == null)
            {
                ARStepObject = new List<string>();
            }
            if (ARStepObject.Contains(stepID))
            {
                ARStepObject.Remove(stepID);
            }
        }
        
        /// <summary>
        /// Drops the step's entry from all seven lists at the same index so they stay aligned. The
        /// step must have been saved: IndexOf gives -1 otherwise, and RemoveAt(-1) throws.
        /// </summary>
        public void EraseStep(string stepID)
        {
            int index = stepIDs.IndexOf(stepID);
            
            stepIDs.RemoveAt(index);
            activeState.RemoveAt(index);
            localpositionState.RemoveAt(index);
            localrotationState.RemoveAt(index);
            localScaleState.RemoveAt(index);
            materialState.RemoveAt(index);
            parentState.RemoveAt(index);
        }
        
        /// <summary>
        /// Uses the first Course found in the scene and the step whose idString matches.
        /// FirstOrDefault gives null for an unknown ID, and the next line dereferences it. An
        /// existing highlight targeting this object is returned instead of adding a duplicate.
        /// </summary>
        public CourseHighlight3D Add3DHighlight(string stepID)
        {
            Course.Course course = FindObjectOfType<Course.Course>();
            Step step = course.steps.FirstOrDefault(x => x.idString == stepID);

            if (step.highLights == null)
                step.highLights = new List<CourseHighlight3D>();

            foreach (CourseHighlight3D highlight in step.highLights)
            {
                if (highlight.target != null && highlight.target == gameObject)
                    return highlight;
            }
            
            CourseHighlight3D courseHighlight = new CourseHighlight3D() {target = gameObject};
            step.highLights.Add(courseHighlight);
            
            return courseHighlight;
        }
        
        /// <summary>
        /// Nothing changes until the returned action runs. It then looks up the Course and step
        /// again and removes the first highlight whose target is this object, matched by target
        /// rather than by the highLight argument.
        /// </summary>
        public System.Action Remove3DHighlight(CourseHighlight3D highLight, string stepID)
        {
            return () =>
            {
                Course.Course course = FindObjectOfType<Course.Course>();
                Step step = course.steps.FirstOrDefault(x => x.idString == stepID);
                
                if (step.highLights == null)
                    step.highLights = new List<CourseHighlight3D>();

                foreach (CourseHighlight3D highlight in step.highLights)
                {
                    if (highlight.target != null && highlight.target == this.gameObject)
                    {
                        step.highLights.Remove(highlight);
                        // Leaving the loop right after Remove matters, because continuing a
                        // foreach over a modified List throws.
                        break;
                    }
                }
            };
        }
        
        /// <summary>
        /// Reuses an ANIMATION hold interaction already on this object's collider. Otherwise it
        /// creates one, adding a BoxCollider when needed because the interaction targets a
        /// Collider.
        /// </summary>
        public CourseAnimationEvent AddAnimAttachment(string stepID)
        {
            Course.Course course = FindObjectOfType<Course.Course>();
            Step step = course.steps.FirstOrDefault(x => x.idString == stepID);

            if (step.holdInteractions == null)
                step.holdInteractions = new List<HoldInteraction>();

            Collider c = GetComponent<Collider>();
            
            foreach (HoldInteraction holdInteraction in step.holdInteractions)
            {
                // With no collider yet, c is null and the target != null test means nothing
                // matches, so a new entry is created.
                if (holdInteraction.target != null && holdInteraction.target == c && holdInteraction.Action == TriggerAction.ANIMATION && holdInteraction.ActionStartAnim != null)
                    return holdInteraction.ActionStartAnim;
            }
            
            if (c == null)
                c = gameObject.AddComponent<BoxCollider>();
            
            CourseAnimationEvent courseAnimationEvent = new CourseAnimationEvent()
            {
                mecAnimation = new MecAnimation(), blendAnimation = new BlendAnimation()
            };
            // Places the panel one world unit above the object, e.g. an object at (2,0,5) gives
            // (2,1,5).
            courseAnimationEvent.VRPaneltransform.position = transform.position + Vector3.up;
            HoldInteraction holdInteraction2 = new HoldInteraction() {target = c, Action = TriggerAction.ANIMATION, ActionStartAnim = courseAnimationEvent};
            step.holdInteractions.Add(holdInteraction2);
            
            return courseAnimationEvent;
        }
        
        /// <summary>
        /// The returned action removes only the entry on this object's current collider whose
        /// ANIMATION event is the same instance as animAttachment.
        /// </summary>
        public System.Action RemoveAnimAttachment(CourseAnimationEvent animAttachment, string stepID)
        {
            return () =>
            {
                Course.Course course = FindObjectOfType<Course.Course>();
                Step step = course.steps.FirstOrDefault(x => x.idString == stepID);
                
                if (step.holdInteractions == null)
                    step.holdInteractions = new List<HoldInteraction>();

                foreach (HoldInteraction holdInteraction in step.holdInteractions)
                {
                    if (holdInteraction.target == GetComponent<Collider>() && holdInteraction.Action == TriggerAction.ANIMATION && holdInteraction.ActionStartAnim != null && holdInteraction.ActionStartAnim == animAttachment)
                    {
                        step.holdInteractions.Remove(holdInteraction);
                        break;
                    }
                }
            };
        }
        
        /// <summary>
        /// Same flow as AddAnimAttachment, but for MEDIA interactions and their ActionStartMedia
        /// attachment.
        /// </summary>
        public ObjectiveAttachment AddMediaAttachment(string stepID)
        {
            Course.Course course = FindObjectOfType<Course.Course>();
            Step step = course.steps.FirstOrDefault(x => x.idString == stepID);

            if (step.holdInteractions == null)
                step.holdInteractions = new List<HoldInteraction>();

            Collider c = GetComponent<Collider>();
            
            foreach (HoldInteraction holdInteraction in step.holdInteractions)
            {
                if (holdInteraction.target != null && holdInteraction.target == c && holdInteraction.Action == TriggerAction.MEDIA && holdInteraction.ActionStartMedia != null)
                    return holdInteraction.ActionStartMedia;
            }
            
            if (c == null)
                c = gameObject.AddComponent<BoxCollider>();
            
            ObjectiveAttachment mediaAttachment = new ObjectiveAttachment();
            // The panel also starts one world unit above the object.
            mediaAttachment.VRPaneltransform.position = transform.position + Vector3.up;
            HoldInteraction holdInteraction2 = new HoldInteraction() {target = c, Action = TriggerAction.MEDIA, ActionStartMedia = mediaAttachment};
            step.holdInteractions.Add(holdInteraction2);
            
            return mediaAttachment;
        }
        
        /// <summary>
        /// The returned action removes the MEDIA entry on this collider that holds exactly
        /// mediaAttachment.
        /// </summary>
        public System.Action RemoveMediaAttachment(ObjectiveAttachment mediaAttachment, string stepID)
        {
            return () =>
            {
                Course.Course course = FindObjectOfType<Course.Course>();
                Step step = course.steps.FirstOrDefault(x => x.idString == stepID);
                
                if (step.holdInteractions == null)
                    step.holdInteractions = new List<HoldInteraction>();

                foreach (HoldInteraction holdInteraction in step.holdInteractions)
                {
                    if (holdInteraction.target == GetComponent<Collider>() && holdInteraction.Action == TriggerAction.MEDIA && holdInteraction.ActionStartMedia != null && holdInteraction.ActionStartMedia == mediaAttachment)
                    {
                        step.holdInteractions.Remove(holdInteraction);
                        break;
                    }
                }
            };
        }
        
        /// <summary>
        /// Labels are matched by target GameObject, so each step holds at most one label per object
        /// added through here.
        /// </summary>
        public CourseLabel AddLabel(string stepID)
        {
            Course.Course course = FindObjectOfType<Course.Course>();
            Step step = course.steps.FirstOrDefault(x => x.idString == stepID);

            if (step.labels == null)
                step.labels = new List<CourseLabel>();
            
            foreach (CourseLabel courseLabel in step.labels)
            {
                if (courseLabel.target == gameObject)
                    return courseLabel;
            }
            
            CourseLabel courseLabel2 = new CourseLabel()
            {
                target = gameObject
            };
            step.labels.Add(courseLabel2);
            
            return courseLabel2;
        }
        
        /// <summary>
        /// The returned action removes this exact label instance. List.Remove does nothing if it is
        /// already gone, but a step without a label list makes the call throw.
        /// </summary>
        public System.Action RemoveLabel(CourseLabel label, string stepID)
        {
            return () =>
            {
                Course.Course course = FindObjectOfType<Course.Course>();
                Step step = course.steps.FirstOrDefault(x => x.idString == stepID);

                step.labels.Remove(label);
            };
        }
        
        /// <summary>
        /// Matches an existing entry by this object's collider. Otherwise it adds a BoxCollider if
        /// there is none and reads the collider back, so the new entry never stores a null
        /// collider.
        /// </summary>
        public InteractableObject AddInteractable(string stepID)
        {
            Course.Course course = FindObjectOfType<Course.Course>();
            Step step = course.steps.FirstOrDefault(x => x.idString == stepID);

            if (step.interactables == null)
                step.interactables = new List<InteractableObject>();

            foreach (InteractableObject interactableObject in step.interactables)
            {
                if (GetComponent<Collider>() != null && interactableObject.interactable == GetComponent<Collider>())
                    return interactableObject;
            }

            if (GetComponent<Collider>() == null)
                gameObject.AddComponent<BoxCollider>();
            InteractableObject interactableObject2 = new InteractableObject()
            {
                interactable = GetComponent<Collider>(),
                returnToOrigin = true
            };
            step.interactables.Add(interactableObject2);
            
            return interactableObject2;
        }
        
        /// <summary>
        /// The returned action removes the given instance from the step's interactables when
        /// invoked.
        /// </summary>
        public System.Action RemoveInteractible(InteractableObject interactable, string stepID)
        {
            return () =>
            {
                Course.Course course = FindObjectOfType<Course.Course>();
                Step step = course.steps.FirstOrDefault(x => x.idString == stepID);

                step.interactables.Remove(interactable);
            };
        }
    }
}
