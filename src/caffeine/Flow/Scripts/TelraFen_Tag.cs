/*
 * Stores a string on a GameObject; through a TelraFen_Tag reference, tag reads this field, not
 * Unity's tag.
 */
using UnityEngine;

namespace Caffeine.Flow.Scripts
{
    public class TelraFen_Tag : MonoBehaviour
    {
        public string tag;
    }
}
