/*
 * Builds the SELECT list for a query over several joined tables. Each table's columns come from
 * its ITableColumnsMapping and are prefixed with the alias the caller gives. Sources are handled
 * in list order, so when two tables share a column name, the earlier source keeps the plain name.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping;
using System;
using System.Collections.Generic;
using System.Text;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class SelectGenerator : ISelectGenerator
    {
        private readonly ITableColumnsMappingFactory _tableColumnsMappingFactory;

        public SelectGenerator(ITableColumnsMappingFactory tableColumnsMappingFactory)
        {
            _tableColumnsMappingFactory = tableColumnsMappingFactory;
        }

        /// <summary>
        /// Each source's columns are taken in sorted order; an empty source list yields just SELECT
        /// followed by a space.
        /// </summary>
        public string Generate(List<Tuple<Type, string>> tableSources)
        {
            SortedSet<string> set = new SortedSet<string>();
            List<string> list = new List<string>();
            foreach (Tuple<Type, string> tableSource in tableSources)
            {
                ITableColumnsMapping instance = _tableColumnsMappingFactory.GetInstance(tableSource.Item1);
                SortedSet<string> newColumns = new SortedSet<string>(instance.GetMapping().Values);
                Dictionary<string, string> aliasColumns = instance.GetAliasColumns();
                AddColumns(set, list, newColumns, aliasColumns, tableSource.Item2);
            }
            StringBuilder stringBuilder = new StringBuilder("SELECT ");
            stringBuilder.Append(string.Join(", ", list));
            return stringBuilder.ToString();
        }

        /// <summary>
        /// A column name that was already emitted is written under its alias if the mapping has one
        /// and the alias is still unused; otherwise it is left out. For example, after T.name, a
        /// later source with name aliased to mipName adds MIP.name as mipName, and without an alias
        /// it adds nothing.
        /// </summary>
        private void AddColumns(SortedSet<string> allColumns, List<string> actualColumns, ICollection<string> newColumns, Dictionary<string, string> aliases, string prefix)
        {
            foreach (string newColumn in newColumns)
            {
                if (allColumns.Contains(newColumn) && aliases.ContainsKey(newColumn))
                {
                    string text = aliases[newColumn];
                    if (!allColumns.Contains(text))
                    {
                        allColumns.Add(text);
                        actualColumns.Add($"{prefix}.{newColumn} as {text}");
                    }
                }
                else if (!allColumns.Contains(newColumn))
                {
                    allColumns.Add(newColumn);
                    actualColumns.Add($"{prefix}.{newColumn}");
                }
            }
        }
    }
}
