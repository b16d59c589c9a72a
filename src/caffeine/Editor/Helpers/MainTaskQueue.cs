/*
 * Runs queued actions on the editor update tick. EnqueueTask adds an action and, unless a drain is
 * already pending, hooks Update into EditorApplication.update. Update invokes the actions in FIFO
 * order, then unhooks itself and clears the flag once the queue is empty.
 */
using UnityEditor;
using System;
using System.Collections.Generic;

namespace Caffeine.Editor.Helpers
{
    [InitializeOnLoad]
    public static class MainTaskQueue
    {
        private static Queue<Action> _taskQueue = new Queue<Action>();
        private static bool _isProcessingTasks = false;
        
        static MainTaskQueue()
        {
            EditorApplication.update += Update;
        }
        
        public static void EnqueueTask(Action task)
        {
            _taskQueue.Enqueue(task);
            
            if (_isProcessingTasks) return;
            
            _isProcessingTasks = true;
            EditorApplication.update += Update;
        }
        
        private static void Update()
        {
            while (_taskQueue.Count > 0)
            {
                Action task = _taskQueue.Dequeue();
                // A null action is skipped instead of throwing.
                task?.Invoke();
            }
            
            if (_taskQueue.Count != 0) return;
            
            EditorApplication.update -= Update;
            _isProcessingTasks = false;
        }
    }
}
