/*
 * Select phases down, up and hold, numbered 0 to 2.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Caffeine.Flow.Scripts.Networking
{
    public enum SelectEventType
    {
        OnSelectDown,
        OnSelectUp,
        OnSelectHold
    }

}
