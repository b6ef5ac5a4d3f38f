using System;
using System.Diagnostics;
using System.Security.Permissions;

namespace Prirenor.Trace
{
    /// <summary>
    ///  It is a specific implementation of the InternalTrace class,
    ///  this class cannot be inherited.
    /// </summary>
    /// <example>
    ///  <code source = "..\UnitTesting\UtilsComponents\Utils\PrirenorTrace\InternalTracingTest.cs" region="testSample1" lang="C#" title="Trace Simpe methods" />
    /// </example>
    internal class CloudInternalTrace : AbstractInternalTrace
    {
        private bool autoFlush;
        private int indentSize;
        private bool settingsInitialized;
        /// <summary>
        /// Lazy singleton using double-checked locking on singletonLock; there is only one instance
        /// per process.
        /// </summary>
        private static CloudInternalTrace instance = null;
        private static readonly object singletonLock = new object();

        /// <summary>
        /// Constructor Class.
        /// </summary>
        private CloudInternalTrace()
        {
        }

        /// <summary>
        /// Instance Internal Trace
        /// </summary>
        static internal CloudInternalTrace Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (singletonLock)
                    {
                        if (instance == null)
                        {
                            instance = new CloudInternalTrace();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Called from both AutoFlush accessors; on the first call only it sets indent to 0 and
        /// autoFlush to true.
        /// </summary>
        private void InitializeSettings()
        {
            if (settingsInitialized)
            {
                return;
            }
            settingsInitialized = true;
            SetIndentSize(0);
            autoFlush = true;
        }

        private void SetIndentSize(int value)
        {
            if (value < 0)
            {
                value = 0;
            }
            indentSize = value;
            // IndentSize is pushed to the configured listener only when one exists, so a null
            // listener is tolerated here.
            if (TraceManager.ConfiguredListener != null)
            {
                TraceManager.ConfiguredListener.IndentSize = indentSize;
            }
        }

        /// <summary>
        /// Writes msg to the trace listeners in the TraceManager.Listeners. 
        /// </summary>
        /// <param name="value">An msg to write.</param>
        public override void Write(object value)
        {
            // The flush goes to the listener that was written to, which is the new day's one when a
            // replacement has been returned.
            var configListener = TraceManager.ConfiguredListener;
            var response = ListenerWrite(configListener, value);
            if (AutoFlush)
            {
                response.ResponseListener().Flush();
            }
            // The new day's listener becomes the configured one only after the current write and
            // flush have finished.
            if (response.Replacement())
            {
                TraceManager.ConfiguredListener = response.ResponseListener();
            }
        }

        /// <summary>
        /// Writes an indented line to the current elements in the console.
        /// </summary>
        /// <param name="value">An Object to write</param>
        public override void WriteLine(object value)
        {
            var configListener = TraceManager.ConfiguredListener;
            var response = ListenerWriteLine(configListener, value);
            if (AutoFlush)
            {
                response.ResponseListener().Flush();
            }
            if (response.Replacement())
            {
                TraceManager.ConfiguredListener = response.ResponseListener();
            }
        }

        /// <summary>
        /// Writes the output to the trace listeners if a condition is met.
        /// </summary>
        /// <param name="condition">true to cause a message to be written; otherwise, false.</param>
        /// <param name="message">A message to write.</param>
        public override void WriteIf(bool condition, string message)
        {
            if (condition)
            {
                Write(message);
            }
        }
        

        /// <summary>
        /// Gets or sets whether correspond to the name of the Class.
        /// </summary>
        /// <value><c>true</c> if [Auto flush]; otherwise, <c>false</c>.</value>
        public bool AutoFlush
        {
            get
            {
                // InitializeSettings applies the defaults only once, so a set value survives to
                // the next read.
                InitializeSettings();
                return autoFlush;
            }
            set
            {
                InitializeSettings();
                autoFlush = value;
            }
        }
    }
}
