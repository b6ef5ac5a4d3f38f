/*
 * Defines data access for entity instances, for entities described by EntityMetadata and by
 * VirtualEntityMetadata. Add, update, delete, instance read and schema read each come as a pair,
 * one overload per metadata kind. Each takes the entity as IMetadataEntity (named @this on
 * writes). Writes also take the DisabledColumnInfo and InstanceCacheColumnInfo structs where those
 * columns apply, and column values in a string-keyed Dictionary of CAttribData. The other calls
 * check existence, read indices, key info, child ids, attribute values and counts, and rebuild the
 * entity key.
 */
using System.Collections.Generic;
using System.Data;
using PrireNor.EntityManager.DA;
using PrireNor.EntityManager.Entity;
using PrireNor.EntityManager.SharedMD;
using PrireNor.Util;
using Prirenor.BusinessEntities.Entities;
using PrireNor.Configuration;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Interfaces.Entities;

namespace PrireNor.EntityManager
{
    internal interface IEntityDAFacade
    {
        /// <summary>
        /// Three existence checks by surrogate key: against the entity's own table, against an
        /// explicit tableName, or for a virtual entity.
        /// </summary>
        bool ExistsEntityInstance(IMetadataEntity entity, object surrogateKeyValue);
        bool ExistsEntityInstance(IMetadataEntity entity, string tableName, object surrogateKeyValue);
        bool ExistsEntityInstanceVirtual(IMetadataEntity entity, object surrogateKeyValue);

        DataTable GetIndices(string sEntIndex, string sSource);

        /// <summary>
        /// Table-backed add takes the business key as a CAttribute array; validateBK defaults to
        /// true, and only a caller passing false changes it.
        /// </summary>
        object AddEntity(IMetadataEntity @this,
            EntityMetadata entityMetadata,
            CAttribute[] prirenorBusinessKey,
            DisabledColumnInfo disabledInfo,
            InstanceCacheColumnInfo instanceCacheInfo,
            Dictionary<string, CAttribData> htAddCols,
            bool addExplicitSurrogateKey,
            Dictionary<string, SharedMD.SystemAttrib> sysAttribValues,
            bool validateBK = true);

        /// <summary>
        /// The virtual add has no business key array and no validateBK, but adds an addEntityKey
        /// flag next to addExplicitSurrogateKey.
        /// </summary>
        object AddEntity(IMetadataEntity @this,
            VirtualEntityMetadata entityMetadata,
            DisabledColumnInfo disabledInfo,
            InstanceCacheColumnInfo instanceCacheInfo,
            Dictionary<string, CAttribData> htAddCols,
            bool addExplicitSurrogateKey,
            bool addEntityKey,
            Dictionary<string, SharedMD.SystemAttrib> sysAttribValues);

        /// <summary>
        /// The table-backed update takes only the disabled column info, while the virtual overload
        /// also takes instance cache info and the old business key.
        /// </summary>
        bool UpdateEntity(IMetadataEntity @this,
            EntityMetadata entityMetadata,
            Dictionary<string, CAttribData> htUpdateCols,
            DisabledColumnInfo disabledInfo);

        /// <summary>
        /// Parameter order differs from the table-backed overload: the old key and the update
        /// columns come before the metadata.
        /// </summary>
        bool UpdateEntity(IMetadataEntity @this,
            BusinessKeyValue oldBusinessKey,
            Dictionary<string, CAttribData> htUpdateCols,
            VirtualEntityMetadata entityMetadata,
            DisabledColumnInfo disabledInfo,
            InstanceCacheColumnInfo instanceCacheInfo);

        bool DeleteEntity(IMetadataEntity @this, VirtualEntityMetadata entityMetadata);
        bool DeleteEntity(IMetadataEntity @this, EntityMetadata entityMetadata);

        /// <summary>
        /// The column list and the inheritance join are passed as ready-made strings, so the caller
        /// builds both.
        /// </summary>
        DataTable GetEntityInstanceFromTable(IMetadataEntity entity,
            EntityMetadata entityMetadata,
            string commaSeparatedColumns,
            string inheritanceJoin);

        DataTable GetEntityInstanceFromTable(IMetadataEntity entity,
            VirtualEntityMetadata entityMetadata,
            string commaSeparatedColumns,
            string inheritanceJoin);

        /// <summary>
        /// Try form with an out DataTable; unlike GetEntityInstanceFromTable it takes no
        /// inheritanceJoin.
        /// </summary>
        bool TryGetEntityInstanceFromTable(IMetadataEntity entity,
            EntityMetadata entityMetadata,
            string columnList,
            out DataTable instanceTable);

        /// <summary>
        /// Takes the same parameters as the instance read, but returns the entity schema.
        /// </summary>
        DataTable GetEntitySchema(IMetadataEntity entity,
            EntityMetadata entityMetadata,
            string commaSeparatedColumns,
            string inheritanceJoin);

        DataTable GetEntitySchema(IMetadataEntity entity,
            VirtualEntityMetadata entityMetadata,
            string commaSeparatedColumns,
            string inheritanceJoin);

        DataTable GetEntityKeyInfoFromSurrogateKeyValue(IMetadataEntity entity, object surrogateKeyValue);
        DataTable GetChildEntitiesIDsForSingleMultiple(IMetadataEntity rightEntity,
            CAttribData sourceAttribData,
            bool bLoadAllAttributes);

        /// <summary>
        /// Fourteen positional arguments with no defaults, so every call site lists them all;
        /// several adjacent string parameters mean a swapped order still compiles.
        /// </summary>
        DataTable GetEntityInstancesTableInt(IMetadataEntity entity,
            string sDisplayColumn,
            string sFilterColumn,
            object oFilterValue,
            string sOrderColumn,
            string sFilterText,
            string sIDsList,
            bool bFillSchema,
            bool bClosedInstancesTable,
            Dictionary<string, object> htParameters,
            CAttribData attDataFilterCol,
            CAttribData attDataOrderCol,
            int iTopReturnRows,
            bool forceProviderOracleNumber);

        /// <summary>
        /// Returns one attribute value, typed as object, for the instance with the given surrogate
        /// key.
        /// </summary>
        object GetAttributeValue(IMetadataEntity entity, object surrogateKeyValue, string attributeSource);
        /// <summary>
        /// Takes the configuration as an argument, like the methods of IReBuildEntityKey.
        /// </summary>
        void ReBuildEntityKey(CConfiguration configuration, IMetadataEntity entity);

        /// <summary>
        /// Counts by source name and filter text rather than by IMetadataEntity.
        /// </summary>
        int GetEntityTableCount(string sEntSource, string sFilterText);
    }
}
