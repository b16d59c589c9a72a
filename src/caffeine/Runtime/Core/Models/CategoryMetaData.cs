/*
 * Builds and parses category metadata JSON, which adds an IsPublic flag to the DataType tag.
 * GetJson serializes the nested CateogryMetaData with DataType CATEGORY, and GetMetaData reads
 * that same shape back in place of the base-class version.
 */
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    public class CategoryMetaData : MetaDataBase
    {
        /// <summary>
        ///     Category
        /// </summary>
        public static string DataType = "CATEGORY";

        public static new string GetJson(bool isPublic)
        {
            var metaData = new CateogryMetaData { DataType = DataType, IsPublic = isPublic };
            return JsonConvert.SerializeObject(metaData);
        }

        public new class CateogryMetaData
        {
            /// <summary>
            ///     Category
            /// </summary>
            public string DataType { get; set; }

            public bool IsPublic { get; set; }
        }

        /// <summary>
        /// If the JSON has no IsPublic property, the flag deserializes as false; a missing DataType
        /// stays null.
        /// </summary>
        public static new CateogryMetaData GetMetaData(string json)
        {
            return JsonConvert.DeserializeObject<CateogryMetaData>(json);
        }
    }
}
