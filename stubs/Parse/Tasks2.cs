// Stand-in for System.Threading.Tasks2, the task library of the Parse Unity SDK: every task completes at once, on the calling thread.
using System;

namespace System.Threading.Tasks2
{
    public class Task
    {
        internal Task()
        {
        }

        public bool IsCompleted { get { return true; } }
        public bool IsFaulted { get { return Exception != null; } }
        public bool IsCanceled { get { return false; } }
        public AggregateException Exception { get; internal set; }

        // Runs the work now; the task is faulted when the work throws.
        internal static Task<T> Run<T>(Func<T> work)
        {
            Task<T> task = new Task<T>();
            try
            {
                task.result = work();
            }
            catch (Exception e)
            {
                task.Exception = new AggregateException(e);
            }
            return task;
        }
    }

    public class Task<T> : Task
    {
        internal T result;

        internal Task()
        {
        }

        public T Result
        {
            get
            {
                if (IsFaulted)
                    throw Exception;
                return result;
            }
        }

        // The continuation runs whatever this task's state.
        public Task<TResult> ContinueWith<TResult>(Func<Task<T>, TResult> continuation)
        {
            return Run(() => continuation(this));
        }

        public Task ContinueWith(Action<Task<T>> continuation)
        {
            return Run(() => { continuation(this); return true; });
        }
    }
}
