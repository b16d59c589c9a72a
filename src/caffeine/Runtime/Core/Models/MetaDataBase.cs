using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    /// <summary>
    /// Holds the DataType tag that each content kind shares; subclasses hide GetMetaData and
    /// GetJson with their own versions.
    /// </summary>
    public class MetaDataBase
    {
        public class MetaData
        {
            /// <summary>
            ///     Known values include: BUNDLE, BUNDLE_ANDROID, BUNDLE_WEBGL, BUNDLE_WIN, IMAGE, JSON, OTHER
            /// </summary>
            public string DataType { get; set; }
        }

        /// <summary>
        /// Reads only DataType; every other field in the JSON is ignored.
        /// </summary>
        public static MetaData GetMetaData(string json)
        {
            return JsonConvert.DeserializeObject<MetaData>(json);
        }
    }
}
