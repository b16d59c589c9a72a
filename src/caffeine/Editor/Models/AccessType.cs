/*
 * Serializable access type with an id, name and display order, all hidden in the Inspector;
 * ToString never returns null.
 */
using UnityEngine;

namespace Caffeine.Editor.Models
{
    [System.Serializable]
    public class AccessType
    {
        [HideInInspector]
        public int id;
        [HideInInspector]
        public string name;
        [HideInInspector]
        public int displayOrder;

        public override string ToString()
        {
            return name ?? string.Empty;
        }
    }
}
