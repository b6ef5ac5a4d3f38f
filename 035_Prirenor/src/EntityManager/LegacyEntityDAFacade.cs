/*
 * Implements IEntityDAFacade by passing each operation to the static CEntityDA routines, or to a
 * new CFactDA for child lookups. It unpacks the entity metadata into the source table, surrogate
 * key, key source, key attribute columns and key types those routines take. Regular and virtual
 * entity metadata have separate overloads. The virtual update and delete also turn the business
 * key into column/value CAttribData entries through the injected IBusinessKeyFacade. The class is
 * registered as a singleton and keeps no state beyond that facade.
 */
using System;
using System.Data;
using System.Linq;
using PrireNor.EntityManager.DA;
using Prirenor.DA;
using Prirenor.Injection.Attributes;

namespace PrireNor.EntityManager
{
	[DefaultLifetimeScope(LifetimeScopeType.Singleton)]
	internal class LegacyEntityDAFacade : IEntityDAFacade
	{
		private readonly IBusinessKeyFacade _keyFacade;

		public LegacyEntityDAFacade(IBusinessKeyFacade keyFacade)
		{
			_keyFacade = keyFacade;
		}

		public bool ExistsEntityInstance(IMetadataEntity entity, object surrogateKeyValue)
		{
			// Checks the surrogate key value against entity.Source alone, with no join to the key
			// source.
			return CEntityDA.ExistsEntityInstance(entity.Source, entity.SurrogateKey, surrogateKeyValue);
		}

		public bool ExistsEntityInstanceVirtual(IMetadataEntity entity, object surrogateKeyValue)
		{
			// Builds one equality per key attribute column between Source and EntityKeySource. For
			// example, Source "T", EntityKeySource "K" and columns ["A", "B"] give "T INNER JOIN K
			// ON T.A = K.A AND T.B = K.B", which is then used in place of the plain source.
			var joinList = entity.KeyAttributeColumns.Select(keyAttribute => string.Format("{0}.{2} = {1}.{2}", entity.Source, entity.EntityKeySource, keyAttribute)).ToArray();
			return CEntityDA.ExistsEntityInstance(string.Format("{0} INNER JOIN {1} ON {2}", entity.Source, entity.EntityKeySource, string.Join(" AND ", joinList)), entity.SurrogateKey, surrogateKeyValue);
		}

		public bool ExistsEntityInstance(IMetadataEntity entity, string joinClause, object surrogateKeyValue)
		{
			// The caller supplies the whole source/join text, which replaces entity.Source in the
			// existence query.
			return CEntityDA.ExistsEntityInstance(joinClause, entity.SurrogateKey, surrogateKeyValue);
		}

		public DataTable GetIndices(string sEntIndex, string sSource)
		{
			return CEntityDA.GetIndices(sEntIndex, sSource);
		}

		public object AddEntity(IMetadataEntity @this, EntityMetadata entityMetadata, CAttribute[] prirenorBusinessKey, DisabledColumnInfo disabledInfo, InstanceCacheColumnInfo instanceCacheInfo, System.Collections.Generic.Dictionary<string, CAttribData> htAddCols, bool addExplicitSurrogateKey, System.Collections.Generic.Dictionary<string, SharedMD.SystemAttrib> sysAttribValues, bool validateBK = true)
		{
			// The regular add passes the literal true where the virtual overload passes
			// addEntityKey, sends the given business key attributes, and forwards validateBK as
			// supplied.
			return CEntityDA.AddEntity(@this.Name, @this.Source, htAddCols, @this.SurrogateKey, @this.EntityKeySource, @this.KeyAttributeColumns, entityMetadata.KeyValue, @this.SurrogateKeyType, addExplicitSurrogateKey, disabledInfo.UpdateValue, disabledInfo.Value, true, instanceCacheInfo.Value, prirenorBusinessKey, @this.SourceType, sysAttribValues, validateBK);
		}

		public object AddEntity(IMetadataEntity @this, VirtualEntityMetadata entityMetadata, DisabledColumnInfo disabledInfo, InstanceCacheColumnInfo instanceCacheInfo, System.Collections.Generic.Dictionary<string, CAttribData> htAddCols, bool addExplicitSurrogateKey, bool addEntityKey, System.Collections.Generic.Dictionary<string, SharedMD.SystemAttrib> sysAttribValues)
		{
			// The virtual add passes null where the regular overload passes prirenorBusinessKey,
			// and true where it forwards validateBK.
			return CEntityDA.AddEntity(@this.Name, @this.Source, htAddCols, @this.SurrogateKey, @this.EntityKeySource, @this.KeyAttributeColumns, entityMetadata.KeyValue, @this.SurrogateKeyType, addExplicitSurrogateKey, disabledInfo.UpdateValue, disabledInfo.Value, addEntityKey, instanceCacheInfo.Value, null, @this.SourceType, sysAttribValues, true);
		}

		public bool UpdateEntity(IMetadataEntity @this, EntityMetadata entityMetadata, System.Collections.Generic.Dictionary<string, CAttribData> htUpdateCols, DisabledColumnInfo disabledInfo)
		{
			// The regular update passes no business key columns, uses the entity's own key
			// attribute columns and SurrogateKeyType, and sends the minimum SQL datetime where the
			// virtual update sends instanceCacheInfo.Value.
			return CEntityDA.UpdateEntity(@this.Source, @this.SurrogateKey, @this.EntityKeySource, @this.KeyAttributeColumns, entityMetadata.KeyValue, @this.SurrogateKeyType, null, htUpdateCols, disabledInfo.UpdateValue, disabledInfo.Value, System.Data.SqlTypes.SqlDateTime.MinValue.Value);
		}

		public bool UpdateEntity(IMetadataEntity @this, BusinessKeyValue oldBusinessKey, System.Collections.Generic.Dictionary<string, CAttribData> htUpdateCols, VirtualEntityMetadata entityMetadata, DisabledColumnInfo disabledInfo, InstanceCacheColumnInfo instanceCacheInfo)
		{
			string[] keyAttrCols = null;
			CAttribData[] bkCols = null;
			// The key columns and their values are filled only when the virtual metadata has a
			// business key. Otherwise both reach CEntityDA as null.
			if (entityMetadata.BusinessKey != null)
			{
				// The old business key is converted to local column form. Its column names replace
				// the entity's KeyAttributeColumns, and its values become the CAttribData list.
				var oldLocalBusinessKey = _keyFacade.BuildLocalBusinessKey(@this, oldBusinessKey);
				keyAttrCols = oldLocalBusinessKey.Columns;
				bkCols = GetBusinessKeyColumnsToUpdate(oldLocalBusinessKey);
			}

			// The key type comes from entityMetadata.KeyType here, not from the entity's
			// SurrogateKeyType as in the other calls.
			return CEntityDA.UpdateEntity(@this.Source, @this.SurrogateKey, @this.EntityKeySource, keyAttrCols, entityMetadata.KeyValue, entityMetadata.KeyType, bkCols, htUpdateCols, disabledInfo.UpdateValue, disabledInfo.Value, instanceCacheInfo.Value);
		}

		public bool DeleteEntity(IMetadataEntity @this, VirtualEntityMetadata entityMetadata)
		{
			CAttribData[] bkCols = null;
			if (entityMetadata.BusinessKey != null)
			{
				// A virtual delete builds its business key columns from the current business key,
				// not from an old one as the update does.
				bkCols = GetBusinessKeyColumnsToUpdate(_keyFacade.BuildLocalBusinessKey(@this, entityMetadata.BusinessKey));
			}

			return CEntityDA.DeleteEntity(@this.Source, @this.SurrogateKey, @this.EntityKeySource, @this.KeyAttributeColumns, entityMetadata.KeyValue, bkCols, @this.SurrogateKeyType);
		}

		public bool DeleteEntity(IMetadataEntity @this, EntityMetadata entityMetadata)
		{
			// A regular delete sends null for the business key columns.
			return CEntityDA.DeleteEntity(@this.Source, @this.SurrogateKey, @this.EntityKeySource, @this.KeyAttributeColumns, entityMetadata.KeyValue, null, @this.SurrogateKeyType);
		}

		public DataTable GetEntityInstanceFromTable(IMetadataEntity entity, EntityMetadata entityMetadata, string commaSeparatedColumns, string inheritanceJoin)
		{
			return CEntityDA.GetEntityInstanceFromTable(entity.Source, entity.SurrogateKey, entity.EntityKeySource, entity.KeyAttributeColumns, entityMetadata.KeyValue, commaSeparatedColumns, entity.Type, entity.ClosedInstancesTable, entity.SurrogateKeyType, inheritanceJoin);
		}

		public DataTable GetEntityInstanceFromTable(IMetadataEntity entity, VirtualEntityMetadata entityMetadata, string commaSeparatedColumns, string inheritanceJoin)
		{
			return CEntityDA.GetEntityInstanceFromTable(entity.Source, entity.SurrogateKey, entity.EntityKeySource, entity.KeyAttributeColumns, entityMetadata.KeyValue, commaSeparatedColumns, entity.Type, entity.ClosedInstancesTable, entity.SurrogateKeyType, inheritanceJoin);
		}

		public bool TryGetEntityInstanceFromTable(IMetadataEntity entity, EntityMetadata entityMetadata, string commaSeparatedColumns, out DataTable instanceTable)
		{
			// Unlike the Get overloads, which take the inheritance join from the caller, this one
			// builds it from entity.Id.
			return CEntityDA.TryGetEntityInstanceFromTable(entity.Source, entity.SurrogateKey, entity.EntityKeySource, entity.KeyAttributeColumns, entityMetadata.KeyValue, commaSeparatedColumns, entity.Type, entity.ClosedInstancesTable, entity.SurrogateKeyType, out instanceTable, CEntityManager.BuildInheritanceJoin(entity.Id));
		}

		public DataTable GetEntitySchema(IMetadataEntity entity, EntityMetadata entityMetadata, string commaSeparatedColumns, string inheritanceJoin)
		{
			// Both GetEntitySchema overloads ignore their metadata argument and share
			// InternalGetEntitySchema.
			return InternalGetEntitySchema(entity, commaSeparatedColumns, inheritanceJoin);
		}

		public DataTable GetEntitySchema(IMetadataEntity entity, VirtualEntityMetadata entityMetadata, string commaSeparatedColumns, string inheritanceJoin)
		{
			return InternalGetEntitySchema(entity, commaSeparatedColumns, inheritanceJoin);
		}

		private static DataTable InternalGetEntitySchema(IMetadataEntity entity, string commaSeparatedColumns, string inheritanceJoin)
		{
			// Runs the same instance query as GetEntityInstanceFromTable, with null in place of a
			// key value.
			return CEntityDA.GetEntityInstanceFromTable(entity.Source, entity.SurrogateKey, entity.EntityKeySource, entity.KeyAttributeColumns, null, commaSeparatedColumns, entity.Type, entity.ClosedInstancesTable, entity.SurrogateKeyType, inheritanceJoin);
		}

		public DataTable GetEntityKeyInfoFromSurrogateKeyValue(IMetadataEntity entity, object surrogateKeyValue)
		{
			return CEntityDA.GetEntityKeyInfoFromSurrogateKeyValue(entity.Source, entity.SurrogateKey, surrogateKeyValue, entity.EntityKeySource, entity.KeyAttributeColumns, entity.Type, entity.SourceType, false);
		}

		public DataTable GetChildEntitiesIDsForSingleMultiple(IMetadataEntity RightEntity, CAttribData sourceAttribData, bool bLoadAllAttributes)
		{
			// A new CFactDA is created on each call, with false passed in the position after the
			// key attribute columns.
			return new CFactDA().GetChildEntitiesIDsForSingleMultiple(sourceAttribData, RightEntity.Source, RightEntity.SurrogateKey, RightEntity.EntityKeySource, RightEntity.KeyAttributeColumns, false, bLoadAllAttributes);
		}

		public DataTable GetEntityInstancesTableInt(IMetadataEntity entity, string sDisplayColumn, string sFilterColumn, object oFilterValue, string sOrderColumn, string sFilterText, string sIDsList, bool bFillSchema, bool bClosedInstancesTable, System.Collections.Generic.Dictionary<string, object> htParameters, CAttribData attDataFilterCol, CAttribData attDataOrderCol, int iTopReturnRows, bool forceProviderOracleNumber)
		{
			return CEntityDA.GetEntityInstancesTableInt(entity.Source, entity.SurrogateGuidKey, entity.SurrogateKey, entity.EntityKeySource, entity.KeyAttributeColumns, sDisplayColumn, sFilterColumn, oFilterValue, sOrderColumn, sFilterText, sIDsList, bFillSchema, entity.Type, entity.SurrogateKeyType, entity.SourceType, bClosedInstancesTable, htParameters, attDataFilterCol, attDataOrderCol, iTopReturnRows, forceProviderOracleNumber);
		}

		public object GetAttributeValue(IMetadataEntity entity, object surrogateKeyValue, string attributeSource)
		{
			return CEntityDA.GetAttributeValue(entity.Source, entity.SurrogateKey, entity.EntityKeySource, entity.KeyAttributeColumns, surrogateKeyValue, attributeSource, entity.Type, entity.ClosedInstancesTable, CEntityManager.BuildInheritanceJoin(entity.Id));
		}

		public void ReBuildEntityKey(CConfiguration configuration, IMetadataEntity entity)
		{
			return;
		}

		public int GetEntityTableCount(string sEntSource, string sFilterText)
		{
			return CEntityDA.GetEntityTableCount(sEntSource, sFilterText);
		}

		/// <summary>
		/// Builds one CAttribData per business key item, in key order. Each entry has an empty
		/// name, zero for the two numeric arguments, and the item's value, column type, max length
		/// and column name. A key of size 2 gives a 2-entry array, and a key of size 0 gives an
		/// empty array.
		/// </summary>
		private static CAttribData[] GetBusinessKeyColumnsToUpdate(LocalBusinessKeyValue businessKey)
		{
			//Add all other columns of BK that should be updated
			var bkCols = new System.Collections.Generic.List<CAttribData>(businessKey.Size);
			for (int i = 0; i < businessKey.Size; i++)
			{
				string columnName = businessKey[i].ColumnName;
				object value = businessKey[i].Value;
				bkCols.Add(new CAttribData("", 0, 0, value, businessKey[i].ColumnType, businessKey[i].MaxLength, columnName, null));
			}

			return bkCols.ToArray();
		}
	}
}
