/*
 * Runs actions queued from any thread on Unity's main thread. Invoke appends to a list under a
 * lock, and Update takes the whole list and runs it. InvokeAsync wraps an action so its Task
 * completes, or faults with the action's exception, once the action has run there. One instance is
 * created before the first scene loads and is kept across scene changes.
 */
using System;

using System.Collections.Generic;

using System.Threading.Tasks;
 
using UnityEngine;

namespace Caffeine.Runtime.Threads
{
    public class MainThreadDispatcher : MonoBehaviour
    {
        private List<Action> _pending = new List<Action>(); // queue
        private static MainThreadDispatcher instance;
        public static MainThreadDispatcher Instance => instance;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Init()
        {
            if (instance != null) return; // exists already

            // AddComponent runs Awake immediately, while instance is still null, so Awake keeps
            // this new component as the instance.
            instance = new GameObject("MainThreadDispatcher").AddComponent<MainThreadDispatcher>();
            DontDestroyOnLoad(instance.gameObject);
        }

        void Awake()
        {
            // Any other copy, such as one placed in a scene, destroys its own GameObject.
            if (instance != null && instance != this) Destroy(gameObject);
            else instance = this;
        }

        public void Invoke(Action fn)
        {
            lock (_pending) // might be access from background threads
            {
                _pending.Add(fn);
            }
        }
        public Task InvokeAsync(Action fn)
        {
            var tcs = new TaskCompletionSource<bool>();
            Invoke(() =>
            {
                try
                {
                    fn();
                    tcs.SetResult(true);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });
            return tcs.Task;
        }

        void InvokePending()
        {
            Action[] batch;
            lock (_pending) // might be access from background threads
            {
                batch = _pending.ToArray();
                _pending.Clear();
            }
            // The batch runs outside the lock: actions may queue more work, which runs next frame.
            foreach (var fn in batch)
            {
                // Exceptions are caught and dropped so one failing action does not stop the rest
                // of the batch. InvokeAsync actions have already passed theirs to their Task.
                try
                {
                    fn?.Invoke();
                }
                catch
                {
                }
            }
        }

        void Update()
        {
            InvokePending();
        }
    }
}
