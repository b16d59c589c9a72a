using System.Collections.Generic;
using UnityEngine;

namespace Caffeine.Runtime.Interactions
{
    /// <summary>
    /// Same calls as TelraFenInteractable minus IsBeingHeld, and not derived from it.
    /// </summary>
    public abstract class TelraFenTouchInteractable : MonoBehaviour
    {
        public abstract void StartInteraction(List<TelraFenInteractor> interactors);
        public abstract void EndInteraction(List<TelraFenInteractor> interactors);
        public abstract void BeFree();
    }
}
