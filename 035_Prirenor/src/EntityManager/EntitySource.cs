/*
 * Four IExternalDataSource implementations answer column-value lookups from different holders: a
 * DataRow, a name-to-value dictionary, key values paired with key attribute metadata, and a local
 * business key. Each has GetColumnValue, which returns null or throws when the column cannot be
 * found, and TryGetColumnValue, which returns false instead. The first two can pass the requested
 * name through an EntityColumnMapping's FK column before the lookup. KeyArraySource swaps a
 * related-entity key value for the resolved CEntity the first time it is read, so later lookups
 * reuse that instance.
 */
using System;
using System.Collections.Generic;
using PrireNor.EntityManager.Entity.ExternalSourceProperties;

namespace PrireNor.EntityManager
{
	internal class DataRowSource : IExternalDataSource
	{
		private readonly System.Data.DataRow _instanceRow;
		private readonly EntityColumnMapping _mapping;

		public DataRowSource(System.Data.DataRow instanceRow, EntityColumnMapping mapping = null)
		{
			_instanceRow = instanceRow;
			_mapping = mapping;
		}

		public object GetColumnValue(IExternalSourceProperties sourceProperties, string columnName)
		{
			// A stored database null comes back from a DataRow as DBNull.Value, so a null return
			// here means only that the unquoted column is not in the row's table.
			string sourceColumn = _mapping != null ? _mapping.GetFKColumn(columnName) : columnName;
			sourceColumn = sourceProperties.UnquoteDBName(sourceColumn);
			if (_instanceRow.Table.Columns.Contains(sourceColumn))
			{
				return _instanceRow[sourceColumn];
			}

			return null;
		}

		public bool TryGetColumnValue(IExternalSourceProperties sourceProperties, string columnName, out object crudeValue)
		{
			crudeValue = null;
			string sourceColumn = _mapping != null ? _mapping.GetFKColumn(columnName) : columnName;
			// A blank or empty mapped name counts as not found before any unquoting or column
			// check.
			if (string.IsNullOrWhiteSpace(sourceColumn))
			{
				return false;
			}

			sourceColumn = sourceProperties.UnquoteDBName(sourceColumn);
			if (_instanceRow.Table.Columns.Contains(sourceColumn))
			{
				crudeValue = _instanceRow[sourceColumn];
				return true;
			}

			return false;
		}
	}

	internal class ColumnValueListSource : IExternalDataSource
	{
		private readonly Dictionary<string, object> _columnValuesList;
		private readonly EntityColumnMapping _mapping;

		public ColumnValueListSource(Dictionary<string, object> columnValuesList, EntityColumnMapping mapping = null)
		{
			_columnValuesList = columnValuesList;
			_mapping = mapping;
		}

		public object GetColumnValue(IExternalSourceProperties sourceProperties, string columnName)
		{
			string sourceColumn = _mapping != null ? _mapping.GetFKColumn(columnName) : columnName;
			// There is no unquoting here, unlike DataRowSource, and the lookup uses the
			// dictionary's own key comparer. A missing key throws KeyNotFoundException.
			return _columnValuesList[sourceColumn];
		}

		public bool TryGetColumnValue(IExternalSourceProperties externalSourceProperties, string columnName, out object crudeValue)
		{
			crudeValue = null;
			string sourceColumn = _mapping != null ? _mapping.GetFKColumn(columnName) : columnName;
			if (string.IsNullOrWhiteSpace(sourceColumn))
			{
				return false;
			}

			if (_columnValuesList.ContainsKey(sourceColumn))
			{
				crudeValue = _columnValuesList[sourceColumn];
				return true;
			}

			return false;
		}
	}

	internal class KeyArraySource : IExternalDataSource
	{
		private readonly Dictionary<IMetadataAttribute, object> _values;
		private readonly IEntityManagerToBusinessKeyResolver _entityManagerToBusinessKeyResolver;

		/// <summary>
		/// Key attributes and key values are paired by position, so keyValues needs at least as
		/// many items as KeyAttributesMetadata. For example, attributes [A, B] with values [10,
		/// "x"] give {A: 10, B: "x"}. A repeated attribute makes Add throw.
		/// </summary>
		public KeyArraySource(IMetadataEntity entityMetadata, object[] keyValues, IEntityManagerToBusinessKeyResolver entityManagerToBusinessKeyResolver)
		{
			_entityManagerToBusinessKeyResolver = entityManagerToBusinessKeyResolver;
			_values = new Dictionary<IMetadataAttribute, object>();
			for (int i = 0; i < entityMetadata.KeyAttributesMetadata.Length; i++)
			{
				_values.Add(entityMetadata.KeyAttributesMetadata[i], keyValues[i]);
			}
		}

		public object GetColumnValue(IExternalSourceProperties sourceProperties, string columnName)
		{
			foreach (var kv in _values)
			{
				IMetadataAttribute metadata = kv.Key;
				object metadataValue = kv.Value;
				// The requested name is matched against the attribute's quoted column array
				// without regard to case. For a related-entity attribute, the index it returns
				// picks the matching business key part.
				int keyColIndex = FindColumn(columnName, metadata.ExternalSourceAsQuotedColumnArray);
				if (keyColIndex != -1)
				{
					// example: a SOR for a key in a virtual entity: Related Entity over a Primary Key attribute in a virtual entity
					if (metadata.IdRelatedEntity > 0) //its an entity attribute like Related Entity
					{
						CEntity relatedEntity = null;
						if (metadataValue is CEntity)
						{
							relatedEntity = (CEntity)metadataValue;
						}
						else
						{
							relatedEntity = _entityManagerToBusinessKeyResolver.GetEntityInstance(metadata.IdRelatedEntity, metadataValue);
							// The resolved entity replaces the raw key value in _values, so the
							// next lookup on this attribute skips the resolver. The method returns
							// right after the write.
							_values[metadata] = relatedEntity;
						}
						
						// Example: the related attribute has columns ["[Code]", "[Region]"] and
						// "[region]" is requested. FindColumn gives 1, so the result is the
						// related entity's BusinessKey.Values[1].
						return relatedEntity.BusinessKey.Values[keyColIndex];
					}
					else //its a simple attribute type
					{
						// A simple attribute returns its whole stored value, whichever position
						// the column matched.
						return kv.Value;
					}
				}
			}

			// This is reached when no key attribute's column array contains the requested name.
			throw new Exception("key value not found");
		}

		public bool TryGetColumnValue(IExternalSourceProperties externalSourceProperties, string columnName, out object crudeValue)
		{
			crudeValue = null;
			foreach (var kv in _values)
			{
				IMetadataAttribute metadata = kv.Key;
				object metadataValue = kv.Value;
				int keyColIndex = FindColumn(columnName, metadata.ExternalSourceAsQuotedColumnArray);
				if (keyColIndex != -1)
				{
					// example: a SOR for a key in a virtual entity: Related Entity over a Primary Key attribute in a virtual entity
					if (metadata.IdRelatedEntity > 0) //its an entity attribute like Related Entity
					{
						CEntity relatedEntity = null;
						if (metadataValue is CEntity)
						{
							relatedEntity = (CEntity)metadataValue;
						}
						else
						{
							relatedEntity = _entityManagerToBusinessKeyResolver.GetEntityInstance(metadata.IdRelatedEntity, metadataValue);
							// The cache write works as in GetColumnValue, so both methods share
							// the resolved instance.
							_values[metadata] = relatedEntity;
						}

						crudeValue = relatedEntity.BusinessKey.Values[keyColIndex];
						return true;
					}
					else //its a simple attribute type
					{
						crudeValue = kv.Value;
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the index of the first case-insensitive ordinal match, or -1 when none is found
		/// or the list is empty.
		/// </summary>
		private static int FindColumn(string columnName, string[] keyColumnList)
		{
			int index = -1;
			for (int i = 0; i < keyColumnList.Length; i++)
			{
				string col = keyColumnList[i];
				if (string.Compare(columnName, col, StringComparison.OrdinalIgnoreCase) == 0)
				{
					index = i;
					break;
				}
			}

			return index;
		}
	}

	internal class BusinessKeySource : IExternalDataSource
	{
		private readonly LocalBusinessKeyValue _localBusinessKey;

		public BusinessKeySource(LocalBusinessKeyValue localBusinessKey)
		{
			_localBusinessKey = localBusinessKey;
		}

		public object GetColumnValue(IExternalSourceProperties sourceProperties, string columnName)
		{
			// The lookup scans the key items in order and returns the first whose ColumnName
			// matches without regard to case. sourceProperties is not used.
			foreach (BusinessKeyItem value in _localBusinessKey)
			{
				if (string.Compare(value.ColumnName, columnName, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return value.Value;
				}
			}

			throw new Exception("key value not found");
		}

		public bool TryGetColumnValue(IExternalSourceProperties externalSourceProperties, string columnName, out object crudeValue)
		{
			foreach (BusinessKeyItem value in _localBusinessKey)
			{
				if (string.Compare(value.ColumnName, columnName, StringComparison.OrdinalIgnoreCase) == 0)
				{
					crudeValue = value.Value;
					return true;
				}
			}

			crudeValue = null;
			return false;
		}
	}
}
