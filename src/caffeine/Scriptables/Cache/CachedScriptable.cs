using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace Caffeine.Scriptables.Cache
{
    /// <summary>
    /// Settings asset whose values live in a per-user JSON cache file; the asset only seeds that
    /// file when none exists yet.
    /// </summary>
    public abstract class CachedScriptable<TData> : ScriptableObject where TData : new()
    {
        public abstract TData SerializedData { get; set; }

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Raised each time LoadState has put the cached values in place.
        /// </summary>
        public event Action OnInitialization;

        protected string CacheFilePath => Path.Combine(Application.persistentDataPath, "CachedScriptables", GetType().Name + ".json");

        protected virtual Task OnEnableAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Seeds the data from the asset's defaults.
        /// </summary>
        protected abstract void InitializeFromAssetDefaults();

        /// <summary>
        /// Reads the cache file; without one, seeds from the asset and writes the file.
        /// </summary>
        public void LoadState()
        {
            if (File.Exists(CacheFilePath))
            {
                SerializedData = JsonUtility.FromJson<TData>(File.ReadAllText(CacheFilePath));
            }
            else
            {
                InitializeFromAssetDefaults();
                if (SerializedData == null)
                {
                    SerializedData = new TData();
                }
                SaveToDisk();
            }

            IsInitialized = true;
            OnInitialization?.Invoke();
        }

        public void SaveToDisk()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(CacheFilePath));
            File.WriteAllText(CacheFilePath, JsonUtility.ToJson(SerializedData, true));
        }
    }
}
