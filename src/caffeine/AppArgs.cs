using System;
using System.IO;

namespace caffeine
{
    /// <summary>
    /// Command-line switches: --show-window opens the main window on relaunch, --diagnostics
    /// [dir] writes lobby-card diagnostics (to a "diagnostics" folder under the logs by default).
    /// </summary>
    public static class AppArgs
    {
        public static bool ShowWindow { get; set; }
        public static bool Diagnostics { get; set; }
        public static string DiagnosticsDir { get; set; }

        public static void Parse(string[] args, string logDirectory)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].Equals("--show-window", StringComparison.OrdinalIgnoreCase))
                {
                    ShowWindow = true;
                }
                else if (args[i].Equals("--diagnostics", StringComparison.OrdinalIgnoreCase))
                {
                    Diagnostics = true;
                    if (i + 1 < args.Length && !args[i + 1].StartsWith("--"))
                    {
                        DiagnosticsDir = args[++i];
                    }
                }
            }
            DiagnosticsDir = DiagnosticsDir ?? Path.Combine(logDirectory, "diagnostics");
        }
    }
}
