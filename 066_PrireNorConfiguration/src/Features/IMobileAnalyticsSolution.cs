/*
 * Mobile analytics feature settings, exposed only as a read-only name-to-value map.
 */
using System.Collections.Generic;

namespace PrireNor.Configuration.Features
{
    public interface IMobileAnalyticsSolution
    {
        IReadOnlyDictionary<string, object> Properties { get; }
    }
}
