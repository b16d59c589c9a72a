using System.Linq;
using UnityEngine;

namespace Caffeine.XR
{
    /// <summary>
    /// The scene's XR input: the first component that implements IXRInput.
    /// </summary>
    public static class TelraFenInput
    {
        public static IXRInput Instance => Object.FindObjectsOfType<MonoBehaviour>().OfType<IXRInput>().FirstOrDefault();
    }
}
