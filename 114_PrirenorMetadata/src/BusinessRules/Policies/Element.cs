using System;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// The literal value of an argument of a business policy as stored in the metadata catalog.
    /// </summary>
    public class Element
    {
    }
}
