using UnityEngine;

namespace Caffeine.Pulse
{
    /// <summary>
    /// Draws one field of the patient's Pulse data as a line; its editor picks the field
    /// (index 0 is simulation time).
    /// </summary>
    public class TelraFen_PulseDataLineRenderer : MonoBehaviour
    {
        public TelraFen_PulsePatient patient;
        public int dataFieldIndex;
    }
}
