using System;
using UnityEngine;
using UnityEngine.UI;

namespace Caffeine.Runtime.VR.Tools
{
    /// <summary>
    /// A VR panel's recorded pose for one step, and the preferred height of its layout.
    /// </summary>
    [Serializable]
    public class VRPanelTransform
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 scale = Vector3.one;
        public float layoutElementPrefHeight;

        public void CopyTransform(Transform transform, LayoutElement layoutElement)
        {
            position = transform.position;
            rotation = transform.rotation;
            scale = transform.localScale;
            if (layoutElement != null)
            {
                layoutElementPrefHeight = layoutElement.preferredHeight;
            }
        }
    }
}
