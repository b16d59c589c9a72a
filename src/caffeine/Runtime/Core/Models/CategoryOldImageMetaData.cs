/*
 * Builds metadata JSON tagged CATEGORY_IMAGE. GetJson serializes a base MetaData holding only
 * DataType, reading the static field each time it is called.
 */
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    public class CategoryOldImageMetaData : MetaDataBase
    {
        /// <summary>
        ///     Category Image
        /// </summary>
        public static string DataType = "CATEGORY_IMAGE";

        public static new string GetJson()
        {
            var metaData = new MetaData { DataType = DataType };
            return JsonConvert.SerializeObject(metaData);
        }
    }
}
