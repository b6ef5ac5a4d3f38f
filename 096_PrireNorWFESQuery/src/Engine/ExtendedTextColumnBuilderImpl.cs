/*
 * Used for NText attributes: the alias is built the usual way, and the database constants supply
 * the casting expression that reads the extended-text column under that alias.
 */
using System.Collections.Generic;
using Prirenor.DA;

namespace PrireNor.WFES.Query.Engine
	{
	class ExtendedTextColumnBuilderImpl : BaseColumnBuilderImpl, IAliasColumnBuilderImpl
		{
		public override AliasColumnBuilderRet BuildColumn(IDatabaseConstants dbProperties, string tableAlias, string columnName, string columnAlias, HashSet<string> previousAlias)
			{
			columnAlias = BuildFieldAlias(tableAlias, columnAlias, previousAlias);
			return new AliasColumnBuilderRet
				{
				ColumnAlias = columnAlias,
				SelectExpression = dbProperties.GetCastingForNTextColumnsOnSelectQueries(tableAlias, columnName, columnAlias)
				};
			}
		}
	}
