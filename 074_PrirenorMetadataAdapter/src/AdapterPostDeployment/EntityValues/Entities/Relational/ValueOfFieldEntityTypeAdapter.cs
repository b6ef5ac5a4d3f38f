/*
 * Holds a resolved integer value and the id of its related entity.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues.Entities.Relational
{
    internal class ValueOfFieldEntityTypeAdapter
    {
        public int IdRelatedEntity { get; set; }
        public int? Value { get; set; }
    }
}
