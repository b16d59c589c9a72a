/*
 * Builds metadata JSON tagged BUNDLE_STANDALONE_MAC. GetJson serializes a base MetaData holding
 * only DataType, reading the static field each time it is called.
 */
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    public class BundleStandaloneMacMetaData : MetaDataBase
    {
        /// <summary>
        ///     Bundle_Standalone_Mac
        /// </summary>
        public static string DataType = "BUNDLE_STANDALONE_MAC";

        public static new string GetJson()
        {
            var metaData = new MetaData { DataType = DataType };
            return JsonConvert.SerializeObject(metaData);
        }
    }
}
