/*
 * Its constructor fixes the build target to 64-bit Windows standalone.
 */
using UnityEditor;

namespace Caffeine.Editor.Management.Processes {
    public class WinProcess : BuildTask {
        public WinProcess() {
            BuildTarget = BuildTarget.StandaloneWindows64;
        }
    }
}
