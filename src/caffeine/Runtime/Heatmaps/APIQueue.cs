/*
 * Upload queue for finished heatmaps. Add appends a heatmap to the Cache, saves it and starts Run.
 * Run drains the list on a thread-pool task, sending each item through API.CreateHeatmapAsync and
 * removing and re-saving it on success. Static flags allow one drain loop at a time. The cache is
 * loaded once on first use, so items restored by that load are sent as well.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Caffeine.Runtime.Heatmaps
{
    public static class APIQueue
    {
        private static Cache _cache = new Cache();
        private static int _maxRetryCount = 3;
        private static int _retryCount = 0;
        private static int _failedCount = 0;

        private static bool _isInitialized = false;
        private static bool _isRunning = false;

        private static async Task Init()
        {
            if (_isInitialized) return;
            await _cache.LoadAsync(default);
            _isInitialized = true;
        }
        
        public static async Task Add(Heatmap heatmap)
        {
            if(!_isInitialized) { await Init(); }

            if(_cache.Contents == null) _cache.Contents = new List<Heatmap>();

            _cache.Contents.Add(heatmap);
            await _cache.SaveAsync(default);
            
            // Run is not awaited. If a loop is already running, it returns at once and that loop
            // picks up the new item on its next pass.
            Run();
        }
        
        public static async Task Remove(Heatmap heatmap)
        {
            _cache.Contents.Remove(heatmap);
            await _cache.SaveAsync(default);
        }

        public static async Task Run()
        {
			if(!_isInitialized) { await Init(); }

            if (_isRunning || _cache.Contents == null) return;
			
            _isRunning = true;
            _failedCount = 0;
            _retryCount = 0;

            await Task.Run(async () =>
            {
                while (_isRunning && _cache.Contents.Count > 0 && _retryCount < _maxRetryCount)
                {
                    _failedCount = 0;
                    await ProcessQueue();
                    // A pass counts toward the retry limit when the failures equal the items left
                    // afterwards. For example, with 3 items, 1 succeeds and 2 fail: 2 remain and
                    // _failedCount is 2, so _retryCount rises. Three such passes end the loop.
                    if (_failedCount == _cache.Contents.Count) // All items failed
                    {
                        _retryCount++;
                    }
                }
                _isRunning = false;
            });
        }

        public static async Task ProcessQueue()
        {
            // Iterates a snapshot because ProcessItem removes successful items from the live list.
            foreach(var heatmap in _cache.Contents.ToList())
            {
                var success = await ProcessItem(heatmap);
                if (!success) _failedCount++;
            }
        }

        public static async Task<bool> ProcessItem(Heatmap heatmap)
        {
            var success = await API.CreateHeatmapAsync(heatmap);
            
            if (!success) return false;

            await Remove(heatmap);
            
            return true;
        }
        
        public static void Stop()
        {
            _isRunning = false;
        }
    }
}
