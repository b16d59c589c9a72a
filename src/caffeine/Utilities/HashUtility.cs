using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Caffeine.Utilities
{
    /// <summary>
    /// MD5 checksums as lower-case hex, of one file or of a whole package folder.
    /// </summary>
    public static class HashUtility
    {
        public static string GetMD5ChecksumFromFilePath(string path)
        {
            using var md5 = MD5.Create();
            using var stream = File.OpenRead(path);
            return ToHex(md5.ComputeHash(stream));
        }

        /// <summary>
        /// Hashes every file's relative path and contents in path order, so two copies of a package
        /// get the same checksum wherever they sit. A missing folder gives null.
        /// </summary>
        public static string GetPackageChecksumForPackagePath(string path)
        {
            if (path == null || !Directory.Exists(path)) return null;
            using var md5 = MD5.Create();
            foreach (var file in Directory.GetFiles(path, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                var name = Encoding.UTF8.GetBytes(Path.GetRelativePath(path, file).Replace('\\', '/'));
                md5.TransformBlock(name, 0, name.Length, null, 0);
                var contents = File.ReadAllBytes(file);
                md5.TransformBlock(contents, 0, contents.Length, null, 0);
            }
            md5.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
            return ToHex(md5.Hash);
        }

        private static string ToHex(byte[] hash) => Convert.ToHexString(hash).ToLowerInvariant();
    }
}
