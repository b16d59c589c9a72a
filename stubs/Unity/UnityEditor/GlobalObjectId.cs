// Stand-in for Unity's GlobalObjectId (UnityEditor): an object's asset GUID and instance id.
namespace UnityEditor
{
    public struct GlobalObjectId
    {
        public GUID assetGUID { get; private set; }
        public ulong targetObjectId { get; private set; }
        public int identifierType => 1;
        /// <summary>
        /// Unity stores the local file id here; this stub stores the instance id.
        /// </summary>
        public static GlobalObjectId GetGlobalObjectIdSlow(UnityEngine.Object targetObject)
            => new GlobalObjectId
            {
                assetGUID = new GUID(AssetDatabase.AssetPathToGUID(AssetDatabase.GetAssetPath(targetObject))),
                targetObjectId = (ulong)targetObject.GetInstanceID()
            };
        public override string ToString() => $"GlobalObjectId_V1-2-{assetGUID}-{targetObjectId}-0";
    }
}
