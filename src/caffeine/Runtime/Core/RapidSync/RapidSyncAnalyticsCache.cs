/*
 * Sends course analytics records to the service and keeps a local file of the ones that could not
 * be sent. StoreCourseAsync posts one RapidSyncCourseCreate; if the request throws, that record is
 * appended to the cache file and null is returned. StoreCacheAsync later reads the whole cache,
 * sends it as one batch, and deletes the file only when the batch returns a non-null value. The
 * static helpers all work on the single path from ConfigPaths.GetAnalyticsCachePath and use
 * Serialize for JSON reading and writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Caffeine.Runtime.Core.Config;
using Caffeine.Runtime.Core.Utilities;
using Caffeine.Services;
using Caffeine.Services.Analytics.Requests;

namespace Caffeine.Runtime.Core.RapidSync
{
    /// <summary>
    /// Course record as returned by the create calls. Unlike RapidSyncCourseCreate, it carries
    /// Analytic_ID, Organization_ID and UserID, and its NodeID is a string rather than an int.
    /// </summary>
    [Serializable]
    public class RapidSyncCourse
    {
        public int Analytic_ID;
        public int Organization_ID;
        public string UserID;
        public string NodeID;
        public string CourseID;
        public string CourseName;
        public int StepCount;
        public string OS;
        public bool isMultiPlayer;
        public string Platform;
        public string AppVersion;
        public string AppEnvironment;
        public string DeviceModel;
        public string DeviceType;
        public string VrDeviceModel;
        public string VrDeviceName;
        public string VrDevicePresent;
        public string VrDeviceTrackingOriginMode;
        public string VrDeviceTrackingSpaceType;
        public float VrDeviceRefreshRate;
        public string GraphicsCard;
        public int GraphicsCardMemorySize;
        public string GraphicsCardVendor;
        public int ProcessorCount;
        public int Processorfrequency;
        public string Processor;
        public int SystemMemorySize;
        public DateTime StartOn;
        public DateTime EndOn;
        public List<RapidSyncStep> Steps;
    }

    /// <summary>
    /// Payload for a new course and its steps. It is also the element type of the on-disk cache, so
    /// changing its fields changes how existing cache files are read back.
    /// </summary>
    [Serializable]
    public class RapidSyncCourseCreate
    {
        public int NodeID;
        public string CourseName;
        public int StepCount;
        public bool isMultiPlayer;
        public string OS;
        public string Platform;
        public string AppVersion;
        public string AppEnvironment;
        public string DeviceModel;
        public string DeviceType;
        public string VrDeviceModel;
        public string VrDeviceName;
        public string VrDevicePresent;
        public string VrDeviceTrackingOriginMode;
        public string VrDeviceTrackingSpaceType;
        public float VrDeviceRefreshRate;
        public string GraphicsCard;
        public int GraphicsCardMemorySize;
        public string GraphicsCardVendor;
        public int ProcessorCount;
        public int ProcessorFrequency;
        public string Processor;
        public int SystemMemorySize;
        public DateTime StartOn;
        public DateTime EndOn;
        public List<RapidSyncStepCreate> Steps;
    }

    [Serializable]
    public class RapidSyncCourseUpdate
    {
        public int ID;
        public int StepNum;
        public bool Close;
    }

    /// <summary>
    /// Returned step record, linked to a course by Analytic_ID; Duration is a long in both this and
    /// the create shape.
    /// </summary>
    [Serializable]
    public class RapidSyncStep
    {
        public int Analytic_ID;
        public int Index;
        public string StepName;
        public int Objectives;
        public int ObjectivesCompleted;
        public int Attachments;
        public int AttachmentsCompleted;
        public long Duration;
    }

    [Serializable]
    public class RapidSyncStepCreate
    {
        public int Index;
        public string StepName;
        public int Objectives;
        public int ObjectivesCompleted;
        public int Attachments;
        public int AttachmentsCompleted;
        public long Duration;
    }

    [Serializable]
    public class RapidSyncStepUpdate
    {
        public int ID;
        public int ObjectivesCompleted;
        public int AttachmentsCompleted;
    }

    public class RapidSyncAnalyticsCache
    {
        public List<RapidSyncCourseCreate> Courses;

        /// <summary>
        /// Returns the service's course on success. On any exception, the input is queued to the
        /// cache file and null comes back, so callers see null when the record was deferred to
        /// StoreCacheAsync.
        /// </summary>
        public async Task<RapidSyncCourse> StoreCourseAsync(RapidSyncCourseCreate rapidSyncCourse)
        {
            try
            {
                CourseCreateRequest request = new()
                {
                    CourseCreate = rapidSyncCourse
                };
                Response<RapidSyncCourse> response =
                    await Adapter.ProcessRequestAsync<RapidSyncCourseCreate, RapidSyncCourse>(request);
                return response.Value;
            }
            catch (Exception ex)
            {
                // Appends to whatever is already cached, so repeated failures build up one list
                // that StoreCacheAsync later sends together.
                await WriteToCacheAsync(rapidSyncCourse);
                Exception exception = ex;
            }

            return null;
        }

        /// <summary>
        /// Returns null in three cases: the cache is empty or missing, the batch request throws, or
        /// the service returns no value. In each of those cases the cache file is left in place for
        /// a later attempt.
        /// </summary>
        public async Task<List<RapidSyncCourse>> StoreCacheAsync()
        {
            List<RapidSyncCourseCreate> coursesCache = await GetAnalyticsCacheAsync();
            if (coursesCache != null && coursesCache.Count > 0)
            {
                try
                {
                    CourseBatchCreateRequest request = new()
                    {
                        CourseBatchBatchCreate = coursesCache
                    };
                    Response<List<RapidSyncCourse>> response =
                        await Adapter.ProcessRequestAsync<List<RapidSyncCourseCreate>, List<RapidSyncCourse>>(request);

                    // Only a non-null result clears the file. Clearing before the response arrived
                    // would drop the queued records whenever the request failed.
                    if (response.Value != null)
                    {
                        ClearAnalyticsCache();
                    }

                    return response.Value;
                }
                catch (Exception ex)
                {
                    Exception exception = ex;
                }

                return null;
            }

            return null;
        }


        /// <summary>
        /// Does a read-modify-write of the whole file. GetAnalyticsCacheAsync never returns null,
        /// so Add works even on the first write. SaveAnalyticsCacheAsync then overwrites the file
        /// with the extended list.
        /// </summary>
        private async Task WriteToCacheAsync(RapidSyncCourseCreate rapidSyncCourse)
        {
            List<RapidSyncCourseCreate> courses = await GetAnalyticsCacheAsync();
            courses.Add(rapidSyncCourse);
            await SaveAnalyticsCacheAsync(courses);
        }

        public static async Task<List<RapidSyncCourseCreate>> GetAnalyticsCacheAsync()
        {
            string cachePath = ConfigPaths.GetAnalyticsCachePath();
            List<RapidSyncCourseCreate> courses =
                await Serialize.ReadAsync<List<RapidSyncCourseCreate>>(cachePath);
            // Serialize.ReadAsync gives null for an empty, missing or unparsable file, and all of
            // those become an empty list here.
            if (courses == null)
            {
                courses = new List<RapidSyncCourseCreate>();
            }

            return courses;
        }

        public static async Task SaveAnalyticsCacheAsync(List<RapidSyncCourseCreate> courses)
        {
            // Serialize.WriteAsync opens with FileMode.Create, so this replaces the whole cache;
            // its bool result is not checked here.
            await Serialize.WriteAsync(courses, ConfigPaths.GetAnalyticsCachePath());
        }

        /// <summary>
        /// Deletes the file instead of writing an empty list. A later read recreates it empty
        /// through OpenOrCreate and yields an empty list.
        /// </summary>
        public static void ClearAnalyticsCache()
        {
            string cachePath = ConfigPaths.GetAnalyticsCachePath();
            if (File.Exists(cachePath))
            {
                File.Delete(cachePath);
            }
        }
    }
}
