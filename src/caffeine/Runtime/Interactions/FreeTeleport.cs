/*
 * Lets the user teleport by holding a pointer press on this object's collider. OnEnable turns
 * teleporting off and starts Init. Init waits for a main camera, finds the rig, spawns the hotspot
 * marker and sets up audio. Teleporting stays off until EnableTeleport is called. Pointer enter
 * and exit show or hide the marker, which Update moves to the raycast hit. Pointer down starts the
 * Teleport coroutine, and pointer exit or releasing the press cancels it through the shared
 * teleporting flag.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace Caffeine.Runtime.Interactions
{

	public class FreeTeleport : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
	{
		#region Events

		/// <summary>
		/// onTeleporEnd fires after a cancelled hold as well as after a completed teleport, so
		/// listeners can't assume onTeleporStart came first.
		/// </summary>
		public TeleporStart onTeleporStart;
		public TeleporEnd onTeleporEnd;

		#endregion

		#region Vars

		public bool fade;
		public GameObject hotSpot;
		/// <summary>
		/// fadein is how many seconds the fader takes to reach black, and the coroutine waits that
		/// long. fadeout is only passed to the fader for the return to clear.
		/// </summary>
		public float fadein = 1.0f;
		public float fadeout = 1.0f;
	
		[Header( "Audio Settings" )]
		[Tooltip( "This audio source is used to playback a sound when the user teleports. If one isn't provided one will be created at runtime." )]
		public AudioSource audioSource;
		[Tooltip( "A sound clip that you would like to be played when the user teleports. If one isn't provided the default one will attempt to be used at runtime." )]
		public AudioClip audioClip;

		private bool activeHotspot;
		/// <summary>
		/// This is the event from the last pointer enter. Update reads it every frame to place the
		/// marker and to detect release.
		/// </summary>
		private PointerEventData data;
		private GameObject currentSpot;
		private Transform VRPlayer;
		private GameObject HMD;
		/// <summary>
		/// Teleport polls this flag every frame and aborts when OnPointerExit or Update clears it.
		/// </summary>
		private bool teleporting;
		/// <summary>
		/// OnPointerDown refuses to start a teleport only while this is set, which is from the
		/// start of the fade to its end.
		/// </summary>
		private bool fading = false;
		private Material mat;
		public bool enabledTeleport = true;
		private bool teleportOnRelease;

		#endregion
		#region Methods

		#region Overrides

		private void OnEnable()
		{
			// Init never sets this back to true, so pointer events and Update do nothing until
			// EnableTeleport runs.
			this.enabledTeleport = false;
			StartCoroutine( Init() );
		}

		public void EnableTeleport(Camera camera)
		{
			this.enabledTeleport = true;
			this.HMD = camera.gameObject;
			// Here the rig is the camera's topmost transform, while Init uses the TelraFen_VR_Rig
			// parent instead.
			this.VRPlayer = HMD.transform.root;
		}

		IEnumerator Init()
		{
			yield return null;
			while ( HMD == null )
			{
				if ( Camera.main == null ) { yield return null; continue; }
				HMD = Camera.main.gameObject;
				// VRPlayer stays null if the camera has no TelraFen_VR_Rig parent, and the later
				// teleport needs it.
				VRPlayer = HMD.GetComponentInParent<TelraFen_VR_Rig>() != null ? HMD.GetComponentInParent<TelraFen_VR_Rig>().transform : null;

				yield return null;
			}

			// The marker is parked at y = -100, out of view, until Update first places it.
			currentSpot = Instantiate( hotSpot, Vector3.up * -100, Quaternion.identity );
			// Renderer.material gives this renderer its own material instance, so colour changes
			// affect only this marker.
			mat = currentSpot.GetComponent<Renderer>().material;
			gameObject.layer = 15;
			ConfigureAudio();
		}

		void CourseTeleportationLockCheck()
		{
		}

		public void OnPointerDown( PointerEventData eventData )
		{
			if ( !this.enabledTeleport ) return;
			if ( fading == false )
			{
				teleporting = true;
				StartCoroutine( Teleport( eventData ) );
			}
		}

		public void OnPointerEnter( PointerEventData eventData )
		{
			if ( !this.enabledTeleport ) return;
			activeHotspot = true;
			data = eventData;
		}

		public void OnPointerExit( PointerEventData eventData )
		{
			if ( !this.enabledTeleport ) return;
			teleporting = false;
			activeHotspot = false;
			data = null;
			mat.color = Color.blue;
		}

		void Update()
		{
			if ( !this.enabledTeleport) return;
			if ( currentSpot == null ) return;

			if ( activeHotspot )
			{
				// If we don't do this it will come on at (0,0,0)
				if ( !currentSpot.activeSelf ) currentSpot.SetActive( true );

				// The marker follows the pointer's current raycast hit every frame while the
				// pointer is over the object.
				currentSpot.transform.position = data.pointerCurrentRaycast.worldPosition;
			}
			else
			{
				if ( currentSpot.activeSelf ) currentSpot.SetActive( false );
			}

			// pointerPress becomes null once the press is released, which cancels a hold that is
			// still charging.
			if ( data != null && !data.pointerPress ) teleporting = false;
			
		}

		private void OnDisable()
		{
		
		}

		#endregion

		#region System

		IEnumerator Teleport( PointerEventData eventData )
		{
			float t = 0;

			// The marker fades from blue to green over 0.5 s, so at t = 0.25 it is halfway. A
			// cancel restores blue and ends the coroutine without onTeleporStart firing.
			while ( t < 0.5f )
			{
				t += Time.deltaTime;
				mat.color = Color.Lerp( Color.blue, Color.green, t / 0.5f );

				if ( !teleporting )
				{
					mat.color = Color.blue;

					onTeleporEnd?.Invoke();
					yield break;
				}

				yield return null;
			}

			if ( teleportOnRelease )
			{
				while ( XR.TelraFenInput.Instance.LaserPointer( XR.Handedness.Right ) )
				{
					if ( !teleporting )
					{
						mat.color = Color.blue;

						onTeleporEnd?.Invoke();
						yield break;
					}

					yield return null;
				}
			}

			onTeleporStart?.Invoke();

			// The destination is read after the hold is complete, not at the moment of the press.
			Vector3 futurepos = eventData.pointerCurrentRaycast.worldPosition;

			fading = true; // start the fade

			if (this.fade)
			{
				var fader = FindObjectOfType<VRFade>();

				if ( fader != null )
				{
					fader.StartFade(Color.black, fadein);
					yield return new WaitForSeconds(fadein);
					fader.StartFade(Color.clear, fadeout);
				}
				else
				{
					yield return null;
				}
			}

			fading = false; // end the fade

			// Worked example: the rig is placed at (0,0,0) and the HMD is at (0.3,1.6,0.2).
			// HMDplayerplane is (0.3,0,0.2), and direction times distance is (-0.3,0,-0.2). The
			// rig moves there, so the head ends up above the hit point.
			VRPlayer.position = futurepos;

			//extra forward step to remove fading from view
			Vector3 HMDplayerplane = new Vector3( HMD.transform.position.x, VRPlayer.position.y, HMD.transform.position.z );
			Vector3 direction = ( VRPlayer.position - HMDplayerplane ).normalized;
			float distance = Vector3.Distance( VRPlayer.position, HMDplayerplane );
			VRPlayer.position += direction * distance;

			mat.color = Color.blue;

			PlayTeleportSoundEffect();

			onTeleporEnd?.Invoke();
		}
	
		private void ConfigureAudio()
		{
			// The audio source comes from the inspector first, then from this object, and
			// otherwise a new one is added.
			if (!this.audioSource) this.audioSource = GetComponent<AudioSource>();
			if (!this.audioSource) this.audioSource = this.gameObject.AddComponent<AudioSource>();

			if (!this.audioClip) this.audioClip = Resources.Load<AudioClip>("default-teleport-sfx");
		}

		private void PlayTeleportSoundEffect()
		{
			if (this.audioSource && this.audioClip) this.audioSource.PlayOneShot(this.audioClip, 1f);
		}

		void OnValidate()
		{
			// Each validation overwrites hotSpot with the Hotspot_Omni resource, so a prefab
			// assigned in the inspector does not stay.
			hotSpot = Resources.Load<GameObject>("Hotspot_Omni");
		}

		#endregion

		#region Delegates

		public delegate void TeleporEnd();
		public delegate void TeleporStart();

		#endregion

		#endregion
	}
}
