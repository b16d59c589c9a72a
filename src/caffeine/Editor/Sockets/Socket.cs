using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Caffeine.Editor;
using Caffeine.Editor.Views;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Transfers;
using UnityEngine;

namespace Caffeine.Sockets
{
    /// <summary>
    /// Runs a node copy and reports it to the window that asked: each asset of the source node is
    /// downloaded through its presigned URL and uploaded as a new asset of the destination node.
    /// copyProgress and copyTaskFinished are set from this task, because the window spins on them; so
    /// the copy runs off the editor's main thread, which is busy spinning.
    /// </summary>
    public static class Socket
    {
        public static Task OpenSocketForNodeCopy(NodeCopy request, CourseCreateWithTemplate window, Action<string> onMessage, SynchronizationContext context)
            => Task.Run(() => CopyNode(request, window, onMessage, context));

        private static async Task CopyNode(NodeCopy request, CourseCreateWithTemplate window, Action<string> onMessage, SynchronizationContext context)
        {
            string workFolder = Path.Combine(Application.temporaryCachePath, "NodeCopy", request.destNodeID.ToString());
            try
            {
                Directory.CreateDirectory(workFolder);
                var assets = await new Node { Id = request.srcNodeID }.GetNodeAssets().ConfigureAwait(false) ?? new System.Collections.Generic.List<Asset>();
                for (int i = 0; i < assets.Count; i++)
                {
                    var source = assets[i];
                    string filePath = Path.Combine(workFolder, source.Id.ToString());
                    var presign = await Caffeine.Runtime.Transfers.API.GetPresignedDownload(source.Key).ConfigureAwait(false);
                    await new Download(presign.url, filePath).Start(t => { }).ConfigureAwait(false);

                    var copy = await new AssetCreate((int)request.destNodeID, source.Name, new FileInfo(filePath).Length, source.MetaData)
                        .CreateAssetAsync().ConfigureAwait(false);
                    await new Upload(copy.Key, filePath).Start(t => { }).ConfigureAwait(false);

                    window.copyProgress = (float)(i + 1) / assets.Count;
                    Post(context, onMessage, $"Copied {source.Name}");
                }
            }
            catch (Exception e)
            {
                Post(context, onMessage, "Node copy failed: " + e.Message);
            }
            finally
            {
                if (Directory.Exists(workFolder)) Directory.Delete(workFolder, true);
                window.copyTaskFinished = true;
            }
        }

        private static void Post(SynchronizationContext context, Action<string> onMessage, string message)
        {
            if (context != null) context.Post(_ => onMessage?.Invoke(message), null);
            else onMessage?.Invoke(message);
        }
    }
}
