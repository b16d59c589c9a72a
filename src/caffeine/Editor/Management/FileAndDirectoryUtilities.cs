using System;
using System.IO;

namespace Caffeine.Editor.Management
{
    /// <summary>
    /// File and folder clean-up for the builder projects; each call is a no-op on a missing path.
    /// </summary>
    public static class FileAndDirectoryUtilities
    {
        public static void DeleteFileAtPath(string path)
        {
            if (File.Exists(path)) File.Delete(path);
        }

        /// <summary>
        /// False for a link whose target is gone, or a folder that cannot be listed.
        /// </summary>
        public static bool IsDirectoryAccessible(string path)
        {
            try
            {
                Directory.EnumerateFileSystemEntries(path);
                return true;
            }
            catch (IOException) { return false; }
            catch (System.UnauthorizedAccessException) { return false; }
        }

        public static bool IsSymbolic(string path)
        {
            return new DirectoryInfo(path).LinkTarget != null;
        }

        /// <summary>
        /// Empties the folder and keeps it; false when something in it could not be removed.
        /// </summary>
        public static bool RemoveAllFilesAndDirectoriesInPath(string path)
        {
            if (!Directory.Exists(path)) return true;
            try
            {
                foreach (var file in Directory.GetFiles(path)) File.Delete(file);
                foreach (var directory in Directory.GetDirectories(path)) RemoveDirectoryAtPath(directory);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public static void RemoveAllFilesInDirectoryPath(string path)
        {
            if (!Directory.Exists(path)) return;
            foreach (var file in Directory.GetFiles(path)) File.Delete(file);
        }

        /// <summary>
        /// Removes a link without touching its target, or a folder with everything in it.
        /// </summary>
        public static void RemoveDirectoryAtPath(string path)
        {
            var directory = new DirectoryInfo(path);
            if (directory.LinkTarget != null) directory.Delete();
            else if (directory.Exists) directory.Delete(true);
        }
    }
}
