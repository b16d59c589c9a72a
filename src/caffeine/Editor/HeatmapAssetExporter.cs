/*
 * Uploads a course node's per-step OBJ files: for each file that exists on disk, a scene record is
 * created through the API and the file is then put against the returned scene. Any exception ends
 * the loop and returns false.
 */
using System.IO;
using System.Threading.Tasks;
using Caffeine.Auth.Tools;
using Caffeine.Editor.Heatmaps;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Heatmaps;
using Session = Caffeine.Auth.Tools.Session;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor
{
    public static class HeatmapAssetExporter
    {
	    public static async Task<bool> CreateAssetsAndSubmitForPathsForNode(
		    System.Collections.Generic.IEnumerable<HeatmapObjStepsRetriever.StepObjPath> stepObjPaths, Node courseNode, double progress)
	    {
		    try
		    {
				// One metadata object is shared by every scene created in this call, tying each
				// scene to the course node and the signed-in user.
				var nodeMetaData = new MetaData {NodeId = courseNode.Id, UserId = Session.JwtClaims.UserId};
			    foreach (var stepObjPath in stepObjPaths)
			    {
				    if (!File.Exists(stepObjPath.objFilePath))
				    {
					    continue;
				    }
			    
				    var newScene = new Scene()
				    {
					    SceneID = stepObjPath.stepGuid,
					    DisplayName = stepObjPath.displayName,
					    FileName = Path.GetFileName(stepObjPath.objFilePath),
					    SceneVersion = courseNode.MetaData.Version.ToString(),
					    MetaData = nodeMetaData
				    };

				    var responseScene = await API.CreateSceneAsync(newScene);
				    // A missing scene response skips the upload for that step instead of failing
				    // the whole batch.
				    if (responseScene == null || responseScene.Equals(null))
				    {
					    continue;
				    }

				    await API.PutObjWithPathForScene(stepObjPath.objFilePath, responseScene);
			    }
		    } 
		    catch (System.Exception e) 
		    {
			    System.Console.WriteLine(e);
			    return false;
		    }

		    return true;
	    }
    }
}
