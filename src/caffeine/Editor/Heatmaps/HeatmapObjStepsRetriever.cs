using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caffeine.Runtime.Course;

namespace Caffeine.Editor.Heatmaps
{
    /// <summary>
    /// What a heatmap export asks of a course: the steps to export (data) and where the finished
    /// list is handed back (onCompletion), filled in by Course.RecordObjHeatmapForSteps.
    /// </summary>
    public class HeatmapObjStepsRetriever
    {
        /// <summary>
        /// Exports the geometry of every step of the open course (its scene saved first) as OBJ files
        /// and submits them to the heatmap service for the course's node. The course does the export
        /// in editor updates, so this must not be awaited on the editor loop's thread.
        /// </summary>
        public static async Task<bool> ExportAndSubmitAsync(Course course)
        {
            var node = CourseHelper.Instance.GetLoadedNode();
            if (node == null || course.steps == null) return false;

            course.SyncHeatmapSteps();
            await course.GetHeatmapSyncTask();

            var args = new StepObjHeatmapArgs
            {
                data = course.steps.Select(step => new StepObjPath { stepGuid = step.idString }).ToList()
            };
            course.QueueOnMainThread(args);
            var stepObjPaths = await args.onCompletion.Task;

            return await HeatmapAssetExporter.CreateAssetsAndSubmitForPathsForNode(
                stepObjPaths.Where(path => !string.IsNullOrEmpty(path.objFilePath)), node, 0);
        }

        public class StepObjPath
        {
            public string stepGuid;
            public string displayName;
            public string objFilePath;
        }

        public class StepObjHeatmapArgs
        {
            public List<StepObjPath> data;
            public TaskCompletionSource<List<StepObjPath>> onCompletion = new TaskCompletionSource<List<StepObjPath>>();
        }
    }
}
