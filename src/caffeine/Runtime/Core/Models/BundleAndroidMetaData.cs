/*
 * Builds metadata JSON tagged BUNDLE_ANDROID. GetJson serializes a base MetaData holding only
 * DataType, reading the static field each time it is called.
 */
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    public class BundleAndroidMetaData : MetaDataBase
    {
        /// <summary>
        ///     Bundle_Android
        /// </summary>
        public static string DataType = "BUNDLE_ANDROID";

        public static new string GetJson()
        {
            var metaData = new MetaData { DataType = DataType };
            return JsonConvert.SerializeObject(metaData);
        }
    }
}
