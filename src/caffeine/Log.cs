/*
 * Provides a one-shot flag, logging that forwards each message with its source file and line to
 * the broadcast DLL, log rotation and upload, a length-prefixed string format over a stream, and a
 * named-pipe server that prints what it receives. Rotation asks the DLL to rotate into the upload
 * file, and only when that succeeds is the file uploaded and deleted. PipeServer decodes each
 * client's message through StringStream.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Net.Http;
using System.Threading;
using System.Runtime.CompilerServices;

namespace caffeine
{
    /// <summary>
    /// Lets exactly one caller through across threads: the first ShouldCall read flips the state to
    /// Up and returns true, and every later read returns false.
    /// </summary>
    public class Once
    {
        private const Int32 Down = 0;
        private const Int32 Up = 1;
        private Int32 _state = Down;

        public Boolean ShouldCall
        {
            get
            {
                // Exchange is atomic, so two threads reading at once cannot both see Down.
                return (Interlocked.Exchange(ref _state, Up) == Down);
            }
        }
    }

    public class Log
    {
        public const string kLogFilename = "caffeine.log";
        public const string kUploadFilename = "caffeine_upload.log";

        // Consider updating BroadcastDll.cs if these functions are changed.
        public static void Debug(string msg, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            BroadcastDll.BroadcastLogMessage(BroadcastDll.LogSeverity.Debug, msg, file, line);
        }

        public static void Info(string msg, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            BroadcastDll.BroadcastLogMessage(BroadcastDll.LogSeverity.Info, msg, file, line);
        }

        public static void Error(string msg, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            BroadcastDll.BroadcastLogMessage(BroadcastDll.LogSeverity.Error, msg, file, line);
        }

        public static void RotateLogFile()
        {
            // Skips rotation and upload entirely when log upload is disabled in the configuration.
            if (AppConfig.SharedInstance.DisableLogUpload) { return; }

            string logFilename = Path.Combine(App.LogDirectory, kUploadFilename);
            if (BroadcastDll.BroadcastRotateLogFile(logFilename))
            {
                // The upload starts only when the DLL reports a rotated file. It is not awaited,
                // so this method returns before the upload finishes.
                UploadLogFileAsync(logFilename, remove: true);
            }
        }

        public static async void UploadLogFileAsync(string logFilename, Boolean remove = false)
        {
            String filename = Path.Combine(new string[] { App.LogDirectory, logFilename } );

            if (File.Exists(filename))
            {
                // ReadWrite sharing lets other writers keep the file open while it is streamed.
                using (var stream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var content = new StreamContent(stream);
                    // The uploaded object is named log_ followed by the current UTC time in
                    // AWSSafeDateString form.
                    if (await FileUpload.UploadContent("log", $"log_{DateUtilities.AWSSafeDateString(DateTime.UtcNow)}", content) == false)
                    {
                        if (remove) 
                        { 
                            Error($"Failed to upload file {logFilename}, it will be deleted, information therein will be lost."); 
                        }
                        else
                        { 
                            Error($"Failed to upload file {logFilename}"); 
                        }
                    }
                }

                // With remove set, the file is deleted after the upload attempt whether or not it
                // succeeded, as the error above states.
                if (remove)
                {
                    File.Delete(filename);
                }
            }
        }
    }

    /// <summary>
    /// Frames UTF-16 strings behind a two-byte big-endian byte count; Read and Write use the same
    /// format.
    /// </summary>
    public class StringStream
    {
        Stream _stream;
        System.Text.UnicodeEncoding _streamEncoding;
        public StringStream(Stream stream)
        {
            _stream = stream;
            _streamEncoding = new System.Text.UnicodeEncoding();
        }

        public string Read()
        {
            int length = 0;
            // ReadByte returns -1 at end of stream.
            int high = _stream.ReadByte();
            int low = _stream.ReadByte();
            if (high < 0 || low < 0)
                throw new EndOfStreamException();
            // For example, prefix bytes 0x01 and 0x04 give 260 bytes, which decode to 130 UTF-16
            // characters.
            length = high * 256 + low;
            byte[] input = new byte[length];
            int offset = 0;
            // Read may return fewer bytes than requested, so this loops until the whole payload
            // arrives. A zero-byte read means the peer closed early.
            while (offset < length)
            {
                int count = _stream.Read(input, offset, length - offset);
                if (count == 0)
                    throw new EndOfStreamException();
                offset += count;
            }
            return _streamEncoding.GetString(input);
        }

        public int Write(string message)
        {
            byte[] bytes = _streamEncoding.GetBytes(message);
            int length = bytes.Length;
            // The prefix holds at most 65535, so a longer encoding is cut to that many bytes. The
            // return value still counts the full encoded length plus the two prefix bytes.
            if (length > UInt16.MaxValue)
                length = UInt16.MaxValue;
            // The string "hi" encodes to 4 bytes, so the prefix bytes written are 0 and 4.
            _stream.WriteByte((byte)(length / 256));
            _stream.WriteByte((byte)(length & 255));
            _stream.Write(bytes, 0, length);
            _stream.Flush();
            return bytes.Length + 2;
        }
    }

    public class PipeServer
    {
        /// <summary>
        /// Shared instance on the pipe named CaffeinePipe; Listen must be called to start serving.
        /// </summary>
        public static PipeServer HookServer = new PipeServer("CaffeinePipe");

        string _name;
        Thread _server;
        bool _running = true;

        public PipeServer(string name)
        {
            _name = name;
        }

        // Spin up server thread
        public void Listen()
        {
            _server = new Thread(_Server);
            _server.Start();
        }

        // Spin down server thread
        public void Stop()
        {
            // Only clears the flag. The loop checks it between connections, so a thread blocked in
            // WaitForConnection keeps waiting until a client connects.
            _running = false;
        }

        void _Server(object data)
        {
            // A value of -1 allows the maximum number of server instances, but this thread serves
            // one client at a time.
            NamedPipeServerStream pipe = new NamedPipeServerStream(_name, PipeDirection.InOut, -1);
            while (_running)
            {
                pipe.WaitForConnection();

                try
                {
                    StringStream ss = new StringStream(pipe);
                    string input = ss.Read();
                    
                    lock (this)
                    {
                        Console.WriteLine(input);
                    }

                    // Disconnecting frees the pipe so the next loop pass can accept another
                    // client.
                    pipe.Disconnect();
                }
                catch (IOException e)
                {
                    Console.WriteLine(string.Format("PipeServer failed with exception [{0}]", e));
                    // Any IOException, including an early end of stream, ends the loop, and the
                    // pipe is then closed.
                    _running = false;
                }
            }

            pipe.Close();
        }
    }
}
