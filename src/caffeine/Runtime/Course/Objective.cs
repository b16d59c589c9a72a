/*
 * Describes one action a learner is asked to perform within a step. It holds a title, instruction
 * text, a scene target and optional effects grouped in the inspector under "Completion Events":
 * showing or hiding objects, playing audio, showing an attachment, triggering an animation,
 * swapping materials and changing to another step. Each instance gets a fresh GUID in its
 * constructor. StepValues fills the step-change dropdown from the Course found in the open scene,
 * and also clears a step reference that no longer matches any step.
 */
using Caffeine.Runtime.Attachments;
using Caffeine.Runtime.Core;
using Caffeine.Runtime.Interactions;
using ICSharpCode.SharpZipLib.Core;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Caffeine.Runtime.Course
{
    /// <summary>
    /// Serializable so objectives can be stored inline inside a Step's objectives list.
    /// </summary>
    [Serializable]

    public class Objective
    {
        /// <summary>
        /// GUID string generated by the constructor; it is hidden from the inspector, so only code
        /// sets it.
        /// </summary>
        [HideInInspector]
        [Caffeine.Editor.CustomAttributes.ExportForMetaData]
        public String idString;
        [HideInInspector]
        public bool isCompleted;

        [HideInInspector]
        public bool displayText;
        [HideInInspector]
        public string text;

        /// <summary>
        /// Used as each element's label in the Step objectives list drawer and returned by
        /// ToString; Required makes the inspector flag an empty title.
        /// </summary>
        [TabGroup("Objective", "Info")]
        [TextArea(1, 40)]
        [LabelText("Title")]
        [Required]
        [Caffeine.Editor.CustomAttributes.ExportForMetaData]
        public string objectiveTitle;

        [TabGroup("Objective", "Info")]
        [TextArea(5, 40)]
        [LabelText("Instruction")]
        public string objectiveInstruction;

        /// <summary>
        /// SceneObjectsOnly limits the pick to objects in the open scene, so project assets cannot
        /// be assigned here.
        /// </summary>
        [TabGroup("Objective", "Action")]
        [SceneObjectsOnly]
        [PreviewField(ObjectFieldAlignment.Left)]
        public GameObject actionTarget;

        /// <summary>
        /// Each display bool is the checkbox of the toggle group whose path ends in that bool's own
        /// name, and the fields that follow with the same path are edited inside that group. The
        /// path refers to the field by name, so renaming one means updating the other.
        /// </summary>
        [TabGroup("Objective", "Action")]
        [BoxGroup("Objective/Action/Completion Events", true, true)]
        [ToggleGroup("Objective/Action/Completion Events/displayShowSpot", "Show Objects")]
        public bool displayShowSpot = false;
        [TabGroup("Objective", "Action")]
        [BoxGroup("Objective/Action/Completion Events", true, true)]
        [ToggleGroup("Objective/Action/Completion Events/displayShowSpot")]
        [LabelText("Targets")]
        [PreviewField(ObjectFieldAlignment.Center)]
        public List<GameObject> showTargets;

        [TabGroup("Objective", "Action")]
        [BoxGroup("Objective/Action/Completion Events", true, true)]
        [ToggleGroup("Objective/Action/Completion Events/displayHideSpot", "Hide Objects")]
        public bool displayHideSpot = false;
        [TabGroup("Objective", "Action")]
        [BoxGroup("Objective/Action/Completion Events", true, true)]
        [ToggleGroup("Objective/Action/Completion Events/displayHideSpot")]
        [LabelText("Targets")]
        [PreviewField(ObjectFieldAlignment.Center)]
        public List<GameObject> hideTargets;

        [TabGroup("Objective", "Action")]
        [BoxGroup("Objective/Action/Completion Events", true, true)]
        [ToggleGroup("Objective/Action/Completion Events/displayAudioClip", "Play Audio")]
        public bool displayAudioClip = false;
        [TabGroup("Objective", "Action")]
        [BoxGroup("Objective/Action/Completion Events", true, true)]
        [ToggleGroup("Objective/Action/Completion Events/displayAudioClip")]
        [LabelText("Audio Clip")]
        public AudioClip audioClip;

        [TabGroup("Objective", "Action")]
        [BoxGroup("Objective/Action/Completion Events", true, true)]
        [ToggleGroup("Objective/Action/Completion Events/displayAttachment", "Show Attachment")]
        public bool displayAttachment = false;
        [TabGroup("Objective", "Action")]
        [BoxGroup("Objective/Action/Completion Events", true, true)]
        [ToggleGroup("Objective/Action/Completion Events/displayAttachment")]
        [LabelText("Attachment")]
        public ObjectiveAttachment attachment;

        [TabGroup("Objective", "Action")]
        [BoxGroup("Objective/Action/Completion Events", true, true)]
        [ToggleGroup("Objective/Action/Completion Events/displayAnimation", "Trigger Animation")]
        public bool displayAnimation = false;
        [TabGroup("Objective", "Action")]
        [BoxGroup("Objective/Action/Completion Events", true, true)]
        [ToggleGroup("Objective/Action/Completion Events/displayAnimation")]
        [LabelText("Animation")]
        public CourseAnimationEvent triggerAnimation;


        [TabGroup("Objective", "Action")]
        [BoxGroup("Objective/Action/Completion Events", true, true)]
        [ToggleGroup("Objective/Action/Completion Events/displayMaterialSwap", "Material Swap")]
        public bool displayMaterialSwap = false;
        [TabGroup("Objective", "Action")]
        [BoxGroup("Objective/Action/Completion Events", true, true)]
        [ToggleGroup("Objective/Action/Completion Events/displayMaterialSwap")]
        [PreviewField(ObjectFieldAlignment.Center)]
        public Material material;
        [TabGroup("Objective", "Action")]
        [BoxGroup("Objective/Action/Completion Events", true, true)]
        [ToggleGroup("Objective/Action/Completion Events/displayMaterialSwap")]
        [LabelText("Targets")]
        [PreviewField(ObjectFieldAlignment.Center)]
        public List<GameObject> materialSwapTargets;

        /// <summary>
        /// Serves both as this group's checkbox and as the flag StepValues switches off when
        /// stepIDstring points at a step that no longer exists.
        /// </summary>
        [TabGroup("Objective", "Action")]
        [BoxGroup("Objective/Action/Completion Events", true, true)]
        [ToggleGroup("Objective/Action/Completion Events/changeStep", "Change Step")]

        public bool changeStep = false;

        [TabGroup("Objective", "Action")]
        [BoxGroup("Objective/Action/Completion Events", true, true)]
        [ToggleGroup("Objective/Action/Completion Events/changeStep", "Change Step")]
        public float delayChangeStep = 0;

        [HideInInspector]
        public int stepNumber;

        /// <summary>
        /// Stores the chosen step's idString, while the dropdown displays step titles. It may also
        /// hold the text "Missing Step", which StepValues writes when the stored id matched no
        /// step.
        /// </summary>
        [TabGroup("Objective", "Action")]
        [BoxGroup("Objective/Action/Completion Events", true, true)]
        [ToggleGroup("Objective/Action/Completion Events/changeStep")]
        [LabelText("Change to step:")]
        [ValueDropdown("StepValues")]
        public string stepIDstring;

        [TabGroup("Objective", "Action")]
        [LabelText("Hide Objective")]
        [Tooltip("Check box if you do not want this action listed under 'Objectives'.")]
        [PropertySpace(5f, 5f)]
        public bool hideObjective;

        [TabGroup("Objective", "Action")]
        [LabelText("Play Completion Audio")]
        [Tooltip("Check box for an audio prompt on Objective completion.")]
        [PropertySpace(5f, 5f)]
        public bool playCompletionAudio = true;


        [HideInInspector]
        public bool completed = false;


        /// <summary>
        /// Every new Objective gets a distinct GUID string, so objectives stay distinguishable even
        /// when titles repeat.
        /// </summary>
        public Objective()
        {
            idString = System.Guid.NewGuid().ToString();
        }
        /// <summary>
        /// Called by name from the ValueDropdown on stepIDstring whenever the inspector needs the
        /// options. With no Course in the scene it returns an empty list and leaves the fields
        /// untouched.
        /// </summary>
        private IList<ValueDropdownItem<string>> StepValues()
        {
            var objectiveParent = UnityEngine.Object.FindObjectOfType<Course>();
            var StepList = new ValueDropdownList<string>();

            if (objectiveParent != null)
            {
                // Checks the current selection first. Example: the steps have ids "a" and "b" and
                // stepIDstring is "c"; there is no match, so changeStep becomes false and
                // stepIDstring becomes "Missing Step". An empty selection is skipped, and since
                // "Missing Step" never matches, later calls repeat the same reset.
                if (!String.IsNullOrEmpty(stepIDstring))
                {
                    var firstStep = objectiveParent.steps.FirstOrDefault(step => step.idString == stepIDstring);
                    if (firstStep == null)
                    {
                        changeStep = false;
                        stepIDstring = "Missing Step";
                    }
                }
                // Options follow the Course's step order; each one shows titleText and stores
                // idString, so renaming a step keeps existing selections valid.
                for (int i = 0; i < objectiveParent.steps.Count; i++)
                {
                    Step step = objectiveParent.steps[i];
                    StepList.Add(step.titleText, step.idString);
                }
            }


            return StepList;
        }

        /// <summary>
        /// Shows the objective by its title in debug output and list views; returns null if no
        /// title is set.
        /// </summary>
        public override string ToString()
        {
            return objectiveTitle;
        }
    }
}
