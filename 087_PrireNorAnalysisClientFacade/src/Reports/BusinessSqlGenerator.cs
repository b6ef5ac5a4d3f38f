using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// One instance per context, so the same TableAliasHelper is shared across the calls within it.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class BusinessSqlGenerator : ICustomizedColumnsSqlGenerator
    {
        private readonly IAppQueryPartGenerator _queryPartGenerator;
        private readonly IPathPartGenerator _pathPartGenerator;
        private readonly TableAliasHelper _tableAliasHelper;

        public BusinessSqlGenerator(
            IAppQueryPartGenerator queryPartGenerator,
            IPathPartGenerator pathPartGenerator
        )
        {
            _queryPartGenerator = queryPartGenerator;
            _pathPartGenerator = pathPartGenerator;
            _tableAliasHelper = new TableAliasHelper();
        }

        /// <summary>
        /// Returns the Sql code used in the from clause to connect
        /// all the different tables by using aliases
        /// </summary>
        public List<string> GetSqlJoinList(
            string analysisPath,
            CasesType type,
            string aliasPrefix,
            Dictionary<string, string> usedAlias)
        {
            // usedAlias is shared and modified, so that several columns reuse one joined table.
            var path = DimensionPathUtil.ParseDimensionPath(analysisPath);
            var joinList = new List<string>();

            // The root table is joined only once for each usedAlias dictionary.
            string sourceTable = path.PathList[0].SourceTable;

            // Check if the source path exists.
            if (!usedAlias.ContainsKey(sourceTable))
            {
                string tableAlias = _tableAliasHelper.GetTableAliasInPath(sourceTable, 0, aliasPrefix);
                string joinQuery = _queryPartGenerator.GetQueryPart(type, sourceTable, tableAlias);
                usedAlias.Add(sourceTable, tableAlias);
                joinList.Add(joinQuery);
            }

            // Evaluates all the path groups
            calculateAlias(path, usedAlias, joinList, aliasPrefix);
            return joinList;
        }

        /// <summary>
        /// Creates the path for the model
        /// </summary>
        /// <param name="pathList">Path list.</param>
        /// <param name="usedAlias">Used alias.</param>
        /// <param name="joinList">Join list.</param>
        /// <param name="aliasPrefix">Alias prefix.</param>
        public void calculateAlias(DimensionPathList pathList,
                                    Dictionary<string, string> usedAlias,
                                    List<string> joinList,
                                    string aliasPrefix)
        {
            // Evaluates each group of pathlist
            for (int i = 0; i < pathList.PathList.Count; i++)
            {
                // Validates if some of the path exists, it is going to return an alias
                var sourcePath = pathList.PathList[i].SourceTable;
                // For WFUSER tables usedAlias holds a comma-separated list, and the last entry is
                // the current alias.
                var targetPath = pathList.PathList[i].TargetTable;
                string sourceAlias = "";
                string targetAlias = "";

                // Validates the source path
                if (!usedAlias.ContainsKey(sourcePath))
                {
                    sourceAlias = _tableAliasHelper.GetTableAliasInPath(sourcePath, i, aliasPrefix);
                    usedAlias.Add(sourcePath, sourceAlias);
                }
                else
                {
                    sourceAlias = usedAlias[sourcePath];
                }
                // Validates the target path
                if (usedAlias.ContainsKey(targetPath) && targetPath.Contains("WFUSER"))
                {
                    // The last alias in the list is the most recently joined WFUSER instance.
                    targetAlias = usedAlias[targetPath].Split(',')[usedAlias[targetPath].Split (',').Length - 1];
                }
                else
                {
                    
                    // The alias is derived from the table, the step position and the prefix, so a
                    // repeated step gives the same alias.
                    targetAlias = _tableAliasHelper.GetTableAliasInPath(targetPath, i + 1, aliasPrefix);
                }

                if (usedAlias.ContainsKey(sourcePath) && usedAlias.ContainsKey(targetPath))
                {
                    // If it is going back to a path which was already read, it is skipped
                    if (!targetPath.Contains("WFUSER") && usedAlias[targetPath].Equals(targetAlias, StringComparison.OrdinalIgnoreCase))
                    {
                        // An identical alias means this join already exists, so the step adds
                        // nothing.
                        continue;
                    }
                    var multipleTableAlias = usedAlias[targetPath].Split(',');
                    var number = 0;
                    for (int j=0; j< multipleTableAlias.Length; j++)
                    {
                        if (multipleTableAlias[j].Equals(targetAlias, StringComparison.OrdinalIgnoreCase))
                        {
                            // The third "_" segment must be an integer, or int.Parse throws; the
                            // new alias uses that number plus one.
                            number = int.Parse(multipleTableAlias[j].Split('_')[2]);
                            targetAlias = _tableAliasHelper.GetTableAliasInPath(targetPath, number+1, aliasPrefix);
                            // The new alias is appended, so one table can be joined several times
                            // under different aliases.
                            usedAlias[targetPath] = usedAlias[targetPath]+","+ targetAlias;
                        }
                    }

                }
                // If this section was not read, is going to create the path
                if (!usedAlias.ContainsKey(targetPath))
                {
                    usedAlias.Add(targetPath, targetAlias);
                }

                // The join always uses the newest alias for the target.
                string joinQuery = _pathPartGenerator.GetQueryPart(pathList.PathList[i], sourceAlias, targetAlias.Split(',')[targetAlias.Split(',').Length - 1]);
                joinList.Add(joinQuery);
            }
        }
    }
}
