/*
 * Builds metadata JSON tagged THUMBNAIL. CourseImageMetaData uses the same value, so by default
 * both GetJson methods return identical output.
 */
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    public class CategoryImageMetaData : MetaDataBase
    {
        /// <summary>
        ///     Category Image
        /// </summary>
        public static string DataType = "THUMBNAIL";

        public static new string GetJson()
        {
            var metaData = new MetaData { DataType = DataType };
            return JsonConvert.SerializeObject(metaData);
        }
    }
}
