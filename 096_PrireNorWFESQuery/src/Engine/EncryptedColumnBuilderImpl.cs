/*
 * Builds the alias the usual way but takes the SELECT expression from the database constants,
 * which supply the casting used to read an encrypted binary column under that alias.
 */
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.Engine
	{
	class EncryptedColumnBuilderImpl : BaseColumnBuilderImpl, IAliasColumnBuilderImpl
		{
		public override AliasColumnBuilderRet BuildColumn(IDatabaseConstants dbProperties, string tableAlias, string columnName, string columnAlias, HashSet<string> previousAlias)
			{
			columnAlias = BuildFieldAlias(tableAlias, columnAlias, previousAlias);
			return new AliasColumnBuilderRet
				{
				ColumnAlias = columnAlias,
				SelectExpression = dbProperties.GetCastingForBinaryColumnsOnSelectQueries(tableAlias, columnName, columnAlias)
				};
			}
		}
	}
