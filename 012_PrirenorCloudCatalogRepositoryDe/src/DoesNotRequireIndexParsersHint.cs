/*
 * Marker attribute with no data; its presence on a member, as on Objects.Resource, is the signal.
 */
namespace Prirenor.Cloud.Catalog.RepositoryDefinition
{
    using System;

    public class DoesNotRequireIndexParsersHint : Attribute
    {
        public DoesNotRequireIndexParsersHint()
        { }
    }
}
