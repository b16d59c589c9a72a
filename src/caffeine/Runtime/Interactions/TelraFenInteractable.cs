/*
 * Abstract component contract for an object that interactors start and end interactions with, that
 * can be released through BeFree, and that reports whether it is held.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Caffeine.Runtime.Interactions
{
    public abstract class TelraFenInteractable : MonoBehaviour
    {
        public abstract void StartInteraction(List<TelraFenInteractor> interactors);
        public abstract void EndInteraction(List<TelraFenInteractor> interactors);
        public abstract void BeFree();
        public abstract bool IsBeingHeld();
    }
}
