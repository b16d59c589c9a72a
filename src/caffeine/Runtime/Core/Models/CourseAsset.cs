/*
 * Pairs the local and remote copies of one asset with the local file path, and works out from
 * their versions whether the local copy is out of date.
 */
namespace Caffeine.Runtime.Core.Models
{
    public class CourseAsset
    {
        public Asset LocalAsset;
        public Asset RemoteAsset;
        public string LocalFullFilePath;

        public bool IsExpired
        {
            // If the local copy is missing, this is true only when the remote copy is also
            // missing. If the remote copy is missing, it is false. Otherwise it compares versions:
            // local 3 and remote 4 gives true, while 4 and 4 gives false.
            get
            {
                if (LocalAsset == null)
                    return RemoteAsset == null;
                if (RemoteAsset == null) return false;
                return LocalAsset.Version < RemoteAsset.Version;
            }
        }

        public bool IsLocal => LocalAsset != null;

        public CourseAsset(Asset localAsset, Asset remoteAsset, string localFullFilePath)
        {
            LocalAsset = localAsset;
            RemoteAsset = remoteAsset;
            LocalFullFilePath = localFullFilePath;
        }
    }
}
