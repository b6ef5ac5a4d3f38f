using System.Globalization;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    /// <summary>
    /// Defines all members to manage the format of a tag value
    /// </summary>
    public interface IValueFormater
    {
        /// <summary>
        /// Culture used when formatting values, so numbers and dates follow its conventions.
        /// </summary>
        CultureInfo Culture { get; set; }
        /// <summary>
        /// Formats the specified original value to apply to a tag
        /// </summary>
        /// <param name="originalValue">The original value</param>
        object Format(object originalValue);
    }
}
