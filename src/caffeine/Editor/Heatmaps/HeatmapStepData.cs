/*
 * Serializable record of one step's heatmap switch; only heatmapEnabled can be edited in the
 * inspector.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Caffeine.Editor.Heatmaps
{
    [System.Serializable]
    public class HeatmapStepData
    {
        [HideInInspector]public string stepIdString;
        [HideInInspector] public int stepIndex;
        [ReadOnly] public string stepName;

        public bool heatmapEnabled;
    }
}
