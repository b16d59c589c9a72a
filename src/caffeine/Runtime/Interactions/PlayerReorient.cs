/*
 * Each time it is enabled, finds the main camera and the rig above it, then after waitime moves
 * the rig so the headset stands over this object, optionally fading, turning the user's view to
 * this object's forward and parenting the rig here.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

namespace Caffeine.Runtime.Interactions
{
    public class PlayerReorient : MonoBehaviour
    {
        public float waitime;
        public bool reorientPlayer;
        public bool parentPlayer = false;
        public bool fade = false;
        public float fadein = 1f, fadeout = 1f;

        Transform VRPlayer;
        GameObject HMD;

        void OnEnable()
        {
            StartCoroutine(Init());
        }

        IEnumerator Init()
        {
            // Waiting one frame lets other objects finish enabling before Camera.main is read.
            yield return null;

            // Tries again every frame until Camera.main is found. VRPlayer stays null when no
            // TelraFen_VR_Rig lies above the camera.
            while (HMD == null)
            {
                Camera cam = Camera.main;
                if (cam == null) { yield return null; continue; }
                HMD = cam.gameObject;
                var VRrig = HMD.GetComponentInParent<TelraFen_VR_Rig>();
                if (VRrig) VRPlayer = HMD.GetComponentInParent<TelraFen_VR_Rig>().transform;
                yield return null;
            }

            StartCoroutine(Teleport());
        }

        IEnumerator Teleport()
        {
            // Without a rig there is nothing to move, so the teleport is skipped.
            if (VRPlayer == null) yield break;
            yield return new WaitForSeconds(waitime);

            // The move happens while the screen is black: it waits out the fade to black, then
            // starts the fade back without waiting.
            if (fade)
            {
                VRFade fader = FindObjectOfType<VRFade>();
                if (fader != null)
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

            // Signed offset between the rig's forward and the headset's flattened forward,
            // measured before the rig moves.
            float angle = Vector3.Angle(VRPlayer.forward, Vector3.ProjectOnPlane(HMD.transform.forward, Vector3.up));
            float sign = -Mathf.Sign(Vector3.Cross(VRPlayer.forward, Vector3.ProjectOnPlane(HMD.transform.forward, Vector3.up)).y);


            //realign
            VRPlayer.position = transform.position;
            if (reorientPlayer)
            {
                VRPlayer.forward = Vector3.ProjectOnPlane(transform.forward, Vector3.up);
                // Turning the rig back by the headset's offset makes the gaze, not the rig, face
                // this object's forward.
                VRPlayer.Rotate(VRPlayer.up, sign * angle);
            }

            // Shifting the rig by the horizontal offset from headset to rig centre puts the
            // headset, not the rig centre, above this object.
            Vector3 HMDplayerplane = new Vector3(HMD.transform.position.x, VRPlayer.position.y, HMD.transform.position.z);
            Vector3 direction = (VRPlayer.position - HMDplayerplane).normalized;
            float distance = Vector3.Distance(VRPlayer.position, HMDplayerplane);
            VRPlayer.position += direction * distance;

            if(parentPlayer)
            {
                VRPlayer.parent = transform;
                PanelsBridgeManager.Instance.SetPanelsParent(gameObject);
            }
        }
    }
}
