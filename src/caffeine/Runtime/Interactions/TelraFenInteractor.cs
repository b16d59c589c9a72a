/*
 * Empty abstract MonoBehaviour that gives the interaction calls a common interactor type.
 */
using UnityEngine;

namespace Caffeine.Runtime.Interactions
{
    public abstract class TelraFenInteractor : MonoBehaviour
    {
    }
}
