/*
 * Finds the source folder of the caffeine package and checks whether each builder project under
 * BuilderProjectManager.ProjectRoot has a usable copy or link of it at
 * Builders/<platform>/Packages/caffeine. GetCaffeinePackagePath resolves the source, looking in
 * Library/PackageCache first and then in the project's Packages folder.
 * IsCaffeinePackageInstalledForPlatform accepts a real destination folder only when its
 * HashUtility checksum equals the source's, and accepts a symbolic link when it can be accessed. A
 * failed check removes the destination, so the method changes the disk as well as reporting on it.
 */
using System.IO;
using Caffeine.Utilities;
using UnityEngine;

namespace Caffeine.Editor.Management
{
    /// <summary>
    /// Has only static members, so callers use it without creating an instance.
    /// </summary>
    public class PackageManager
    {
        /// <summary>
        /// Returns a folder path ending in "/", or null when neither the project root nor the
        /// Assets folder can be found. Example: with dataPath /proj/Assets and a cache folder
        /// /proj/Library/PackageCache/com.caffeineX, the result is
        /// /proj/Library/PackageCache/com.caffeineX/.
        /// </summary>
        public static string GetCaffeinePackagePath()
        {
            // Application.dataPath is the project's Assets folder, so its parent is the project
            // root that holds Library and Packages.
            DirectoryInfo parentDir = Directory.GetParent(Application.dataPath);

            if(parentDir != null && parentDir.Exists)
            {
                // The Unity package cache lives in Library/PackageCache under the project root.
                string PackageCachePath = Path.Combine(parentDir.FullName, "Library", "PackageCache");

                // The wildcard matches any cache folder whose name starts with com.caffeine. If
                // several match, the first entry in the listing is used, and this code does not
                // sort that listing.
                string[] caffeinePackageCachePath = Directory.GetDirectories(PackageCachePath, "com.caffeine*");

                if(caffeinePackageCachePath.Length > 0)
                {
                    // The trailing slash lets callers append file names directly. The fallback
                    // branch below also ends its path in a slash.
                    string caffeineVersionPath = caffeinePackageCachePath[0] + "/";
                    return caffeineVersionPath;
                }
                else
                {
                    // No cached copy was found, so fall back to a package inside the project, such
                    // as /proj/Packages/caffeine/.
                    DirectoryInfo currentDir = new DirectoryInfo(Application.dataPath);

                    if(currentDir.Exists)
                    {
                        // FullName uses the platform's separator, and the suffix uses forward
                        // slashes, so on Windows the result mixes both kinds of separator.
                        return currentDir.Parent?.FullName + "/Packages/caffeine/";
                    }
                    else
                    {
                        // Reached only when the Assets folder itself does not exist.
                        return null;
                    }
                }
            }
            else
            {
                // Without a project root there is nowhere to search, so the caller gets null
                // instead of a path.
                return null;
            }
        }

        /// <summary>
        /// Returns true only when the platform's builder project already holds an acceptable
        /// caffeine package. Each listed platform runs the same steps with only the folder name
        /// changed: create the Packages folder if needed, then inspect Packages/caffeine inside it.
        /// Every branch of each case ends in a return, so no case falls through to the next. A
        /// false result after a failed check comes after a removal call, which leaves the
        /// destination ready to be filled again.
        /// </summary>
        public static bool IsCaffeinePackageInstalledForPlatform(BuilderProjectManager.Platforms platform)
        {
            // The result depends only on the platform value and the current state of the disk. No
            // cached answer is kept between calls.
            switch(platform)
            {
                case BuilderProjectManager.Platforms.Win:
                    string winPackagesDirectory = Path.Combine(BuilderProjectManager.ProjectRoot, "Builders", "Win", "Packages");
                    // CreateDirectory also makes any missing parent folders and does nothing when
                    // the folder already exists. This lets the check run on a fresh Builders tree.
                    Directory.CreateDirectory(winPackagesDirectory);
                    // Example: with ProjectRoot /work/game, this path is
                    // /work/game/Builders/Win/Packages/caffeine.
                    string winCaffeineDestinationPath = Path.Combine(BuilderProjectManager.ProjectRoot, "Builders", "Win", "Packages", "caffeine");
                    // A missing destination just means "not installed". Nothing is created or
                    // removed in that case.
                    if(Directory.Exists(winCaffeineDestinationPath))
                    {
                        // A folder that is not symbolic is treated as a full copy, so it must be
                        // compared with the source package.
                        if(!FileAndDirectoryUtilities.IsSymbolic(winCaffeineDestinationPath))
                        {
                            // Both sides go through the same helper, so the two checksum strings
                            // can be compared directly.
                            string winPackageChecksum = HashUtility.GetPackageChecksumForPackagePath(GetCaffeinePackagePath());
                            string winCaffeineDestinationChecksum = HashUtility.GetPackageChecksumForPackagePath(winCaffeineDestinationPath);

                            // String equality is ordinal, so checksums must match exactly,
                            // including letter case.
                            if(winPackageChecksum == winCaffeineDestinationChecksum)
                            {
                                return true;
                            }
                            else
                            {
                                // A copy that differs is removed before returning false, so the
                                // next install does not have to clear it first.
                                FileAndDirectoryUtilities.RemoveDirectoryAtPath(winCaffeineDestinationPath);
                                return false;
                            }
                        }
                        else
                        {
                            // A link has no content of its own to hash, so it is accepted when its
                            // target can be reached.
                            if(FileAndDirectoryUtilities.IsDirectoryAccessible(winCaffeineDestinationPath))
                            {
                                return true;
                            }
                            else
                            {
                                // An unreachable link is removed so that it can be created again.
                                FileAndDirectoryUtilities.RemoveDirectoryAtPath(winCaffeineDestinationPath);
                                return false;
                            }
                        }

                    }
                    else
                    {
                        // Reached when Packages/caffeine does not exist, even though Packages
                        // itself was just created.
                        return false;
                    }
                    
                // Runs the same steps as the Win case against Builders/Mac/Packages/caffeine.
                case BuilderProjectManager.Platforms.Mac:
                    string macPackagesDirectory = Path.Combine(BuilderProjectManager.ProjectRoot, "Builders", "Mac", "Packages");
                    Directory.CreateDirectory(macPackagesDirectory);
                    string caffeineMacDestinationPath = Path.Combine(BuilderProjectManager.ProjectRoot, "Builders", "Mac", "Packages", "caffeine");
                    if(Directory.Exists(caffeineMacDestinationPath))
                    {
                        if(!FileAndDirectoryUtilities.IsSymbolic(caffeineMacDestinationPath))
                        {
                            // Checksums are computed for both folders on every call, so the cost
                            // grows with the package's size.
                            string macPackageChecksum = HashUtility.GetPackageChecksumForPackagePath(GetCaffeinePackagePath());
                            string macCaffeineDestinationChecksum = HashUtility.GetPackageChecksumForPackagePath(caffeineMacDestinationPath);

                            if(macPackageChecksum == macCaffeineDestinationChecksum)
                            {
                                return true;
                            }
                            else
                            {
                                // Removes the Mac copy that differs from the source.
                                FileAndDirectoryUtilities.RemoveDirectoryAtPath(caffeineMacDestinationPath);
                                return false;
                            }
                        }
                        else
                        {
                            if(FileAndDirectoryUtilities.IsDirectoryAccessible(caffeineMacDestinationPath))
                            {
                                return true;
                            }
                            else
                            {
                                // Removes the Mac link that cannot be accessed.
                                FileAndDirectoryUtilities.RemoveDirectoryAtPath(caffeineMacDestinationPath);
                                return false;
                            }
                        }

                    }
                    else
                    {
                        return false;
                    }

                // Runs the same steps as the Win case against Builders/Android/Packages/caffeine.
                case BuilderProjectManager.Platforms.Android:
                    string androidPackagesDirectory = Path.Combine(BuilderProjectManager.ProjectRoot, "Builders", "Android", "Packages");
                    Directory.CreateDirectory(androidPackagesDirectory);
                    string caffeineAndroidDestinationPath = Path.Combine(BuilderProjectManager.ProjectRoot, "Builders", "Android", "Packages", "caffeine");
                    if(Directory.Exists(caffeineAndroidDestinationPath))
                    {
                        if(!FileAndDirectoryUtilities.IsSymbolic(caffeineAndroidDestinationPath))
                        {
                            string androidPackageChecksum = HashUtility.GetPackageChecksumForPackagePath(GetCaffeinePackagePath());
                            string androidCaffeineDestinationChecksum = HashUtility.GetPackageChecksumForPackagePath(caffeineAndroidDestinationPath);

                            if(androidPackageChecksum == androidCaffeineDestinationChecksum)
                            {
                                return true;
                            }
                            else
                            {
                                // Removes the Android copy that differs from the source.
                                FileAndDirectoryUtilities.RemoveDirectoryAtPath(caffeineAndroidDestinationPath);
                                return false;
                            }
                        }
                        else
                        {
                            if(FileAndDirectoryUtilities.IsDirectoryAccessible(caffeineAndroidDestinationPath))
                            {
                                return true;
                            }
                            else
                            {
                                // Removes the Android link that cannot be accessed.
                                FileAndDirectoryUtilities.RemoveDirectoryAtPath(caffeineAndroidDestinationPath);
                                return false;
                            }
                        }

                    }
                    else
                    {
                        return false;
                    }
                // Runs the same steps as the Win case against Builders/iOS/Packages/caffeine.
                case BuilderProjectManager.Platforms.iOS:
                    string iOSPackagesDirectory = Path.Combine(BuilderProjectManager.ProjectRoot, "Builders", "iOS", "Packages");
                    Directory.CreateDirectory(iOSPackagesDirectory);
                    string caffeineiOSDestinationPath = Path.Combine(BuilderProjectManager.ProjectRoot, "Builders", "iOS", "Packages", "caffeine");
                    if(Directory.Exists(caffeineiOSDestinationPath))
                    {
                        if(!FileAndDirectoryUtilities.IsSymbolic(caffeineiOSDestinationPath))
                        {
                            string iOSPackageChecksum = HashUtility.GetPackageChecksumForPackagePath(GetCaffeinePackagePath());
                            string iOSCaffeineDestinationChecksum = HashUtility.GetPackageChecksumForPackagePath(caffeineiOSDestinationPath);

                            if(iOSPackageChecksum == iOSCaffeineDestinationChecksum)
                            {
                                return true;
                            }
                            else
                            {
                                // Removes the iOS copy that differs from the source.
                                FileAndDirectoryUtilities.RemoveDirectoryAtPath(caffeineiOSDestinationPath);
                                return false;
                            }
                        }
                        else
                        {
                            if(FileAndDirectoryUtilities.IsDirectoryAccessible(caffeineiOSDestinationPath))
                            {
                                return true;
                            }
                            else
                            {
                                // Removes the iOS link that cannot be accessed.
                                FileAndDirectoryUtilities.RemoveDirectoryAtPath(caffeineiOSDestinationPath);
                                return false;
                            }
                        }

                    }
                    else
                    {
                        return false;
                    }
                // Runs the same steps as the Win case against
                // Builders/Standalone/Packages/caffeine.
                case BuilderProjectManager.Platforms.Standalone:
                    string standalonePackagesDirectory = Path.Combine(BuilderProjectManager.ProjectRoot, "Builders", "Standalone", "Packages");
                    Directory.CreateDirectory(standalonePackagesDirectory);
                    string caffeineStandaloneDestinationPath = Path.Combine(BuilderProjectManager.ProjectRoot, "Builders", "Standalone", "Packages", "caffeine");
                    if(Directory.Exists(caffeineStandaloneDestinationPath))
                    {
                        if(!FileAndDirectoryUtilities.IsSymbolic(caffeineStandaloneDestinationPath))
                        {
                            string standalonePackageChecksum = HashUtility.GetPackageChecksumForPackagePath(GetCaffeinePackagePath());
                            string standaloneDestinationChecksum = HashUtility.GetPackageChecksumForPackagePath(caffeineStandaloneDestinationPath);

                            if(standalonePackageChecksum == standaloneDestinationChecksum)
                            {
                                return true;
                            }
                            else
                            {
                                // Removes the Standalone copy that differs from the source.
                                FileAndDirectoryUtilities.RemoveDirectoryAtPath(caffeineStandaloneDestinationPath);
                                return false;
                            }
                        }
                        else
                        {
                            if(FileAndDirectoryUtilities.IsDirectoryAccessible(caffeineStandaloneDestinationPath))
                            {
                                return true;
                            }
                            else
                            {
                                // Removes the Standalone link that cannot be accessed.
                                FileAndDirectoryUtilities.RemoveDirectoryAtPath(caffeineStandaloneDestinationPath);
                                return false;
                            }
                        }

                    }
                    else
                    {
                        return false;
                    }
                // Runs the same steps as the Win case against Builders/VisionOS/Packages/caffeine.
                case BuilderProjectManager.Platforms.VisionOS:
                    string visionOSPackagesDirectory = Path.Combine(BuilderProjectManager.ProjectRoot, "Builders", "VisionOS", "Packages");
                    Directory.CreateDirectory(visionOSPackagesDirectory);
                    string caffeineVisionOSDestinationPath = Path.Combine(BuilderProjectManager.ProjectRoot, "Builders", "VisionOS", "Packages", "caffeine");
                    if(Directory.Exists(caffeineVisionOSDestinationPath))
                    {
                        if(!FileAndDirectoryUtilities.IsSymbolic(caffeineVisionOSDestinationPath))
                        {
                            string visionOSPackageChecksum = HashUtility.GetPackageChecksumForPackagePath(GetCaffeinePackagePath());
                            string visionOSCaffeineDestinationChecksum = HashUtility.GetPackageChecksumForPackagePath(caffeineVisionOSDestinationPath);

                            if(visionOSPackageChecksum == visionOSCaffeineDestinationChecksum)
                            {
                                return true;
                            }
                            else
                            {
                                // Removes the VisionOS copy that differs from the source.
                                FileAndDirectoryUtilities.RemoveDirectoryAtPath(caffeineVisionOSDestinationPath);
                                return false;
                            }
                        }
                        else
                        {
                            if(FileAndDirectoryUtilities.IsDirectoryAccessible(caffeineVisionOSDestinationPath))
                            {
                                return true;
                            }
                            else
                            {
                                // Removes the VisionOS link that cannot be accessed.
                                FileAndDirectoryUtilities.RemoveDirectoryAtPath(caffeineVisionOSDestinationPath);
                                return false;
                            }
                        }

                    }
                    else
                    {
                        return false;
                    }
                // Any other Platforms value is reported as not installed, and the disk is not
                // touched.
                default:
                    return false;
            }
        }
    }
}
