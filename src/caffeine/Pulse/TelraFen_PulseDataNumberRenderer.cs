using UnityEngine;

namespace Caffeine.Pulse
{
    /// <summary>
    /// Shows one field of the patient's Pulse data as a number; its editor picks the field
    /// (index 0 is simulation time).
    /// </summary>
    public class TelraFen_PulseDataNumberRenderer : MonoBehaviour
    {
        public TelraFen_PulsePatient patient;
        public int dataFieldIndex;
    }
}
