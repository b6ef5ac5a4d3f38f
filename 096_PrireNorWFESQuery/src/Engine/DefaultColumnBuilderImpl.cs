/*
 * Builds the plain aliased column as "table.column AS alias", with the alias wrapped in the
 * database's own name-quoting characters.
 */
using System.Collections.Generic;
using Prirenor.DA;

namespace PrireNor.WFES.Query.Engine
	{
	class DefaultColumnBuilderImpl : BaseColumnBuilderImpl, IAliasColumnBuilderImpl
		{
		public override AliasColumnBuilderRet BuildColumn(IDatabaseConstants dbProperties, string tableAlias, string columnName, string columnAlias, HashSet<string> previousAlias)
			{
			var quotedOpenChar = dbProperties.QuotedNameOpenChar;
			var quotedCloseChar = dbProperties.QuotedNameCloseChar;

			// Example: table "T1", column "[Name]" and no alias give alias "t1_name" and the
			// expression "T1.[Name] AS " followed by the quoted "t1_name".
			if (string.IsNullOrWhiteSpace(columnAlias))
				columnAlias = MakeValidAliasName(columnName);

			columnAlias = BuildFieldAlias(tableAlias, columnAlias, previousAlias);
			
			return new AliasColumnBuilderRet
				{
				ColumnAlias = columnAlias,
				SelectExpression = $"{tableAlias}.{columnName} AS {quotedOpenChar}{columnAlias}{quotedCloseChar}"
				};
            }
		}
	}
