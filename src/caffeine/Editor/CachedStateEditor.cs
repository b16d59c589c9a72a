/*
 * Lets course steps be authored from the scene view without entering play mode, for a selected
 * CachedState. A row of seven icon buttons is drawn over the scene. They add labels,
 * interactables, joints, media and animation attachments, 3D highlights and AR membership for the
 * step that CachedStateSystem.currentStepId names. Each handler asks the CachedState to create the
 * item, opens it in ObjectDataWindow, then calls LoadCourseDataOnObject, which queries the Course
 * again and rebuilds every button style so the icons show what the target has in that step. Those
 * queries also cache the matching interactable that DrawGizmos uses for range discs and lines,
 * next to joint arcs. Media and animation buttons turn on a preview panel whose scene handles edit
 * the attachment's panel transform.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Caffeine.Flow;
using Caffeine.Runtime.Attachments;
using Caffeine.Runtime.Course;
using Caffeine.Runtime.Interactions;
using Caffeine.Runtime.Tools;
using Caffeine.Runtime.VR.Tools;
using UnityEditor;
using UnityEngine;
using UnityEngine.Rendering;

namespace Caffeine.Editor
{
    /// <summary>
    /// This is custom editor for Cached State and attached monobehaviours.
    /// Can be used to edit course steps without entering play mode.
    /// </summary>
    [CustomEditor(typeof(CachedState))]
    public class CachedStateEditor : UnityEditor.Editor
    {
        /// <summary>
        /// Unity calls this after script loading
        /// </summary>
        [InitializeOnLoadMethod]
        public static void Init()
        {
            // Load new labelskin
            labelSkin = Resources.Load<GUISkin>(path: "EditorAssets/EditorButtons/LabelButton");

            // Each path is relative to a Resources folder, and LoadCourseDataOnObject reads button
            // sizes and textures straight from these skins, so every asset must exist under
            // exactly these names.
            interactorSkin = Resources.Load<GUISkin>(path: "EditorAssets/EditorButtons/InteractorIcon");

            jointSkin = Resources.Load<GUISkin>(path: "EditorAssets/EditorButtons/JointIcon");

            mediaSkin = Resources.Load<GUISkin>(path: "EditorAssets/EditorButtons/MediaButton");

            // The animation skin's asset name includes a space and a trailing 1, and the path must
            // match it exactly.
            animSkin = Resources.Load<GUISkin>(path: "EditorAssets/EditorButtons/AnimButton 1");

            highlightSkin = Resources.Load<GUISkin>(path: "EditorAssets/EditorButtons/ExclamationButton");

            ARSkin = Resources.Load<GUISkin>(path: "EditorAssets/EditorButtons/ARButton");
        }

        /// <summary>
        /// The order matters: skins are loaded again first, then styles are built from them, and
        /// only then is this instance published in the static field.
        /// </summary>
        private void OnEnable()
        {
            Init();
            // Builds the seven button styles and caches currentInteractable before the first
            // OnSceneGUI call uses either of them.
            LoadCourseDataOnObject();
            // Publishes the most recently enabled editor through the static field so other code
            // can reach it.
            currentCachedStateEditor = this;
        }

        /// <summary>
        /// DestroyImmediate is used because Unity does not allow Destroy in edit mode; without this
        /// call the preview panel would stay in the scene after the selection changes.
        /// </summary>
        private void OnDisable()
        {
            // Remove ghost panel the editor
            DestroyImmediate(obj: attachmentPanelInstance);
            // Clears the static reference when this editor goes away.
            currentCachedStateEditor = null;
        }

        // Cached state editorin instanssi
        public static CachedStateEditor currentCachedStateEditor;

        /// <summary>
        /// The skins are static, so every editor instance shares them, and Init reloads them. Each
        /// skin supplies the fixed size and the normal, hover and active textures for one button.
        /// </summary>
        public static GUISkin labelSkin;
        public static GUISkin interactorSkin;
        public static GUISkin jointSkin;
        public static GUISkin mediaSkin;
        public static GUISkin animSkin;
        public static GUISkin highlightSkin;
        public static GUISkin ARSkin;

        /// <summary>
        /// Scene copy of the attachment panel prefab, used as a visual preview. DrawVRPanelHandles
        /// creates it lazily, and it is destroyed in OnDisable or by the second callback of the
        /// media and animation windows.
        /// </summary>
        private GameObject attachmentPanelInstance;
        /// <summary>
        /// True while a media or animation attachment is being edited; while false,
        /// DrawVRPanelHandles returns at once.
        /// </summary>
        private bool VRPanelSelected;
        /// <summary>
        /// Panel transform of the media or animation attachment opened last; the scene handles read
        /// its position, rotation and scale and write new values into it.
        /// </summary>
        private VRPanelTransform VRPaneltransform;

        /// <summary>
        /// Per-instance styles that LoadCourseDataOnObject rebuilds from the shared skins; they
        /// stay null until it first runs.
        /// </summary>
        private GUIStyle labelStyle;
        private GUIStyle interactorStyle;
        private GUIStyle jointStyle;
        private GUIStyle mediaStyle;
        private GUIStyle animStyle;
        private GUIStyle highlightStyle;
        private GUIStyle ARStyle;

        /// <summary>
        /// The inspector is the plain default one; all authoring controls live in the scene view.
        /// </summary>
        public override void OnInspectorGUI()
        {
            base.DrawDefaultInspector();
        }

        /// <summary>
        /// Captures the step id once, adds a label for that step, and opens it in the data window.
        /// The result of RemoveLabel for this label and step is passed as the window's first
        /// callback, and an empty action as the second.
        /// </summary>
        public void LabelButtonPressed()
        {
            var targetStepId = CachedStateSystem.currentStepId;
            var label = ((CachedState)target).AddLabel(stepID: targetStepId);
            ObjectDataWindow.ShowWindow(title: "Label: " + ((CachedState)target).name, data: label,
                newCallback: ((CachedState)target).RemoveLabel(label: label, stepID: targetStepId),
                () => { }, saveButton: true);
            // Refreshes the styles so the label icon shows its new state on the next scene draw.
            LoadCourseDataOnObject();
        }

        public void JointButtonPressed()
        {
            // Reuses a MovableJoint already on the object rather than adding a second one. Joints
            // belong to the GameObject, not to a step.
            var newJoint = ((CachedState)target).gameObject.GetComponent<MovableJoint>();

            if (newJoint == null)
                newJoint = ((CachedState)target).gameObject.AddComponent<MovableJoint>();

            // The component itself is the edited data, and the first callback destroys it.
            ObjectDataWindow.ShowWindow(title: "Joint: " + ((CachedState)target).name, data: newJoint,
                () => DestroyImmediate(obj: newJoint), () => { }, saveButton: true);
            LoadCourseDataOnObject();
        }

        /// <summary>
        /// A media attachment is matched through the object's collider in HasMediaAttachment, so a
        /// collider must exist before one is added.
        /// </summary>
        public void MediaButtonPressed()
        {
            // Check if Collider exists
            if (((CachedState)target).gameObject.GetComponent<Collider>() == null)
            {
                // Ask if collider should be added
                AddCollider(gObject: ((CachedState)target).gameObject);
                // Returns without adding anything, even when the dialog added a box collider, so
                // the button has to be pressed again.
                return;
            }

            var targetStepId = CachedStateSystem.currentStepId;
            var media = ((CachedState)target).AddMediaAttachment(stepID: targetStepId);
            // The second callback removes the preview panel and turns the handles off. This window
            // shows no save button.
            ObjectDataWindow.ShowWindow(title: "Media Attachment: " + ((CachedState)target).name, data: media,
                newCallback: ((CachedState)target).RemoveMediaAttachment(media, stepID: targetStepId),
                () =>
                {
                    DestroyImmediate(obj: attachmentPanelInstance);
                    VRPanelSelected = false;
                },
                saveButton: false);

            LoadCourseDataOnObject();

            // Make attachmentPanel editable
            VRPanelSelected = true;
            // Hands the attachment's panel transform to DrawVRPanelHandles, which creates the
            // preview panel on the next scene draw.
            VRPaneltransform = media.VRPaneltransform;
        }

        /// <summary>
        /// Same flow as media: a collider is required, and the attachment's panel becomes editable
        /// through the scene handles until the window's second callback runs.
        /// </summary>
        public void AnimationButtonPressed()
        {
            if (((CachedState)target).gameObject.GetComponent<Collider>() == null)
            {
                AddCollider(gObject: ((CachedState)target).gameObject);
                return;
            }

            var targetStepId = CachedStateSystem.currentStepId;
            var anims = ((CachedState)target).AddAnimAttachment(stepID: targetStepId);
            ObjectDataWindow.ShowWindow(title: "Animation Attachment: " + ((CachedState)target).name,
                data: anims, ((CachedState)target).RemoveAnimAttachment(anims, stepID: targetStepId), () =>
                {
                    DestroyImmediate(obj: attachmentPanelInstance);
                    VRPanelSelected = false;
                },
                saveButton: false);

            LoadCourseDataOnObject();

            // Make attachmentPanel editable
            VRPanelSelected = true;
            VRPaneltransform = anims.VRPaneltransform;
        }

        /// <summary>
        /// Needs no collider, because Has3Dhighlight matches highlights by GameObject.
        /// </summary>
        public void HighlightButtonPressed()
        {
            var targetStepId = CachedStateSystem.currentStepId;
            var h = ((CachedState)target).Add3DHighlight(stepID: targetStepId);
            ObjectDataWindow.ShowWindow(title: "3D Highlight: " + ((CachedState)target).name, data: h,
                ((CachedState)target).Remove3DHighlight(h, stepID: targetStepId), () => { },
                saveButton: false);

            LoadCourseDataOnObject();
        }

        public void ARButtonPressed()
        {
            // The step id is read once so that the add or remove calls for the target and for all
            // of its children use the same step.
            var targetStepId = CachedStateSystem.currentStepId;

            // Works as a toggle. When the target's ARStepObject lacks the current step id, the id
            // is added to the target and its descendants; otherwise it is removed from them. Only
            // the target's state is checked, so children end up matching it.
            if (!HasAR())
            {
                ((CachedState)target).AddARObject(stepID: targetStepId);

                // Add for all children
                var children = ((CachedState)target)
                    .GetComponentsInChildren<CachedState>();
                // Unity's GetComponentsInChildren also returns the target's own CachedState, so
                // this loop reaches the target as well as every descendant that has one.
                foreach (var child in children)
                {
                    child.AddARObject(stepID: targetStepId);
                }
            }
            else
            {
                ((CachedState)target).RemoveARObject(stepID: targetStepId);

                // Remove for all children
                var children = ((CachedState)target)
                    .GetComponentsInChildren<CachedState>();
                // As above, the target's own CachedState is in this array along with its
                // descendants.
                foreach (var child in children)
                {
                    child.RemoveARObject(stepID: targetStepId);
                }
            }

            LoadCourseDataOnObject();
        }

        /// <summary>
        /// An interactable is matched through the object's collider in HasInteractable, so a
        /// collider must exist first; after adding one, the button must be pressed again.
        /// </summary>
        public void InteractionButtonPressed()
        {
            if (((CachedState)target).gameObject.GetComponent<Collider>() == null)
            {
                AddCollider(gObject: ((CachedState)target).gameObject);
                return;
            }

            var targetStepId = CachedStateSystem.currentStepId;
            var interactable = ((CachedState)target).AddInteractable(stepID: targetStepId);
            ObjectDataWindow.ShowWindow(title: "Interactable: " + ((CachedState)target).name,
                data: interactable,
                newCallback: ((CachedState)target).RemoveInteractible(interactable, stepID: targetStepId),
                () => { }, saveButton: true);

            LoadCourseDataOnObject();
        }

        /// <summary>
        /// Runs on each scene repaint and event while the target is selected. Gizmos and panel
        /// handles come first, then the button bar. The bar is 280 by 130, set 20 scaled units from
        /// the top, at x = scaling * (pixelWidth / 2 - 140). pixelWidth is an int, so the halving
        /// truncates: a 1920-pixel camera with scaling 1 gives 820, which centres the bar.
        /// </summary>
        private void OnSceneGUI()
        {
            DrawGizmos();
            DrawVRPanelHandles();

            // BeginArea in sceneview ui
            GUILayout.BeginArea(new Rect(
                x: GetWindowsScaling() *
                   (SceneView.currentDrawingSceneView.camera.pixelWidth / 2 - 140),
                y: GetWindowsScaling() * 20f,
                width: 280f,
                height: 130f));
            // BeginHorizontal returns the row's rect, and the yellow box fills it as a background.
            // GUI.color is set back to white afterwards so the icons are not tinted.
            Rect YellowArea = EditorGUILayout.BeginHorizontal();
            GUI.color = Color.yellow;

            // Background Box color
            GUI.Box(position: YellowArea, GUIContent.none);
            GUI.color = Color.white;

            GUILayout.Space(pixels: 5f);
            // Every button has empty text, so its look comes from its style alone. A click runs
            // the handler inside this GUI pass, and the handler rebuilds the styles at once.
            if (GUILayout.Button(text: "", style: labelStyle))
            {
                LabelButtonPressed();
            }

            GUILayout.Space(pixels: 10f);


            if (GUILayout.Button(text: "", style: interactorStyle))
            {
                InteractionButtonPressed();
            }

            GUILayout.Space(pixels: 10f);


            if (GUILayout.Button(text: "", style: jointStyle))
            {
                JointButtonPressed();
            }

            GUILayout.Space(pixels: 10f);

            if (GUILayout.Button(text: "", style: mediaStyle))
            {
                MediaButtonPressed();
            }

            GUILayout.Space(pixels: 10f);
            if (GUILayout.Button(text: "", style: animStyle))
            {
                AnimationButtonPressed();
            }

            GUILayout.Space(pixels: 10f);
            if (GUILayout.Button(text: "", style: highlightStyle))
            {
                HighlightButtonPressed();
            }

            GUILayout.Space(pixels: 10f);
            if (GUILayout.Button(text: "", style: ARStyle))
            {
                ARButtonPressed();
            }

            // The horizontal group and the area must be closed in the reverse order they were
            // opened, or IMGUI reports mismatched layout calls.
            GUILayout.Space(pixels: 5f);
            EditorGUILayout.EndHorizontal();
            GUILayout.EndArea();
        }

        /// <summary>
        /// Adds a BoxCollider only if the dialog is accepted; callers return either way.
        /// </summary>
        private void AddCollider(GameObject gObject)
        {
            // Ask if collider should be added
            if (EditorUtility.DisplayDialog(title: "Missing Collider",
                message: "The GameObject is missing a collider, " +
                         "do you want to add a box collider?",
                ok: "Yes", cancel: "No"))
            {
                gObject.AddComponent<BoxCollider>();
            }
        }

        /// <summary>
        /// For each of the seven buttons, checks whether the feature exists for the current step
        /// and builds a new GUIStyle with the skin's fixed size. normalTex holds the skin's hover
        /// texture and pressedTex its normal one. When the feature exists, these two swap roles;
        /// when it does not, the skin's own mapping is kept. The active texture is the same in both
        /// cases. With a label present, for example, the bar shows the label skin's hover image
        /// until the pointer moves over it.
        /// </summary>
        public void LoadCourseDataOnObject()
        {
            if (HasLabel())
            {
                var normalTex = labelSkin.button.hover.background;
                var pressedTex = labelSkin.button.normal.background;
                var pressedTex2 = labelSkin.button.active.background;


                labelStyle = new GUIStyle();
                labelStyle.fixedHeight = labelSkin.button.fixedHeight;
                labelStyle.fixedWidth = labelSkin.button.fixedWidth;
                labelStyle.hover.background = pressedTex;
                labelStyle.normal.background = normalTex;
                labelStyle.active.background = pressedTex2;
            }
            else
            {
                var normalTex = labelSkin.button.hover.background;
                var pressedTex = labelSkin.button.normal.background;
                var pressedTex2 = labelSkin.button.active.background;

                labelStyle = new GUIStyle();
                labelStyle.fixedHeight = labelSkin.button.fixedHeight;
                labelStyle.fixedWidth = labelSkin.button.fixedWidth;
                labelStyle.hover.background = normalTex;
                labelStyle.normal.background = pressedTex;
                labelStyle.active.background = pressedTex2;
            }

            // Besides returning a bool, this call sets currentInteractable, which DrawGizmos reads
            // on later scene draws.
            if (HasInteractable())
            {
                var normalTex = interactorSkin.button.hover.background;
                var pressedTex = interactorSkin.button.normal.background;
                var pressedTex2 = interactorSkin.button.active.background;

                interactorStyle = new GUIStyle();
                interactorStyle.fixedHeight = interactorSkin.button.fixedHeight;
                interactorStyle.fixedWidth = interactorSkin.button.fixedWidth;
                interactorStyle.hover.background = pressedTex;
                interactorStyle.normal.background = normalTex;
                interactorStyle.active.background = pressedTex2;
            }
            else
            {
                var normalTex = interactorSkin.button.hover.background;
                var pressedTex = interactorSkin.button.normal.background;
                var pressedTex2 = interactorSkin.button.active.background;

                interactorStyle = new GUIStyle();
                interactorStyle.fixedHeight = interactorSkin.button.fixedHeight;
                interactorStyle.fixedWidth = interactorSkin.button.fixedWidth;
                interactorStyle.hover.background = normalTex;
                interactorStyle.normal.background = pressedTex;
                interactorStyle.active.background = pressedTex2;
            }

            // Joint state is read from the GameObject alone and does not depend on the current
            // step.
            if (HasJoint())
            {
                var normalTex = jointSkin.button.hover.background;
                var pressedTex = jointSkin.button.normal.background;
                var pressedTex2 = jointSkin.button.active.background;

                jointStyle = new GUIStyle();
                jointStyle.fixedHeight = jointSkin.button.fixedHeight;
                jointStyle.fixedWidth = jointSkin.button.fixedWidth;
                jointStyle.hover.background = pressedTex;
                jointStyle.normal.background = normalTex;
                jointStyle.active.background = pressedTex2;
            }
            else
            {
                var normalTex = jointSkin.button.hover.background;
                var pressedTex = jointSkin.button.normal.background;
                var pressedTex2 = jointSkin.button.active.background;

                jointStyle = new GUIStyle();
                jointStyle.fixedHeight = jointSkin.button.fixedHeight;
                jointStyle.fixedWidth = jointSkin.button.fixedWidth;
                jointStyle.hover.background = normalTex;
                jointStyle.normal.background = pressedTex;
                jointStyle.active.background = pressedTex2;
            }

            if (HasMediaAttachment())
            {
                var normalTex = mediaSkin.button.hover.background;
                var pressedTex = mediaSkin.button.normal.background;
                var pressedTex2 = mediaSkin.button.active.background;

                mediaStyle = new GUIStyle();
                mediaStyle.fixedHeight = mediaSkin.button.fixedHeight;
                mediaStyle.fixedWidth = mediaSkin.button.fixedWidth;
                mediaStyle.hover.background = pressedTex;
                mediaStyle.normal.background = normalTex;
                mediaStyle.active.background = pressedTex2;
            }
            else
            {
                var normalTex = mediaSkin.button.hover.background;
                var pressedTex = mediaSkin.button.normal.background;
                var pressedTex2 = mediaSkin.button.active.background;

                mediaStyle = new GUIStyle();
                mediaStyle.fixedHeight = mediaSkin.button.fixedHeight;
                mediaStyle.fixedWidth = mediaSkin.button.fixedWidth;
                mediaStyle.hover.background = normalTex;
                mediaStyle.normal.background = pressedTex;
                mediaStyle.active.background = pressedTex2;
            }

            if (HasAnimAttachment())
            {
                var normalTex = animSkin.button.hover.background;
                var pressedTex = animSkin.button.normal.background;
                var pressedTex2 = animSkin.button.active.background;

                animStyle = new GUIStyle();
                animStyle.fixedHeight = animSkin.button.fixedHeight;
                animStyle.fixedWidth = animSkin.button.fixedWidth;
                animStyle.hover.background = pressedTex;
                animStyle.normal.background = normalTex;
                animStyle.active.background = pressedTex2;
            }
            else
            {
                var normalTex = animSkin.button.hover.background;
                var pressedTex = animSkin.button.normal.background;
                var pressedTex2 = animSkin.button.active.background;

                animStyle = new GUIStyle();
                animStyle.fixedHeight = animSkin.button.fixedHeight;
                animStyle.fixedWidth = animSkin.button.fixedWidth;
                animStyle.hover.background = normalTex;
                animStyle.normal.background = pressedTex;
                animStyle.active.background = pressedTex2;
            }

            if (Has3Dhighlight())
            {
                var normalTex = highlightSkin.button.hover.background;
                var pressedTex = highlightSkin.button.normal.background;
                var pressedTex2 = highlightSkin.button.active.background;

                highlightStyle = new GUIStyle();
                highlightStyle.fixedHeight = highlightSkin.button.fixedHeight;
                highlightStyle.fixedWidth = highlightSkin.button.fixedWidth;
                highlightStyle.hover.background = pressedTex;
                highlightStyle.normal.background = normalTex;
                highlightStyle.active.background = pressedTex2;
            }
            else
            {
                var normalTex = highlightSkin.button.hover.background;
                var pressedTex = highlightSkin.button.normal.background;
                var pressedTex2 = highlightSkin.button.active.background;

                highlightStyle = new GUIStyle();
                highlightStyle.fixedHeight = highlightSkin.button.fixedHeight;
                highlightStyle.fixedWidth = highlightSkin.button.fixedWidth;
                highlightStyle.hover.background = normalTex;
                highlightStyle.normal.background = pressedTex;
                highlightStyle.active.background = pressedTex2;
            }

            // AR state comes from the target's own ARStepObject list, not from the Course.
            if (HasAR())
            {
                var normalTex = ARSkin.button.hover.background;
                var pressedTex = ARSkin.button.normal.background;
                var pressedTex2 = ARSkin.button.active.background;

                ARStyle = new GUIStyle();
                ARStyle.fixedHeight = ARSkin.button.fixedHeight;
                ARStyle.fixedWidth = ARSkin.button.fixedWidth;
                ARStyle.hover.background = pressedTex;
                ARStyle.normal.background = normalTex;
                ARStyle.active.background = pressedTex2;
            }
            else
            {
                var normalTex = ARSkin.button.hover.background;
                var pressedTex = ARSkin.button.normal.background;
                var pressedTex2 = ARSkin.button.active.background;

                ARStyle = new GUIStyle();
                ARStyle.fixedHeight = ARSkin.button.fixedHeight;
                ARStyle.fixedWidth = ARSkin.button.fixedWidth;
                ARStyle.hover.background = normalTex;
                ARStyle.normal.background = pressedTex;
                ARStyle.active.background = pressedTex2;
            }
        }

        /// <summary>
        /// Interactable of the current step whose collider is the target's collider. Only
        /// HasInteractable sets it, so the gizmos reflect the step as of the last style refresh.
        /// </summary>
        private InteractableObject currentInteractable;

        /// <summary>
        /// Draws a translucent shape for the cached interactable's range, then an arc for a
        /// MovableJoint's allowed rotation.
        /// </summary>
        private void DrawGizmos()
        {
            // if type is slider hilite range
            if (currentInteractable != null)
                switch (currentInteractable.type)
                {
                    // Red disc of radius range, centred on the object, lying in the plane
                    // perpendicular to its up axis.
                    case InteractableType.JOYSTICKSLIDER:
                        Handles.color = new Color(r: 1.0f, g: 0f, b: 0, a: 0.05f);
                        Handles.DrawSolidDisc(
                            center: ((CachedState)target).transform
                                .position,
                            ((CachedState)target).transform.up,
                            radius: currentInteractable.range);
                        break;
                    // Wheels and twist rotators get a fixed green disc of radius 1 in the same
                    // plane, whatever their range.
                    case InteractableType.GRAB_WHEEL:
                        Handles.color = new Color(r: 0, g: 1f, b: 0, a: 0.05f);
                        Handles.DrawSolidDisc(
                            center: ((CachedState)target).transform
                                .position,
                            ((CachedState)target).transform.up,
                            radius: 1f);
                        break;
                    case InteractableType.TWIST_ROTATOR:
                        Handles.color = new Color(r: 0, g: 1f, b: 0, a: 0.05f);
                        Handles.DrawSolidDisc(
                            center: ((CachedState)target).transform
                                .position,
                            ((CachedState)target).transform.up,
                            radius: 1f);
                        break;
                    // Blue disc centred on the interactable collider's world-space bounds centre
                    // rather than on the pivot, facing the object's forward axis, with radius
                    // range.
                    case InteractableType.JOYSTICK:
                        Handles.color = new Color(r: 0, g: 0f, b: 1f, a: 0.05f);
                        var center = currentInteractable.interactable
                            .bounds.center;
                        Handles.DrawSolidDisc(
                            center: center,
                            ((CachedState)target).transform
                                .forward,
                            radius: currentInteractable.range);
                        break;
                    // Opaque red line from the pivot along the object's right axis, range units
                    // long; a range of 0.5 draws half a unit.
                    case InteractableType.SLIDER:
                        Handles.color = new Color(r: 1.0f, g: 0f, b: 0, a: 1.0f);
                        Handles.DrawLine(((CachedState)target).transform
                            .position, ((CachedState)target).transform
                            .position + ((CachedState)target).transform
                            .right * currentInteractable.range);
                        break;
                }


            if (((CachedState)target).GetComponent<MovableJoint>() != null)
            {
                var joint = ((CachedState)target)
                    .GetComponent<MovableJoint>();
                // axisofRotation is read in the joint's local frame, with each component weighting
                // the matching axis of the transform. (0, 1, 0) gives transform.up, and (1, 0, 1)
                // gives a diagonal between right and forward.
                var axis = joint.axisofRotation.x * joint.transform.right +
                           joint.axisofRotation.y * joint.transform.up +
                           joint.axisofRotation.z * joint.transform.forward;
                // The cross product with this fixed vector gives a direction perpendicular to the
                // axis, used as the zero reference. It is normalized so the handle sizes below set
                // its length.
                var projected =
                    Vector3.Cross(lhs: axis,
                        rhs: Vector3.up + .97432f * Vector3.right).normalized;
                // Turns the reference by joint.origin degrees about the axis to mark the rest
                // direction, which is drawn as the dotted red line.
                projected = Quaternion.AngleAxis(angle: joint.origin, axis: axis) *
                            projected;
                // up is the start of the allowed range: the rest direction turned by the lower
                // limit.
                var up = Quaternion.AngleAxis(
                    angle: joint.axisLowerAngularLimit, axis: axis) * projected;
                Handles.color = Color.red;
                Handles.DrawDottedLine(p1: joint.transform.position,
                    p2: joint.transform.position + projected * 2 *
                        HandleUtility.GetHandleSize(position: joint.transform
                            .position), screenSpaceSize: 4f);
                // The arc sweeps higher minus lower degrees from up. Limits of -30 and 60 give a
                // 90-degree arc starting 30 degrees behind the rest line. GetHandleSize keeps the
                // line and the arc a constant size on screen.
                Handles.color = new Color(r: 0, g: 1f, b: 0, a: 0.2f);
                Handles.DrawSolidArc(center: joint.transform.position,
                    normal: axis, from: up,
                    angle: joint.axisHigherAngularLimit -
                           joint.axisLowerAngularLimit,
                    radius: 1.5f * HandleUtility.GetHandleSize(position: joint
                        .transform.position));
            }
        }

        private void DrawVRPanelHandles()
        {
            // Nothing is drawn unless a media or animation attachment was opened by its button.
            if (!VRPanelSelected) return;

            // The preview is created only once and only if the prefab is assigned; without it the
            // handles still edit the transform.
            if (attachmentPanelInstance == null && FlowEditorResources.attachmentPanelPrefab != null)
                attachmentPanelInstance =
                    Instantiate(original: FlowEditorResources.attachmentPanelPrefab);

            // The change check around the three handles means the transform is written back only
            // on an event where the user moved one of them.
            EditorGUI.BeginChangeCheck();
            var position = Handles.PositionHandle(position: VRPaneltransform.position,
                rotation: VRPaneltransform.rotation);
            var rotation = Handles.RotationHandle(rotation: VRPaneltransform.rotation,
                position: VRPaneltransform.position);
            // The scale slider edits only the x component, points along the panel's local left,
            // and snaps in steps of 0.5.
            var scale = Handles.ScaleSlider(value: VRPaneltransform.scale.x,
                position: VRPaneltransform.position,
                direction: VRPaneltransform.rotation * Vector3.left,
                rotation: VRPaneltransform.rotation, size: 1.0f, snap: 0.5f);

            if (EditorGUI.EndChangeCheck())
            {
                // Records the target for undo before the new values are written. Scale is written
                // back as uniform, so an uneven panel scale becomes its x value on all three axes
                // after any drag.
                Undo.RecordObject(objectToUndo: ((CachedState)target), name: "stuff");
                VRPaneltransform.position = position;
                VRPaneltransform.rotation = rotation;
                VRPaneltransform.scale = Vector3.one * scale;
            }

            // The preview copies the handle values on every draw, not only after a change, so it
            // follows edits made through undo or the data window too.
            if (attachmentPanelInstance == null) return;
            attachmentPanelInstance.transform.position = position;
            attachmentPanelInstance.transform.rotation = rotation;
            attachmentPanelInstance.transform.localScale = Vector3.one * scale;
        }

        /// <summary>
        /// Finds the Course in the scene and the first step whose idString equals the current step
        /// id; if there is no such step, or it has no labels, the answer is false. Labels match by
        /// GameObject reference.
        /// </summary>
        public bool HasLabel()
        {
            var course = FindObjectOfType<Runtime.Course.Course>();
            var stepID = CachedStateSystem.currentStepId;
            var step = course.steps.FirstOrDefault(x => x.idString == stepID);
            if (step == null || step.labels == null)
                return false;
            foreach (var label in step.labels)
            {
                if (label.target == ((CachedState)target).gameObject)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Matches an interactable only against the target's own Collider. Checking that the
        /// collider exists first means an interactable with a null collider cannot match a target
        /// that has none.
        /// </summary>
        public bool HasInteractable()
        {
            var course = FindObjectOfType<Runtime.Course.Course>();
            var stepID = CachedStateSystem.currentStepId;
            var step = course.steps.FirstOrDefault(x => x.idString == stepID);
            if (step == null || step.interactables == null)
            {
                // Cleared on both false paths so the gizmos never keep an interactable from
                // another step or target.
                currentInteractable = null;
                return false;
            }

            foreach (var interactable in step.interactables)
            {
                if (((CachedState)target).gameObject
                        .GetComponent<Collider>() != null &&
                    interactable.interactable ==
                    ((CachedState)target).gameObject.GetComponent<Collider>())
                {
                    currentInteractable = interactable;
                    return true;
                }
            }

            currentInteractable = null;
            return false;
        }


        public bool HasJoint() =>
            ((CachedState)target).gameObject.GetComponent<MovableJoint>() != null;

        /// <summary>
        /// A media attachment is a hold interaction on the target's collider with the MEDIA action
        /// and non-null start media. The non-null target check stops an unset target from matching
        /// an object with no collider.
        /// </summary>
        public bool HasMediaAttachment()
        {
            var course = FindObjectOfType<Runtime.Course.Course>();
            var stepID = CachedStateSystem.currentStepId;
            var step = course.steps.FirstOrDefault(x => x.idString == stepID);

            if (step == null || step.holdInteractions == null)
                return false;

            // Get collider
            var c = ((CachedState)target).gameObject.GetComponent<Collider>();

            foreach (var interaction in step.holdInteractions)
            {
                if (interaction.target != null &&
                    interaction.target == c &&
                    interaction.Action == TriggerAction.MEDIA &&
                    interaction.ActionStartMedia != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same rule as media, but for the ANIMATION action and a non-null start animation.
        /// </summary>
        public bool HasAnimAttachment()
        {
            var course = FindObjectOfType<Runtime.Course.Course>();
            var stepID = CachedStateSystem.currentStepId;
            var step = course.steps.FirstOrDefault(x => x.idString == stepID);

            if (step == null || step.holdInteractions == null)
                return false;

            // Get collider
            var c = ((CachedState)target).gameObject.GetComponent<Collider>();

            foreach (var interaction in step.holdInteractions)
            {
                if (interaction.target != null &&
                    interaction.target == c &&
                    interaction.Action == TriggerAction.ANIMATION &&
                    interaction.ActionStartAnim != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Highlights match by GameObject, with null targets skipped.
        /// </summary>
        public bool Has3Dhighlight()
        {
            var course = FindObjectOfType<Runtime.Course.Course>();
            var stepID = CachedStateSystem.currentStepId;
            var step = course.steps.FirstOrDefault(x => x.idString == stepID);

            if (step == null || step.highLights == null)
                return false;

            foreach (var highlights in step.highLights)
            {
                if (highlights.target != null &&
                    highlights.target == ((CachedState)target).gameObject)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only when the list exists and contains the current step id; a null list counts as
        /// no AR.
        /// </summary>
        public bool HasAR()
        {
            var targetStepId = CachedStateSystem.currentStepId;
            return ((CachedState)target).ARStepObject != null &&
                   ((CachedState)target).ARStepObject
                       .Contains(item: targetStepId);
        }

        /// <summary>
        /// On Windows, returns 96 divided by Screen.dpi: 96 dpi gives 1 and 144 dpi about 0.67.
        /// Other platforms get a fixed 0.5. OnSceneGUI multiplies the bar's x and y by this value
        /// but not its width or height.
        /// </summary>
        public float GetWindowsScaling()
        {
            // Check if windows is platform
            if (RuntimeInformation.IsOSPlatform(osPlatform: OSPlatform.Windows))
            {
                // Convert to windows scaling
                return 96f / Screen.dpi;
            }
            else
            {
                return 0.5f;
            }
        }
    }
}
