using System.Collections.Generic;
using System.Threading.Tasks;

namespace Caffeine.Editor.Heatmaps
{
    /// <summary>
    /// What a heatmap export asks of a course: the steps to export (data) and where the finished
    /// list is handed back (onCompletion), filled in by Course.RecordObjHeatmapForSteps.
    /// </summary>
    public class HeatmapObjStepsRetriever
    {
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
