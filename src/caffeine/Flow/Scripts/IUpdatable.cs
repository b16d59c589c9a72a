/*
 * Declares Unity's five lifecycle method names so objects can be called through them.
 */
using UnityEngine;

namespace Caffeine.Flow.Scripts
{
    public interface IUpdatable
    {
        void Awake();
        void Start();
        void Update();
        void FixedUpdate();
        void LateUpdate();
    }
}
