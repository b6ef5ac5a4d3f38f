using System;

namespace Prirenor.AutoTesting.Contracts.Model
{
    /// <summary>
    /// Controls, per property, whether and where it appears in a log line; properties without it
    /// sort before all ordered ones.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal class LogPropertyAttribute : Attribute
    {
        /// <summary>
        /// Indicates whether this propery is ignored (useful when a base class has properties that should be ignored on the serialization)
        /// </summary>
        public bool Ignore { get; set; }

        /// <summary>
        /// Indicates the position of the prperty on the log output file
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Format associated to the format (used on string formatting)
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// Indicates whether the field name should be included in the output
        /// </summary>
        public bool IncludeFieldName { get; set; }
    }
}
