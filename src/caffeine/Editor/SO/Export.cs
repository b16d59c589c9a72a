/*
 * Packages a node's scene into a zip, uploads it as the node's SCENE_ZIP asset, and then writes
 * export details to the node's server record. Callers run Init, then ArchiveForExport, then
 * StartArchiveExport. The upload step returns at once unless ArchiveForExport has set _zip on this
 * instance, and BeginExport uploads only when the package file exists. The bool flags are shared
 * state, read by the Odin inspector attributes and the public getters; they move from preparing to
 * uploading when the first progress value above zero arrives. Failures are caught and stored in
 * _archiveError or _uploadError rather than thrown, so callers check DidError.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Caffeine.Editor.Nodes;
using Caffeine.Editor.Windows;
using Caffeine.Runtime.Transfers;
using UnityEditor;
using UnityEngine;
using System.Linq;
using Sirenix.OdinInspector;
using Caffeine.Auth.Tools;
using Caffeine.Editor.Utilities;
using Caffeine.Editor.Views;
using Caffeine.Editor.Views.Courses;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Course;
using Caffeine.Utilities;
using Newtonsoft.Json;
using Node = Caffeine.Runtime.Core.Models.Node;
using HashUtility = Caffeine.Utilities.HashUtility;

namespace Caffeine.Editor.SO
{
    public class Export : ScriptableObject
    {
        /// <summary>
        /// Shared Odin box group title, so the three upload fields below are drawn together in one
        /// inspector box.
        /// </summary>
        private const string BoxGroupName = "Cloud Backup";
        
        /// <summary>
        /// Upload percentage on a 0 to 100 bar, shown only while _isUploading is true.
        /// ProgressAction copies every transfer progress value here.
        /// </summary>
        [ShowInInspector, BoxGroup(BoxGroupName)]
        [ProgressBar(0, 100, 0.15f, 0.47f, 0.74f), LabelText("Progress")]
        [ShowIf("_isUploading", true)]
        [PropertySpace(SpaceBefore = 5)]
        public double ZipProgress;
        
        /// <summary>
        /// Shown only in the preparing phase, which ends when the first progress value above zero
        /// switches _isPreparing off.
        /// </summary>
        [ShowInInspector, BoxGroup(BoxGroupName)]
        [LabelText("Progress Details")]
        [ShowIf("_isPreparing", true)]
        [PropertySpace(SpaceBefore = 0, SpaceAfter = 15)]
        public string ZipPrepareUploadMessage = "Please wait, preparing for upload...";
        
        /// <summary>
        /// Transfer statistics text, shown only while uploading. ProgressAction fills it once the
        /// upload has left the preparing phase.
        /// </summary>
        [ShowInInspector, BoxGroup(BoxGroupName)]
        [LabelText(" ")]
        [ShowIf("_isUploading", true)]
        [PropertySpace(SpaceBefore = 0, SpaceAfter = 15)]
        public string ZipUploadProgressDetails;
        
        /// <summary>
        /// Shown only while _isArchiving is true, which is between the start and end of
        /// ArchiveForExport.
        /// </summary>
        [ShowInInspector, BoxGroup("Packaging")]
        [ShowIf("@_isArchiving", true)]
        public string ArchiveProgress;
        
        /// <summary>
        /// The node being exported. After a successful export, BeginExport replaces it with the
        /// copy the server returns.
        /// </summary>
        [SerializeField, HideInInspector] public Node _node = new();
        [SerializeField, HideInInspector] private string _courseDirectoryPath = String.Empty;
        /// <summary>
        /// _isWorking is set during either ArchiveForExport or StartArchiveExport. _archiveFinished
        /// is set at the end of archiving whether it succeeded or failed, so it has to be read
        /// together with DidError.
        /// </summary>
        [SerializeField, HideInInspector] private bool _isWorking = false;
        [SerializeField, HideInInspector] private bool _isArchiving = false;
        [SerializeField, HideInInspector] private bool _archiveFinished = false;
        public bool IsWorking => _isWorking;
        public bool IsArchiving => _isArchiving;
        public bool ArchiveFinished => _archiveFinished;
        
        /// <summary>
        /// Only ResetState clears these flags, so a failure stays visible through DidError until
        /// Init runs again.
        /// </summary>
        [SerializeField, HideInInspector] private bool _uploadError = false;
        [SerializeField, HideInInspector] private bool _archiveError = false;
        
        public bool IsPreparing => _isPreparing;
        public bool IsUploading => _isUploading;
        /// <summary>
        /// StartArchiveExport sets _isPreparing when it begins. The first progress value above zero
        /// clears it and sets _isUploading, and the catch in StartArchiveExport also clears it.
        /// </summary>
        [SerializeField, HideInInspector] private bool _isUploading = false;
        [SerializeField, HideInInspector] private bool _isPreparing = false;
        
        /// <summary>
        /// Filled from SceneZip.PackageCleanupPath after packaging. ResetState does not clear it,
        /// so Init deletes the files left by an earlier package.
        /// </summary>
        [SerializeField, HideInInspector] private string _archiveCleanup = String.Empty; // path for deletion
        
        /// <summary>
        /// Not serialized, unlike the flags. ZipExportTask skips the upload while this is null, so
        /// ArchiveForExport must run on this instance first.
        /// </summary>
        private SceneZip _zip;

        /// <summary>
        /// Resolves the node's work path and clears all flags. Through ResetState this also deletes
        /// the files under the previous cleanup path.
        /// </summary>
        public void Init(ref Node node)
        {
            _node = node;
            _courseDirectoryPath = CourseHelper.Instance.GetWorkPathForNode(_node);
            ResetState();
        }
        
        /// <summary>
        /// Swaps the node without touching the flags or the cleanup path, unlike Init.
        /// </summary>
        public void SetNode(ref Node node)
        {
            _node = node;
        }

        /// <summary>
        /// Deletes only the files directly inside the cleanup directory; subfolders and the
        /// directory itself remain. The callback runs even when there was nothing to delete, but an
        /// exception from File.Delete skips it.
        /// </summary>
        public void CleanUp(Action onCompletion)
        {
            if (!String.IsNullOrEmpty(_archiveCleanup) && Directory.Exists(_archiveCleanup))
            {
                var files = Directory.GetFiles(_archiveCleanup);
                foreach (var file in files)
                {
                    if(File.Exists(file)) File.Delete(file);
                }
            }
            onCompletion?.Invoke();
        }

        /// <summary>
        /// True when either archiving or uploading failed since the last ResetState.
        /// </summary>
        public bool DidError()
        {
            return (_uploadError || _archiveError);
        }

        private void ResetState()
        {
            _isWorking = false;
            _isArchiving = false;
            _archiveFinished = false;
            _archiveError = false;
            _uploadError = false;
            _isUploading = false;
            _isPreparing = false;
            // An empty callback is passed because only the file deletion is wanted here.
            CleanUp(() => { });
        }

        /// <summary>
        /// Builds the package for _node through SceneZip. Any exception is swallowed and turned
        /// into _archiveError, and _archiveFinished is still set true, so _archiveFinished alone
        /// does not mean success.
        /// </summary>
        public async Task ArchiveForExport()
        {
            try
            {
                _isWorking = true;
                _isArchiving = true;
                _archiveFinished = false;
                
                _zip = new SceneZip();
                await _zip.PackageScene(_node);
                
                // Recorded only on success. After a failure, the cleanup path from before is kept.
                _archiveCleanup = SceneZip.PackageCleanupPath;
                
                _archiveFinished = true;
                _isWorking = false;
                _isArchiving = false;
            }
            catch
            {
                _archiveError = true;
                _isWorking = false;
                _isArchiving = false;
                _archiveFinished = true;
            }
        }
        
        /// <summary>
        /// Runs the upload and then the metadata update. A cancellation before the start, or any
        /// exception from BeginExport, is caught and reported only through _uploadError. The
        /// success path clears _isWorking but leaves the phase flags to ProgressAction.
        /// </summary>
        public async Task StartArchiveExport(CancellationToken token)
        {
            try
            {
                _isWorking = true;
                _isPreparing = true;
                token.ThrowIfCancellationRequested();
                
                await BeginExport(token);
                _isWorking = false;
            }
            catch
            {
                _isPreparing = false;
                _uploadError = true;
                _isWorking = false;
            }
        }
        
        /// <summary>
        /// Uploads the package when SceneZip.PackageDestination exists, then writes export details
        /// to the server node in the finally block. When no package file exists, the upload is
        /// skipped but the metadata update still runs. When the upload throws, faulted blocks that
        /// update, and the error is re-thrown as a plain Exception carrying only the message.
        /// </summary>
        private async Task BeginExport(CancellationToken token)
        {
            var faulted = false;
            try
            {
                if (System.IO.File.Exists(SceneZip.PackageDestination))
                {
                    token.ThrowIfCancellationRequested();
                    await ZipExportTask(_node, token);
                }
            }
            catch (Exception ex)
            {
                faulted = true; //done to avoid the cannot catch and await in same strand warning
                throw new Exception(ex.Message);
            }
            finally
            {
                // Reached on success and when the package file is missing, but not after an
                // exception in the try block, including a cancellation.
                if(!faulted)
                {
                    if (_node != null)
                    {
                        // Works on the server's current copy of the node rather than the local
                        // _node. Nothing is written if the node id cannot be fetched.
                        var remoteNode = await Utilities.Nodes.GetNodeAsync(_node.Id);
                        if (remoteNode != null)
                        {
                            remoteNode.MetaData.EditorVersion = Application.unityVersion;
                            // Stamps the editor version, the signed-in user's email from the
                            // session claims, and the current UTC time.
                            remoteNode.MetaData.LastExportBy = Session.JwtClaims.Email;
                            remoteNode.MetaData.LastExportOn = DateTime.UtcNow;
                            
                            // Course data comes from the first Course object found in the loaded
                            // scene. Without one, the Caffeine Plus flag, course data and pipeline
                            // name are left as the server had them.
                            var course = UnityEngine.Object.FindObjectOfType<Caffeine.Runtime.Course.Course>();
                            if (course != null)
                            {
                                remoteNode.MetaData.CaffeinePlusEnabled = course.CaffeinePlus;
                                remoteNode.MetaData.AddCourseMetaData(course);

                                if (course.RenderPipeLine == null)
                                {
                                    remoteNode.MetaData.RenderPipeLineName = "Built-In";
                                }
                                else
                                {
                                    // Matches on the lowercased type name. For example,
                                    // UniversalRenderPipelineAsset becomes
                                    // universalrenderpipelineasset and maps to URP. Any other
                                    // pipeline type leaves RenderPipeLineName unchanged.
                                    var pipelineName = course.RenderPipeLine.GetType().Name.ToLower();
                                    switch (pipelineName) 
                                    {
                                        case "universalrenderpipelineasset":
                                            remoteNode.MetaData.RenderPipeLineName = "URP"; 
                                            break;
                                        case "hdrenderpipelineasset":
                                            remoteNode.MetaData.RenderPipeLineName = "HDRP"; 
                                            break;
                                    }
                                }
                            }
                            
                            // Pushes the metadata, keeps the node the server returns as _node, and
                            // writes it to local storage.
                            _node = await remoteNode.UpdateNodeAsync();
                            await _node.WriteLoadedNodeAsync();
                        }
                    }   
                }
            }
        }

        /// <summary>
        /// Finds or creates the node's SCENE_ZIP asset and uploads the package file to it. On
        /// success, it stores the file's MD5 checksum in the asset metadata.
        /// </summary>
        private async Task ZipExportTask(Node parentNode, CancellationToken token)
        {
            if(_zip == null) return;
            
            var assetType = "SCENE_ZIP";
            var fileInfo = new FileInfo(SceneZip.PackageDestination);
            
            token.ThrowIfCancellationRequested();
            var asset = await GetAsset(assetType, parentNode, fileInfo.FullName);
            // Length and name are set on the local object here, but they reach the server only
            // through UpdateAssetAsync after a successful upload.
            asset.Length = fileInfo.Length;
            asset.Name = assetType;
            
            // Progress callback for the transfer. While preparing, a value of zero or below keeps
            // the waiting text. The first value above zero, for example 0.4, switches the phase to
            // uploading, and from then on the details show the transfer statistics. ZipProgress
            // takes every value.
            void ProgressAction(TransferBase upload, double progress)
            {
                if (_isPreparing && progress <= 0)
                {
                    ZipUploadProgressDetails = "Please wait, preparing for upload...";
                }
                if (_isPreparing && progress > 0)
                {
                    _isPreparing = false;
                    _isUploading = true;
                }
                if (!_isPreparing && _isUploading)
                {
                    ZipUploadProgressDetails = upload.Statistics.PrettyFormattedDetails();
                }
                
                ZipProgress = progress;
            }

            token.ThrowIfCancellationRequested();
            var success = await UploadAssetAsync(asset, fileInfo.FullName, ProgressAction, token);
            
            if (success)
            {
                // The checksum is taken from the uploaded file. An empty result leaves the
                // previous checksum in the metadata.
                var checksum = HashUtility.GetMD5ChecksumFromFilePath(fileInfo.FullName);
                if(!string.IsNullOrEmpty(checksum))
                {
                   asset.MetaData.Checksum = checksum;
                }
                await asset.UpdateAssetAsync();
            }
        }
        
        /// <summary>
        /// Returns the node's existing asset of the given type, or creates one named after the type
        /// with the file's current length. Returns null when the asset list cannot be read, and
        /// throws when the server holds more than one asset of that type.
        /// </summary>
        private async Task<Asset> GetAsset(string assetType, Node parentNode, string filePath)
        {
            var assets = await parentNode.GetNodeAssets();
            if (assets == null)  {
                return null;
            }
            
            var remoteAssets = assets.Where(i => i.MetaData.DataType == assetType)?.ToList();
            if (remoteAssets.Count() > 1) {
                throw new Exception($"Multiple assets found on server for type {assetType} for {_node.Name}");
            }

            var asset = remoteAssets.FirstOrDefault();
            if (asset == null) 
            {
                var fileInfo = new FileInfo(filePath);
                var metaData = new AssetMetaData { DataType = assetType };
                
                var assetCreate = new AssetCreate
                {
                    NodeID = (int)parentNode.Id,
                    Name = metaData.DataType ?? "",
                    Length = fileInfo.Length,
                    MetaData = metaData
                };
                
                asset = await assetCreate.CreateAssetAsync();
            }
            return asset;
        }

        /// <summary>
        /// Uploads the file to the asset's key, resuming from a transfer token saved for this path
        /// when one exists. Returns true after the transfer call finishes and false when it throws.
        /// Cancelling the token cancels the upload, and the Error event also sets _uploadError.
        /// </summary>
        private async Task<bool> UploadAssetAsync(Asset asset, string filePath, Action<TransferBase, double> progress, CancellationToken token)
        {
            var upload = new Upload(asset.Key, filePath);
            token.Register(() => { upload.Cancel(); });
            
            upload.Progress += progress;
            upload.Error += () => { _uploadError = true; };

            var transferToken = TransferTokens.GetTransferToken(filePath);
            if (transferToken != null)
            {
                try
                {
                    // A stored token whose Complete() is true short-circuits the transfer. It
                    // reports 100, which also moves ProgressAction into the uploading phase, and
                    // returns true without sending anything.
                    var token2 = JsonConvert.DeserializeObject<UploadToken>(transferToken);
                    if (token2 != null && token2.Complete())
                    {
                        progress?.Invoke(upload, 100);
                        return true;
                    }
                    // Each token update from the transfer is saved under the file path so that a
                    // later call can resume. Saving stops once the upload is cancelled or stopped.
                    await upload.Continue(transferToken, async a =>
                    {
                        if (upload.IsCancelled || upload.IsStopped) return;
                        await TransferTokens.SaveTransferToken(a, filePath);
                    });
                    return true;
                }
                catch (Exception ex)
                {
                    // An expired token is deleted, so the next attempt takes the Start branch with
                    // a fresh upload. Other errors keep the saved token.
                    if (ex.Message == "Token is expired")
                    {
                        Debug.Log("Transfer token is expired, clearing upload for retry");
                        TransferTokens.DeleteTransferToken(filePath);
                    }

                    _uploadError = true;
                    return false;
                }
            }
            else
            {
                try
                {
                    // No saved token exists, so a new upload starts, and its tokens are saved as
                    // they arrive in the same way as the resume branch.
                    await upload.Start(async a =>
                    {
                        if (upload.IsCancelled || upload.IsStopped) return;
                        await TransferTokens.SaveTransferToken(a, filePath);
                    });
                    return true;
                }
                catch (Exception ex)
                {
                    if (ex.Message == "Token is expired")
                    {
                        Debug.Log("Transfer token is expired, clearing upload for retry");
                        TransferTokens.DeleteTransferToken(filePath);
                    }

                    _uploadError = true;
                    return false;
                }
            }
        }
    }
}
