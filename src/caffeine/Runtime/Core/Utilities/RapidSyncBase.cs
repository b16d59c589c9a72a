/*
 * Groups the service calls and local file storage used for nodes, assets and assessments. Every
 * remote method builds a typed request and passes it to Adapter.ProcessRequestAsync with two type
 * arguments: the body type (None when there is no body) and the expected result type. Each returns
 * response.Value without checks, and none of them catch exceptions. Static members need no
 * instance, while the instance members cover node and asset reads and edits. The local helpers
 * store one Asset or Node as JSON beside a given path under a fixed suffix. Two string helpers
 * compare metadata text with spaces removed.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Caffeine.Auth.Models;
using Caffeine.Runtime.Assessments;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Core.Utilities;
using Caffeine.Services;
using Caffeine.Services.Assessments.Requests;
using Caffeine.Services.Content.Requests;

namespace Caffeine.Runtime.Core.Utilities
{
    public class RapidSyncBase
    {

        #region Static

        #region Assets

        /// <summary>
        /// Requests thumbnail, category image, content and assembly assets in one call by OR-ing
        /// the AssetDatatype values, with AllowPublic set.
        /// </summary>
        public static async Task<List<Asset>> GetUserAssetsAsync(string appDataTypeName)
        {
            AssetListRequest request = new()
            {
                Datatypes = AssetDatatype.Thumbnail | AssetDatatype.CategoryImage | AssetDatatype.Content | AssetDatatype.Assembly,
                AppDataTypeName = appDataTypeName,
                AllowPublic = true
            };
            Response<List<Asset>> response = await Adapter.ProcessRequestAsync<None, List<Asset>>(request);
            return response.Value;
        }

        #endregion

        #region Nodes

        /// <summary>
        /// Uses the same pattern for nodes: category, course and streaming-video types in one
        /// request, with AllowPublic set.
        /// </summary>
        public static async Task<List<Node>> GetUserNodesAsync()
        {
            NodeListRequest request = new()
            {
                Datatypes = NodeDatatype.Category | NodeDatatype.Course | NodeDatatype.StreamingVideo,
                AllowPublic = true
            };
            Response<List<Node>> response = await Adapter.ProcessRequestAsync<None, List<Node>>(request);
            return response.Value;
        }

        #endregion

        #region Assessments

        /// <summary>
        /// Only this list sets a filter (OnlyActive); the user-assessment, choice and question
        /// lists below send bare requests.
        /// </summary>
        public static async Task<List<Assessment>> GetAssessmentsAsync()
        {
            AssessmentListRequest request = new AssessmentListRequest
            {
                OnlyActive = true
            };
            Response<List<Assessment>> response = await Adapter.ProcessRequestAsync<None, List<Assessment>>(request);
            return response.Value;
        }

        public static async Task<List<UserAssessment>> GetUserAssessmentsAsync()
        {
            UserAssessmentListRequest request = new UserAssessmentListRequest();
            Response<List<UserAssessment>> response = await Adapter.ProcessRequestAsync<None, List<UserAssessment>>(request);
            return response.Value;
        }

        public static async Task<List<Choice>> GetAssessmentChoicesAsync()
        {
            ChoiceListRequest request = new ChoiceListRequest();
            Response<List<Choice>> response = await Adapter.ProcessRequestAsync<None, List<Choice>>(request);
            return response.Value;
        }

        public static async Task<List<Question>> GetAssessmentQuestionsAsync()
        {
            QuestionListRequest request = new QuestionListRequest();
            Response<List<Question>> response = await Adapter.ProcessRequestAsync<None, List<Question>>(request);
            return response.Value;
        }

        public static async Task<UserAssessment> CreateUserAssessmentAsync(UserAssessment userAssessment)
        {
            UserAssessmentCreateRequest request = new()
            {
                UserAssessment = userAssessment
            };
            Response<UserAssessment> response = await Adapter.ProcessRequestAsync<UserAssessment, UserAssessment>(request);
            return response.Value;
        }

        /// <summary>
        /// Sends the whole responses list as the request body and returns the service's bool.
        /// </summary>
        public static async Task<bool> SubmitUserAssessmentResponses(List<Response> responses)
        {
            ResponseCreateRequest request = new()
            {
                Responses = responses,
            };
            Services.Response<bool> response = await Adapter.ProcessRequestAsync<List<Response>, bool>(request);
            return response.Value;
        }

        #endregion
        #region Nodes
        /// <summary>
        /// Filters by the NodeDatatype value alone and, unlike GetUserNodesAsync, does not set
        /// AllowPublic. Being protected, it is reachable only from subclasses.
        /// </summary>
        protected static async Task<List<Node>> GetNodeByMetaDataAsync(NodeDatatype dataType)
        {
            NodeListRequest request = new()
            {
                Datatypes = dataType,
            };
            Response<List<Node>> response = await Adapter.ProcessRequestAsync<None, List<Node>>(request);
            return response.Value;
        }

        /// <summary>
        /// Builds the same NodeGetRequest as the instance GetNodeAsync, but can be called without
        /// an instance.
        /// </summary>
        public static async Task<Node> GetNodeByIDAsync(long nodeID)
        {
            NodeGetRequest request = new()
            {
                Id = nodeID,
            };
            Response<Node> response = await Adapter.ProcessRequestAsync<None, Node>(request);
            return response.Value;
        }
        /// <summary>
        /// Looks nodes up by a metadata type string through its own request type, not through the
        /// NodeDatatype values.
        /// </summary>
        public static async Task<List<Node>> GetNodeByMetaData(string metaDataType)
        {
            NodeByMetaDataTypeListRequest request = new()
            {
                MetaDataType = metaDataType,
            };
            Response<List<Node>> response = await Adapter.ProcessRequestAsync<None, List<Node>>(request);
            return response.Value;
        }
        /// <summary>
        /// Places the category node object itself on the request and returns the course nodes the
        /// service lists for it.
        /// </summary>
        public static async Task<List<Node>> GetCoursesAsync(Node categoryNode)
        {
            CourseListRequest request = new()
            {
                CategoryNode = categoryNode,
            };
            Response<List<Node>> response = await Adapter.ProcessRequestAsync<None, List<Node>>(request);
            return response.Value;
        }
        #endregion
        #endregion

        #region Node

        public async Task<Node> GetNodeAsync(long nodeID)
        {
            NodeGetRequest request = new()
            {
                Id = nodeID,
            };
            Response<Node> response = await Adapter.ProcessRequestAsync<None, Node>(request);
            return response.Value;
        }

        /// <summary>
        /// Takes an int ID, whereas the single-node getters take a long.
        /// </summary>
        public async Task<List<Node>> GetChildNodesAsync(int nodeID)
        {
            NodeChildrenListRequest listRequest = new()
            {
                Id = nodeID,
            };
            Response<List<Node>> response = await Adapter.ProcessRequestAsync<None, List<Node>>(listRequest);
            return response.Value;
        }

        protected async Task<Node> CreateNodeAsync(NodeCreate nodeCreate)
        {
            NodeCreateRequest request = new()
            {
                NodeCreate = nodeCreate,
            };
            Response<Node> response = await Adapter.ProcessRequestAsync<NodeCreate, Node>(request);
            return response.Value;
        }

        public async Task<Node> UpdateNodesAsync(Node node)
        {
            NodeUpdateRequest request = new()
            {
                Node = node,
            };
            Response<Node> response = await Adapter.ProcessRequestAsync<Node, Node>(request);
            return response.Value;
        }

        /// <summary>
        /// Only node.Id is sent, so a null node throws NullReferenceException before any request is
        /// made.
        /// </summary>
        public async Task<Node> DeleteNodeAsync(Node node)
        {
            NodeDeleteRequest request = new()
            {
                Id = node.Id
            };
            Response<Node> response = await Adapter.ProcessRequestAsync<None, Node>(request);
            return response.Value;
        }

        public async Task<List<Asset>> GetNodeAssetsAsync(Node node)
        {
            NodeAssetListRequest request = new()
            {
                Node = node,
            };
            Response<List<Asset>> response = await Adapter.ProcessRequestAsync<None, List<Asset>>(request);
            return response.Value;
        }

        #endregion

        #region Assets

        public async Task<Asset> CreateAssetAsync(AssetCreate assetCreate)
        {
            AssetCreateRequest request = new()
            {
                AssetCreate = assetCreate,
            };
            Response<Asset> response = await Adapter.ProcessRequestAsync<AssetCreate, Asset>(request);
            return response.Value;
        }

        public async Task<Asset> UpdateAssetAsync(Asset asset)
        {
            AssetUpdateRequest request = new()
            {
                Asset = asset,
            };
            Response<Asset> response = await Adapter.ProcessRequestAsync<Asset, Asset>(request);
            return response.Value;
        }

        #endregion

        #region Local

        /// <summary>
        /// Synchronous read of the asset's sidecar file. It returns null when the file is absent,
        /// and Serialize.Read also yields null on I/O or parse errors.
        /// </summary>
        public static Asset ReadLocalAsset(string path)
        {
            // The suffix is appended to the full path, so a/b.fbx maps to a/b.fbx.asset_data~.
            string filePath = path + ".asset_data~";
            return !System.IO.File.Exists(filePath) ? null : Serialize.Read<Asset>(filePath);
        }

        public static async Task<Asset> ReadLocalAssetAsync(string path)
        {
            string filePath = path + ".asset_data~";

            // The existence check matters because Serialize opens files with OpenOrCreate. Without
            // it, a read of a missing asset would leave an empty file behind.
            if (!System.IO.File.Exists(filePath))
            {
                return null;
            }
            return await Serialize.ReadAsync<Asset>(filePath);
        }

        /// <summary>
        /// Overwrites any existing sidecar, and the success flag from Serialize.WriteAsync is
        /// dropped.
        /// </summary>
        public static async Task WriteLocalAssetAsync(Asset asset, string path)
        {
            string filePath = path + ".asset_data~";
            await Serialize.WriteAsync(asset, filePath);
        }

        /// <summary>
        /// Delete runs only when the file exists, so clearing an asset that was never written does
        /// nothing.
        /// </summary>
        public static void ClearLocalAsset(string path)
        {
            string filePath = path + ".asset_data~";
            System.IO.FileInfo file = new System.IO.FileInfo(filePath);
            if (file.Exists)
            {
                file.Delete();
            }
        }

        /// <summary>
        /// Works like ReadLocalAssetAsync but with the .node_data~ suffix; a missing file gives
        /// null without creating one.
        /// </summary>
        public static async Task<Node> ReadLocalNodeAsync(string path)
        {
            string filePath = path + ".node_data~";
            if (!System.IO.File.Exists(filePath))
            {
                return null;
            }
            return await Serialize.ReadAsync<Node>(filePath);
        }

        public static async Task WriteLocalNodeAsync(Node node, string path)
        {
            string filePath = path + ".node_data~";
            await Serialize.WriteAsync(node, filePath);
        }

        #endregion

        #region ExtraFunctions

        /// <summary>
        /// Removes only space characters, not tabs or newlines, before comparing. For example,
        /// {"A": 1} equals {"A":1}, and a null argument throws.
        /// </summary>
        public bool CompareMetaData(string metaData1, string metaData2)
        {
            return metaData1.Replace(" ", string.Empty) == metaData2.Replace(" ", string.Empty);
        }

        /// <summary>
        /// Builds the fragment "DataType":"&lt;dataType&gt;" and looks for it in the space-stripped
        /// metadata. For example, Course matches {"DataType": "Course"}, but Cour does not, because
        /// the closing quote is part of the fragment. dataType itself is not stripped, so a value
        /// containing spaces never matches.
        /// </summary>
        public bool CompareMetaDataType(string metaData, string dataType)
        {
            string type = "\"DataType\":\"" + dataType + "\"";
            return metaData.Replace(" ", string.Empty).Contains(type);
        }

        #endregion
    }
}
