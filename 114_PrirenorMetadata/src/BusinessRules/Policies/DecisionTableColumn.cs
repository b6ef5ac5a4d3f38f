using System;
using System.Collections.Generic;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// The DecisionTableColumn of a business policy as stored in the metadata catalog.
    /// </summary>
    public class DecisionTableColumn : MetadataObjectAdapter
    {
    }
}
