/*
 * Upload payload for one finished session: session ID, start and end times, seconds spent
 * recording, node and user metadata, and every recorded series.
 */
using System;
using System.Collections.Generic;

namespace Caffeine.Runtime.Heatmaps
{
    [Serializable]
    public class Heatmap
    {
        // ReSharper disable InconsistentNaming
        public string SessionId;
        public DateTime BeganAt;
        public DateTime EndedAt;
        public float MeteredSeconds;
        public MetaData MetaData;
        public List<Series> Series;
    }

    [Serializable]
    public class MetaData
    {
        // ReSharper disable once InconsistentNaming
        public uint NodeId;
        // ReSharper disable once InconsistentNaming
        public uint UserId;

    }
}
