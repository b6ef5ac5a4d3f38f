using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.MD.Persistence;

namespace Prirenor.Metadata.BusinessRules.Vocabularies
{
    /// <summary>
    /// Whether a definition is read or written by policies; same numbers as the editor's.
    /// </summary>
    public enum EDestinationUse
    {
        Get = 1,
        Set = 2
    }
}
