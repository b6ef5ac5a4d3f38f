/*
 * Converts a decision table between its stored form (a DecisionTable with columns and rows of
 * cells) and its view form (a DecisionTableVO). GetDecisionTableVO uses the metadata adapter to
 * load each referenced definition, function, context, policy version and documentation, then
 * builds the table content and its XML. GetDecisionTableBE goes the other way and keeps only GUID
 * references. On the view side, each row is a chain of CellVO objects with one cell per column,
 * linked through NextCells[0]. The constructor builds the sub-mappers once, and they share its
 * resolver and metadata adapter.
 */
using Prirenor.Injection.Attributes;
using System;
using System.Linq;
using System.Collections.Generic;
using Prirenor.Trace;
using Prirenor.Interfaces;
using Prirenor.Interfaces.Rules;
using Prirenor.Metadata.BusinessRules.Policies;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using Prirenor.Metadata;
using Prirenor.Metadata.BusinessRules.Vocabularies;
using Prirenor.Catalog;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    /// <summary>
    /// Marked as the default IDecisionTableMapper implementation with a lifetime-scoped instance,
    /// so the sub-mappers created in the constructor live as long as this object.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class DecisionTableMapper : IDecisionTableMapper
    {
        Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers.Resolvers.IERResolver _erResolver;
        private FunctionMapper _functionMapper;
        private ArgumentsMapper _argumentsMapper;
        private DefinitionMapper _definitionMapper;
        private OperatorMapper _operatorMapper;
        private PolicyVersionMapper _policyVersionMapper;
        private VocabularyContextMapper _contextMapper;
        private IFunctionManager _functionManager;
        private IMetadataAdapterService _metadataAdapter;
        private ISerializerFactory _serializerFactory;

        public DecisionTableMapper(Resolvers.IERResolver erResolver,
            ISerializerFactory serializerFactory,
            IFunctionManager functionManager,
            IMetadataAdapterService metadataAdapter)
        {
            _erResolver = erResolver;
            _functionManager = functionManager;
            _metadataAdapter = metadataAdapter;
            // The function, argument, definition and context mappers all get the same resolver and
            // adapter instances. OperatorMapper needs neither.
            _functionMapper = new FunctionMapper(_erResolver, _functionManager, _metadataAdapter);
            _argumentsMapper = new ArgumentsMapper(_erResolver, _functionManager, _metadataAdapter);
            _definitionMapper = new DefinitionMapper(_erResolver, _metadataAdapter);
            _operatorMapper = new OperatorMapper();
            _policyVersionMapper = new PolicyVersionMapper(metadataAdapter);
            _contextMapper = new VocabularyContextMapper(_erResolver, _metadataAdapter);
            _serializerFactory = serializerFactory;
        }

        #region Load DecisionTableBE and DecisionTableVO

        /// <summary>
        /// Get DecisionTableVO from DecisionTableBE  
        /// </summary>
        /// <param name="decisionTableBE"></param>
        /// <returns></returns>
        public DecisionTableVO GetDecisionTableVO(DecisionTable decisionTableBE)
        {
            // Id, ParentId, Width, Height and Item.Enabled are read with .Value, so each must be
            // set or the nullable access throws. PolicyVersion is null when the parent lookup does
            // not yield a PolicyVersion. GuidPolicyDocumentation takes the Id of the first
            // documentation child, or the default when there is none. InOverride becomes false
            // when HasOverride is null. Each context GUID is loaded separately, and a result that
            // is not ContextVocabularyJson reaches GetContextVO as null.
            DecisionTableVO decisionTableVO = new DecisionTableVO()
            {
                Name = decisionTableBE.CatalogName,
                Description = decisionTableBE.Item.Description,
                DisplayName = decisionTableBE.Item.DisplayName,
                EnabledFromDate = decisionTableBE.Item.EnabledFromDate,
                EnabledToDate = decisionTableBE.Item.EnabledToDate,
                Enabled = decisionTableBE.Item.Enabled.Value,
                Priority = decisionTableBE.Item.Priority,

                Columns = GetColumns(decisionTableBE.Columns),
                Cells = GetCellsVO(decisionTableBE.Rows),
                Guid = decisionTableBE.Id.Value,
                PolicyVersion = Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers.UtilMapper.GetPolicyVersion(decisionTableBE.ParentId.Value, _metadataAdapter) is PolicyVersion policyVersion ? _policyVersionMapper.GetPolicyVersionVO(policyVersion) : null,
                GuidParent = decisionTableBE.ParentId.Value,
                Width = decisionTableBE.Width.Value,
                Height = decisionTableBE.Height.Value,

                GuidPolicyDocumentation = _metadataAdapter.GetByParentId(decisionTableBE.Id.Value, Objects.PolicyDocumentation, LoadType.FullLoad, false).Cast<PolicyDocumentation>().ToList().Select(x => x.Id).FirstOrDefault(),
                InOverride = decisionTableBE.HasOverride.HasValue == true ? decisionTableBE.HasOverride.Value : false,
                VocabularyContexts = (from guid in decisionTableBE.Contexts
                                      let contextJson = _metadataAdapter.GetById(guid.Value, LoadType.FullLoad) as ContextVocabularyJson
                                      let voContext = _contextMapper.GetContextVO(contextJson)
                                      select voContext).ToList(),

                GuidParentPrecondition = _metadataAdapter.GetById(decisionTableBE.ParentId.Value, LoadType.FullLoad).Id
            };

            // Called only after every property, including Columns and Cells, is assigned. The
            // serializer on the next line then receives the fully populated VO.
            decisionTableVO.BuildDecisionTableContent();
            decisionTableVO.XmlCode = new DecisionTableSerializer(_serializerFactory, decisionTableVO).XmlCode;
            return decisionTableVO;
        }
        /// <summary>
        /// Get DecisionTableBE from DecisionTableVO
        /// </summary>
        /// <param name="decisionTableVO"></param>
        /// <returns></returns>
        public DecisionTable GetDecisionTableBE(DecisionTableVO decisionTableVO)
        {
            // DeployOnParent is always true here, and the VO's Guid becomes the entity Id.
            DecisionTable _decisionTableBE = new DecisionTable
            {
                CatalogName = decisionTableVO.Name,
                ParentId = decisionTableVO.GuidParent,
                DeployOnParent = true,
                Id = decisionTableVO.Guid
            };

            // Only the GUID of each vocabulary context is stored. Contexts is not created here, so
            // the list must come from the new DecisionTable itself.
            foreach (VocabularyContext contextVO in decisionTableVO.VocabularyContexts)
            {
                _decisionTableBE.Contexts.Add(contextVO.Guid);
            }
            _decisionTableBE.Columns = GetColumnsBE(decisionTableVO.Columns);
            // Rows are mapped with the column list because each cell's argument is converted
            // against the column at the same position.
            _decisionTableBE.Rows = GetRowsBE(decisionTableVO.Cells, decisionTableVO.Columns);
            // decisionTableVO.PolicyVersion must be non-null, because its Guid is read
            // unconditionally.
            _decisionTableBE.Item = new Item
            {
                Description = decisionTableVO.Description,
                DisplayName = decisionTableVO.DisplayName,
                EnabledFromDate = decisionTableVO.EnabledFromDate,
                EnabledToDate = decisionTableVO.EnabledToDate,
                Enabled = decisionTableVO.Enabled,
                Priority = decisionTableVO.Priority,
                GuidPolicyVersion = decisionTableVO.PolicyVersion.Guid
            };
            var _contextMapperBE = new VocabularyContextMapper(_erResolver, _metadataAdapter);

            _decisionTableBE.Width = decisionTableVO.Width;
            _decisionTableBE.Height = decisionTableVO.Height;

            return _decisionTableBE;
        }

        #endregion

        #region Private Get Decision Table

        /// <summary>
        /// Get ColumnVO list from Column list
        /// </summary>
        /// <param name="columns">The Metadata columns</param>
        /// <returns>The *Column* columns</returns>
        private List<GenericColumnVO> GetColumns(List<DecisionTableColumn> columns)
        {
            // Columns are numbered from 1 in input order, so three metadata columns become
            // ColumnVOs with indexes 1, 2 and 3.
            List<GenericColumnVO> columnsResult = new List<GenericColumnVO>();
            int index = 0;

            foreach (DecisionTableColumn column in columns)
            {
                ++index;
                DefinitionVO definitionVO = new DefinitionVO();
                FunctionVO functionVO = new FunctionVO();
                ColumnVO vo = null;

                // A column with a non-empty Definition GUID becomes a definition column. Any other
                // column is treated as a function column, and then Function must have a value or
                // .Value throws.
                if (column.Definition.HasValue && column.Definition != default(Guid))
                {
                    DefinitionJson definitionJson = _metadataAdapter.GetById(column.Definition.Value, LoadType.FullLoad) as DefinitionJson;
                    definitionVO = _definitionMapper.LoadDefinitionVO(definitionJson);
                    vo = new ColumnVO(index, column.Width, definitionVO);
                }
                else
                {
                    Function function = new Function { Id = column.Function.Value };
                    functionVO = _functionMapper.LoadFunctionVO(function);
                    vo = new ColumnVO(index, column.Width, functionVO);
                }

                columnsResult.Add(vo);
            }
            return columnsResult;
        }


        /// <summary>
        /// Gets cellVO objects from Cell
        /// </summary>
        /// <param name="Rows">The metadata rows</param>
        /// <returns>The *Cell* rows</returns>
        private List<CellVO> GetCellsVO(List<DecisionTableRow> Rows)
        {
            // Each metadata row becomes one head CellVO in the result. The rest of the row hangs
            // off that head as a chain rather than as sibling entries.
            List<CellVO> cells = new List<CellVO>();

            // one dicisiontable row per rule(row) in the metadata cell
            foreach (DecisionTableRow metadataRow in Rows)
            {
                // row is an expression recursive cell , but in this cell only the first common elements like body
                //CellVO  and Operator are deffined, just the head of the expression
                CellVO row = new CellVO();
                row.NextCells = new List<CellVO>();
                // The head is added before the chain is built, because the loop below reassigns
                // row to walk down the chain.
                cells.Add(row);

                // Cells[0] is read directly, so a row with no cells throws here.
                row.Argument = _argumentsMapper.LoadArgumentVO(metadataRow.Cells[0].Argument);
                // A cell without a function GUID keeps the CellVO's default Function; the same
                // rule applies to later cells below.
                if (metadataRow.Cells[0].Function.HasValue)
                {
                    Function function = new Function { Id = metadataRow.Cells[0].Function.Value };
                    row.Function = _functionMapper.LoadFunctionVO(function);
                }
                
                row.Operator = _operatorMapper.LoadOperatorVO(metadataRow.Cells[0].Operator);

                //deffine the expression-structure of the cell based on the arguments and functions of the cellBE
                for (int i = 1; i < metadataRow.Cells.Count; i++)
                {
                    CellVO cellVO = new CellVO();
                    cellVO.NextCells = new List<CellVO>();
                    cellVO.Argument = _argumentsMapper.LoadArgumentVO(metadataRow.Cells[i].Argument);
                    Function function = new Function();
                    if (metadataRow.Cells[i].Function.HasValue)
                    {
                        function.Id = metadataRow.Cells[i].Function.Value;
                        cellVO.Function = _functionMapper.LoadFunctionVO(function);
                    }
                    cellVO.Operator = _operatorMapper.LoadOperatorVO(metadataRow.Cells[i].Operator);
                    row.NextCells.Add(cellVO);
                    // Advancing row links each new cell under the previous one. A row of three
                    // cells gives head.NextCells = [c1], c1.NextCells = [c2], and an empty list on
                    // c2.
                    row = cellVO;
                }
            }
            return cells;
        }

        #endregion

        #region Private Get Json From decision table VO

        /// <summary>
        /// Gets DecisionTableColumn
        /// </summary>
        /// <param name="columnsVO"></param>
        /// <returns></returns>
        private List<DecisionTableColumn> GetColumnsBE(List<GenericColumnVO> columnsVO)
        {
            List<DecisionTableColumn> columns = new List<DecisionTableColumn>();
            int index = 0;

            // Each GenericColumnVO is cast to ColumnVO by the foreach, so any other subtype throws
            // InvalidCastException.
            foreach (ColumnVO metadataColumn in columnsVO)
            {
                ++index;
                DecisionTableColumn decisionTableColumn = new DecisionTableColumn();

                // Both helpers run on every column. A VO that yields both a definition and a
                // function gets both GUIDs, and a null result from either mapper leaves that field
                // unset.
                GetDefintionFromColumnVO(metadataColumn, decisionTableColumn);
                GetFunctionIdFromColumnVO(metadataColumn, decisionTableColumn);

                // The index is recomputed from 1 by position, not copied from the VO.
                decisionTableColumn.Index = index;
                decisionTableColumn.Width = metadataColumn.Width;
                columns.Add(decisionTableColumn);
            }
            return columns;
        }

        private void GetDefintionFromColumnVO(ColumnVO columnVO, DecisionTableColumn columnBE)
        {
            DefinitionJson definitionBE = _definitionMapper.GetDefinitionBE(columnVO.Definition);
            if (definitionBE != null)
            {
                columnBE.Definition = definitionBE.Id;
            }
        }

        private void GetFunctionIdFromColumnVO(ColumnVO columnVO, DecisionTableColumn columnBE)
        {
            Function functionBE = _functionMapper.GetFunctionBE(columnVO.Function);
            if (functionBE != null)
            {
                columnBE.Function = functionBE.Id;
            }
        }

        /// <summary>
        /// Gets DecisionTableRow list from CellVO list
        /// </summary>
        /// <param name="cellsVO"></param>
        /// <param name="columnsVO"></param>
        /// <returns></returns>
        private List<DecisionTableRow> GetRowsBE(List<CellVO> cellsVO, List<GenericColumnVO> columnsVO)
        {
            // Only the first entry of each NextCells list is followed. Any further branches in a
            // VO chain are dropped when stored.
            List<DecisionTableRow> rows = new List<DecisionTableRow>();

            foreach (CellVO cellVO in cellsVO)
            {
                DecisionTableRow rowBE = new DecisionTableRow { Cells = new List<DecisionTableCell>() };

                //Build first column cell
                DecisionTableCell _dtCell = new DecisionTableCell();
                // The head cell pairs with columnsVO[0], so at least one column is required, and
                // the cast throws for a column that is not a ColumnVO.
                rowBE.Cells.Add(MapperCellBE(cellVO, (ColumnVO)columnsVO[0]));

                //expression represent the e cell of de metadata , head its the default-begin of the expression
                CellVO expression = cellVO;
                int indexColumn = 1;
                // The walk stops at a cell with a null or empty NextCells. The nth cell in the
                // chain uses columnsVO[n], so a chain longer than the column list throws
                // ArgumentOutOfRangeException.
                while (expression.NextCells != null && expression.NextCells.Count > 0)
                {
                    CellVO nextExpression = expression.NextCells[0];
                    _dtCell = MapperCellBE(nextExpression, (ColumnVO)columnsVO[indexColumn]);
                    rowBE.Cells.Add(_dtCell);
                    indexColumn++;
                    expression = nextExpression;
                }
                rows.Add(rowBE);
            }
            return rows;
        }

        /// <summary>
        /// Builds one stored cell. The argument is converted with the column for context, the
        /// function is reduced to its GUID, and the operator is translated by OperatorMapper.
        /// </summary>
        private DecisionTableCell MapperCellBE(CellVO cellVO, ColumnVO columnVO)
        {
            DecisionTableCell cell = new DecisionTableCell()
            {
                Argument = _argumentsMapper.GetArgumentBE(cellVO.Argument, columnVO),
                Function = GetFunctionIdFromCellVO(cellVO),
                Operator = _operatorMapper.GetOperator(cellVO.Operator)
            };
            return cell;
        }

        /// <summary>
        /// Returns null when the function mapper gives no entity, so the stored cell then has no
        /// function reference.
        /// </summary>
        private Guid? GetFunctionIdFromCellVO(CellVO cellVO)
        {
            Function functionBE = _functionMapper.GetFunctionBE(cellVO.Function);
            if (functionBE != null)
            {
                return functionBE.Id;
            }
            return null;
        }
        #endregion
    }
}
