/*
 * A BuildTask whose constructor sets the build target to Android.
 */
using UnityEditor;

namespace Caffeine.Editor.Management.Processes
{
    public class AndroidProcess : BuildTask
    {
        public AndroidProcess() : base()
        {
            BuildTarget = BuildTarget.Android;
        }
    }
}
