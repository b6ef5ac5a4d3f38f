using System;
using System.Collections.Generic;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Vocabularies
{
    /// <summary>
    /// A business rules vocabulary Definition as stored in the metadata catalog in JSON.
    /// </summary>
    public class DefinitionJson : MetadataObjectAdapter
    {
    }
}
