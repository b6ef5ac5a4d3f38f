/*
 * Holds one hint's settings: a type string, an enabled flag, an XPath string and a Guid
 * identifier.
 */
using System;

namespace PrireNor.EntityManager.Entity.Hints
{
    public class EntityHints
    {
        public string HintType { get; set; }

        public bool Enabled { get; set; }

        public string Xpath { get; set; }

        public Guid HintId { get; set; }
    }
}
