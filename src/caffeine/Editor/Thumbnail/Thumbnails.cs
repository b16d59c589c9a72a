/*
 * Removes cached .snapshot thumbnail files from the course and template node directories, and does
 * nothing unless a session is active.
 */
using System;
using System.IO;
using Caffeine.Editor.Nodes;
using Caffeine.Auth.Tools;
using UnityEngine;

namespace Caffeine.Editor.Thumbnail
{
    public static class Thumbnails
    {
        private static void DeleteSnapshots()
        {
            try
            {
                if (!Session.Active) return;

                var directory = CourseNodeUpdater.COURSES_NODE_PATH;
                if (string.IsNullOrEmpty(directory)) return;

                if (Directory.Exists(directory))
                {
                    // Only top-level files matching *.snapshot are removed; the directory itself
                    // stays.
                    var files = Directory.GetFiles(directory, "*.snapshot");
                    foreach (var file in files)
                    {
                        if (File.Exists(file))
                        {
                            File.Delete(file);
                        }
                    }
                }
                
                var templatesDirectory = TemplatesNodeUpdater.TEMPLATES_NODE_PATH;
                // An empty templates path returns here, after the course files have already been
                // deleted.
                if (string.IsNullOrEmpty(templatesDirectory)) return;

                if (Directory.Exists(templatesDirectory))
                {
                    var files = Directory.GetFiles(templatesDirectory, "*.snapshot");
                    foreach (var file in files)
                    {
                        if (File.Exists(file))
                        {
                            File.Delete(file);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Writes the exception to the console, then rethrows it with its original stack
                // trace.
                Console.WriteLine(e);
                throw;
            }
        }
    }
}
