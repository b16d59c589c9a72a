/*
 * Marker component with no behaviour; ToString returns its class name.
 */
using UnityEngine;

namespace Caffeine.Runtime.Heatmaps.Utils
{
    public class HideFromHeatmap : MonoBehaviour
    {
        // Marker class
        public override string ToString()
        {
            return "HideFromHeatmap";
        }
    }
}
