using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using PrireNor.Cache;

namespace Prirenor.LDAP
{
    /// <summary>
    /// Asynchronous cache process
    /// </summary>
    
    public class AsynchCacheManager
    {
        #region Variables

        private Task _cacheManager;
        private readonly ConcurrentQueue<CacheCommand> _cacheCommands = new ConcurrentQueue<CacheCommand>();
        /// <summary>
        /// Volatile so the worker loop sees the change made by EndProcess on another thread.
        /// </summary>
        private volatile bool _inProcess = true;

        #endregion

        #region Interface

        /// <summary>
        /// Begin process
        /// </summary>
        
        public void BeginProcess()
        {           
            _inProcess = true;
            // Commands run on one background worker, polling the queue every 100 ms until
            // EndProcess clears the flag.
            _cacheManager = Task.Factory.StartNew(() => 
            {
                while (_inProcess)
                {
                    CacheCommand command;
                    while (_cacheCommands.TryDequeue(out command))
                    {
                        command.Execute();
                    }

                    Thread.Sleep(100);
                }

                // End process
                CacheCommand missingCommand;
                while (_cacheCommands.TryDequeue(out  missingCommand)) 
                {
                    missingCommand.Execute();
                }
            },
            CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

        /// <summary>
        /// End process
        /// </summary>
        
        public void EndProcess()
        {
            _inProcess = false;         
        }

        /// <summary>
        /// Add a command in the queue
        /// </summary>
        public void AddCacheCommand(CacheCommand command)
        {
            // Commands added after EndProcess are silently dropped, so callers must enqueue before
            // ending the process.
            if (_inProcess)
            {
                _cacheCommands.Enqueue(command);
            }
        }

        /// <summary>
        /// Waits for all commands be executed
        /// </summary>
        public void Join()
        {
            // Throws if BeginProcess was never called, since the task is only created there; call
            // EndProcess first or this waits forever.
            _cacheManager.Wait();
        }

        #endregion
    }

    /// <summary>
    /// Command for cache
    /// </summary>
    
    public abstract class CacheCommand
    {
        /// <summary>
        /// Operation to do (Add|Remove)
        /// </summary>
        protected readonly ECacheOperation CacheOperation;

        /// <summary>
        /// Prefix to manage key
        /// </summary>
        protected readonly string Prefix;

        /// <summary>
        /// Key to manage element
        /// </summary>
        protected readonly string Key;

        /// <summary>
        /// Value to add, remove or update
        /// </summary>
        protected readonly string Value;

        /// <summary>
        /// Creates a command for cache
        /// </summary>
        public CacheCommand(ECacheOperation cacheOperation, string prefix, string key, string value = null)
        {
            CacheOperation = cacheOperation;
            Prefix = prefix;
            Key = key;
            Value = value;
        }

        /// <summary>
        /// Executes the asynchronous command
        /// </summary>
        public abstract void Execute();
    }
    
    /// <summary>
    /// Command for global cache
    /// </summary>
    
    sealed class GlobalCacheCommand : CacheCommand
    {
        /// <summary>
        /// Creates a command for global cache
        /// </summary>
        public GlobalCacheCommand(ECacheOperation cacheOperation, string prefix, string key, string value = null)
            : base(cacheOperation, prefix, key, value)
        {
        }
         /// <summary>
        /// Executes the asynchronous command
        /// </summary>
        public override void Execute()
        {
            // Any operation other than Add or Remove is ignored.
            if (CacheOperation == ECacheOperation.Add)
            {
                CCacheManager.GlobalCache.Add(Prefix, Key, Value);
            }
            else if (CacheOperation == ECacheOperation.Remove)
            {
                CCacheManager.GlobalCache.Remove(Prefix, Key);
            }
        }
    }

    /// <summary>
    /// Command for operational cache
    /// </summary>
    
    sealed class OperationalCacheCommand : CacheCommand
    {
        /// <summary>
        /// Creates a command for operational cache
        /// </summary>
        public OperationalCacheCommand(ECacheOperation cacheOperation, string prefix, string key, string value = null)
            : base(cacheOperation, prefix, key, value)
        {
        }
      
        /// <summary>
        /// Executes the asynchronous command
        /// </summary>
        public override void Execute()
        {
            // Any operation other than Add or Remove is ignored.
            if (CacheOperation == ECacheOperation.Add)
            {
                CCacheManager.OperationCache.Add(Prefix, Key, Value);
            }
            else if (CacheOperation == ECacheOperation.Remove)
            {
                CCacheManager.OperationCache.Remove(Prefix, Key);
            }
        }
    }
}
