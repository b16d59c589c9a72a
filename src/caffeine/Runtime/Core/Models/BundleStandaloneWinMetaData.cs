/*
 * Builds metadata JSON tagged BUNDLE_STANDALONE. GetJson serializes a base MetaData holding only
 * DataType, reading the static field each time it is called.
 */
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    public class BundleStandaloneWinMetaData : MetaDataBase
    {
        /// <summary>
        ///     Bundle_Standalone_Win
        /// </summary>
        public static string DataType = "BUNDLE_STANDALONE";

        public static new string GetJson()
        {
            var metaData = new MetaData { DataType = DataType };
            return JsonConvert.SerializeObject(metaData);
        }
    }
}
