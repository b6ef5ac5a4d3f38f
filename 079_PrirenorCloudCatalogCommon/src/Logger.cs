/*
 * Sends text, formatted messages and exceptions to System.Diagnostics.Trace at information,
 * warning or error level. UseFileLog can add file listeners at any time, and from then on every
 * Trace call in the process also goes to those files, not just calls made through this class.
 * Exception overloads first turn the exception into text with GetErrorAsString. The request
 * overload puts the URL, the HTTP method and any body stored in the current HttpContext ahead of
 * that text.
 */
using System.Collections;
using System.Diagnostics;
using System.Web;

namespace Prirenor.Cloud.Catalog.Common {
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Text;
    
    public class Logger
    {

        /// <summary>
        /// The write information.
        /// </summary>
        /// <param name="text"> 
        /// The text.
        /// </param>
        private static readonly HashSet<string> _fileLogs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Also writes every trace entry to the file "&lt;fileName&gt;.log" in the application folder.
        /// Asking again for the same file adds nothing.
        /// </summary>
        public static void UseFileLog(string fileName)
        {
            // The set itself is the lock object, so two threads asking for the same name cannot
            // both register a listener.
            lock (_fileLogs)
            {
                // The set compares names with OrdinalIgnoreCase, so "App" and "app" count as one
                // name and share one file.
                if (!_fileLogs.Add(fileName))
                {
                    return;
                }
                var path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName + ".log");
                // The listener goes into the global Trace.Listeners collection and is named after
                // fileName.
                Trace.Listeners.Add(new TextWriterTraceListener(path, fileName));
                // AutoFlush is a process-wide setting; each trace write then reaches every file
                // without an explicit Flush.
                Trace.AutoFlush = true;
            }
        }

        public static void WriteInformation(string text)
        {
            Trace.TraceInformation(text);
        }
        
        /// <summary>
        /// The write warning.
        /// </summary>
        /// <param name="warning">
        /// The warning.
        /// </param>
        public static void WriteWarning(string warning)
        {
            Trace.TraceWarning(warning);
        }


        public static void WriteError(string errorMessage)
        {
            Trace.TraceError(errorMessage);
        }

        public static void WriteError(string errorMessageFormat, params object[] customData)
        {
            // The placeholders in errorMessageFormat are filled from customData when the trace
            // entry is written.
            Trace.TraceError(errorMessageFormat, customData);
        }

        public static void WriteError(Exception e)
        {
            // Flattening the exception to text makes its inner exceptions and Data entries appear
            // in the log.
            WriteError(GetErrorAsString(e));
        }
        public static void WriteError(HttpRequestMessage request, Exception e)
        {
            // The result has the request details, then a dashed separator line, then the exception
            // text.
            WriteError(GetRequestDetails(request) + "\r\n-------------------------------------------------------------------------------\r\n"
                       +GetErrorAsString(e));
        }

        private static string GetRequestDetails(HttpRequestMessage request)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("Url => " + request.RequestUri.AbsoluteUri);
            builder.AppendLine("Method => " + request.Method);
            // A body appears only if other code stored it under "CurrentBody" in the current
            // context's Items. Outside a request HttpContext.Current is null, so the Body line is
            // left out.
            if (HttpContext.Current != null && HttpContext.Current.Items.Contains("CurrentBody"))
            {
                builder.AppendLine("Body => \r\n"+HttpContext.Current.Items["CurrentBody"]);
            }
            return builder.ToString();
        }

        /// <summary>
        /// The get error as string.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string GetErrorAsString(Exception e)
        {
            var sb = new StringBuilder();
            var ex = e;
            // Each pass writes one exception of the chain, outermost first. For example, an
            // exception wrapping one inner exception produces two [Exception] blocks.
            do
            {
                sb.AppendLine("[Exception]");
                sb.AppendLine("    [Message]\r\n" + ex.Message);
                sb.AppendLine(); 
                sb.AppendLine("    [Exception Data]\r\n");

                foreach (var key in ex.Data.Keys)
                    sb.AppendFormat("       {0} : {1}", key, ex.Data[key]);

                ex = ex.InnerException;
            }
            while (ex != null);

            sb.AppendLine("");
            sb.AppendLine("[Call Stack]");
            // Only the outermost exception's stack trace is written; stack traces of inner
            // exceptions are not.
            sb.AppendLine(e.StackTrace);
            return sb.ToString();
        }
    }
}
