using System.Collections;

using UnityEngine;
using UnityEngine.EventSystems;

namespace Caffeine.Runtime.Tools
{
    /// <summary>
    /// Create a basic teleport node with UI detection
    /// 
    /// Basic Teleports are a point on the ground that you would like for your users to teleport to when they are in VR.  
    /// 
    /// </summary>
    public class TeleportHotSpot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        public bool reorientPlayer;
        public bool fade;
        /// <summary>
        /// Parents the player (HMD/eyes) to the teleporter transform.
        /// </summary>
        public bool parentPlayer = false;
        public float fadein = 1;
        public float fadeout = 1;

        private Renderer rend;
        /// <summary>
        /// material on to be enabled when visuals react to a pointerenter event
        /// </summary>
        public Material highlightMaterial;
        private Material originalMaterial;
        /// <summary>
        /// The player's root object
        /// </summary>
        private Transform VRPlayer;
        /// <summary>
        /// The player's eyes
        /// </summary>
        private GameObject HMD;
        [Header("Audio Settings")]
        /// <summary>
        /// This audio source is used to playback a sound when the user teleports to this point. 
        /// If one isn't provided, one will be created at runtime
        /// </summary>
        [Tooltip("This audio source is used to playback a sound when the user teleports. If one isn't provided one will be created at runtime.")]
        public AudioSource audioSource;
        /// <summary>
        /// A sound clip that you would like to be played when the user teleports. 
        /// If one is not provided, the default one will attempt to be used at runtime
        /// </summary>
        [Tooltip("A sound clip that you would like to be played when the user teleports. If one isn't provided the default one will attempt to be used at runtime.")]
        public AudioClip audioClip;

        /// <summary>
        /// Delegate for the TeleporStart event. 
        /// </summary>
        public delegate void TeleporStart();
        /// <summary>
        /// The event triggers at the start of the Teleport() coroutine. 
        /// </summary>
        public TeleporStart onTeleporStart;
        /// <summary>
        /// Delegate for the TeleporEnd event. 
        /// </summary>
        public delegate void TeleporEnd();
        /// <summary>
        /// The event triggers at the end of the Teleport() Coroutine. 
        /// </summary>
        public TeleporEnd onTeleporEnd;

        /// <summary>
        /// Unity's Start method. 
        /// 
        /// This method caches the renderer and a copy of the mesh's material.
        /// 
        /// This method does not initialize the rest of the needed variables.
        /// </summary>
        private void Start()
        {
            rend = GetComponent<Renderer>();
            // Reading rend.material gives this renderer its own material instance; keeping it lets
            // pointer exit restore what was shown before the highlight.
            originalMaterial = rend.material;
            // Camera and rig lookups are deferred to a coroutine, so they run at least a frame
            // after this Start.
            StartCoroutine(Init());
        }

        /// <summary>
        /// Initializes the needed variables. 
        /// </summary>
        private IEnumerator Init()
        {
            yield return null; //Waits a frame to make sure all game objects are loaded
            while (HMD == null)
            {
                if (Camera.main != null)
                {
                    HMD = Camera.main.gameObject;
                    // VRPlayer stays null when the main camera has no TelraFen_VR_Rig above it.
                    VRPlayer = HMD.GetComponentInParent<TelraFen_VR_Rig>() != null ? HMD.GetComponentInParent<TelraFen_VR_Rig>().transform : null;
                }
                yield return null;
            }

            // Audio is set up only once the camera is found; PlayTeleportSoundEffect checks both
            // fields, so an earlier teleport is silent.
            ConfigureAudio();
        }

        /// <summary>
        /// Unity's UGUI interface that is invoked when pointer click events occur on this object.
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerClick(PointerEventData eventData)
        {
            StartCoroutine(Teleport());
        }

        /// <summary>
        /// Unity's UGUI interface that is invoced when pointer enter events occur on this object. 
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerEnter(PointerEventData eventData)
        {
            rend.material = highlightMaterial;
        }

        /// <summary>
        /// Unity's UGUI interface that is invoked when pointer exit events occur on this object.
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerExit(PointerEventData eventData)
        {
            rend.material = originalMaterial;
        }

        /// <summary>
        /// Teleports the user to this node. 
        /// </summary>
        /// <returns></returns>
        private IEnumerator Teleport()
        {
            if (VRPlayer == null || HMD == null) yield break;
            onTeleporStart?.Invoke();
            VRFade fader = FindObjectOfType<VRFade>();
            if (fade && fader != null)
            {
                fader.StartFade(Color.black, fadein);
                // The wait equals the fade duration, so the move below happens on a black screen.
                // The fade back to clear starts in the same frame as the move.
                yield return new WaitForSeconds(fadein);
                fader.StartFade(Color.clear, fadeout);
            }


            // Angle and sign are read before the rig moves or turns, because reorienting the rig
            // also turns the HMD.
            float angle = Vector3.Angle(VRPlayer.forward, Vector3.ProjectOnPlane(HMD.transform.forward, Vector3.up)); //Angle between player forward and HMD projected on the horizontal plane
            float sign = -Mathf.Sign(Vector3.Cross(VRPlayer.forward, Vector3.ProjectOnPlane(HMD.transform.forward, Vector3.up)).y); //Sign between player forward and HMD projected on the horizontal plane

            VRPlayer.position = transform.position; //Move the VR player to the hotspot at the end
            if (reorientPlayer)
            {
                VRPlayer.forward = Vector3.ProjectOnPlane(transform.forward, Vector3.up); //Project HMD on the horizontal plane and match the player forward
                // The sign is negated, so a head turned right of the rig turns the rig left by the
                // same angle. The HMD, not the rig, then faces along the hotspot's forward.
                VRPlayer.Rotate(VRPlayer.up, sign * angle); //Match the player forward to the HMD
            }
            Vector3 HMDplayerplane = new Vector3(HMD.transform.position.x, VRPlayer.position.y, HMD.transform.position.z); //Vector between VR player and HMD projected on the horizontal plane
            Vector3 direction = (VRPlayer.position - HMDplayerplane).normalized;
            float distance = Vector3.Distance(VRPlayer.position, HMDplayerplane);
            VRPlayer.position += direction * distance; //Move the player the same distance from the HMD as it normally would

            if (parentPlayer)
            {
                // Once parented, the rig follows this hotspot if it moves later.
                VRPlayer.parent = transform; //Parents the player to the teleporter if the parent player variable is true
            }

            PlayTeleportSoundEffect(); //Play the default Caffeine teleport sound whenever a player teleports.

            onTeleporEnd?.Invoke();
        }

        private void ConfigureAudio()
        {
            if (!audioSource) audioSource = GetComponent<AudioSource>();
            if (!audioSource) audioSource = gameObject.AddComponent<AudioSource>();
            if (!audioClip) audioClip = Resources.Load<AudioClip>("default-teleport-sfx");
        }

        private void PlayTeleportSoundEffect()
        {
            if (audioSource && audioClip) audioSource.PlayOneShot(audioClip, 1);
        }
    }
}
