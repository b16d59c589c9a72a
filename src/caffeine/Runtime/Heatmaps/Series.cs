/*
 * One recording span within a session: scene ID and version, start and end times, metadata and its
 * samples.
 */
using System;
using System.Collections.Generic;

namespace Caffeine.Runtime.Heatmaps
{
    [Serializable]
    public class Series
    {
        public string SceneID;
        public string SceneVersion;
        public DateTime BeganAt;
        public DateTime EndedAt;
        public MetaData MetaData;
        public List<DataPoint> DataPoints;
    }

    [Serializable]
    public class SeriesMetaData
    {
    }
}
