/*
 * Its constructor sets the build target to visionOS.
 */
using UnityEditor;

namespace Caffeine.Editor.Management.Processes {
    public class VisionOSProcess : BuildTask {
        public VisionOSProcess() {
            BuildTarget = BuildTarget.VisionOS;
        }
    }
}
