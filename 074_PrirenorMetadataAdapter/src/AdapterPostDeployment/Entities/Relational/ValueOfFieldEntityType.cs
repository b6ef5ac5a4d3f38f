/*
 * Holds a numeric value with its related entity id and a holiday-schema flag.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational
{
    public class ValueOfFieldEntityType
    {
        public int IdRelatedEntity { get; set; }

        public int Value { get; set; }

        public bool IsHolidaySchema { get; set; }
    }
}
