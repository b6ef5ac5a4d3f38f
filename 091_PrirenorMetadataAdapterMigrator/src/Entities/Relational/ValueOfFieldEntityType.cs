namespace Prirenor.Metadata.Adapter.Migrator.Entities.Relational
{
    /// <summary>
    /// A field value that refers to another entity by integer id.
    /// </summary>
    public class ValueOfFieldEntityType
    {
        /// <summary>
        /// IdEntityRelated 
        /// </summary>
        public int IdRelatedEntity { get; set; }
        /// <summary>
        /// Value of IdEntity
        /// </summary>
        public int Value { get; set; }
        /// <summary>
        /// Marks the value as a holiday schema reference.
        /// </summary>
        public bool IsHolidaySchema { get; set; }
    }
}
