/*
 * Builds metadata JSON tagged STANDALONE_MAC_OVERVIEW. GetJson serializes a base MetaData holding
 * only DataType and reads the static field each time it is called.
 */
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    public class StandaloneMacOverviewMetaData : MetaDataBase
    {
        /// <summary>
        ///     StandaloneMac Overview
        /// </summary>
        public static string DataType = "STANDALONE_MAC_OVERVIEW";

        public static new string GetJson()
        {
            var metaData = new MetaData { DataType = DataType };
            return JsonConvert.SerializeObject(metaData);
        }
    }
}
