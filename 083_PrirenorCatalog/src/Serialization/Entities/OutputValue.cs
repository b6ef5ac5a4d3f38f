/*
 * Pairs a content string with an optional property dictionary; Properties stays null until it is
 * assigned.
 */
using System.Collections.Generic;

namespace Prirenor.Catalog.Serialization.Entities
{
    public class OutputValue
    {
        public OutputValue(string content)
        {
            this.Content = content;
        }

        public string Content { get; set; }

        public Dictionary<string, string> Properties { get; set; }

    }
}
