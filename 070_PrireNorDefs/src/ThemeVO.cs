/*
 * A serializable value holder for a theme: name, ID, type, a published flag and a string
 * dictionary of extra properties that starts null.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Defs
{
    [Serializable]
    public class ThemeVO
    {
        public ThemeVO()
        {
        }

        public string Name { get; set; }

        public string Id { get; set; }

        public bool Published { get; set; }

        public string Type { get; set; }

        public Dictionary<string, string> AdditionalProperties { get; set; }
    }
}
