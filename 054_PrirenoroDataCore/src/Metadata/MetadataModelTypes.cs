/*
 * Dictionary of model elements keyed by type name, from which MetadataModel reads the "root"
 * entry.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Prirenor.oData.Core.Metadata
{
    class MetadataModelTypes : Dictionary<string, MetadataModelElement>
    {
    }
}
