using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Caffeine.Persistence
{
    /// <summary>
    /// Abstract base class for persistent state management.
    /// Provides methods for initializing, saving, and loading persistent state.
    /// </summary>
    public abstract class PersistentState<T> : ScriptableObject where T : new()
    {
        /// <summary>
        /// Static, so every settings type shares it; it is set in OnEnableAsync before any path is
        /// built.
        /// </summary>
        private static string _dataPath;
        /// <summary>
        /// Every closed type of T gets its own folder, e.g. ScriptableCache/NodeSettingsData.
        /// </summary>
        private static string _cachePath => Path.Combine(_dataPath, _cachedFolder, typeof(T).Name);

        private const string _cachedFolder = "ScriptableCache";

        /// <summary>
        /// Per instance, while the semaphores are static and shared by all instances of the same T.
        /// </summary>
        private bool _isInitialized = false;

        // Task which will wait for load to finish
        private Task _loadTask;

        public event Action HasInitialized;
        public abstract T SerializedData { get; set; }

        protected virtual async Task OnEnableAsync()
        {
            // The data path is read here on the main thread; it is used only after this point.
            _dataPath = Application.persistentDataPath;
            EnforceFileStructure();

            // Start the async load task and keep a reference to it
            _loadTask = LoadStateAsync();
            await _loadTask;
        }

        private void EnforceFileStructure()
        {
            try
            {
                Directory.CreateDirectory(_cachePath);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Returns at once when OnEnableAsync has not run yet, so the load started there is not
        /// done then.
        /// </summary>
        public async void LoadState()
        {
            if (_loadTask is null)
            {
                return;
            }

            await _loadTask;
        }

        private async Task LoadStateAsync()
        {
            // The load and SaveToDisk share this semaphore, so a save cannot run in the middle of
            // a load.
            await _loadSemaphore.WaitAsync();

            try
            {
                var filePath = Path.Combine(_cachePath, typeof(T).Name + ".dat");

                if (File.Exists(filePath) == false)
                {
                    // With no cache file, the data is seeded from the asset and written out, so
                    // the next load reads the file.
                    InitializeFromAssetDefaults();
                    var defaultSerializedData = JsonUtility.ToJson(SerializedData);
                    await SaveState(filePath, defaultSerializedData);
                }
                else
                {
                    var objDataString = await File.ReadAllTextAsync(filePath);

                    // make certain not to run this if the default serialized data was just called and saved down
                    // to ensure that the values don't overwrite themselves
                    if (string.IsNullOrEmpty(objDataString) == false)
                    {
                        // Overwrites the fields in place, so SerializedData must not be null.
                        JsonUtility.FromJsonOverwrite(objDataString, SerializedData);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("Caching System Error: " + e.Message);
            }
            finally
            {
                _loadSemaphore.Release();
                // Runs even when the load failed, so subscribers are always notified.
                HasInitialized?.Invoke();
                _isInitialized = true;
            }
        }

        private async Task SaveState(string filePath, string dataString)
        {
            await _writeSemaphore.WaitAsync();

            try
            {
                // Create a StreamWriter to write the JSON string to a file asynchronously
                await using var writer = new StreamWriter(filePath);
                await writer.WriteAsync(dataString);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
            finally
            {
                _writeSemaphore.Release();
            }
        }

        /// <summary>
        /// Static fields of a generic class: each closed type gets its own pair of semaphores.
        /// </summary>
        private static SemaphoreSlim _writeSemaphore = new SemaphoreSlim(1, 1);
        private static SemaphoreSlim _loadSemaphore = new SemaphoreSlim(1, 1);

        protected async void SaveToDisk()
        {
            // Ensure state is initialized first
            if (_isInitialized == false)
            {
                // Waits before taking the semaphore, since the load needs that semaphore too.
                if (_loadTask is null)
                {
                    return;
                }

                await _loadTask;
            }

            // Takes the load semaphore as well, so a save waits for any load in progress.
            await _loadSemaphore.WaitAsync();

            try
            {

                var filePath = Path.Combine(_cachePath, typeof(T).Name + ".dat");

                if (string.IsNullOrEmpty(filePath)) return;
                var objectData = JsonUtility.ToJson(SerializedData);
                if (string.IsNullOrEmpty(objectData)) return;
                await SaveState(filePath, objectData);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // async void, so this rethrow reaches the synchronization context instead of the
                // caller.
                throw;
            }
            finally
            {
                _loadSemaphore.Release();
            }
        }

        protected abstract void InitializeFromAssetDefaults();
    }
}
