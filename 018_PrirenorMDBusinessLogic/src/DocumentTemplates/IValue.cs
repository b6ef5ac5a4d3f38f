using System;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    /// <summary>
    /// Defines all members to manage the value to replaces on a tag
    /// </summary>
    public interface IValue
    {
        /// <summary>
        /// Provides a custom format for the value
        /// </summary>
        IValueFormater Formater { get; set; }

        /// <summary>
        /// Gets or sets the value for the tag
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Returns the value type
        /// </summary>
        Type Type { get; }
    }
}
