using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Util;

namespace DorviRen.Logic
{
    /// <summary>
    /// Class used to queue background tasks
    /// </summary>
    public static class AsyncExecutor
    {
        /// <summary>
        /// Async executor task priority
        /// </summary>
        public enum TaskPriority
        {
            High=0,
            Normal=1,
            Low=2,
            LoadData=3
        }

        /// <summary>
        /// Queues task for background execution
        /// </summary>
        /// <param name="priority">Queued task priority</param>
        /// <param name="a">Action to perform</param>
        /// <param name="onComplete">Optional - action to perform after task has completed</param>
        public static void QueueTask(TaskPriority priority, Action a, Action onComplete = null)
        {
            // An exception is logged and rethrown, which leaves the task faulted, and nothing here
            // observes that task. onComplete runs in finally on the worker thread, so it also runs
            // after a failure.
            Task.Factory.StartNew(() =>
                {
                    try
                    {
                        a();
                    }
                    catch (Exception e)
                    {
                        Log.Error("AsyncExecutor", e.ToString());
                        throw;
                    }
                    finally
                    {
                        if (onComplete != null)
                            onComplete();
                    }
                });
        }
    }
}
