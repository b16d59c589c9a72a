/*
 * Serializable record of an app release: ids and names, download proxy URL, release date, version
 * code and name, notes, and a required-update flag.
 */
using System;

namespace Caffeine.Runtime.Core.Models
{
    [Serializable]
    public class AppDetails
    {
        public int AppID;
        public string AppName;
        public string AppStoreName;
        public string DownloadProxyURL;
        public DateTime ReleaseDate;
        public bool UpdateIsRequired;
        public int VersionCode;
        public string VersionName;
        public string VersionNotesTMP;
    }
}
