using System;
using System.Threading;

namespace Prirenor.Diagnostics.Collector.Errors
{
    internal class ErrorLogConsumer
    {
        #region Instance Members


        /// <summary>
        /// Set before the thread starts, so a second Start call returns early.
        /// </summary>
        private static bool _running = false; //logging thread status
        private static Thread _thread; //logging thread

        #endregion

        #region Properties

        /// <summary>
        /// Returns True if consumer is running 
        /// </summary>
        public static Boolean IsRunning
        {
            get { return _thread != null && _thread.IsAlive; }
        }

        #endregion

        #region Start / End

        /// <summary>
        /// Does nothing when error logs are disabled; Stop only clears the flag and the loop exits
        /// on its next pass.
        /// </summary>
        internal static void Start()
        {
            //Prevents executing if error logs are not enabled
            if (DiagnosticsSettings.UserSettings == null || !DiagnosticsSettings.UserSettings.ErrorLogsEnabled)
                return;

            if (_running)
                return; //consumer already running

            _running = true;

            _thread = new Thread(ConsumeErrors);
            // Background, so the thread never keeps the process alive.
            _thread.IsBackground = true;
            _thread.Start();
        }

        internal static void Stop()
        {
            _running = false;
        }
        #endregion

        #region Private Methods

        internal static void ConsumeErrors()
        {
            try
            {
                while (_running)
                {
                    int iErrorCount = 0;

                    ErrorLogEvent error = ErrorLogQueue.Dequeue();
                    // Stops after three failures in one pass so a persistent failure cannot spin
                    // the thread; retried errors wait for the next pass.
                    while (error != null && iErrorCount < 3)
                    {
                        try
                        {
                            ErrorLogFactory.Default.RegisterError(error.Description, error.Content, error.DateTime, error.UserName, error.Node);
                            EventQueue.Enqueue(new ControlEvent("ErrorLog")
                               ["Description", error.Description]
                               ["Content", error.Content]);
                               
                        }
                        catch (Exception)
                        {
                            // Re-queues failed errors only below 1000 pending, capping growth;
                            // above that the error is dropped.
                            if (ErrorLogQueue.PendingErrors < 1000)
                                ErrorLogQueue.Enqueue(error);

                            // since this is a transient error, let's retry. Anyway if try to add again some 
                            // fails we end up with this error count exceeded warning
                            // this prevent block the whole thread with transient errors
                            iErrorCount++;
                        }
                        if (iErrorCount < 3)
                            error = ErrorLogQueue.Dequeue();
                    }

                    //In case that the node has been closed by the user and all errors have been processed we must end the consumer before client dispose
                    if (!DiagnosticsSettings.ErrorLogsEnabled && (ErrorLogQueue.PendingErrors == 0))
                    {
                        _running = false;
                        break;
                    }

                    //Make consumer sleep
                    Thread.Sleep(100);
                }
            }
            catch (Exception)
            {
                // Any unexpected exception ends the consumer; IsRunning then reports false.
                _running = false;
            }
        }

        #endregion
    }
}
