/*
 * Serializable copies of a Vector3's x, y and z components: one class for a point and one for a
 * direction. Both are stored in heatmap data points.
 */
using System;
using UnityEngine;

namespace Caffeine.Runtime.Heatmaps.Data
{
    [Serializable]
    public class Direction
    {
        public float x;
        public float y;
        public float z;

        public Direction(Vector3 position)
        {
            x = position.x;
            y = position.y;
            z = position.z;
        }
    }
    
    [Serializable]
    public class Position
    {
        public float x;
        public float y;
        public float z;

        public Position(Vector3 position)
        {
            x = position.x;
            y = position.y;
            z = position.z;
        }
    }
}
