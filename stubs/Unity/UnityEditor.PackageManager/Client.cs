// Stand-in for Unity's Package Manager client (UnityEditor.PackageManager): a package list kept in memory;
// Add installs the named package at once, and a package that is new or of another version is followed by the
// editor's domain reload on the next update; List returns what is installed. No registry is contacted.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEditor.PackageManager
{
    public enum StatusCode { InProgress, Success, Failure }
    public class Error { public string message; }
    public class PackageInfo { public string name; public string version; }
    public class PackageCollection : IEnumerable<PackageInfo>
    {
        readonly List<PackageInfo> packages;
        public PackageCollection(IEnumerable<PackageInfo> packages) { this.packages = packages.ToList(); }
        public IEnumerator<PackageInfo> GetEnumerator() => packages.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
    namespace Requests
    {
        public abstract class Request
        {
            public bool IsCompleted => Status != StatusCode.InProgress;
            public StatusCode Status { get; internal set; }
            public Error Error { get; internal set; }
        }
        public abstract class Request<T> : Request { public T Result { get; internal set; } }
        public class AddRequest : Request<PackageInfo> { }
        public class ListRequest : Request<PackageCollection> { }
    }
    public static class Client
    {
        static readonly List<PackageInfo> installed = new List<PackageInfo>();
        public static Requests.AddRequest Add(string identifier)
        {
            var parts = identifier.Split('@');
            var package = installed.FirstOrDefault(p => p.name == parts[0]);
            var changed = package == null || parts.Length > 1 && parts[1] != package.version;
            if (package == null) installed.Add(package = new PackageInfo { name = parts[0] });
            package.version = parts.Length > 1 ? parts[1] : package.version;
            if (changed) EditorApplication.delayCall += AssemblyReloadEvents.Reload;
            return new Requests.AddRequest { Status = StatusCode.Success, Result = package };
        }
        public static Requests.ListRequest List(bool offlineMode = false)
            => new Requests.ListRequest { Status = StatusCode.Success, Result = new PackageCollection(installed) };
    }
}
