/*
 * Builds metadata JSON tagged STANDALONE_MAC_CONTENT. GetJson serializes a base MetaData holding
 * only DataType, reading the static field each time it is called.
 */
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    public class StandaloneMacContentMetaData : MetaDataBase
    {
        /// <summary>
        ///     StandaloneMac Content
        /// </summary>
        public static string DataType = "STANDALONE_MAC_CONTENT";

        public static new string GetJson()
        {
            var metaData = new MetaData { DataType = DataType };
            return JsonConvert.SerializeObject(metaData);
        }
    }
}
