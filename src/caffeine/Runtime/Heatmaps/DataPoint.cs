/*
 * One heatmap sample: when it was taken, the tracked position and the heading. The metadata class
 * has no fields.
 */
using System;
using Caffeine.Runtime.Heatmaps.Data;

namespace Caffeine.Runtime.Heatmaps
{
    
    [Serializable]
    public class DataPoint
    {
        public DateTime OccuredAt;
        public Position position;
        public Direction direction;
    }


    [Serializable]
    public class DataPointMetaData
    {
    }
}
