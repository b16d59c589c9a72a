/*
 * Builds metadata JSON tagged BUNDLE. GetJson serializes a base MetaData holding only DataType,
 * reading the static field each time it is called.
 */
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    public class BundleMetaData : MetaDataBase
    {
        /// <summary>
        ///     Bundle
        /// </summary>
        public static string DataType = "BUNDLE";

        public static new string GetJson()
        {
            var metaData = new MetaData { DataType = DataType };
            return JsonConvert.SerializeObject(metaData);
        }
    }
}
