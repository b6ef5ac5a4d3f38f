using System;
using System.IO;

namespace Prirenor.Core.Commons.Tracing._461
{
    /// <summary>
    /// The core library's tracer (.NET 4.6.1 build). Each message becomes one line, "Level: message",
    /// appended to the file chosen with UseFileLog; while no file is chosen it goes to System.Diagnostics.Trace.
    /// </summary>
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
                var folder = Path.GetDirectoryName(_filePath);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                File.AppendAllText(_filePath, level + ": " + message + Environment.NewLine);
            }
        }
    }
}
