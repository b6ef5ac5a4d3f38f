/*
 * AccumulatedContext collects Context entries, and each entry pairs an entity guid with its
 * surrogate key values.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.Entities.Model
{
    public class AccumulatedContext
    {
        public List<Context> Context { get; set; }
        public AccumulatedContext()
        {
            // The list starts empty rather than null, so callers can Add to it straight away.
            Context = new List<Context>();
        }
    }

    public class Context
    {
        public Guid EntityGuid { get; set; }
        public List<object> SurrogateKey { get; set; }
        public Context()
        {
            SurrogateKey = new List<object>();
        }
    }
}
