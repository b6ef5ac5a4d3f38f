/*
 * Reads the XML form of a decision table back into ColumnItem and CellItem objects, reporting
 * problems into the AdviseDictionary supplied at construction instead of throwing for them.
 * Columns must be loaded first because cell loading uses them: each nesting level of cells is
 * matched to the column at the same position. Argument values in columns tied to a system entity
 * are replaced by the matching loaded object. System-entity lookup maps the column entity's Source
 * name to a persistence type and a wrapper type, loads the record by its stored key and wraps it
 * through reflection.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem.SystemEntities;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine;
using System.Web;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.Entities.Util.Rules;
using Vision.Defs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    public class Model
    {
        /// <summary>
        /// Persistence manager used by this instance for loading definitions and records.
        /// </summary>
        private IPersistenceManager _persistenceManager;
        /// <summary>
        /// Shared with the caller. Every load error is appended here so that the caller can inspect
        /// all problems after loading.
        /// </summary>
        private AdviseDictionary _errorList;

        public Model(IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            _persistenceManager = persistenceManager;
            _errorList = errorList;
        }

        /// <summary>
        /// Every child node becomes an entry, so a column node without a leading definition adds a
        /// null at its position in the list.
        /// </summary>
        public List<ColumnItem> LoadColumns(XmlNode columnsNode)
        {
            List<ColumnItem> columns = new List<ColumnItem>();
            foreach (XmlNode columnNode in columnsNode.ChildNodes)
            {
                ColumnItem columnItem = this.LoadColumn(columnNode);
                columns.Add(columnItem);
            }
            return columns;
        }

        /// <summary>
        /// Missing order or width attributes default to 0, and present ones must be integer text or
        /// Convert.ToInt32 throws. Only the first child is examined; when it is not named
        /// definition, or there are no children, null is returned.
        /// </summary>
        public ColumnItem LoadColumn(XmlNode columnNode)
        {
            int width = 0;
            int order = 0;
            if (columnNode.Attributes["order"] != null) 
            {
                order = Convert.ToInt32(columnNode.Attributes["order"].Value);
            }            
            if (columnNode.Attributes["width"] != null) 
            {
                width = Convert.ToInt32(columnNode.Attributes["width"].Value);
            }            

            if (columnNode.ChildNodes.Count > 0 && columnNode.ChildNodes[0].Name == "definition") 
            {
                DefinitionItem definitionItem = AbstractUtil.LoadDefinition(columnNode.ChildNodes[0], _persistenceManager, _errorList);
                return new ColumnItem(order, width, definitionItem);
            }
            return null;
        }

        /// <summary>
        /// All sibling cells share the same order because they sit at the same nesting depth. A
        /// cell that fails to load is still added to the list as null.
        /// </summary>
        public List<CellItem> LoadCells(XmlNode cellsNode, List<ColumnItem> columns, int order)
        {
            List<CellItem> cells = new List<CellItem>();
            foreach (XmlNode cellNode in cellsNode.ChildNodes)
            {
                CellItem cellItem = this.LoadCell(cellNode, columns, order);
                cells.Add(cellItem);
            }
            return cells;
        }

        /// <summary>
        /// A cell node's children are positional: an optional operator, then an element or argument
        /// node, then the nextCells node. The order parameter is the nesting depth and indexes
        /// columns. Top-level cells use column 0, their next cells use column 1, and so on.
        /// </summary>
        public CellItem LoadCell(XmlNode cellNode, List<ColumnItem> columns, int order)
        {
            bool hasOperator = cellNode.ChildNodes[0].Name == "operator";
            // operatorIndex holds the position of the element or argument node: 1 after an
            // operator, 0 without one. elementIndex likewise points at the nextCells node, at 2 or
            // 1.
            int operatorIndex = hasOperator ? 1 : 0;
            int elementIndex = hasOperator ? 2 : 1;
            XmlNode elementNode = cellNode.ChildNodes[operatorIndex];
            XmlNode nextCellsNode = cellNode.ChildNodes[elementIndex];
            OperatorItem nodeOperator = null;
            if (hasOperator) 
            {
                XmlNode operatorNode = cellNode.ChildNodes[0];
                nodeOperator = AbstractUtil.LoadOperator(operatorNode);
                // When LoadOperator returns null, the cell falls back to operator 1, equality (=),
                // from OperatorManager.
                if (nodeOperator == null) 
                {
                    nodeOperator = OperatorManager.getInstance().getOperator(1);
                }
            }
            // A literal element takes its visible text from visibleValue when that attribute is
            // present; otherwise it repeats the raw value text.
            if (elementNode.Name == "element")
            {                
                string nodeValue = elementNode.Attributes["value"].Value;
                string nodeVisibleValue = (elementNode.Attributes["visibleValue"] != null) ? elementNode.Attributes["visibleValue"].Value : nodeValue;
                ArgumentItem nodeLiteral = new ArgumentItem();
                // dataType must be numeric; it is the literal's type, and the value attribute is
                // its value.
                nodeLiteral.DataType = (EDataType)Convert.ToInt32(elementNode.Attributes["dataType"].Value);
                SimpleTypeValue tempValue = new SimpleTypeValue();
                tempValue.DataType = nodeLiteral.DataType;
                tempValue.Value = nodeValue;
                nodeLiteral.Value = tempValue;                
                nodeLiteral.VisibleValue = nodeVisibleValue;
                // order = order + 1 advances the local value and also passes the next depth, so
                // the child cells read the next column.
                List<CellItem> cellNextCells = this.LoadCells(nextCellsNode, columns, (order = order + 1));
                CellItem cell = new CellItem(nodeLiteral, nodeOperator, cellNextCells);
                return cell;
            }            
            else if (elementNode.Name == "argument")
            {                
                ArgumentItem nodeParameter = AbstractUtil.LoadArgument(elementNode, _persistenceManager, _errorList);
                // Only arguments in a column whose definition has a related entity are checked.
                // columns[order] must exist and must have a definition; otherwise indexing or
                // member access throws here.
                if (columns[order].Definition.IdRelatedEntity != null)
                {
                    int idRelatedEntity = columns[order].Definition.IdRelatedEntity.Id;
                    // Entity ids from 1 to 9999 with ContentType 1 count as system entities. For
                    // example, id 42 with ContentType 1 qualifies, while id 10000 or ContentType 2
                    // leaves the argument value unchanged.
                    if (idRelatedEntity > 0 && idRelatedEntity < 10000 && columns[order].Definition.IdRelatedEntity.ContentType == 1)
                    {
                        // The stored value must convert to an integer key. A value that
                        // Convert.ToInt32 cannot convert throws instead of being reported.
                        int idEntity = Convert.ToInt32(nodeParameter.Value.Value);
                        IPrireNorSystemEntityInstance systemEntity = ReturnCorrespondentSystemEntity(columns[order].Definition.IdRelatedEntity, _persistenceManager, idEntity.ToString(), _errorList);
                        // When the lookup fails, an error has already been recorded and the
                        // argument keeps its original value.
                        if (systemEntity != null)
                        {
                            ICustomValue nodeValueParameter = new SystemEntityInstance(idEntity, systemEntity);
                            nodeParameter.Value = nodeValueParameter;
                        }
                    }
                }
                List<CellItem> nodeCells = this.LoadCells(nextCellsNode, columns, (order = order + 1));
                CellItem cell = new CellItem(nodeParameter, nodeOperator, nodeCells);
                return cell;
            }
            else
            {                
                // Any other node name is reported as malformed XML, quoting the offending node's
                // markup, and the cell becomes null.
                SetError(string.Format(PrirenorObjectsErrorMessages.DecisionTableDep_DecisionTableItem_XMLNotWellFormed, elementNode.OuterXml));
                return null;
            }
        }

        /// <summary>
        /// Dispatches on entity.Source to the matching persistence type and wrapper type. An entity
        /// that is not ContentType 1, or a Source not listed below, adds an error and yields null.
        /// The key arrives as the string form of the parsed integer id.
        /// </summary>
        private static IPrireNorSystemEntityInstance ReturnCorrespondentSystemEntity(PrireNor.PL.Entities.PrireNorObjects.Entities.Entity entity, PrireNor.PL.PersistenceEngine.IPersistenceManager persistenceManager, string valueLob, AdviseDictionary errorList)
        {
            if (entity.ContentType != 1) 
            {
                errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.DecisionTableDep_EntityNotMetadata, entity.Source, valueLob)));
                return null;
            }
            IPrireNorSystemEntityInstance systemEntity;
            switch (entity.Source)
            {
                case "AREA":
                    systemEntity = GetSystemEntity<Organizations.Area, AreaItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.DecisionTableDep_DecisionTableItem_AreaNotFoundError, valueLob));
                    break;
                case "LOCATION":
                    systemEntity = GetSystemEntity<Organizations.Location, LocationItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.DecisionTableDep_DecisionTableItem_LocationNotFoundError, valueLob));
                    break;
                case "ORGPOSITION":
                    systemEntity = GetSystemEntity<Organizations.OrganizationPosition, OrgPositionItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.DecisionTableDep_DecisionTableItem_OrgPositionNotFoundError, valueLob));
                    break;
                case "ROLE":
                    systemEntity = GetSystemEntity<Organizations.Role, RolItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.DecisionTableDep_DecisionTableItem_RoleNotFoundError, valueLob));
                    break;
                case "WFUSER":
                    systemEntity = GetSystemEntity<Organizations.Data.User, WfUserItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.DecisionTableDep_DecisionTableItem_WfUserNotFoundError, valueLob));
                    break;
                case "BATIMEZONE":
                    systemEntity = GetSystemEntity<Organizations.TimeZone, BaTimeZoneItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.DecisionTableDep_DecisionTableItem_TimeZoneNotFoundError, valueLob));
                    break;
                case "LGLANGUAGE":
                    systemEntity = GetSystemEntity<Globalization.LocalizationLanguage, LanguageItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.DecisionTableDep_DecisionTableItem_LanguageNotFoundError, valueLob));
                    break;
                case "ORG":
                    systemEntity = GetSystemEntity<Organizations.Organization, OrgItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.DecisionTableDep_DecisionTableItem_OrganizationNotFoundError, valueLob));
                    break;
                case "WORKINGTIMESCHEMA":
                    systemEntity = GetSystemEntity<Organizations.WorkingTimeSchema, WorkingTimeSchemaItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.DecisionTableDep_DecisionTableItem_WorkingTimeSchemaNotFoundError, valueLob));
                    break;
                case "SKILL":
                    systemEntity = GetSystemEntity<Organizations.Skill, SkillItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.DecisionTableDep_DecisionTableItem_SkillNotFoundError, valueLob));
                    break;
                default:
                    systemEntity = null;
                    errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.DecisionTableDep_DecisionTableItem_ClassTypeNotImplementedError, entity.Source, valueLob)));
                    break;
            }
            return systemEntity;
        }

        /// <summary>
        /// Loads the record by its string key and wraps it by calling TSystemEntity's constructor
        /// with the loaded object. That wrapper type needs a public constructor accepting
        /// TEntityType and must implement IPrireNorSystemEntityInstance, or the reflection call or
        /// the cast throws. A missing record adds typeOfError to the list and returns null.
        /// </summary>
        private static IPrireNorSystemEntityInstance GetSystemEntity<TEntityType, TSystemEntity>(IPersistenceManager persistenceManager, string valueLob, AdviseDictionary errorList, string typeOfError) where TEntityType : class
        {
            TEntityType entity = persistenceManager.Load<TEntityType>(valueLob, false);
            if (entity == null)
            {
                errorList.Add(new Error(typeOfError));
                return null;
            }
            return (IPrireNorSystemEntityInstance)Activator.CreateInstance(typeof(TSystemEntity), new object[] { entity });
        }

        /// <summary>
        /// Wraps the message in an Error advise and appends it to the shared error list.
        /// </summary>
        private void SetError(string strError)
        {
            IAdvise error = new Error();
            error.Name = strError;
            this._errorList.Add(error);
        }
    }
}
