/*
 * Builds metadata JSON tagged BUNDLE_IOS. GetJson serializes a base MetaData holding only
 * DataType, reading the static field each time it is called.
 */
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    public class BundleIOsMetaData : MetaDataBase
    {
        /// <summary>
        ///     Bundle_IOS
        /// </summary>
        public static string DataType = "BUNDLE_IOS";

        public static new string GetJson()
        {
            var metaData = new MetaData { DataType = DataType };
            return JsonConvert.SerializeObject(metaData);
        }
    }
}
