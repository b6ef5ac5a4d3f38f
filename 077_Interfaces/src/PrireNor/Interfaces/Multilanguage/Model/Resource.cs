/*
 * A flat resource record that carries a key and its Value next to the DefaultValue, category, URI
 * and field it came from. The constructor sets nothing, so every string starts null.
 */
using System;

namespace Prirenor.Interfaces.Multilanguage.Model
{
    public class Resource
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Resource()
        {
        }

        /// <summary>
        /// Id resource
        /// </summary>
        public  Guid Id { get; set; }

        public  string Category { get; set; }

        public  string Uri { get; set; }

        public  string DefaultValue { get; set; }

        public  string Field { get; set; }

        public  string Key { get; set; }

        public  string Value { get; set; }
    }
}
