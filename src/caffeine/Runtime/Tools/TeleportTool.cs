/*
 * Serializable teleport data: a material-array wrapper and fade timing settings.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Caffeine.Runtime.Tools
{
    /// <summary>
    /// The struct wrapper lets Unity serialize lists of material arrays, which it cannot nest
    /// directly.
    /// </summary>
    [Serializable]
    public struct MaterialArray
    {
        public Material[] materials;
    }

    [Serializable]
    public struct TeleportParameters
    {
        public bool fade;
        public float fadein;
        public float fadeout;
    }
}
