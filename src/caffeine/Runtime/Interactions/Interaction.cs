/*
 * Component storing a target object, an InterctionType and integer rotationDegrees.
 */
using UnityEngine;

namespace Caffeine.Runtime.Interactions
{
    public class Interaction : MonoBehaviour
    {
        public GameObject target;
        public InterctionType type;
        public int rotationDegrees;
    }
}
