/*
 * Trigger phases in the same order and numbers as collision phases.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Caffeine.Flow.Scripts
{
    public enum TriggerEventType
    {
        OnEnter,
        OnExit,
        OnStay,
    }
}
