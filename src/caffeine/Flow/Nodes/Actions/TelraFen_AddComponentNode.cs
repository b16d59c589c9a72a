/*
 * Adds a chosen component type to a GameObject when the node runs and exposes the new component to
 * downstream nodes. The component enum picks both the branch of Main that runs and the delegate
 * that GetDelegate hands out. Init builds one closure per output field, and each closure reads its
 * field when called. Once Main stores the added component, the matching delegate returns it. Until
 * Main has run, a closure returns whatever its field already holds.
 */
using System;
using Caffeine.Runtime.Interactions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/GameObject/Add Component")]
    public class TelraFen_AddComponentNode : TelraFen_UpdatableNode
    {
        /// <summary>
        /// Selects the component type. Main and GetDelegate both read it, so changing it switches
        /// the added component and the exposed output together.
        /// </summary>
        [NodeEnum]
        public UnityComponents component;

        /// <summary>
        /// With no connection, the value set on the node is used; a connection overrides it. Strict
        /// typing accepts only GameObject ports.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public GameObject gameObject;

        [Output] public Transform transform;

        /// <summary>
        /// There is one output per supported component. Main writes only the field matching
        /// component, and the others keep the value they had.
        /// </summary>
        [Output] public Rigidbody rigidbody;
        [Output] public Collider collider;
        [Output] public Renderer renderer;
        [Output] public AudioSource audioSource;
        [Output] public Light light;
        [Output] public Camera camera;
        [Output] public Animator animator;
        [Output] public ParticleSystem particleSystem;
        [Output] public RectTransform rectTransform;
        [Output] public TMP_InputField TMPInputField;
        [Output] public InputField inputField;
        [Output] public Image image;
        [Output] public TMP_Text TMPText;
        [Output] public VideoPlayer videoPlayer;
        [Output] public TelraFenInteractable telraFenInteractable;

        /// <summary>
        /// Closures created in Init, paired one-to-one with the output fields above; GetDelegate
        /// returns these.
        /// </summary>
        private Func<Transform> transformOutput;
        private Func<Rigidbody> rigidbodyOutput;
        private Func<UnityEngine.Collider> colliderOutput;
        private Func<UnityEngine.Renderer> rendererOutput;
        private Func<AudioSource> audioSourceOutput;
        private Func<Light> lightOutput;
        private Func<Camera> cameraOutput;
        private Func<Animator> animatorOutput;
        private Func<ParticleSystem> particleSystemOutput;
        private Func<RectTransform> rectTransfromSystemOutput;
        private Func<TMP_InputField> TMPInputFieldOutput;
        private Func<InputField> inputFieldOutput;
        private Func<Image> imageOutput;
        private Func<TMP_Text> TMPTextOutput;
        private Func<VideoPlayer> videoPlayerOutput;
        private Func<TelraFenInteractable> telraFenInteractableOutput;
        
        protected override void Init()
        {
            // Each lambda captures this and reads the field when invoked, not when created. A
            // later assignment in Main is therefore visible through the same delegate instance.
            transformOutput = () => transform;
            rigidbodyOutput = () => rigidbody;
            colliderOutput = () => collider;
            rendererOutput = () => renderer;
            audioSourceOutput = () => audioSource;
            lightOutput = () => light;
            cameraOutput = () => camera;
            animatorOutput = () => animator;
            particleSystemOutput = () => particleSystem;
            rectTransfromSystemOutput = () => rectTransform;
            TMPInputFieldOutput = () => TMPInputField;
            inputFieldOutput = () => inputField;
            imageOutput = () => image;
            TMPTextOutput = () => TMPText;
            videoPlayerOutput = () => videoPlayer;
            telraFenInteractableOutput = () => telraFenInteractable;
        }


        /// <summary>
        /// fieldName is not consulted: the result depends only on component, so every output port
        /// queried gets the closure for the selected type. An enum value with no arm yields null.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            return component switch
            {
                UnityComponents.Transform => transformOutput,
                UnityComponents.Rigidbody => rigidbodyOutput,
                UnityComponents.Collider => colliderOutput,
                UnityComponents.Renderer => rendererOutput,
                UnityComponents.AudioSource => audioSourceOutput,
                UnityComponents.Light => lightOutput,
                UnityComponents.Camera => cameraOutput,
                UnityComponents.Animator => animatorOutput,
                UnityComponents.ParticleSystem => particleSystemOutput,
                UnityComponents.RectTransform => rectTransfromSystemOutput,
                UnityComponents.TMP_InputField => TMPInputFieldOutput,
                UnityComponents.TMP_Text => TMPTextOutput,
                UnityComponents.InputField => inputFieldOutput,
                UnityComponents.Image => imageOutput,
                UnityComponents.VideoPlayer => videoPlayerOutput,
                UnityComponents.TelraFenInteractable => telraFenInteractableOutput,
                _ => null
            };
        }


        public override void Main()
        {
            // A connected port pulls the upstream GameObject, with null as the fallback. Otherwise
            // the value set on the node is kept.
            gameObject = GetInputPort("gameObject").IsConnected
                ? GetInputValue("gameObject", (GameObject) null)
                : gameObject;

            // Each run calls AddComponent again and replaces the stored reference with its result.
            // Enum values with no case leave every output unchanged.
            switch (component)
            {
                case UnityComponents.Animator:
                    animator = gameObject.AddComponent<Animator>();
                    break;
                case UnityComponents.Rigidbody:
                    rigidbody = gameObject.AddComponent<Rigidbody>();
                    break;
                // Reads the existing Transform instead of adding one, since every GameObject
                // already carries a Transform.
                case UnityComponents.Transform:
                    transform = gameObject.transform;
                    break;
                // The Collider output receives a BoxCollider. Because the field is typed as
                // Collider, downstream nodes see it only as a general Collider.
                case UnityComponents.Collider:
                    collider = gameObject.AddComponent<BoxCollider>();
                    break;
                // The Renderer output receives a MeshRenderer, exposed through the base Renderer
                // type.
                case UnityComponents.Renderer:
                    renderer = gameObject.AddComponent<MeshRenderer>();
                    break;
                case UnityComponents.AudioSource:
                    audioSource = gameObject.AddComponent<AudioSource>();
                    break;
                case UnityComponents.Light:
                    light = gameObject.AddComponent<Light>();
                    break;
                case UnityComponents.Camera:
                    camera = gameObject.AddComponent<Camera>();
                    break;
                case UnityComponents.ParticleSystem:
                    particleSystem = gameObject.AddComponent<ParticleSystem>();
                    break;
                case UnityComponents.RectTransform:
                    rectTransform = gameObject.AddComponent<RectTransform>();
                    break;
                case UnityComponents.TMP_InputField:
                    TMPInputField = gameObject.AddComponent<TMP_InputField>();
                    break;
                // The TMP_Text output is filled with a TextMeshProUGUI, the UI variant of
                // TextMeshPro text.
                case UnityComponents.TMP_Text:
                    TMPText = gameObject.AddComponent<TextMeshProUGUI>();
                    break;
                case UnityComponents.InputField:
                    inputField = gameObject.AddComponent<InputField>();
                    break;
                case UnityComponents.Image:
                    image = gameObject.AddComponent<Image>();
                    break;
                case UnityComponents.VideoPlayer:
                    videoPlayer = gameObject.AddComponent<VideoPlayer>();
                    break;
                case UnityComponents.TelraFenInteractable:
                    telraFenInteractable = gameObject.AddComponent<TelraFenInteractable>();
                    break;
            }
        }
    }
}
