/*
 * Shared base for warm-up loaders: a subclass supplies DoLoad and LoadingType, and LoadAsync runs
 * DoLoad on a task created at most once per instance, guarded by double-checked locking. It then
 * waits for the task, skips waiting, or hands the task back, according to LoadingType. Load wraps
 * LoadAsync in a blocking call.
 */
using System;
using System.Threading.Tasks;
using System.Web;

using Prirenor.WarmUp.Status;

namespace Prirenor.WarmUp.Loaders
{
    internal abstract class AbstractLoader : ILoader
    {
        public abstract ELoadingType LoadingType { get; }

        /// <summary>
        /// Set only by Load, so Status reports true during a blocking Load but not during a bare
        /// LoadAsync.
        /// </summary>
        private bool isLoading = false;

        private readonly object lockObject = new object();

        private Task loaderTask;

        protected abstract void DoLoad(string machineName);

        public void Load(HttpServerUtility Server)
        {
            if (isLoading)
            {
                return;
            }

            isLoading = true;

            try
            {
                var result = LoadAsync(Server);
                // A FireAndForget result is already complete, so Load returns while DoLoad may
                // still be running; the finally clears the flag even if Wait throws.
                result.Wait();
            }
            finally
            {
                isLoading = false;
            }
        }

        public Task LoadAsync(HttpServerUtility Server)
        {
            var machineName = Server.MachineName;

            if (loaderTask == null)
            {
                lock (lockObject)
                {
                    if (loaderTask == null)
                    {
                        loaderTask = Task.Factory.StartNew(() => DoLoad(machineName));
                    }
                }
            }

            switch (LoadingType)
            {
                case ELoadingType.Syncronous:
                    loaderTask.Wait();
                    return Task.CompletedTask;

                case ELoadingType.FireAndForget:
                    return Task.CompletedTask;

                default:
                    return loaderTask;
            }
        }

        public LoaderStatus Status()
        {
            return new LoaderStatus
            {
                IsLoading = isLoading,
                Progress = 0,
            };
        }
    }
}
