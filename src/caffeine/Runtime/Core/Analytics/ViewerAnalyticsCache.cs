/*
 * Keeps a file-backed list of sessions that have not yet reached the server and uploads them
 * later. Storing reads the whole list, replaces any entry with the same NodeID, and writes the
 * list back. Processing reads the list, sends each session through the adapter, drops the ones the
 * server accepted, and saves what remains. Every operation rewrites the full file.
 */
using Caffeine.Auth.Models;
using Caffeine.Runtime.Analytics;
using Caffeine.Runtime.Core.Config;
using Caffeine.Runtime.Core.Utilities;
using Caffeine.Services;
using Caffeine.Services.Analytics.Requests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Caffeine.Runtime.Core.Analytics
{
    public static class ViewerAnalyticsCache
    {
        public static async Task StoreOrUpdateSessionAsync(Session session)
        {
            List<Session> sessions = await GetAnalyticsCacheAsync();
            
            Session existingSession = sessions.FirstOrDefault(s => s.NodeID == session.NodeID);
            if (existingSession != null)
            {
                // Removing and then appending moves an updated session to the end of the list
                // rather than keeping its place.
                sessions.Remove(existingSession);
            }

            sessions.Add(session);
            await SaveAnalyticsCacheAsync(sessions);
        }

        public static async Task ProcessCacheAsync()
        {
            List<Session> sessionCaches = await ViewerAnalyticsCache.GetAnalyticsCacheAsync();
            
            // With nothing cached, the method returns without rewriting the file.
            if (sessionCaches == null || sessionCaches.Count <= 0)
                return;
            
            // Walking backward lets RemoveAt(i) drop a sent session without shifting indices still
            // to visit; with three sessions, removing index 2 leaves indices 0 and 1 unchanged.
            for (int i = sessionCaches.Count - 1; i >= 0; i--)
            {
                try
                {
                    SessionStoreRequest request = new SessionStoreRequest(){Session = sessionCaches[i]};
                    Response<None> response = await Adapter.ProcessRequestAsync<Session, None>(request);

                    if (response.Success)
                    {
                        sessionCaches.RemoveAt(i);
                        continue;
                    }
                }
                catch (Exception e)
                {
                    // A session whose upload fails or throws stays in the list for the next run;
                    // the exception is only logged.
                    Debug.Log(e.Message);
                }
            }

            // The remaining list is written back even when no session was removed.
            await ViewerAnalyticsCache.SaveAnalyticsCacheAsync(sessionCaches);
        }

        public static async Task<List<Session>> GetAnalyticsCacheAsync()
        {
            List<Session> sessions = await Serialize.ReadAsync<List<Session>>(ConfigPaths.GetAnalyticSessionsCachePath());
            // A null result from the reader becomes an empty list, so callers never receive null.
            if (sessions == null)
            {
                sessions = new List<Session>();
            }
            return sessions;
        }

        public static async Task SaveAnalyticsCacheAsync(List<Session> sessions)
        {
            await Serialize.WriteAsync(sessions, ConfigPaths.GetAnalyticSessionsCachePath());
        }
    }
}
