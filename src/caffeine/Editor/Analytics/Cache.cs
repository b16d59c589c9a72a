using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Caffeine.Runtime.Analytics;
using static Caffeine.Auth.Tools.Session;
using Caffeine.Runtime.Core.Models;
using Caffeine.Services;
using Caffeine.Services.Analytics.Requests;
using Caffeine.Auth.Models;

using Newtonsoft.Json;

using UnityEditor;

using Debug = UnityEngine.Debug;
using Application = UnityEngine.Application;

namespace Caffeine.Editor.Analytics
{
    public static class Cache
    {
        private static List<Topic> _topics;
        public static List<Topic> Topics => _topics ?? (_topics = new List<Topic>());

        private static List<Caffeine.Runtime.Analytics.Analytic> _analytics;
        public static List<Analytic> Analytics => _analytics ?? (_analytics = new List<Analytic>());

        public static Action CacheInitialized;
        public static bool IsRefreshing = false;

        public static void Init()
        {
            // Only caches metadata when running unity in GUI mode
            if (Application.isBatchMode) return;

            Refresh();
            // Always reload the cache when a course is loaded
            SceneCourseWatcher.OnCourseLoaded -= Refresh;
            // Removing first keeps repeated Init calls from subscribing Refresh more than once.
            SceneCourseWatcher.OnCourseLoaded += Refresh;
        }

        public static async void Refresh()
        {
            // Guards against overlapping refreshes from Init and OnCourseLoaded; a call made while
            // one is running is dropped, not queued.
            if (IsRefreshing) return;

            IsRefreshing = true;

            Node loadedNode = CourseHelper.Instance.GetLoadedNode();

            if (loadedNode == null)
            {
                IsRefreshing = false;
                return;
            }

            // Keyed by organization and node, so each course's cache sits in its own folder and
            // switching course never mixes data.
            string cachePath = Path.Combine(Application.persistentDataPath, "Analytics", Caffeine.Auth.Tools.Session.JwtClaims.OrganizationId.ToString(), loadedNode.Id.ToString());

            // First, request topic and analytic lists from disk cache and from Caffeine CAPI
            Task loadTopicsTask = LoadTopics(cachePath, loadedNode.Id);
            Task loadAnalyticsTask = LoadAnalytics(cachePath, loadedNode.Id);

            // Now, wait for data to be loaded from disk cache and from Caffeine CAPI
            try
            {
                await Task.WhenAll(loadTopicsTask, loadAnalyticsTask);

                // Now, topic and analytic lists are loaded
                CacheInitialized?.Invoke();
            }
            finally
            {
                // Cleared only after listeners run, so a Refresh triggered from a CacheInitialized
                // handler is ignored.
                IsRefreshing = false;
            }
        }

        private static async Task LoadTopics(string path, uint Id)
        {
            // The disk copy is used first; if the server request fails, it stays as the current
            // list.
            _topics = await LoadDataFromCache<Topic>(path);

            Response<List<Topic>> serverTopicsResponse = await Adapter.ProcessRequestAsync<None, List<Topic>>(new TopicListRequest() { NodeId = Id });

            if (serverTopicsResponse.Success)
            {
                // Cache changes locally
                List<Topic> cachedTopics = _topics;
                // Replaces the list reference rather than filling it, so a caller holding the old
                // Topics list keeps the stale contents.
                _topics = serverTopicsResponse.Value;

                // Find added or modified topics
                TopicComparer topicComparer = new TopicComparer();
                // Only items the comparer finds no match for in the cache are written; unchanged
                // ones are skipped. With no disk cache, every server item is written.
                IEnumerable<Topic> addedOrModifiedTopics = serverTopicsResponse.Value.Except(cachedTopics, topicComparer);

                // Find removed topics
                IEnumerable<Topic> removedTopics = cachedTopics.Where(ct => !serverTopicsResponse.Value.Any(a => a.ID == ct.ID));

                DeleteDataFromCache(removedTopics, path);
                await SaveDataToCache(addedOrModifiedTopics, path);
            }
        }

        private static async Task LoadAnalytics(string path, uint Id)
        {
            _analytics = await LoadDataFromCache<Analytic>(path);

            Response<List<Analytic>> serverAnalyticsResponse = await Adapter.ProcessRequestAsync<None, List<Analytic>>(new AnalyticListRequest() { NodeId = Id });

            if (serverAnalyticsResponse.Success)
            {
                // Cache changes locally
                List<Analytic> cachedAnalytics = _analytics;
                _analytics = serverAnalyticsResponse.Value;

                // Find added or modified analytics
                AnalyticComparer analyticComparer = new AnalyticComparer();
                // Removal below is decided by ID alone, while this set follows AnalyticComparer.
                IEnumerable<Analytic> addedOrModifiedAnalytics = serverAnalyticsResponse.Value.Except(cachedAnalytics, analyticComparer);

                // Find removed analytics
                IEnumerable<Analytic> removedAnalytics = cachedAnalytics.Where(ca => !serverAnalyticsResponse.Value.Any(a => a.ID == ca.ID));

                DeleteDataFromCache(removedAnalytics, path);
                await SaveDataToCache(addedOrModifiedAnalytics, path);
            }
        }

        /// <summary>
        /// Files are named "{ID}.{type}_data~", e.g. Topic 42 becomes "42.topic_data~"; the type
        /// suffix lets topics and analytics share one folder.
        /// </summary>
        private static async Task SaveDataToCache<T>(IEnumerable<T> data, string path) where T : IHasID
        {
            // Make sure the directory exists
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);

            // Write data to files in parallel
            IEnumerable<Task> writeTasks = data.Select(datum =>
                File.WriteAllTextAsync(Path.Combine(path, $"{datum.ID}.{typeof(T).Name.ToLower()}_data~"), JsonConvert.SerializeObject(datum))
            );

            // Wait for all files to finish writing
            await Task.WhenAll(writeTasks);
        }

        /// <summary>
        /// A missing folder yields an empty list rather than an error. Subfolders are searched too,
        /// though saves only write to the top level.
        /// </summary>
        private static async Task<List<T>> LoadDataFromCache<T>(string path)
        {
            List<T> dataCollection = new List<T>();

            // Ensure a cache exists for this meta data
            if (!Directory.Exists(path)) 
                return dataCollection;

            // Read data in parallel
            List<Task<string>> readTasks = Directory.EnumerateFiles(path, $"*.{typeof(T).Name.ToLower()}_data~", SearchOption.AllDirectories)
                .Select(dataFilePath => File.ReadAllTextAsync(dataFilePath))
                .ToList();

            // Wait for all files to finish reading before deserializing
            await Task.WhenAll(readTasks);

            // Deserialize strings to objects
            dataCollection.AddRange(readTasks.Select(readTask => JsonConvert.DeserializeObject<T>(readTask.Result)));

            return dataCollection;
        }

        private static void DeleteDataFromCache<T>(IEnumerable<T> data, string path) where T : IHasID
        {
            // Ensure a cache exists for this metadata
            if (!Directory.Exists(path))
                return;

            // A failed delete is logged and the rest still go ahead.
            foreach (T datum in data)
            {
                try
                {
                    File.Delete(Path.Combine(path, $"{datum.ID}.{typeof(T).Name.ToLower()}_data~"));
                }
                catch (Exception error)
                {
                    Debug.LogException(error);
                }
            }
        }

        /// <summary>
        /// Clears only the in-memory lists; files on disk are kept.
        /// </summary>
        public static void LoggedOut()
        {
            Topics.Clear();
            Analytics.Clear();
        }
    }
}
