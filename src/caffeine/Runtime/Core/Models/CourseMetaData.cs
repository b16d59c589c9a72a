/*
 * Builds and parses course metadata JSON, a richer shape than the DataType-only base tag. One
 * GetJson overload serializes a caller-built InternalCourseMetaData unchanged. The other fills in
 * DataType COURSE, the id string, the public flag and the last export details, leaving editor
 * version, overview and objectives null. GetMetaData reads that same shape back.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    public class CourseMetaData : MetaDataBase
    {
        /// <summary>
        ///     Course
        /// </summary>
        public static string DataType = "COURSE";

        /// <summary>
        /// DataType is written exactly as the caller set it, so a null or different value is not
        /// replaced with COURSE.
        /// </summary>
        public static string GetJson(InternalCourseMetaData metaData)
        {
            return JsonConvert.SerializeObject(metaData);
        }

        public static string GetJson(string idString, bool isPublic, string lastExportedBy, DateTime lastExportedOn)
        {
            var metaData = new InternalCourseMetaData
            {
                DataType = DataType,
                IdString = idString,
                IsPublic = isPublic,
                LastExportBy = lastExportedBy,
                LastExportOn = lastExportedOn
            };
            return JsonConvert.SerializeObject(metaData);
        }

        public class InternalCourseMetaData
        {
            /// <summary>
            ///     Course
            /// </summary>
            public string DataType { get; set; }

            public string IdString { get; set; }
            public bool IsPublic { get; set; }
            public string EditorVersion { get; set; }
            public string OverviewString { get; set; }
            public List<string> ObjectivesStringList { get; set; }

            public string LastExportBy { get; set; }

            public DateTime LastExportOn { get; set; }
        }

        public static InternalCourseMetaData GetMetaData(string json)
        {
            return JsonConvert.DeserializeObject<InternalCourseMetaData>(json);
        }
    }
}
