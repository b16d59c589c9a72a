// Stand-in for MRTK's NonNativeKeyboard (Microsoft.MixedReality.Toolkit.Experimental.UI): the in-scene keyboard,
// of which the package reads only whether caps lock is on.
using UnityEngine;

namespace Microsoft.MixedReality.Toolkit.Experimental.UI
{
    public class NonNativeKeyboard : MonoBehaviour
    {
        public bool IsCapsLocked { get; private set; }
    }
}
