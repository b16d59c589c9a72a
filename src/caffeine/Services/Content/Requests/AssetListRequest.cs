/*
 * Builds a GET that queries asset metadata, filtered by datatype flags and optionally widened to
 * public assets. Route joins a fixed prefix, a "datatype:" segment built from the flags, and an
 * optional query string, in that order.
 */
using System.Collections.Generic;
using Caffeine.Auth.Models;
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Services.Content.Requests
{
    public class AssetListRequest : Request<None, List<Asset>>
    {
        #region Data Variables

        public string AppDataTypeName { get; set; }
        public AssetDatatype Datatypes { get; set; }
        public bool AllowPublic { get; set; } = false;

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Get;

        public override ServiceType Service => ServiceType.Content;

        public override string Route => "/asset-meta-query/" + GetDataTypesString() + GetAllowPublicString();

        #endregion

        /// <summary>
        /// Checks the four flags in a fixed order (thumbnail, category image, content, assembly)
        /// and joins the matches with commas. For Thumbnail | Content with AppDataTypeName "course"
        /// the result is "datatype:thumbnail,course_content".
        /// </summary>
        private string GetDataTypesString()
        {
            // With no flags set the segment is empty, so the route is just "/asset-meta-query/"
            // plus any query string.
            if (Datatypes == 0)
            {
                return "";
            }

            List<string> list = new List<string>();
            if ((Datatypes & AssetDatatype.Thumbnail) != 0)
                list.Add("thumbnail");
            if ((Datatypes & AssetDatatype.CategoryImage) != 0)
                list.Add("category_image");
            if ((Datatypes & AssetDatatype.Content) != 0)
                list.Add(AppDataTypeName + "_content");
            if ((Datatypes & AssetDatatype.Assembly) != 0)
                list.Add(AppDataTypeName + "_assembly");

            // If Datatypes holds only bits outside these four, the list is empty and the segment
            // is "datatype:" alone.
            return "datatype:" + string.Join(',', list);
        }

        private string GetAllowPublicString()
        {
            if (AllowPublic)
                return "?allowPublic=true";
            else
                return "";
        }
    }
}
