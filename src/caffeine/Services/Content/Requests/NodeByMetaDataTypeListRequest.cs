namespace Caffeine.Services.Content.Requests
{
    using System.Collections.Generic;
    using Caffeine.Auth.Models;
    using Runtime.Core.Models;

    /// <summary>
    /// Caffeine Content Service NodeByMetaDataTypeListRequest
    /// Implements Request for gets of Node List data, by meta data type
    /// </summary>
    public class NodeByMetaDataTypeListRequest : Request<None, List<Node>>
    {
        public string MetaDataType { get; set; }
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Content;
        /// <summary>
        /// MetaDataType is appended as is, with no encoding; a null value yields a route ending in
        /// "/DataType/" with nothing after it.
        /// </summary>
        public override string Route => "/node-meta-data/DataType/" + MetaDataType;
    }
}
