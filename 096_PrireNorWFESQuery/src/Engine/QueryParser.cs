/*
 * Turns dotted xpaths over an entity model into query metadata: a tree of table nodes joined by
 * relations, a flat list of aliased tables, and the columns each xpath ends on. An IEntityResolver
 * walks the model in step with the tree. Each walk starts with Reset, MoveToClosestLeaf follows
 * existing edges and calls MoveToEntity for each one, and BuildNewBranch adds tables, relations
 * and columns for the rest of the path while the resolver keeps pace. CreateMetadata builds a
 * fresh tree from a parameter list; UpdateAndGetBranchMetadata adds one more path to an existing
 * QueryMetadata. The table dictionary, relation list and tree nodes are shared mutable state
 * across all paths of one call, so repeated prefixes reuse the same joins and columns.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Expression;
using Prirenor.Injection.Attributes;
using Prirenor.Injection;
using PrireNor.EntityManager.MD;
using PrireNor.Globalization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Query.Engine
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class QueryParser : IQueryParser
    {
        /// <summary>
        /// Parameters are resolved in list order, each from the root, so joins and columns created
        /// for earlier parameters are reused by later ones. Reset is done before GetEntityMetadata
        /// so the entity read here matches the root node that every walk in this class starts from.
        /// </summary>
        public QueryMetadata CreateMetadata(IEntityResolver resolver, List<QueryMDParameter> parameters)
        {
            var tables = new Dictionary<string, TableMetadata>();
            var relations = new List<TableRelation>();

            resolver.Reset();
            var initialEntity = resolver.GetEntityMetadata();
            var initialTable = BuildTableMetadata(resolver.DatabaseProperties, initialEntity, tables);
            // The root table is keyed by its entity name; tables added later are keyed by their
            // alias.
            tables.Add(initialEntity.EntityName, initialTable);
            var rootNode = new TableNode()
            {
                Table = initialTable
            };
            
            foreach (QueryMDParameter parameter in parameters)
            {
                // AddNewBranch never marks matched nodes, so a reused path keeps the join type it
                // was first built with; DoInnerJoin only affects relation nodes created now.
                BranchMetadata branch = AddNewBranch(resolver, tables, relations, rootNode, parameter.XPath, parameter.DoInnerJoin);

                // Only column kinds and PrimaryKey set OutRelation. A path ending on Relation,
                // Fact1xN or FactNxM leaves OutRelation as it was.
                switch (branch.ItemType)
                {
                    case EItemType.Attribute:
                    case EItemType.Guid:
                    case EItemType.FinalEnt:
                    case EItemType.SHDisabled:
                    case EItemType.CreatedTime: //Needed for task case creation
                    case EItemType.ModifiedTime: //Needed for task case creation

                        // BuildNewBranch gives these kinds exactly one column, so Column (the
                        // first) is the whole result.
                        parameter.OutRelation = new ColumnRelation()
                        {
                            Column = branch.Column
                        };
                        break;

                    case EItemType.PrimaryKey:
                        // A key may span several columns; all of them are kept, together with the
                        // id of the entity whose table the branch ended on.
                        parameter.OutRelation = new BusinessKeyRelation
                        {
                            IdEntity = branch.Table.Table.IdEntity,
                            BusinessKey = branch.Columns
                        };
                        break;
                }

                // Sorting applies only when SortOrder is above zero. Sorted is set only if still
                // null, so on a shared column the first parameter's settings win, while
                // OutputOrder is overwritten each time. Example: two parameters hitting the same
                // column with SelectOrder 1, then 3, leave OutputOrder at 3.
                if (branch.Columns != null && parameter.Sorted != null && parameter.Sorted.SortOrder > 0)
                {
                    foreach (var column in branch.Columns)
                    {
                        if (column.Sorted == null)
                        {
                            column.Sorted = parameter.Sorted;
                        }
                        column.OutputOrder = parameter.SelectOrder;
                    }
                }

                if (parameter.SearchFilter != null)
                {
                    // Throws rather than returning a result; it checks the branch's first column
                    // and the root entity passed here.
                    IsValidFilter(initialEntity, branch);
                    IExpression expression = parameter.SearchFilter;
                    // Filter xpaths are resolved after the parameter's own path, each from the
                    // root, and add their tables and relations to the same shared collections.
                    ParseExpression(resolver.DatabaseProperties, resolver, expression, tables, relations, rootNode);
                }
            }

            return new QueryMetadata()
            {
                Tables = tables.Values.ToList(),
                Relations = relations,
                TreeNode = rootNode
            };
        }

        /// <summary>
        /// Returns normally unless the column type is encrypted. It then always throws, with a
        /// separate message when the given entity is virtual.
        /// </summary>
        private static void IsValidFilter(EntityMetadata entity, BranchMetadata branchInfo)
        {
            if (branchInfo.Column.ColumnType.IsEncrypted)
            {
                if (entity.isVirtual)
                {
                    throw new Exception("Virtual entities with encrypted attributes are not supported");
                }

                throw new Exception("Could not process the request: Filter not supported on an encrypted attribute");
            }
        }

        /// <summary>
        /// Recursive walk of a filter expression: a binary node visits its left argument, then its
        /// right; a unary node visits its one argument; any other expression kind is skipped.
        /// ParseArgument calls back here for nested expressions, so every level of the tree is
        /// reached.
        /// </summary>
        private void ParseExpression(IDatabaseConstants dbProperties, IEntityResolver resolver, IExpression expression, Dictionary<string, TableMetadata> tables, List<TableRelation> relations, TableNode rootNode)
        {
            if (expression is BinaryExpression)
            {
                var bE = expression as BinaryExpression;
                ParseArgument(dbProperties, resolver, bE.LeftArgument, tables, relations, rootNode);
                ParseArgument(dbProperties, resolver, bE.RightArgument, tables, relations, rootNode);
            }
            else
            {
                if (expression is UnaryExpression)
                {
                    var uE = expression as UnaryExpression;
                    ParseArgument(dbProperties, resolver, uE.Argument, tables, relations, rootNode);
                }
            }
        }

        /// <summary>
        /// Only BusinessKeyColumnArgument leaves change anything; other argument kinds that are not
        /// expressions are ignored.
        /// </summary>
        private void ParseArgument(IDatabaseConstants dbProperties, IEntityResolver resolver, IArgument argument, Dictionary<string, TableMetadata> tables, List<TableRelation> relations, TableNode rootNode)
        {
            if (argument is IExpression)
            {
                ParseExpression(dbProperties, resolver, (IExpression)argument, tables, relations, rootNode);
            }
            else if (argument is BusinessKeyColumnArgument)
            {
                var businessKeyArgument = argument as BusinessKeyColumnArgument;

                // Any relation nodes created for a filter path are inner joins.
                BranchMetadata branchInfo = AddNewBranch(resolver, tables, relations, rootNode, businessKeyArgument.XPath, true);

                // A path ending on a relation becomes the key columns of the related entity. The
                // resolver already sits on that entity, because the walk called MoveToEntity for
                // the relation item.
                if (branchInfo.ItemType == EItemType.Relation || branchInfo.ItemType == EItemType.Fact1xN)
                {
                    branchInfo = GetBusinessKeyMetadata(resolver, branchInfo);
                }

                // After this conversion the branch must be key columns; a path ending on an
                // attribute or another column kind throws.
                if (branchInfo.ItemType != EItemType.PrimaryKey)
                {
                    throw new Exception("Query Engine: this XPath should related to a PrimaryKey");
                }

                ColumnMetadata requestedPKColumn = null;
                // Names are compared after passing both sides through UnquoteDBObject, ignoring
                // case, and the first match wins. If none matches, the ColumnRelation below holds
                // a null column.
                string businessKeyColumnUnquoted = dbProperties.UnquoteDBObject(businessKeyArgument.BusinessKeyColumn);

                foreach (var pkColumn in branchInfo.Columns)
                {
                    string pkColumnUnquoted = dbProperties.UnquoteDBObject(pkColumn.ColumnName);
                    if (string.Equals(businessKeyColumnUnquoted, pkColumnUnquoted, StringComparison.OrdinalIgnoreCase))
                    {
                        requestedPKColumn = pkColumn;
                        break;
                    }
                }

                // The result is stored on the argument object itself, inside the caller's
                // expression tree.
                businessKeyArgument.OutRelation = new ColumnRelation()
                {
                    Column = requestedPKColumn
                };
            }
        }

        /// <summary>
        /// Builds a table entry but does not register it; callers add it to the dictionary
        /// themselves. The alias comes from BuildAliasName, which keeps it distinct from that
        /// dictionary's current keys.
        /// </summary>
        private TableMetadata BuildTableMetadata(IDatabaseConstants dbProperties, EntityMetadata entity, Dictionary<string, TableMetadata> tables)
        {
            // A PvApp source, matched case-insensitively under the current culture, is replaced by
            // a subquery that joins PvApp to VWBA_WFE_WFCASE on idCase and selects PvApp's
            // columns. The assignment changes the entity object itself, so later reads see the
            // subquery and the comparison no longer matches.
            if (string.Equals(entity.SelectQueryFromEK, "PvApp", StringComparison.CurrentCultureIgnoreCase))
            {
                entity.SelectQueryFromEK = "(SELECT PvApp.* FROM PvApp JOIN VWBA_WFE_WFCASE WFCASE ON (PvApp.idCase = WFCASE.idCase))";
            }

            return new TableMetadata()
            {
                TableName = entity.TableName,
                Alias = BuildAliasName(entity.EntityName, tables, dbProperties),
                IdEntity = entity.IdEntity,
                SelectQueryFromEK = entity.SelectQueryFromEK,
                Type = entity.Type
            };
        }

        /// <summary>
        /// Adds one filter xpath to metadata built earlier. Matched nodes are marked as inner joins
        /// when doInnerJoin is set, the rest of the path is built as new nodes, and a path ending
        /// on Relation or Fact1xN is turned into key columns. The table list and relations are
        /// written back onto metadata. The result is null when an item resolves to None.
        /// </summary>
        public BranchMetadata UpdateAndGetBranchMetadata(IEntityResolver resolver,
            QueryMetadata metadata, FilterParameter filter, bool doInnerJoin)
        {
            // Empty segments are dropped, so "A..B" and "A.B." both give [A, B]; a null
            // XPathFilter throws here, before the root-node check.
            string[] xpathItems = filter.XPathFilter.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);

            TableNode currentRootNode = metadata.TreeNode;

            // The resolver must start at the root, because MoveToClosestLeaf moves it edge by edge
            // from the tree root.
            resolver.Reset();

            if (currentRootNode == null)
            {
                throw new Exception("Metadata can not be updated when there is no Root Node");
            }

            // Re-keyed by alias; ToDictionary throws on a duplicate alias. New tables get aliases
            // that differ from these keys.
            var tables = metadata.Tables.ToDictionary(table => table.Alias, table => table);
            // A null relation list is replaced so new relations can be appended and then stored
            // back.
            var relations = metadata.Relations ?? new List<TableRelation>();

            // Here doInnerJoin both upgrades reused nodes and sets the join type of new ones.
            LeafInfo leafInfo = MoveToClosestLeaf(resolver, currentRootNode, xpathItems, doInnerJoin);

            BranchMetadata branchInfo = BuildNewBranch(resolver, tables, relations, xpathItems, leafInfo, doInnerJoin);

            if (branchInfo != null)
            {
                if (branchInfo.ItemType == EItemType.Relation || branchInfo.ItemType == EItemType.Fact1xN)
                {
                    branchInfo = GetBusinessKeyMetadata(resolver, branchInfo);
                }
            }

            // The dictionary is a new collection, so its values are copied back as a fresh list;
            // this is what makes added tables visible on metadata.
            metadata.Tables = tables.Values.ToList();
            metadata.Relations = relations;

            return branchInfo;
        }

        private BranchMetadata AddNewBranch(IEntityResolver resolver,
            Dictionary<string, TableMetadata> tables, List<TableRelation> relations, TableNode rootNode, string XPath, bool doInnerJoin)
        {
            string[] xpathItems = XPath.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);

            resolver.Reset();

            // Existing nodes are not marked as inner joins here; doInnerJoin only reaches the
            // nodes BuildNewBranch creates.
            LeafInfo leaf = MoveToClosestLeaf(resolver, rootNode, xpathItems);

            return BuildNewBranch(resolver, tables, relations, xpathItems, leaf, doInnerJoin);
        }

        /// <summary>
        /// Follows the tree for as long as xpath items match children of the current node,
        /// comparing case-insensitively. The resolver is moved along each matched edge, so its
        /// position matches the returned node. It stops at the first item with no match. Example:
        /// with root→Customer already built, Customer.Address.City consumes Customer and returns
        /// XPathPos 1 at the Customer node, with that edge's relation type. An empty xpath returns
        /// the start node with type Relation.
        /// </summary>
        private LeafInfo MoveToClosestLeaf(IEntityResolver resolver, TableNode curNode, string[] xpathItems, bool markAsInnerJoin = false)
        {
            int xpathPos = 0;
            var curItemType = EItemType.Relation;

            for (; xpathPos < xpathItems.Length; xpathPos++)
            {
                string item = xpathItems[xpathPos];
                bool foundNode = false;

                if (curNode.Relations != null)
                {
                    // Edges with Evaluate false, such as the link-table edge added for FactNxM,
                    // are never followed.
                    foreach (RelationNode node in curNode.Relations.Where(p => p.Evaluate))
                    {
                        if (string.Compare(node.XPathItem, item, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // The flag is only ever set to true here, never cleared.
                            if (markAsInnerJoin)
                            {
                                node.IsInnerJoin = true;
                            }

                            curNode = node.ChildNode;
                            curItemType = node.Relation.RelationType;

                            resolver.MoveToEntity(item);

                            foundNode = true;
                            break;
                        }
                    }
                }

                if (!foundNode)
                {
                    break;
                }
            }

            return new LeafInfo()
            {
                XPathPos = xpathPos,
                Leaf = curNode,
                Relation = curItemType
            };
        }

        /// <summary>
        /// Resolves the unmatched rest of the xpath from the leaf, with the resolver at the same
        /// entity. Relation kinds (Relation, Fact1xN, FactNxM) add tables, relations and tree nodes
        /// and move on. Column kinds add or reuse a column on the current table and must be the
        /// last item. An item of kind None returns null at once.
        /// </summary>
        private BranchMetadata BuildNewBranch(IEntityResolver resolver,
            Dictionary<string, TableMetadata> tables, List<TableRelation> relations, string[] xpathItems, LeafInfo info,
            bool asInnerJoin = true)
        {
            int xpathPos = info.XPathPos;
            var curNode = info.Leaf;

            bool breakLoop = false;
            BranchMetadata returnValue = null;

            // The whole path is already in the tree: nothing is added, and the kind is that of the
            // last edge walked.
            if (xpathPos == xpathItems.Length)
            {
                return new BranchMetadata
                {
                    Table = info.Leaf,
                    ItemType = info.Relation,
                };
            }
            for (; xpathPos < xpathItems.Length; xpathPos++)
            {
                string item = xpathItems[xpathPos];

                // The resolver answers for the entity it currently sits on, so each relation case
                // calls MoveToEntity before the next item is read.
                EItemType itemType = resolver.GetItemType(item);

                switch (itemType)
                {
                    case EItemType.Relation:
                        RelationMetadata relation = resolver.GetRelationMetadata(item);
                        // For a relation, the current table is the foreign-key side. The target
                        // entity gets a new table as the primary-key side, and the new child node
                        // holds that table.
                        TableRelation tableRelation = BuildRelationAndAddTables(resolver.DatabaseProperties, tables, relation, null, curNode, itemType);
                        relations.Add(tableRelation);
                        curNode = BuildFkToPkRelation(curNode, item, tableRelation, asInnerJoin);
                        resolver.MoveToEntity(item);

                        returnValue = new BranchMetadata { Table = curNode, ItemType = itemType };
                        break;

                    case EItemType.Fact1xN:

                        RelationMetadata relation1xN = resolver.GetFact1xNMetadata(item);
                        // Fact1xN is the reverse: the current table is the primary-key side, and
                        // the related entity's new table is the foreign-key side and becomes the
                        // child node.
                        TableRelation relationTable = BuildRelationAndAddTables(resolver.DatabaseProperties, tables, relation1xN, curNode, null, itemType);
                        relations.Add(relationTable);
                        curNode = BuildPkToFkRelation(curNode, item, relationTable, asInnerJoin);

                        resolver.MoveToEntity(item);

                        returnValue = new BranchMetadata { Table = curNode, ItemType = itemType };
                        break;

                    case EItemType.Attribute:

                        // Columns are shared per table. The first path to an attribute creates its
                        // ColumnMetadata, and later paths, matched by column name ignoring case,
                        // get the same object, so sort settings set on it apply to every parameter
                        // using it.
                        AttributeMetadata attr = resolver.GetAttributeMetadata(item);

                        if (curNode.Table.Columns == null)
                        {
                            curNode.Table.Columns = new List<ColumnMetadata>();
                        }

                        //Verifying if there exists the column
                        ColumnMetadata attributeColumn = curNode.Table.Columns.FirstOrDefault(column => string.Compare(column.ColumnName, attr.RelatedColumn, StringComparison.OrdinalIgnoreCase) == 0);

                        if (attributeColumn == null)
                        {
                            //If it doesnt exists then create it
                            attributeColumn = new ColumnMetadata
                            {
                                ColumnName = attr.RelatedColumn,
                                ColumnType = attr.AttributeType,
                                ParentTable = curNode.Table,
                                MaxSize = attr.MaxSize
                            };
                            curNode.Table.Columns.Add(attributeColumn);
                        }

                        returnValue = new BranchMetadata
                        {
                            Table = curNode,
                            ItemType = itemType,
                            Columns = new List<ColumnMetadata> { attributeColumn }
                        };

                        // Column kinds end the path; the check after the switch throws if another
                        // item follows, e.g. Customer.Name.Length where Name is an attribute.
                        breakLoop = true;

                        break;

                    case EItemType.Guid:
                        //Verifying if there exists the column
                        EntityMetadata entity = resolver.GetEntityMetadata();

                        if (curNode.Table.Columns == null)
                        {
                            curNode.Table.Columns = new List<ColumnMetadata>();
                        }

                        // The GUID column name comes from the resolver's current entity; a new
                        // column is typed as Guid through the attribute-type service, with MaxSize
                        // 0.
                        ColumnMetadata guidColumn = curNode.Table.Columns.FirstOrDefault(column => string.Compare(column.ColumnName, entity.GuidColumn, StringComparison.OrdinalIgnoreCase) == 0);

                        if (guidColumn == null)
                        {
                            //If it doesnt exists then create it
                            guidColumn = new ColumnMetadata()
                            {
                                ColumnName = entity.GuidColumn,
                                ColumnType = ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeType(EDataType.Guid),
                                ParentTable = curNode.Table,
                                MaxSize = 0
                            };

                            curNode.Table.Columns.Add(guidColumn);
                        }

                        returnValue = new BranchMetadata()
                        {
                            Table = curNode,
                            ItemType = itemType,
                            Columns = new List<ColumnMetadata> { guidColumn }
                        };

                        breakLoop = true;

                        break;

                    case EItemType.PrimaryKey:

                        // Key columns come from the resolver's current entity and are matched by
                        // name on the current table. When no match exists, the resolver's own
                        // column object is taken, given this table as ParentTable and added.
                        var currentEntity = resolver.GetEntityBusinessKeyMetadata();

                        if (curNode.Table.Columns == null)
                        {
                            curNode.Table.Columns = new List<ColumnMetadata>();
                        }

                        var pkColumns = new List<ColumnMetadata>();

                        foreach (var pkColumn in currentEntity.PKColumns)
                        {
                            ColumnMetadata column = curNode.Table.Columns.FirstOrDefault(c => string.Compare(c.ColumnName, pkColumn.ColumnName, StringComparison.OrdinalIgnoreCase) == 0);

                            // When the leaf the walk started from is a Task table, the resolver's
                            // column is taken and appended even if a same-named column already
                            // exists.
                            if (column == null || info.Leaf.Table.Type == Prirenor.Interfaces.Entities.EntityType.Task)
                            {
                                //If it doesnt exists then create it
                                column = pkColumn;
                                column.ParentTable = curNode.Table;
                                curNode.Table.Columns.Add(column);
                            }

                            pkColumns.Add(column);
                        }

                        returnValue = new BranchMetadata()
                        {
                            Table = curNode,
                            ItemType = itemType,
                            Columns = pkColumns
                        };

                        breakLoop = true;
                        break;

                    case EItemType.FinalEnt:

                        if (curNode.Table.Columns == null)
                        {
                            curNode.Table.Columns = new List<ColumnMetadata>();
                        }

                        const string finalEnt = "finalEnt"; //This column do not exists in the queried entity, it is a computed column.
                        ColumnMetadata finalEntColumn = curNode.Table.Columns.FirstOrDefault(column => string.Compare(column.ColumnName, finalEnt, StringComparison.OrdinalIgnoreCase) == 0);

                        // Created once per table with a fixed name, Text type and MaxSize 50.
                        if (finalEntColumn == null)
                        {
                            //If it doesnt exists then create it
                            finalEntColumn = new ColumnMetadata
                            {
                                ColumnName = finalEnt,
                                ColumnType = ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeType(EDataType.Text),
                                ParentTable = curNode.Table,
                                MaxSize = 50
                            };
                            curNode.Table.Columns.Add(finalEntColumn);
                        }

                        returnValue = new BranchMetadata
                        {
                            Table = curNode,
                            ItemType = itemType,
                            Columns = new List<ColumnMetadata> { finalEntColumn }
                        };

                        breakLoop = true;

                        break;

                    case EItemType.SHDisabled:

                        if (curNode.Table.Columns == null)
                        {
                            curNode.Table.Columns = new List<ColumnMetadata>();
                        }

                        // The column is named with the xpath item's own spelling and typed
                        // Boolean; MaxSize keeps the int default 0.
                        ColumnMetadata shDisabledColumn = curNode.Table.Columns.FirstOrDefault(column => string.Compare(column.ColumnName, item, StringComparison.OrdinalIgnoreCase) == 0);

                        if (shDisabledColumn == null)
                        {
                            //If it doesnt exists then create it
                            shDisabledColumn = new ColumnMetadata
                            {
                                ColumnName = item,
                                ColumnType = ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeType(EDataType.Boolean),
                                ParentTable = curNode.Table
                            };
                            curNode.Table.Columns.Add(shDisabledColumn);
                        }

                        returnValue = new BranchMetadata
                        {
                            Table = curNode,
                            ItemType = itemType,
                            Columns = new List<ColumnMetadata> { shDisabledColumn }
                        };

                        breakLoop = true;

                        break;

                    case EItemType.CreatedTime:

                        if (curNode.Table.Columns == null)
                        {
                            curNode.Table.Columns = new List<ColumnMetadata>();
                        }

                        var baCreatedTime = "baCreatedTime"; //This columns doesn't exists in the queried entity, it is a virtual column
                        var baCreatedTimeColumn = curNode.Table.Columns.FirstOrDefault(column => string.Compare(column.ColumnName, baCreatedTime, StringComparison.OrdinalIgnoreCase) == 0);

                        // Unlike attribute columns, this one also records an XPath
                        // ("CreatedTime"); the ModifiedTime case does the same with
                        // baModifiedTime.
                        if (baCreatedTimeColumn == null)
                        {
                            //If it doesnt exists then create it
                            baCreatedTimeColumn = new ColumnMetadata
                            {
                                ColumnName = baCreatedTime,
                                XPath = "CreatedTime",
                                ColumnType = ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeType(EDataType.DateTime),
                                ParentTable = curNode.Table
                            };
                            curNode.Table.Columns.Add(baCreatedTimeColumn);
                        }

                        returnValue = new BranchMetadata
                        {
                            Table = curNode,
                            ItemType = itemType,
                            Columns = new List<ColumnMetadata> { baCreatedTimeColumn }
                        };

                        breakLoop = true;

                        break;

                    case EItemType.ModifiedTime:

                        if (curNode.Table.Columns == null)
                        {
                            curNode.Table.Columns = new List<ColumnMetadata>();
                        }

                        var baModifiedTime = "baModifiedTime"; //This columns doesn't exists in the queried entity, it is a virtual column
                        ColumnMetadata baModifiedTimeColumn = curNode.Table.Columns.FirstOrDefault(column => string.Compare(column.ColumnName, baModifiedTime, StringComparison.OrdinalIgnoreCase) == 0);

                        if (baModifiedTimeColumn == null)
                        {
                            //If it doesnt exists then create it
                            baModifiedTimeColumn = new ColumnMetadata
                            {
                                ColumnName = baModifiedTime,
                                XPath = "ModifiedTime",
                                ColumnType = ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeType(EDataType.DateTime),
                                ParentTable = curNode.Table
                            };
                            curNode.Table.Columns.Add(baModifiedTimeColumn);
                        }

                        returnValue = new BranchMetadata
                        {
                            Table = curNode,
                            ItemType = itemType,
                            Columns = new List<ColumnMetadata> { baModifiedTimeColumn }
                        };

                        breakLoop = true;

                        break;

                    // An N×M fact goes through a link table named by FactSource. Two relations are
                    // built, FK entity to link table and link table to PK entity, and both are
                    // attached directly to the current node. The first is attached with Evaluate
                    // false, so walks skip it. The current node then moves to the evaluated child
                    // whose PK table has the PK entity's table name.
                    case EItemType.FactNxM:
                        RelationMetadata relationNxM = resolver.GetFactNxMMetadata(item);
                        TableRelation[] tableNxM = BuildRelationAndAddTables(resolver.DatabaseProperties, tables, relationNxM, itemType);
                        relations.AddRange(tableNxM);

                        //Adding PKToTable relation
                        BuildFkToPkRelation(curNode, item, tableNxM[0], asInnerJoin, false);

                        //Adding TableToPK relation
                        BuildFkToPkRelation(curNode, item, tableNxM[1], asInnerJoin);

                        curNode = UpdateCurNodePosition(curNode, relationNxM);

                        resolver.MoveToEntity(item);

                        returnValue = new BranchMetadata { Table = curNode, ItemType = itemType };
                        break;

                    case EItemType.None:
                        // Everything added for earlier items of this path stays in the tree and
                        // the collections.
                        return null;
                }

                if (breakLoop)
                {
                    // Example: for A.Name with A a relation, Name sits at index 1, which equals
                    // Length − 1, so it passes.
                    if (xpathPos != xpathItems.Length - 1)
                    {
                        throw new Exception(string.Format("Query Engine: Invalid xpath : {0}", string.Join(".", xpathItems)));
                    }

                    break;
                }
            }

            // When the path ends on a relation item, this is that relation's branch, with no
            // columns.
            return returnValue;
        }

        /// <summary>
        /// Returns the child reached through the first evaluated edge whose PK table name equals
        /// the target entity's table name, or a new TableNode with no table if none matches.
        /// Relations is not null here, because the FactNxM case has just added to it.
        /// </summary>
        private TableNode UpdateCurNodePosition(TableNode curNode, RelationMetadata relation)
        {
            var result = new TableNode();

            RelationNode node = curNode.Relations.FirstOrDefault(p => p.Evaluate && p.Relation.PKTable.TableName == relation.PKEntity.TableName);

            if (node != null)
            {
                result = node.ChildNode;
            }

            return result;
        }

        /// <summary>
        /// Turns a relation-ending branch into the key columns of the resolver's current entity on
        /// the branch's table. A same-named column (ignoring case) is reused; otherwise the
        /// resolver's column object is taken with ParentTable set. Unlike the PrimaryKey case in
        /// BuildNewBranch, an existing column is always reused here.
        /// </summary>
        private BranchMetadata GetBusinessKeyMetadata(IEntityResolver resolver, BranchMetadata branchInfo)
        {
            TableNode curNode = branchInfo.Table;

            var currentEntity = resolver.GetEntityBusinessKeyMetadata();

            if (curNode.Table.Columns == null)
            {
                curNode.Table.Columns = new List<ColumnMetadata>();
            }

            var pkColumns = new List<ColumnMetadata>();

            foreach (ColumnMetadata pkColumn in currentEntity.PKColumns)
            {
                ColumnMetadata column = curNode.Table.Columns.FirstOrDefault(c => string.Compare(c.ColumnName, pkColumn.ColumnName, StringComparison.OrdinalIgnoreCase) == 0);

                if (column == null)
                {
                    //If it doesnt exists then create it
                    column = pkColumn;
                    column.ParentTable = curNode.Table;
                    curNode.Table.Columns.Add(column);
                }
                pkColumns.Add(column);
            }

            return new BranchMetadata()
            {
                Table = curNode,
                ItemType = EItemType.PrimaryKey,
                Columns = pkColumns
            };
        }

        /// <summary>
        /// Creates the Relations list when needed and attaches a child node holding the relation's
        /// FK table, marked IsFromFkToPk false.
        /// </summary>
        private static TableNode BuildPkToFkRelation(TableNode curNode, string item, TableRelation newRelation, bool isInnerJoin)
        {
            if (curNode.Relations == null)
            {
                curNode.Relations = new List<RelationNode>();
            }

            var newNode = new TableNode()
            {
                Table = newRelation.FKTable
            };
            curNode.Relations.Add(new RelationNode()
            {
                ChildNode = newNode,
                Relation = newRelation,
                XPathItem = item,
                IsFromFkToPk = false,
                IsInnerJoin = isInnerJoin
            });

            return newNode;
        }

        /// <summary>
        /// Mirror of BuildPkToFkRelation with the PK table as the child. isEvaluated false keeps
        /// the edge in the tree but hides it from MoveToClosestLeaf and UpdateCurNodePosition.
        /// </summary>
        private static TableNode BuildFkToPkRelation(TableNode curNode, string item, TableRelation newRelation, bool isInnerJoin, bool isEvaluated = true)
        {
            if (curNode.Relations == null)
            {
                curNode.Relations = new List<RelationNode>();
            }

            var newNode = new TableNode()
            {
                Table = newRelation.PKTable
            };
            curNode.Relations.Add(new RelationNode()
            {
                ChildNode = newNode,
                Relation = newRelation,
                XPathItem = item,
                IsFromFkToPk = true,
                IsInnerJoin = isInnerJoin,
                Evaluate = isEvaluated
            });

            return newNode;
        }

        /// <summary>
        /// The callers pass exactly one of curNodePK and curNodeFK. The given side reuses that
        /// node's table; the null side gets a new table built from the relation's entity and
        /// registered under its alias. Key column names are taken from the relation's business
        /// keys.
        /// </summary>
        private TableRelation BuildRelationAndAddTables(IDatabaseConstants dbProperties, Dictionary<string, TableMetadata> tables, RelationMetadata relation, TableNode curNodePK, TableNode curNodeFK, EItemType itemType)
        {
            TableMetadata pkTable;
            TableMetadata fkTable;
            if (curNodePK == null)
            {
                pkTable = BuildTableMetadata(dbProperties, relation.PKEntity, tables);
                tables.Add(pkTable.Alias, pkTable);
            }
            else
            {
                pkTable = curNodePK.Table;
            }
            if (curNodeFK == null)
            {
                fkTable = BuildTableMetadata(dbProperties, relation.FKEntity, tables);
                tables.Add(fkTable.Alias, fkTable);
            }
            else
            {
                fkTable = curNodeFK.Table;
            }

            return new TableRelation()
            {
                PKTable = pkTable,
                FKTable = fkTable,
                PKColumns = relation.PKBusinessKey,
                FKColumns = relation.FKBusinessKey,
                RelationType = itemType
            };
        }

        /// <summary>
        /// Builds a link table for relation.FactSource with an empty SelectQueryFromEK and its own
        /// alias, then two relations through it. For an entity whose IdEntity is above 12, its side
        /// of the link table uses one column named "id" plus that table's name (a table Orders
        /// gives idOrders). Otherwise its side uses the relation's business key columns.
        /// </summary>
        private TableRelation[] BuildRelationAndAddTables(IDatabaseConstants dbProperties, Dictionary<string, TableMetadata> tables,
            RelationMetadata relation, EItemType itemType)
        {
            TableRelation[] newRelations = new TableRelation[2];

            //Creating a new table pointing to the FactSource with the EntitiesRelation name
            var newTable = new TableMetadata
            {
                TableName = relation.FactSource,
                SelectQueryFromEK = "",
                Alias = BuildAliasName(relation.FactSource, tables, dbProperties)
            };

            var fkTableM = GetTableMetadata(dbProperties, tables, relation.FKEntity);

            newRelations[0] = new TableRelation
            {
                FKTable = fkTableM,
                FKColumns = relation.FKBusinessKey,
                PKTable = newTable,
                PKColumns = fkTableM.IdEntity > 12 ? new[] { "id" + fkTableM.TableName } : relation.FKBusinessKey,
                RelationType = itemType,
            };

            var pkTableM = GetTableMetadata(dbProperties, tables, relation.PKEntity);

            newRelations[1] = new TableRelation
            {
                FKTable = newTable,
                FKColumns = pkTableM.IdEntity > 12 ? new[] { "id" + pkTableM.TableName } : relation.PKBusinessKey,
                PKTable = pkTableM,
                PKColumns = relation.PKBusinessKey,
                RelationType = itemType,
            };

            return newRelations;
        }

        /// <summary>
        /// Returns the table stored under the entity name; otherwise builds one and registers it
        /// under its alias.
        /// </summary>
        private TableMetadata GetTableMetadata(IDatabaseConstants dbProperties, Dictionary<string, TableMetadata> tables, EntityMetadata entityMetadata)
        {
            TableMetadata table;
            if (!tables.ContainsKey(entityMetadata.EntityName))
            {
                table = BuildTableMetadata(dbProperties, entityMetadata, tables);
                tables.Add(table.Alias, table);
            }
            else
            {
                table = tables[entityMetadata.EntityName];
            }
            return table;
        }

        /// <summary>
        /// Dots become underscores, and quote characters, spaces and double quotes are removed. A
        /// quote character that is unset or blank falls back to a space, since String.Replace
        /// throws on a null or empty old value. The result is cut to MaxDbIdLength. While the name
        /// is taken, a counter from 0 is appended, trimming the base to stay within the limit.
        /// Example: with limit 5, Orders becomes Order; if Order is taken, Orde0, then Orde1.
        /// </summary>
        private static string BuildAliasName(string aliasName, Dictionary<string, TableMetadata> tables, IDatabaseConstants dbProperties)
        {
            string openQuotedChar = !string.IsNullOrWhiteSpace(dbProperties.QuotedNameOpenChar) ? dbProperties.QuotedNameOpenChar : " ";
            string closeQuotedChar = !string.IsNullOrWhiteSpace(dbProperties.QuotedNameCloseChar) ? dbProperties.QuotedNameCloseChar : " ";
            int maxDBNameLength = dbProperties.MaxDbIdLength;
            string cleanedAliasName = aliasName.Replace('.', '_')
                                                .Replace(openQuotedChar, "")
                                                .Replace(closeQuotedChar, "")
                                                .Replace(" ", "")
                                                .Replace("\"", "");
            if (cleanedAliasName.Length > maxDBNameLength)
            {
                cleanedAliasName = cleanedAliasName.Substring(0, maxDBNameLength);
            }

            if (!tables.ContainsKey(cleanedAliasName))
            {
                return cleanedAliasName;
            }

            int counter = 0;

            while (true)
            {
                string counterString = counter.ToString(CultureInfo.InvariantCulture);
                string newTableName = cleanedAliasName + counterString;

                if (cleanedAliasName.Length + counterString.Length > maxDBNameLength)
                {
                    newTableName = cleanedAliasName.Substring(0, maxDBNameLength - counterString.Length) + counterString;
                }

                if (!tables.ContainsKey(newTableName))
                {
                    return newTableName;
                }

                counter++;
            }
        }

        /// <summary>
        /// MoveToClosestLeaf's result: the index of the first unmatched xpath item, the node
        /// reached, and the relation type of the last edge followed.
        /// </summary>
        private class LeafInfo
        {
            public int XPathPos;
            public TableNode Leaf;
            public EItemType Relation;
        }
    }
}
