/*
 * Plain data holder that pairs JSON text with a root Type and a root name.
 */
using System;

namespace PrireNor.Interop.Model
{
    public class ObjectBuilderDataModel
    {
        public string json { get; set; }
        public Type rootType { get; set; }
        public string rootName { get; set; }
    }
}
