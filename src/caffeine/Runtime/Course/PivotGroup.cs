using Caffeine.Runtime.Course;
using System;
using UnityEngine;

namespace Caffeine.Runtime.Course
{
    [Serializable]
    [ExecuteInEditMode]
    public class PivotGroup : MonoBehaviour
    {
        public Vector3 pivotPosition;
        public bool allowRotation = true;
        public bool blockHorizontalRotation = false;
        public bool BlockVerticalRotation = false;

        /// <summary>
        /// Moves the pivot to the centre of the combined renderer bounds of obj and its children.
        /// </summary>
        public void UpdatePivotGroupWithObject(GameObject obj)
        {
            Bounds bounds = GetCollectedModelsBounds(obj);
            this.pivotPosition = bounds.center;
        }


        /// <summary>
        /// Starts from the first renderer's bounds, so only the renderers are inside the
        /// result; with no renderers the result is centre (0,0,0), size 0. Inactive children count
        /// too.
        /// </summary>
        public static Bounds GetCollectedModelsBounds(GameObject obj)
        {
            Bounds bounds;
            bounds = new Bounds();
            Renderer[] renderers = obj.GetComponentsInChildren<Renderer>(true);
            if (renderers.Length > 0)
                bounds = renderers[0].bounds;
            foreach (Renderer child in renderers)
            {
                bounds.Encapsulate(child.bounds);
            }
            return bounds;
        }
    }
}
