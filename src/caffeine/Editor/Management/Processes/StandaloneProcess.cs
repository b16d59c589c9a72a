/*
 * Chooses the build target from the host OS: standalone macOS on macOS, and 64-bit Windows
 * standalone on every other OS.
 */
using UnityEditor;
using System.Runtime.InteropServices;

namespace Caffeine.Editor.Management.Processes {
    public class StandaloneProcess : StandaloneBuildTask {
        public StandaloneProcess() {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) {
                BuildTarget = BuildTarget.StandaloneOSX;
            }
            
            else {
                BuildTarget = BuildTarget.StandaloneWindows64;
            }
        }
    }
}
