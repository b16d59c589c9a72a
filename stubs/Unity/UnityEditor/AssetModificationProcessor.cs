// Stand-in for Unity's AssetModificationProcessor (UnityEditor): a base class whose static messages the editor
// calls when assets are saved, moved or deleted; the stand-in calls none of them by itself.
namespace UnityEditor
{
    public class AssetModificationProcessor { }
    public enum AssetMoveResult { DidNotMove, FailedMove, DidMove }
    public enum AssetDeleteResult { DidNotDelete, FailedDelete, DidDelete }
}
