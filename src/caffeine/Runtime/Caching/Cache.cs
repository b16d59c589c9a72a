/*
 * Persists one value of type T as a JSON file under the configured storage folder, with async
 * load, save and delete. A load reads the file through FileIO, parses it on a worker thread and
 * replaces Contents only when every step succeeds. A save serializes Contents and writes it back.
 * Outcomes come back as CacheTaskResult objects whose Error is null on success, while cancellation
 * surfaces as a thrown exception instead.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Caffeine.Runtime.Core.Config;
using Caffeine.Runtime.Core.Errors;
using Newtonsoft.Json;

namespace Caffeine.Runtime.Caching
{
    public abstract class Cache<T>
    {
        public virtual T Contents {get; set;} = default(T);
        /// <summary>
        /// Example: a subclass named UserCache with StoragePath "/s" maps to
        /// "/s/cache/database/UserCache.json". Subclasses can override either this property or the
        /// identifier to move the file.
        /// </summary>
        public virtual string CacheStorageFilePath { get => Core.Config.Config.StoragePath + "/cache/database/" + CacheStorageIdentifier() + ".json"; }

        /// <summary>
        /// For a generic type the runtime name carries its arity suffix, such as CollectionCache`1.
        /// </summary>
        public virtual string CacheStorageIdentifier() => GetType().Name ?? "";

        /// <summary>
        /// Serialization runs on the thread pool and reads Contents there. Any exception becomes
        /// CacheSerializationError with a null Result.
        /// </summary>
        public virtual async Task<CacheTaskResult<Cache<T>, string>> ContentsToJsonStringAsync()
        { 
            return await Task.Run(() => 
            {
                string resultObj = null;
                Error resultErr = null;
                
                try 
                {
                    resultObj = JsonConvert.SerializeObject(Contents);
                }
                catch 
                { 
                    resultErr = new CacheSerializationError();
                }

                return new CacheTaskResult<Cache<T>, string>(this, resultObj, resultErr);
            });
        }

        /// <summary>
        /// Leaves Contents alone, because LoadAsync decides whether to store the parsed value. Any
        /// parse exception becomes CacheMalformedJsonError with Result left at default(T).
        /// </summary>
        public virtual async Task<CacheTaskResult<Cache<T>, T>> ContentsFromJsonStringAsync(string jsonString)
        {
            return await Task.Run(() => 
            {
                T resultObj = default(T);
                Error resultErr = null;
                
                try 
                {
                    resultObj = JsonConvert.DeserializeObject<T>(jsonString);
                }
                catch 
                {
                    resultErr = new CacheMalformedJsonError();
                }

                return new CacheTaskResult<Cache<T>, T>(this, resultObj, resultErr);
            });
        }

        public virtual async Task<CacheTaskResult<Cache<T>, bool>> DeleteAsync()
        { 
            // Contents is cleared before the file is deleted, so it stays cleared even when the
            // deletion fails.
            Contents = default(T);
            bool result = true;
            Error error = null;
            try { await FileIO.DeleteFileAtPathAsync( CacheStorageFilePath ); }
            catch 
            { 
                result = false;
                error = new CacheFileIoError(); 
            }

            return new CacheTaskResult<Cache<T>, bool>(this, result, error);
        }

        public virtual async Task<CacheTaskResult<Cache<T>, bool>> LoadAsync(CancellationToken cancellationToken)
        {
            // Retrieve file content
            string jsonString = null;

            // ReadStringFromPathAsync returns null when the file is missing, so a missing file
            // ends up as CacheFileIoError.
            try { jsonString = await FileIO.ReadStringFromPathAsync( CacheStorageFilePath, cancellationToken ); }
            catch { return new CacheTaskResult<Cache<T>, bool>(this, false, new CacheFileIoError()); }
            if (jsonString == null) return new CacheTaskResult<Cache<T>, bool>(this, false, new CacheFileIoError());

            // These cancellation checks throw OperationCanceledException rather than returning a
            // failed result. Contents is assigned only after the last check passes, so a cancelled
            // load keeps the old value.
            cancellationToken.ThrowIfCancellationRequested();

            // Deserialize content
            var contentsTaskResult = await ContentsFromJsonStringAsync(jsonString);
            cancellationToken.ThrowIfCancellationRequested();
            if(contentsTaskResult.Error != null)
                return new CacheTaskResult<Cache<T>, bool>(this, false, contentsTaskResult.Error);

            // Store content
            Contents = contentsTaskResult.Result;

            return new CacheTaskResult<Cache<T>, bool>(this, true, null);
        }

        public virtual async Task<CacheTaskResult<Cache<T>, bool>> SaveAsync(CancellationToken cancellationToken)
        {
            // Serialize content
            var contentsTaskResult = await ContentsToJsonStringAsync();
            // Cancellation is checked after serialization, so a cancelled save throws before any
            // file is written. An exception from the write is reported as CacheFileIoError.
            cancellationToken.ThrowIfCancellationRequested();
            if(contentsTaskResult.Error != null)
                return new CacheTaskResult<Cache<T>, bool>(this, false, contentsTaskResult.Error);

            // Write file content
            try { await FileIO.WriteStringToPathAsync( contentsTaskResult.Result, CacheStorageFilePath, cancellationToken ); }
            catch { return new CacheTaskResult<Cache<T>, bool>(this, false, new CacheFileIoError()); }

            return new CacheTaskResult<Cache<T>, bool>(this, true, null);
        }
    }
}
