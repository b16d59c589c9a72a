/*
 * Builds metadata JSON tagged THUMBNAIL, the same value CategoryImageMetaData uses, by serializing
 * a base MetaData holding only DataType.
 */
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    public class CourseImageMetaData : MetaDataBase
    {
        /// <summary>
        ///     Course Image
        /// </summary>
        public static string DataType = "THUMBNAIL";

        public static new string GetJson()
        {
            var metaData = new MetaData { DataType = DataType };
            return JsonConvert.SerializeObject(metaData);
        }
    }
}
