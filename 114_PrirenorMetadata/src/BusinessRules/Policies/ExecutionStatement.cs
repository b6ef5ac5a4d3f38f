using System;
using System.Collections.Generic;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// The ExecutionStatement of a business policy as stored in the metadata catalog.
    /// </summary>
    public class ExecutionStatement : MetadataObjectAdapter
    {
    }
}
