// Stand-in for the tracer of the maker's shared core library (Prirenor.Core.Commons, .NET 4.6.1
// build), which is not in the tree and no registry serves. It writes each message as one line to
// the file chosen with UseFileLog, and to System.Diagnostics.Trace while no file is chosen.
using System;
using System.IO;

namespace Prirenor.Core.Commons.Tracing._461
{
    public class Tracer
    {
        private static readonly object FileLock = new object();
        private string _filePath;

        public void UseFileLog(string filePath)
        {
            _filePath = filePath;
        }

        public void Information(string message)
        {
            Write("Information", message);
        }

        public void Warning(string message)
        {
            Write("Warning", message);
        }

        public void Error(string message)
        {
            Write("Error", message);
        }

        private void Write(string level, string message)
        {
            if (string.IsNullOrEmpty(_filePath))
            {
                System.Diagnostics.Trace.WriteLine(message, level);
                return;
            }

            lock (FileLock)
            {
                File.AppendAllText(_filePath, message + Environment.NewLine);
            }
        }
    }
}
