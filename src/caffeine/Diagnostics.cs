/*
 * When AppArgs.Diagnostics is on, records lobby card uploads in the diagnostics directory. Each
 * success saves the JPEG bytes as a numbered file and appends a CSV row, and each failure appends
 * an error row. The static constructor runs before the first log call: it creates the directory,
 * builds a per-run ID from the current time and writes the CSV header. If any of that throws,
 * diagnostics are switched off globally, so both log methods become no-ops.
 */
using System;
using System.IO;
using System.Text;

namespace caffeine {
  public static class Diagnostics {
    private static string lobbyCardLog = null;
    private static int lobbyCardUploadIndex = 0;
    private static string instanceID = null;

    static Diagnostics() {
      if (AppArgs.Diagnostics) {
        try {
          if (!Directory.Exists(AppArgs.DiagnosticsDir)) {
            Directory.CreateDirectory(AppArgs.DiagnosticsDir);
          }

          // The "hh" pattern is a 12-hour clock with no AM/PM marker; the ID only prefixes this
          // run's file names.
          instanceID = DateTime.Now.ToString("yyyyMMddhhmmssfff") ?? "";
          lobbyCardUploadIndex = 0;
          lobbyCardLog = Path.Combine(AppArgs.DiagnosticsDir, instanceID + "-lobbycard-log.csv");
          using (var file = File.Open(lobbyCardLog, FileMode.Create))
          using (var writer = new StreamWriter(file, Encoding.UTF8)) {
            writer.WriteLine("Timestamp,Status,Reason,Url,Filename,Number of bytes");
          }
        } catch (Exception e) {
          AppArgs.Diagnostics = false;
          Log.Error("Unable to initialize Diagnostics: " + e.Message);
        }
      }
    }

    public static void LogLobbyCardSuccess(string url, byte[] jpegBytes) {
      if (!AppArgs.Diagnostics) { return; }
      try {
        // Successes and failures share this counter, so image numbers skip failed uploads. For
        // example, a success, a failure and a success produce files 0001 and 0003.
        lobbyCardUploadIndex++;
        var filename = instanceID + "-lobbycard-" + lobbyCardUploadIndex.ToString("0000") + ".jpg";
        var filepath = Path.Combine(AppArgs.DiagnosticsDir, filename);
        using (var sourceStream = new MemoryStream(jpegBytes))
        using (var file = File.Open(filepath, FileMode.Create)) {
          sourceStream.CopyTo(file);
        }

        using (var file = File.Open(lobbyCardLog, FileMode.Append))
        using (var writer = new StreamWriter(file, Encoding.UTF8)) {
          // Success rows leave the Reason column empty; failure rows leave the Url, Filename and
          // byte-count columns empty.
          writer.WriteLine(string.Format("{0},Sent,,\"{1}\",\"{2}\",{3}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), url, filename, jpegBytes.Length));
        }
      } catch (Exception e) {
        Log.Error("LogLobbyCardSuccess Failed: " + e.Message);
      }
    }

    public static void LogLobbyCardFailure(string reason) {
      if (!AppArgs.Diagnostics) { return; }
      try {
        lobbyCardUploadIndex++;
        using (var file = File.Open(lobbyCardLog, FileMode.Append))
        using (var writer = new StreamWriter(file, Encoding.UTF8)) {
          writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + ",Error,\"" + reason + "\",,,");
        }
      } catch (Exception e) {
        Log.Error("LogLobbyCardFailure Failed: " + e.Message);
      }
    }
  }
}
