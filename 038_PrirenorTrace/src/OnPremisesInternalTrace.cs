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
    internal class OnPremisesInternalTrace : AbstractInternalTrace
    {
        #region Fields

        private bool _autoFlush;

        private int _indentSize;

        /// <summary>
        /// Guards the indent update and all writes while the global lock is on.
        /// </summary>
        private readonly object critSec = new object();

        private bool useGlobalLock;

        private bool settingsInitialized;

        /// <summary>
        /// Lazy singleton with double-checked locking; one instance per process.
        /// </summary>
        private static OnPremisesInternalTrace instance = null;
        private static readonly object singletonLock = new object();
        #endregion

        /// <summary>
        /// Constructor Class.
        /// </summary>
        private OnPremisesInternalTrace()
        {
        }

        /// <summary>
        /// Instance Internal Trace
        /// </summary>
        static internal OnPremisesInternalTrace Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (singletonLock)
                    {
                        if (instance == null)
                        {
                            instance = new OnPremisesInternalTrace();
                        }
                    }
                }
                return instance;
            }
        }

        private void InitializeSettings()
        {
            // Run by every accessor of AutoFlush and UseGlobalLock; only the first access sets both
            // flags to true and the indent to 0.
            lock (critSec)
            {
                if (settingsInitialized)
                {
                    return;
                }
                SetIndentSize(0);
                _autoFlush = true;
                useGlobalLock = true;
                settingsInitialized = true;
            }
        }

        /// <summary>
        /// Methods to Set Indent Size
        /// </summary>
        /// <param name="value">indent size</param>
        private void SetIndentSize(int value)
        {
            lock (critSec)
            {
                if (value < 0)
                {
                    value = 0;
                }
                _indentSize = value;
                if (TraceManager.ConfiguredListener != null)
                {
                    TraceManager.ConfiguredListener.IndentSize = _indentSize;
                }
            }
        }

        /// <summary>
        /// Writes msg to the trace listeners in the TraceManager.Listeners. 
        /// </summary>
        /// <param name="value">An msg to write.</param>
        public override void Write(object value)
        {
            // The branch below without the global lock is taken when UseGlobalLock is set to
            // false.
            if (UseGlobalLock)
            {
                lock (critSec)
                {
                    var configListener = TraceManager.ConfiguredListener;
                    var response = ListenerWrite(configListener, value);
                    if (AutoFlush)
                    {
                        response.ResponseListener().Flush();
                    }
                    if (response.Replacement())
                    {
                        // The swap happens inside the lock so no other write sees the old day's
                        // listener as configured after the switch.
                        TraceManager.ConfiguredListener = response.ResponseListener();
                    }
                }
            }
            else
            {
                TraceListener listener1 = TraceManager.ConfiguredListener;
                // Listeners that are not thread-safe are locked on their own instance so
                // concurrent writes to them are serialized.
                if (!listener1.IsThreadSafe)
                {
                    lock (listener1)
                    {
                        var response = ListenerWrite(listener1, value);
                        if (AutoFlush)
                        {
                            response.ResponseListener().Flush();
                        }
                        if (response.Replacement())
                        {
                            TraceManager.ConfiguredListener = response.ResponseListener();
                        }
                    }
                }
                else
                {
                    var response = ListenerWrite(listener1, value);
                    if (AutoFlush)
                    {
                        response.ResponseListener().Flush();
                    }
                    if (response.Replacement())
                    {
                        TraceManager.ConfiguredListener = response.ResponseListener();
                    }
                }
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
        /// Writes an indented line to the current elements in the console.
        /// </summary>
        /// <param name="value">An Object to write</param>
        public override void WriteLine(object value)
        {
            if (UseGlobalLock)
            {
                lock (critSec)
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
            }
            else
            {
                TraceListener listener1 = TraceManager.ConfiguredListener;
                if (!listener1.IsThreadSafe)
                {
                    lock (listener1)
                    {
                        var response = ListenerWriteLine(listener1, value);
                        if (AutoFlush)
                        {
                            response.ResponseListener().Flush();
                        }
                        if (response.Replacement())
                        {
                            TraceManager.ConfiguredListener = response.ResponseListener();
                        }
                    }
                }
                else
                {
                    var response = ListenerWriteLine(listener1, value);
                    if (AutoFlush)
                    {
                        response.ResponseListener().Flush();
                    }
                    if (response.Replacement())
                    {
                        TraceManager.ConfiguredListener = response.ResponseListener();
                    }
                }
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
                // AutoFlush defaults to true on first access; a value set afterwards is kept.
                InitializeSettings();
                return _autoFlush;
            }
            set
            {
                InitializeSettings();
                _autoFlush = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether lock all process on critical object.
        /// </summary>
        /// <value><c>true</c> if [use global lock]; otherwise, <c>false</c>.</value>
        public bool UseGlobalLock
        {
            get
            {
                // This defaults to true on first access; a value set afterwards is kept.
                InitializeSettings();
                return useGlobalLock;
            }
            set
            {
                InitializeSettings();
                useGlobalLock = value;
            }
        }
    }
}
