namespace PrireNor.EntityManager
{
    using PrireNor.Log.Attributes;
    using PrireNor.Util;
    using Prirenor.Configuration;
    using Prirenor.DA;
    using Prirenor.DA.Defs;
    using Prirenor.EntityManager.DA;
    using Prirenor.Util.Measurement.Timers;

    /// <summary>
    /// A business key plus a flag telling the caller that not all key parts could be filled.
    /// </summary>
    internal struct BusinessKeyResult
    {
        public BusinessKeyValue BusinessKey;
        public bool IsIncomplete;
    }
}
