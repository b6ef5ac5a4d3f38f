using System;

namespace Prirenor.AutoTesting.Contracts.Model
{
    /// <summary>
    /// Read from the logged object's class to pick the file name, extension, folder and element
    /// descriptor for its log output.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal class LoggeableBehaviorAttribute : Attribute
    {
        /// <summary>
        /// Target extension of the log file
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// Target location of the log file
        /// </summary>
        public string Directory { get; set; }

        /// <summary>
        /// String used to describe the element which is being logged
        /// </summary>
        public string Descriptor { get; set; }

        /// <summary>
        /// Target file name for the log file
        /// </summary>
        public string Target { get; set; }
    }
}
