using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.MD.Persistence;

namespace Prirenor.Metadata.BusinessRules.Vocabularies
{
    /// <summary>
    /// Kind of vocabulary definition. Constant and XPath keep the numbers of the editor's
    /// definition types, which the mappers convert by number.
    /// </summary>
    public enum EDefinitionType
    {
        Constant = 1,
        XPath = 2,
        Attribute = 3
    }
}
