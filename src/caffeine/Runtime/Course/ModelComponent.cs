/*
 * Per-model component that caches its object's collider and renderer in Start and switches them on
 * and off together with the object. pivotPosition holds the renderer's world bounds centre.
 * FullEnable also activates every ancestor, and among this object and its descendants it
 * reactivates only those whose ModelComponent has originalActiveState set. FullDisable turns off
 * only this object. Methods that rely on the cached components do nothing until Start has run.
 */
using Caffeine.Runtime.Interactions;
using UnityEngine;

namespace Caffeine.Runtime.Course
{
    [System.Serializable]
    [ExecuteInEditMode]
    public class ModelComponent : MonoBehaviour
    {
        public Vector3 hitPosition;
        public Vector3 pivotPosition;
        private Collider _mCollider;
        private Renderer _mMeshRenderer;
        public bool originalActiveState;

        private void Start()
        {
            _mCollider = GetComponent<Collider>();
            _mMeshRenderer = GetComponent<Renderer>();

            if (_mMeshRenderer != null)
            {
                pivotPosition = _mMeshRenderer.bounds.center;
            }
        }

        /// <summary>
        /// Looks the renderer up directly instead of using the cache, so it works before Start, for
        /// example right after ModelManager adds the component.
        /// </summary>
        public void CalculatePivotPosition()
        {
            var renderer = gameObject.GetComponent<Renderer>();

            if (renderer != null)
            {
                pivotPosition = renderer.bounds.center;
            }
        }

        public void FullEnable()
        {
            gameObject.SetActive(true);

            if (_mCollider != null)
                _mCollider.enabled = true;

            if (_mMeshRenderer != null)
                _mMeshRenderer.enabled = true;

            // GetComponentsInParent includes this object. Activating every ancestor makes the
            // object active in the hierarchy, not just locally.
            var parentComponents= gameObject.GetComponentsInParent<Transform>(true);

            foreach (var parentComponent in parentComponents)
            {
                parentComponent.gameObject.SetActive(true);
            }
            // original active state needs to be used otherwise some items may be visible when they shouldn't be
            // also they cannot be turned back on using the mesh renderer as it's not active so can't grab the component from code
            var childrenComponents = gameObject.GetComponentsInChildren<Transform>(true);
            // The list includes this object itself. Descendants without a ModelComponent, or with
            // originalActiveState false, keep their current state.
            foreach (var childComponent in childrenComponents)
            {
                var mc = childComponent.gameObject.GetComponent<ModelComponent>();
                if (mc == null || !mc.originalActiveState)
                {
                    continue;
                }

                mc.gameObject.SetActive(true);
                if (mc._mMeshRenderer != null)
                    mc._mMeshRenderer.enabled = true;

                if (mc._mCollider != null)
                    mc._mCollider.enabled = true;
            }
        }

        /// <summary>
        /// Descendants keep their own active flags but are hidden, because this object becomes
        /// inactive.
        /// </summary>
        public void FullDisable()
        {
            if (_mCollider != null)
                _mCollider.enabled = false;

            if (_mMeshRenderer != null)
                _mMeshRenderer.enabled = false;

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Reports false when there is no cached renderer, which includes the time before Start.
        /// </summary>
        public bool IsRendererEnabled()
        {
            return _mMeshRenderer != null && _mMeshRenderer.enabled;
        }

        public bool IsColliderEnabled()
        {
            return _mCollider != null && _mCollider.enabled;
        }

        public void EnableVisibility()
        {
            if (_mMeshRenderer == null) return;
            _mMeshRenderer.enabled = true;
        }
        
        public void DisableVisibility()
        {
            if (_mMeshRenderer == null) return;
            _mMeshRenderer.enabled = false;
        }

        public void EnableCollider()
        {
            if (_mCollider == null) return;
            _mCollider.enabled = true;
        }
        
        public void DisableCollider()
        {
            if (_mCollider == null) return;
            _mCollider.enabled = false;
        }
    }
}
