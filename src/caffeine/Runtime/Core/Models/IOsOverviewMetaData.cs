/*
 * Builds metadata JSON tagged IOS_OVERVIEW. GetJson serializes a base MetaData holding only
 * DataType, reading the static field each time it is called.
 */
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    public class IOsOverviewMetaData : MetaDataBase
    {
        /// <summary>
        ///     IOS Overview
        /// </summary>
        public static string DataType = "IOS_OVERVIEW";

        public static new string GetJson()
        {
            var metaData = new MetaData { DataType = DataType };
            return JsonConvert.SerializeObject(metaData);
        }
    }
}
