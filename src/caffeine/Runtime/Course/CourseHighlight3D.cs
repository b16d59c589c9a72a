/*
 * Serializable settings for highlighting one scene object: a tint that defaults to red at 20
 * percent alpha, a flashing flag, a time period and a delay.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Caffeine.Runtime.Course
{
    [Serializable]
    public class CourseHighlight3D
    {
        [Required("GameObject required to highlight")]
        public GameObject target;

        public Color hightlightColor = new Color(1, 0, 0, 0.2f);
        public bool flashing;
        public float timePeriod;
        public float delay;
    }
}
