/*
 * Builds metadata JSON tagged COURSE_PREFABS. GetJson serializes a base MetaData holding only
 * DataType, reading the static field each time it is called.
 */
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    public class BundlePrefabMetaData : MetaDataBase
    {
        /// <summary>
        ///     Course Prefabs
        /// </summary>
        public static string DataType = "COURSE_PREFABS";

        public static new string GetJson()
        {
            var metaData = new MetaData { DataType = DataType };
            return JsonConvert.SerializeObject(metaData);
        }
    }
}
