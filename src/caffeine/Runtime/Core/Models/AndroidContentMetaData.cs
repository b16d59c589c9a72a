/*
 * Builds metadata JSON tagged ANDROID_CONTENT. GetJson serializes a base MetaData holding only
 * DataType and reads the static field at call time, so reassigning it changes the output.
 */
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    public class AndroidContentMetaData : MetaDataBase
    {
        /// <summary>
        ///     Android Content
        /// </summary>
        public static string DataType = "ANDROID_CONTENT";

        public static new string GetJson()
        {
            var metaData = new MetaData { DataType = DataType };
            return JsonConvert.SerializeObject(metaData);
        }
    }
}
