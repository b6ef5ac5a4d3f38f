using System;
using System.Collections.Generic;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    /// <summary>
    /// Defines all members for a tag in a templates
    /// </summary>
    public interface ITag : IEquatable<ITag>, IComparable<ITag>
    {
        /// <summary>
        /// Gets or sets the dictionary with tags for replacement purposes.
        /// </summary>
        /// <value>
        /// The properties.
        /// </value>
        Dictionary<string, string> Properties { get; set; }

        /// <summary>
        /// Gets or sets the format values.
        /// </summary>
        /// <value>The format values.</value>
        IValueFormater FormatForValues { get; set; }

        /// <summary>
        /// Converts the current instance into an array of the tag form in its text representation
        /// </summary>
        /// <returns>An array of tag form</returns>
        string[] ToTextForm();
    }
}
