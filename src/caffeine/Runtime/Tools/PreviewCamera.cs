using UnityEngine;

namespace Caffeine.Runtime.Tools
{
    /// <summary>
    /// Marks the scene camera that step framings are recorded from and previewed through.
    /// </summary>
    public class PreviewCamera : MonoBehaviour
    {
        public Camera targetCamera;
    }
}
