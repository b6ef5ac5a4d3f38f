using System;
using System.Diagnostics;
using System.Security.Permissions;
namespace Prirenor.Trace
{    
    /// <summary>
    /// Abstraction for the Internal Trace sinc its functionality it was implemented on 
    /// System.Diagnostics.Trace class
    /// </summary>
    public abstract class AbstractInternalTrace : InternalTrace
    {
        /// <summary>
        /// Source trace manager
        /// </summary>
        public TraceManager TraceManager { get; set; }

        /// <summary>
        /// Is the trace listening
        /// </summary>
        public bool IsListening
        {
            // Listening only means a TraceManager has been assigned; no listener is checked here.
            get { return TraceManager != null; }
        }

        /// <summary>
        /// Writes a message to the current listeners in the TraceManager.Listeners.
        /// </summary>
        /// <param name="value">An Object to write.</param>
        public abstract void Write(object value);

        /// <summary>
        /// Writes a message to the current listeners if a condition is met.
        /// </summary>
        /// <param name="condition">true to cause a message to be written; otherwise, false.</param>
        /// <param name="message">A message to write.</param>
        public abstract void WriteIf(bool condition, string message);
        
        /// <summary>
        /// Writes an indented line to the current listeners  in the TraceManager.Listeners.
        /// </summary>
        /// <param name="value">An Object to write.</param>
        public abstract void WriteLine(object value);

        /// <summary>
        /// Writes an indented line to the current listeners if a condition is met.
        /// </summary>
        /// <param name="condition">true to cause a message to be written; otherwise, false.</param>
        /// <param name="message">A message to write.</param>
        public void WriteLineIf(bool condition, string message)
        {
            if (condition)
            {
                WriteLine(message);
            }
        }
        
        /// <summary>
        /// Writes a message to the specified listener.
        /// </summary>
        /// <param name="listener">A specific Listeners to write to.</param>
        /// <param name="message">A message to write.</param>
        protected InternalTraceResponse ListenerWrite(TraceListener listener, object message)
        {
            // The date check runs before the write, so the first message after midnight goes to
            // the new day's listener, which the response carries for the caller to install.
            var itResponse = CheckListenerTraceFileByDate(listener);
            itResponse.ResponseListener().Write(message);
            return itResponse;
        }

        /// <summary>
        /// Writes a message to the specified listener.
        /// </summary>
        /// <param name="listener">A specific Listeners to write to.</param>
        /// <param name="message">A message to write.</param>
        protected InternalTraceResponse ListenerWrite(TraceListener listener, object message, string category)
        {
            var itResponse = CheckListenerTraceFileByDate(listener);
            itResponse.ResponseListener().Write(message, category);
            return itResponse;
        }
        

        /// <summary>
        /// Writes a message to the specified listener.
        /// </summary>
        /// <param name="listener">A specific Listeners to write to.</param>
        /// <param name="message">A message to write.</param>
        protected InternalTraceResponse ListenerWriteLine(TraceListener listener, object message)
        {
            var itResponse = CheckListenerTraceFileByDate(listener);
            itResponse.ResponseListener().WriteLine(message);
            return itResponse;
        }
        
        /// <summary>
        /// Writes a message to the specified listener.
        /// </summary>
        /// <param name="listener">A specific Listeners to write to.</param>
        /// <param name="message">A message to write.</param>
        protected InternalTraceResponse ListenerWriteLine(TraceListener listener, object message, string category)
        {
            var itResponse = CheckListenerTraceFileByDate(listener);
            itResponse.ResponseListener().WriteLine(message, category);
            return itResponse;
        }

        /// <summary>
        /// Only OnPremisesTraceListener and CloudTraceListener are rolled over; any other listener
        /// comes back unchanged with Replacement false.
        /// </summary>
        protected InternalTraceResponse CheckListenerTraceFileByDate(TraceListener listener)
        {
            var itResponse = new InternalTraceResponse();
            // Replacement starts false so callers only swap the configured listener when a new
            // day's listener was actually built.
            itResponse.Replacement(false);
            itResponse.ResponseListener(listener);

            if (listener is OnPremisesTraceListener)
            {
                var oldListener = listener as OnPremisesTraceListener;
                // A file name without today's stamp, for example "trace_20240101.log" checked on a
                // later day, makes a new listener from TraceManager.
                if (!IsTodayTraceFile(oldListener.FileName))
                {
                    itResponse.Replacement(true);
                    itResponse.ResponseListener(TraceManager.BuildOnPremisesTraceListener());
                }
            }
            else if (listener is CloudTraceListener)
            {
                var oldListener = listener as CloudTraceListener;
                if (!IsTodayTraceFile(oldListener.FileName))
                {
                    itResponse.Replacement(true);
                    itResponse.ResponseListener(TraceManager.BuildCloudTraceListener());
                }
            }
            return itResponse;
        }

        /// <summary>
        /// A substring match on the yyyyMMdd stamp of the local clock; a name that contains today's
        /// digits anywhere counts as today's file, and a null name throws.
        /// </summary>
        protected bool IsTodayTraceFile(string fileName)
        {
            return fileName.Contains(DateTime.Now.ToString("yyyyMMdd"));
        }
    }

    /// <summary>
    /// Carries the listener to write to and whether it differs from the one passed in, so the
    /// caller can replace the configured listener after writing.
    /// </summary>
    public class InternalTraceResponse
    {
        private bool replacement;

        private TraceListener responseListener;

        internal void Replacement(bool value)
        {
            replacement = value;
        }

        internal bool Replacement()
        {
            return replacement;
        }

        internal void ResponseListener(TraceListener value)
        {
            responseListener = value;
        }

        internal TraceListener ResponseListener()
        {
            return responseListener;
        }
    }
}
