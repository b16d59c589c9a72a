/*
 * Builds metadata JSON tagged STANDALONE_OVERVIEW. GetJson serializes a base MetaData holding only
 * DataType, reading the static field each time it is called.
 */
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    public class StandaloneWinOverviewMetaData : MetaDataBase
    {
        /// <summary>
        ///     Standalone Overview
        /// </summary>
        public static string DataType = "STANDALONE_OVERVIEW";

        public static new string GetJson()
        {
            var metaData = new MetaData { DataType = DataType };
            return JsonConvert.SerializeObject(metaData);
        }
    }
}
