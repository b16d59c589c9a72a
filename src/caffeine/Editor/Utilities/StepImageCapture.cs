/*
 * Renders a thumbnail of a step from its stored camera settings and uploads it as the node's
 * THUMBNAIL asset. A hidden temporary camera renders into a 1024x512 render texture. The pixels
 * are read back into a texture, written as a JPEG to a temporary file, and uploaded from that
 * path.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caffeine.Auth.Tools;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Course;
using UnityEngine;
using Node = Caffeine.Runtime.Core.Models.Node;

namespace Caffeine.Editor.Utilities
{
	public static class StepImageCapture
	{
		public static async Task GetThumbnailForNode(Step step, Node node)
		{
			if (step == null || node == null || !Session.Active) return;

			var existingAssets = await node.GetNodeAssets();
			if (existingAssets == null) return;

			if (existingAssets.Count >= 1)
			{
				// Only the first THUMBNAIL asset is checked; if it is marked Custom the method
				// returns, so that thumbnail is kept instead of being replaced by a render.
				Asset existingThumbnailAsset = existingAssets.FirstOrDefault(a => a.MetaData.DataType == "THUMBNAIL");
				if (existingThumbnailAsset != null)
				{
					if (existingThumbnailAsset.MetaData.Custom)
					{
						return;
					}
				}
			}

			Camera camera = new GameObject("Thumbnail").AddComponent<Camera>();
			// The camera is hidden and not saved, so it does not appear in the hierarchy or the
			// scene; the finally block destroys it even when a step fails.
			camera.gameObject.hideFlags = HideFlags.HideAndDontSave;

			RenderTexture previousRenderTexture = null;
			if (RenderTexture.active != null) previousRenderTexture = RenderTexture.active;

			try
			{
				camera.transform.SetPositionAndRotation(step.cameraSettings.position, step.cameraSettings.rotation);
				camera.orthographic = step.cameraSettings.orthographic;
				camera.orthographicSize = step.cameraSettings.orthographicSize;
				camera.fieldOfView = step.cameraSettings.fov;

				RenderTexture renderTexture = new(1024, 512, 24, RenderTextureFormat.ARGB32);
				renderTexture.Create();

				camera.targetTexture = renderTexture;
				camera.Render();

				Texture2D thumbnail2d = new(1024, 512);
				// ReadPixels copies from the active render texture, so the camera's target must be
				// made active first; the previously active texture is restored after the upload.
				RenderTexture.active = camera.targetTexture;
				thumbnail2d.ReadPixels(new Rect(0, 0, 1024, 512), 0, 0);
				thumbnail2d.Apply();

				string tempDirectory = Application.persistentDataPath + "/Temp";
				Directory.CreateDirectory(tempDirectory);

				string tempPath = tempDirectory + "/thumbnail.jpg";

				if (File.Exists(tempPath)) File.Delete(tempPath);

				var bytes = thumbnail2d.EncodeToJPG();
				await File.WriteAllBytesAsync(tempPath, bytes);

				await node.UploadImageAssetForPathForType(tempPath, "THUMBNAIL");

				File.Delete(tempPath);

				RenderTexture.active = previousRenderTexture != null ? previousRenderTexture : null;

				renderTexture.Release();
			}
			catch (Exception e)
			{
				System.Console.WriteLine(e);
				// The exception is rethrown after logging, so the caller still sees the failure,
				// and the camera is still destroyed.
				throw;
			}
			finally
			{
				if (camera != null)
				{
					UnityEngine.Object.DestroyImmediate(camera.gameObject);
				}
			}
		}
	}
}
