/*
 * Wraps a WorkingTimeSchema chosen for a localized value whose table entity has source
 * "WORKINGTIMESCHEMA" and content type 1. GetSystemEntity loads the schema by the key text; when
 * none exists it adds a WorkingTimeSchemaNotFound error and returns null, and otherwise it builds
 * this item by reflection.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem
{
    using System.Diagnostics.CodeAnalysis;
    using PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem;
    using PrireNor.PL.Entities.PrireNorObjects.Organizations;
    using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
    using PrireNor.PL.PersistenceEngine.Attributes;

    /// <summary>
    /// WorkingTimeSchemaItem localized value
    /// </summary>
    public class WorkingTimeSchemaItem : ILocalizationResourceValueDepSurKeyItem
    {
        /// <summary>
        /// Working time schema.
        /// </summary>
        private WorkingTimeSchema _workingTimeSchema;
        /// <summary>
        /// Gets or sets Working time schema.
        /// </summary>
        [ReferenceRelationUsedAttribute(false)]
        [ReferencingMethodAttribute(ReferencingMethodType.ById)]
        public WorkingTimeSchema WorkingTimeSchema { get { return _workingTimeSchema; } set { _workingTimeSchema = value; } }

        /// <summary>
        /// Value Property
        /// </summary>
        public int Value
        {
            // idWorkingTimeSchema is the int that Serialize stores; if no schema is set, reading
            // Value throws.
            get { return _workingTimeSchema.idWorkingTimeSchema; }
            // Writes are dropped, so Value always mirrors the wrapped schema.
            set { return; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="workingTimeSchema">Working time schema</param>
        public WorkingTimeSchemaItem(WorkingTimeSchema workingTimeSchema)
        {
            // Takes a single argument of the wrapped type, which Activator.CreateInstance needs in
            // order to find this constructor.
            _workingTimeSchema = workingTimeSchema;
        }
    }
}
