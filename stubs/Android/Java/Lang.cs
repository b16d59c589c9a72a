// Stand-in for the java.lang classes the app calls through .NET for Android's bindings:
// Object, Class, Runtime, Process and SecurityException.
namespace Java.Lang
{
    /// <summary>Root of every bound type; an int converts to it, as the bindings allow for varargs.</summary>
    public class Object
    {
        private readonly object value;

        public Object() { }

        private Object(object value) { this.value = value; }

        public static implicit operator Object(int value) => new Object(value);

        public override string ToString() => value?.ToString() ?? base.ToString();
    }

    public sealed class Class : Object
    {
        private Class(Type type) { Type = type; }

        internal Type Type { get; }

        public static Class FromType(Type type) => new Class(type);
    }

    public sealed class Runtime : Object
    {
        private static readonly Runtime runtime = new Runtime();

        public static Runtime GetRuntime() => runtime;

        /// <summary>Really starts the command, split on spaces as Runtime.exec does; a missing program throws.</summary>
        public Process Exec(string command)
        {
            var parts = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var info = new System.Diagnostics.ProcessStartInfo(parts[0], parts[1..]) { RedirectStandardOutput = true };
            return new Process(System.Diagnostics.Process.Start(info));
        }
    }

    public sealed class Process : Object
    {
        private readonly System.Diagnostics.Process process;

        internal Process(System.Diagnostics.Process process) { this.process = process; }

        public Stream InputStream => process.StandardOutput.BaseStream;
    }

    public class SecurityException : Exception
    {
        public SecurityException(string message) : base(message) { }
    }
}
