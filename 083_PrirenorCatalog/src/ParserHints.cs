using System;
namespace Prirenor.Catalog
{
    /// <summary>
    /// Defines the DoesNotRequireReferenceParsersHint
    /// </summary>
    public class DoesNotRequireReferenceParsersHint : Attribute
    {
    }

    /// <summary>
    /// Defines the DoesNotRequireIndexParsersHint
    /// </summary>
    public class DoesNotRequireIndexParsersHint : Attribute
    {
    }

    /// <summary>
    /// Defines the DoesNotRequireMultilanguageParsersHint
    /// </summary>
    public class DoesNotRequireMultilanguageParsersHint : Attribute
    {
    }
}
