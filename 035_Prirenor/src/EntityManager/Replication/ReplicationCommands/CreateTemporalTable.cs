/*
 * Creates the temporary table for an entity's replicated attributes and builds the column mapping,
 * keyed by source column, that the later merge, key and reference commands read. Attributes
 * without a relation are grouped by their first external source column. Relation attributes map
 * straight to their own Source column and are marked not to load from source. External columns
 * that relation attributes need but no plain attribute supplies are then added as extra columns
 * named tmpColumn0, tmpColumn1 and so on. The table name and the finished mapping are stored on
 * the model, and the commands that follow read both.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PrireNor.EntityManager.DA;
using PrireNor.EntityManager.Replication.Services;
using Prirenor.Metadata.Adapter.Migrator;
using System;

namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    internal class CreateTemporalTable : CommandBase<EntityDataModel>
    {
        public CreateTemporalTable(EntityDataModel commandModel)
            : base(commandModel)
        {
        }

        public override void Execute()
        {
            var selectedEntity = CommandModel.Entity;
            if (CommandModel.MainTrace.IsLevelEnabled(TraceLevel.Info))
            {
                CommandModel.MainTrace.TraceInformation("Creating Sync Temporal table for Entity:" + selectedEntity.DisplayName);
            }

            // The generated part of the name comes from TableNameGenerator.GetUniqueKey(23),
            // behind a "tmp" prefix.
            var tempTableName = "tmp" + TableNameGenerator.GetUniqueKey(23);
            // The temporary table's columns are the QuotedSource of each model attribute, in
            // order.
            string[] currentEntityColumns = CommandModel.Attributes.Select(attrib => attrib.QuotedSource).ToArray();
            // The name actually created is kept, and it may differ from tempTableName;
            // AddColumnToEntityTable below uses the kept name.
            CommandModel.TemporalTableName = CEntityDA.CreateSyncTempTable(CommandModel.Parameters.Configuration, selectedEntity.Source, tempTableName, currentEntityColumns);

            Dictionary<string, ColumnMapping> columnMapping = MapStandardAttributeColumns(CommandModel.Attributes);
            // Add throws ArgumentException if a relation attribute's Source already exists as a
            // standard key, compared ignoring case because the dictionary keeps its
            // OrdinalIgnoreCase comparer.
            MapBKAttributesHavingRelations(CommandModel.Attributes).ToList().ForEach(x => columnMapping.Add(x.Key, x.Value));

            var currentSchemaColumns = new List<string>();
            // Keys ignore case, so one column spelled in different cases is recorded once.
            var columnInfoList = new Dictionary<string, ColumnInfo>(StringComparer.OrdinalIgnoreCase);
            // This loop walks the entity's own attribute collection, not the
            // CommandModel.Attributes used above.
            foreach (CAttribute attribute in CommandModel.Entity.Attributes.Values)
            {
                if (attribute.ExcludeFromExternalSource)
                {
                    continue;
                }

                if (attribute.IdRelatedEntity > 0)
                {
                    // Quoted external columns are paired by position with the related entity's
                    // flattened key attributes, so both lists must line up and the flattened list
                    // must be at least as long.
                    var attributes = GetAttributesList(attribute);
                    var relAttributes = attribute.ExternalSourceAsQuotedColumnArray;
                    for (var index = 0; index < relAttributes.Length; index++)
                    {
                        var relAttribute = relAttributes[index];
                        var relAttributeInfo = attributes[index];
                        // The first relation to name a column wins; a later relation sharing it
                        // keeps the first one's metadata.
                        if (!columnInfoList.ContainsKey(relAttribute))
                        {
                            columnInfoList.Add(relAttribute, new ColumnInfo { ColumnName = relAttribute, AttributeMD = relAttributeInfo });
                        }
                    }

                    continue;
                }

                // Plain attributes' columns already exist in the temporary table, so they are
                // collected to skip them below.
                currentSchemaColumns.AddRange(attribute.ExternalSourceAsQuotedColumnArray);
            }

            var columnsToAdd = new List<ColumnInfo>();
            foreach (var subColumn in columnInfoList.Values)
            {
                // A relation column that a plain attribute already supplies already has a mapping
                // and a column, so it is left out.
                if (!currentSchemaColumns.Contains(subColumn.ColumnName, StringComparer.OrdinalIgnoreCase))
                {
                    columnsToAdd.Add(subColumn);
                }
            }

            var i = 0;
            foreach (var subColumnInfo in columnsToAdd)
            {
                // The counter numbers columns in the order of columnInfoList; two missing columns
                // become tmpColumn0 and tmpColumn1.
                var columnName = "tmpColumn" + i++;
                CEntityDA.AddColumnToEntityTable(columnName, subColumnInfo.AttributeMD.Type, subColumnInfo.AttributeMD.MaxLength, CommandModel.TemporalTableName, true);
                // RelatedAttributes is null, so the merge commands skip this mapping and copy
                // nothing from it into entity columns. Add throws if this source column already
                // has a mapping, for example a relation attribute's Source.
                columnMapping.Add(
                    subColumnInfo.ColumnName,
                    new ColumnMapping()
                    {
                        SrcColumnName = subColumnInfo.ColumnName,
                        TempColumnName = columnName,
                        RelatedAttributes = null,
                        AttributeType = subColumnInfo.AttributeMD.AttributeType,
                        MaxLength = subColumnInfo.AttributeMD.MaxLength,
                        LoadFromSource = true
                    });

            }

            CommandModel.ColumnMapping = columnMapping;
        }

        /// <summary>
        /// Groups are formed with case-sensitive keys but stored in a dictionary that ignores case,
        /// so two source columns differing only in case make ToDictionary throw.
        /// </summary>
        private static Dictionary<string, ColumnMapping> MapStandardAttributeColumns(IEnumerable<CAttribute> attributes)
        {
            return attributes
                .Where(attrib => attrib.IdRelatedEntity <= 0)
                .GroupBy(attrib => attrib.ExternalSourceAsQuotedColumnArray[0])
                .ToDictionary(group => group.Key, group =>
                {
                    var currentAttributes = group.ToList();
                    var attribute = currentAttributes[0];
                    CEntity entity = attribute.ContainingEntity;
                    // When several attributes share a column, a key attribute of the entity
                    // supplies the temp column and type; e.g. non-key A and key B on column X give
                    // TempColumnName B.Source, otherwise the first attribute is used.
                    if (currentAttributes.Count > 1)
                    {
                        foreach (var currentAttribute in currentAttributes)
                        {
                            if (!entity.KeyAttributes.Contains(currentAttribute))
                            {
                                continue;
                            }

                            attribute = currentAttribute;
                            break;
                        }
                    }

                    // RelatedAttributes lists every attribute in the group, so one temp column
                    // feeds all their destination columns; MaxLength is the largest, e.g. 50 and
                    // 100 give 100.
                    return new ColumnMapping
                    {
                        AttributeType = attribute.AttributeType,
                        SrcColumnName = @group.Key,
                        TempColumnName = attribute.Source,
                        RelatedAttributes = currentAttributes.Select(attrib => new AttributeMapping { AttributeName = attrib.Name, DestColumnName = attrib.Source }).ToList(),
                        MaxLength = currentAttributes.Max(attrib => attrib.MaxLength),
                        LoadFromSource = true
                    };
                }, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Each relation attribute maps its own Source to itself, with LoadFromSource false; two
        /// relation attributes sharing a Source make ToDictionary throw.
        /// </summary>
        private static Dictionary<string, ColumnMapping> MapBKAttributesHavingRelations(IEnumerable<CAttribute> attributes)
        {
            return attributes
                .Where(attrib => attrib.IdRelatedEntity > 0)
                .ToDictionary(attrib => attrib.Source, attrib =>
                    new ColumnMapping
                    {
                        AttributeType = attrib.AttributeType,
                        SrcColumnName = attrib.Source,
                        TempColumnName = attrib.Source,
                        RelatedAttributes = new List<AttributeMapping>(new[] { new AttributeMapping { AttributeName = attrib.Name, DestColumnName = attrib.Source } }),
                        LoadFromSource = false
                    });
        }

        /// <summary>
        /// Flattens the related entity's key attributes recursively; a key that is itself a
        /// relation is preceded by its own related keys. Example: keys K1 (relating to keys M1, M2)
        /// and K2 give M1, M2, K1, K2.
        /// </summary>
        private static List<CAttribute> GetAttributesList(CAttribute relationAttribute)
        {
            var attributes = new List<CAttribute>();
            foreach (var keyAttribute in relationAttribute.RelatedEntity.KeyAttributes)
            {
                if (keyAttribute.IdRelatedEntity > 0)
                {
                    attributes.AddRange(GetAttributesList(keyAttribute));
                }

                attributes.Add(keyAttribute);
            }

            return attributes;
        }

        /// <summary>
        /// Pairs a quoted external column with the attribute metadata whose type and length size
        /// the added column.
        /// </summary>
        private struct ColumnInfo
        {
            public string ColumnName;
            public CAttribute AttributeMD;
        }
    }
}
