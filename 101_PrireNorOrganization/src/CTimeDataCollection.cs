/*
 * Base for ArrayList-backed collections of CWorkingTimeData: subclasses supply a lookup by date,
 * while the int indexer casts stored items and passes null through.
 */
using System.Collections;

namespace PrireNor.Organization
{
    public abstract class CTimeDataCollection : ArrayList
    {
        public abstract CWorkingTimeData this[System.DateTime dt]
        {
            get;
        }

        public new virtual CWorkingTimeData this[int oKey]
        {
            get
            {
                if (null == base[oKey])
                    return null;

                return (CWorkingTimeData)base[oKey];
            }
        }
    }
}
