/*
 * Holds the alias logic the column builders share. It joins table and column into one lowercased
 * alias, shortens it to at most 26 characters, renumbers it against the aliases already used, and
 * records the result in the caller's set.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA;

namespace PrireNor.WFES.Query.Engine
	{
	abstract class BaseColumnBuilderImpl : IAliasColumnBuilderImpl
		{
		public abstract AliasColumnBuilderRet BuildColumn(IDatabaseConstants dbProperties, string tableAlias, string columnName, string columnAlias, HashSet<string> previousAlias);

		protected string BuildFieldAlias(string tableAlias, string columnAlias, HashSet<string> aliasList)
			{
			// Builds the field and trim if necessary, then add to list
			var newName = TrimFieldAlias(tableAlias, columnAlias, aliasList);
			// Add to list
			aliasList.Add(newName);
			return newName;
			}

		private string TrimFieldAlias(string sTableName, string sFieldName, HashSet<string> htAliases)
			{
			sTableName = sTableName.Replace("<PV>", "PV");

			sTableName = MakeValidAliasName(sTableName);
			sFieldName = MakeValidAliasName(sFieldName);

			// Creates the alias
			string sNewName = sTableName + "_" + sFieldName;

			// Avoids issue with Oracle
			if (sNewName.Length > 26)
				{
				// Example: table "ent" (3 characters) and a 30-character field give 34 characters,
				// so the field is cut to 25 - 3 = 22 and the alias is 3 + 1 + 22 = 26 characters;
				// a 12-character table with a 14-character field instead cuts the table to 11.
				if (sTableName.Length <= 10)
					sFieldName = sFieldName.Substring(0, 25 - sTableName.Length);
				else if (sFieldName.Length <= 15)
					sTableName = sTableName.Substring(0, 25 - sFieldName.Length);
				else
					{
					sTableName = sTableName.Substring(0, 10);
					sFieldName = sFieldName.Substring(0, 15);
					}
				}

			sNewName = sTableName + "_" + sFieldName;

			sNewName = sNewName.ToLowerInvariant();

			string sName = "";
			int i = 1;

			// Matching is by substring, so any used alias that contains the name triggers
			// renumbering; with "t1_name" already used, "t1_name" becomes "t1_nam1", the matching
			// alias with its last character replaced by the counter.
			while (htAliases.Contains(sNewName))
				{
				var aliasArray = htAliases.ToArray();

				for (int j = 0; j < aliasArray.Length; j++)
					{
					if (i == 1)
						sName = aliasArray[j];

					if (aliasArray[j].Contains(sNewName))
						{
						sNewName = sName.Substring(0, sName.Length - 1) + i.ToString();
						i++;
						}
					}
				}
			return sNewName;
			}

		protected static string MakeValidAliasName(string columnName)
			{
			return columnName.Replace("[", "").Replace("]", "").Replace("\"", "");
			}
		}
	}
