/*
 * Resolves one Unity component from a GameObject input and exposes it through the output port
 * chosen by the component enum. GetDelegate hands the graph a getter for the selected type and
 * reuses it on later requests. Each getter calls CacheComponent first. CacheComponent reads the
 * connected or inline GameObject and decides whether the last lookup still holds. If it does not,
 * it runs GetComponent for the selected type and stores the result in that type's output field and
 * in cachedComponent. All getters share the cache state, and InvalidateCachedComponent forces the
 * next getter call to look the component up again.
 */
using System;
using Caffeine.Runtime.Interactions;
using UnityEngine;
using UnityEngine.Serialization;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/GameObject/Get Component")]
    public class TelraFen_GetComponentNode : TelraFen_Node
    {
        /// <summary>
        /// Selects which component type is looked up and which getter GetDelegate returns.
        /// CacheComponent detects a change by comparing it against prevComponentType.
        /// </summary>
        [NodeEnum] public UnityComponents component;

        /// <summary>
        /// Override replaces an existing connection when a new one is made. While the port is
        /// unconnected, the inline value is shown and serves as the fallback for GetInputValue in
        /// CacheComponent. CacheComponent also writes the resolved GameObject back into this field.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override,
            typeConstraint = TypeConstraint.Strict)]
        public GameObject gameObject;

        /// <summary>
        /// True when the current type's output field holds a lookup on the current gameObject. It
        /// is cleared by a gameObject change, a type change, a null cachedComponent, or
        /// InvalidateCachedComponent.
        /// </summary>
        private bool _cacheIsCurrent;

        /// <summary>
        /// The type seen on the previous CacheComponent call, compared against component to detect
        /// a switch of type.
        /// </summary>
        private UnityComponents prevComponentType;

        /// <summary>
        /// Each output field holds the last component found for its type and is what the matching
        /// getter returns. Fields for types other than the current one keep whatever they last
        /// held.
        /// </summary>
        [Output] public Transform transform;
        [Output] public Rigidbody rigidbody;
        [Output] public Collider collider;
        [Output] public Renderer renderer;
        [Output] public AudioSource audioSource;
        [Output] public Light light;
        [Output] public Camera camera;
        [Output] public Animator animator;
        [Output] public ParticleSystem particleSystem;
        [Output] public RectTransform rectTransform;
        [Output] public TMPro.TMP_InputField TMPInputField;
        [Output] public UnityEngine.UI.InputField inputField;
        [Output] public UnityEngine.UI.Image image;
        [Output] public TMPro.TMP_Text TMPText;
        [Output] public UnityEngine.Video.VideoPlayer videoPlayer;
        [Output] public TelraFenInteractable telraFenInteractable;


        /// <summary>
        /// Each getter delegate is created on the first GetDelegate request for its type and reused
        /// afterwards, so repeated requests return the same delegate instance.
        /// </summary>
        private Func<UnityEngine.Transform> transformOutput;
        private Func<UnityEngine.Rigidbody> rigidbodyOutput;
        private Func<UnityEngine.Collider> colliderOutput;
        private Func<UnityEngine.Renderer> rendererOutput;
        private Func<UnityEngine.AudioSource> audioSourceOutput;
        private Func<UnityEngine.Light> lightOutput;
        private Func<UnityEngine.Camera> cameraOutput;
        private Func<UnityEngine.Animator> animatorOutput;
        private Func<UnityEngine.ParticleSystem> particleSystemOutput;
        private Func<UnityEngine.RectTransform> rectTransfromSystemOutput;
        private Func<TMPro.TMP_InputField> TMPInputFieldOutput;
        private Func<UnityEngine.UI.InputField> inputFieldOutput;
        private Func<UnityEngine.UI.Image> imageOutput;
        private Func<TMPro.TMP_Text> TMPTextOutput;
        private Func<UnityEngine.Video.VideoPlayer> videoPlayerOutput;
        private Func<TelraFenInteractable> telraFenInteractableOutput;


        /// <summary>
        /// Holds the result of the most recent lookup, whatever its type. It is only read to detect
        /// a missing or destroyed result.
        /// </summary>
        private Component cachedComponent;

        /// <summary>
        /// fieldName is not consulted: the delegate depends only on component, so every output port
        /// of this node yields the getter for the selected type. The ??= stores the method-group
        /// delegate on first use. An enum value without a case gets a Func&lt;object&gt; that
        /// returns null.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            switch (component)
            {
                case UnityComponents.Transform:
                    return transformOutput ??= Transform;
                case UnityComponents.Rigidbody:
                    return rigidbodyOutput ??= Rigidbody;
                case UnityComponents.Collider:
                    return colliderOutput ??= Collider;
                case UnityComponents.Renderer:
                    return rendererOutput ??= Renderer;
                case UnityComponents.AudioSource:
                    return audioSourceOutput ??= AudioSource;
                case UnityComponents.Light:
                    return lightOutput ??= Light;
                case UnityComponents.Camera:
                    return cameraOutput ??= Camera;
                case UnityComponents.Animator:
                    return animatorOutput ??= Animator;
                case UnityComponents.ParticleSystem:
                    return particleSystemOutput ??= ParticleSystem;
                case UnityComponents.RectTransform:
                    return rectTransfromSystemOutput ??= RectTransform;
                case UnityComponents.TMP_InputField:
                    return TMPInputFieldOutput ??= TMP_InputField;
                case UnityComponents.InputField:
                    return inputFieldOutput ??= InputField;
                case UnityComponents.Image:
                    return imageOutput ??= Image;
                case UnityComponents.TMP_Text:
                    return TMPTextOutput ??= TMP_Text;
                case UnityComponents.VideoPlayer:
                    return videoPlayerOutput ??= VideoPlayer;
                case UnityComponents.TelraFenInteractable:
                    return telraFenInteractableOutput ??= TelraFenInteractable;
                default:
                    return (Func<object>)(() => { return null; });
            }
        }

        /// <summary>
        /// Each getter refreshes the cache before returning its field, so the value reflects the
        /// input GameObject and component type at the moment the graph pulls it.
        /// </summary>
        public Transform Transform()
        {
            CacheComponent();
            return transform;
        }

        public Rigidbody Rigidbody()
        {
            CacheComponent();
            return rigidbody;
        }

        public Collider Collider()
        {
            CacheComponent();
            return collider;
        }

        public Renderer Renderer()
        {
            CacheComponent();
            return renderer;
        }

        public AudioSource AudioSource()
        {
            CacheComponent();
            return audioSource;
        }

        public Light Light()
        {
            CacheComponent();
            return light;
        }

        public Camera Camera()
        {
            CacheComponent();
            return camera;
        }

        public Animator Animator()
        {
            CacheComponent();
            return animator;
        }

        public ParticleSystem ParticleSystem()
        {
            CacheComponent();
            return particleSystem;
        }

        public RectTransform RectTransform()
        {
            CacheComponent();
            return rectTransform;
        }

        public TMPro.TMP_InputField TMP_InputField()
        {
            CacheComponent();
            return TMPInputField;
        }

        public UnityEngine.UI.InputField InputField()
        {
            CacheComponent();
            return inputField;
        }

        public UnityEngine.UI.Image Image()
        {
            CacheComponent();
            return image;
        }

        public TMPro.TMP_Text TMP_Text()
        {
            CacheComponent();
            return TMPText;
        }

        public UnityEngine.Video.VideoPlayer VideoPlayer()
        {
            CacheComponent();
            return videoPlayer;
        }

        public TelraFenInteractable TelraFenInteractable()
        {
            CacheComponent();
            return telraFenInteractable;
        }

        /// <summary>
        /// Decides whether to repeat GetComponent. Example: with component set to Light and
        /// GameObject A connected, the first call finds cachedComponent null, looks up A's Light
        /// and marks the cache current. Later calls return early until A is replaced by B or the
        /// type changes. If A has no Light, cachedComponent stays null and every call retries the
        /// lookup.
        /// </summary>
        public void CacheComponent()
        {
            // GetInputValue returns the connected port's value, or the inline gameObject field
            // when nothing is connected.
            var go = GetInputValue("gameObject", gameObject);
            // Unity's bool conversion is false for null or destroyed objects, so a missing input
            // leaves the previous gameObject in place instead of clearing it.
            if (go && gameObject != go)
            {
                _cacheIsCurrent = false;
                gameObject = go;
            }

            if (component != prevComponentType)
            {
                _cacheIsCurrent = false;

                prevComponentType = component;
            }

            // Unity's == also reports destroyed components as null, so a component that was
            // removed, or one that was never found, forces a new lookup.
            if (cachedComponent == null) _cacheIsCurrent = false;

            // Without a GameObject no lookup happens and the output fields keep their previous
            // values. The cache is not marked current, so the check repeats on the next call.
            if (!gameObject || _cacheIsCurrent) return;

            // The cache is marked current before the lookup. A lookup that finds nothing is still
            // caught on the next call by the cachedComponent null check above.
            _cacheIsCurrent = true;
            switch (component)
            {
                // GetComponent returns the first matching component, or null when there is none.
                // For base types such as Collider and Renderer, any subclass matches.
                case UnityComponents.Transform: transform = gameObject.GetComponent<Transform>();
                    cachedComponent = transform;

                    break;
                case UnityComponents.Rigidbody: rigidbody = gameObject.GetComponent<Rigidbody>();
                    cachedComponent = rigidbody;
                    break;
                case UnityComponents.Collider: collider = gameObject.GetComponent<Collider>();
                    cachedComponent = collider;

                    break;
                case UnityComponents.Renderer: renderer = gameObject.GetComponent<Renderer>();
                    cachedComponent = renderer;

                    break;
                case UnityComponents.AudioSource: audioSource = gameObject.GetComponent<AudioSource>();
                    cachedComponent = audioSource;

                    break;
                case UnityComponents.Light: light = gameObject.GetComponent<Light>();
                    cachedComponent = light;

                    break;
                case UnityComponents.Camera: camera = gameObject.GetComponent<Camera>();
                    cachedComponent = camera;

                    break;
                case UnityComponents.Animator: animator = gameObject.GetComponent<Animator>();
                    cachedComponent = animator;

                    break;
                case UnityComponents.ParticleSystem: particleSystem = gameObject.GetComponent<ParticleSystem>();
                    cachedComponent = particleSystem;

                    break;
                case UnityComponents.RectTransform: rectTransform = gameObject.GetComponent<RectTransform>();
                    cachedComponent = rectTransform;

                    break;
                case UnityComponents.TMP_InputField: TMPInputField = gameObject.GetComponent<TMPro.TMP_InputField>();
                    cachedComponent = TMPInputField;

                    break;
                case UnityComponents.InputField: inputField = gameObject.GetComponent<UnityEngine.UI.InputField>();
                    cachedComponent = inputField;

                    break;
                case UnityComponents.Image: image = gameObject.GetComponent<UnityEngine.UI.Image>();
                    cachedComponent = image;

                    break;
                case UnityComponents.TMP_Text: TMPText = gameObject.GetComponent<TMPro.TMP_Text>();
                    cachedComponent = TMPText;

                    break;
                case UnityComponents.VideoPlayer: videoPlayer = gameObject.GetComponent<UnityEngine.Video.VideoPlayer>();
                    cachedComponent = videoPlayer;

                    break;
                case UnityComponents.TelraFenInteractable: telraFenInteractable = gameObject.GetComponent<TelraFenInteractable>();
                    cachedComponent = telraFenInteractable;

                    break;
            }
        }
        
        /// <summary>
        /// Only clears the flag. The next getter call then performs a fresh GetComponent even if
        /// the GameObject and type are unchanged.
        /// </summary>
        public void InvalidateCachedComponent()
        {
            _cacheIsCurrent = false;
        }
    }
}
