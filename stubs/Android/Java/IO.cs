// Stand-in for the java.io readers the app uses to read a process's output line by line.
namespace Java.IO
{
    public class Reader : Java.Lang.Object
    {
        internal TextReader Text { get; init; }
    }

    public class InputStreamReader : Reader
    {
        public InputStreamReader(Stream @in) { Text = new StreamReader(@in); }
    }

    public class BufferedReader : Reader
    {
        public BufferedReader(Reader @in) { Text = @in.Text; }

        public string ReadLine() => Text.ReadLine();
    }
}
