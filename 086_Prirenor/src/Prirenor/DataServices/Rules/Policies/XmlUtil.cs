/*
 * Rebuilds policy business objects from XML nodes: conditions, execution statements, arguments,
 * operators, definitions, functions, columns and cells. Readers pick children mostly by position
 * and attributes by name, and call one another as the structure nests: conditions and cells hold
 * arguments, an argument holds a definition, a function or a value, a function holds arguments,
 * and a cell holds nested cells. Functions and operators come from the FunctionManager and
 * OperatorManager instances, with the XML supplying only ids, names and arguments. A missing
 * required attribute or child surfaces as an exception, and loadExecutionStatements is the only
 * reader here that skips failed items.
 */
using System;
using System.Collections;
using System.Xml;

using PrireNor.BusinessEntities.Rules.Policies;
using PrireNor.BusinessEntities.Rules.Policies.Exceptions;
using PrireNor.BusinessEntities.Rules.Policies.Interfaces;
using Vision.Defs;

using System.Web;
using System.Threading;

namespace PrireNor.DataServices.Rules.Policies
{
    public class XmlUtil
    {
        #region General Methods

        /// <summary>
        /// The operator attribute is required. A missing one throws a NullReferenceException, and a
        /// non-numeric one throws a FormatException.
        /// </summary>
        public static int loadConditionsOperator(XmlNode conditionsNode)
        {
            return Convert.ToInt32(conditionsNode.Attributes["operator"].Value);
        }

        /// <summary>
        /// Any failure to load a condition reaches the caller, so no condition is dropped silently.
        /// </summary>
        public static ArrayList loadConditions(XmlNode conditionsNode)
        {
            ArrayList conditions = new ArrayList();
            foreach (XmlNode conditionNode in conditionsNode.ChildNodes)
            {
                // Each child node is one condition, read in document order.
                IConditionVO conditionVO = loadCondition(conditionNode);
                conditions.Add(conditionVO);
            }

            return conditions;
        }

        /// <summary>
        /// Load failures drop the statement, except BusinessPolicyCantLoadException, which is
        /// rethrown.
        /// </summary>
        public static ArrayList loadExecutionStatements(XmlNode executionsNode)
        {
            ArrayList executionStatements = new ArrayList();
            foreach (XmlNode executionStatementNode in executionsNode.ChildNodes)
            {
                try
                {
                    IExecutionStatementVO statementVO = loadExecutionStatement(executionStatementNode);
                    executionStatements.Add(statementVO);
                }
                catch (BusinessPolicyCantLoadException eCLE)
                {
                    throw eCLE;
                }
                catch
                {
                }
            }
            return executionStatements;
        }

        #endregion

        #region Conditions

        public static IConditionVO loadCondition(XmlNode conditionNode)
        {
            // ConditionFactory creates the object for the type. Only Normal and OneParameter are
            // filled from the node, and any other type is returned as created.
            EConditionType conditionType = getConditionType(conditionNode);
            IConditionVO conditionVO = ConditionFactory.createCondition(conditionType);

            switch (conditionType)
            {
                case EConditionType.Normal:
                    conditionVO = loadNormalCondition((NormalConditionVO)conditionVO, conditionNode);
                    break;
                case EConditionType.OneParameter:
                    conditionVO = loadOneParameterCondition((OneParameterConditionVO)conditionVO, conditionNode);
                    break;
            }

            return conditionVO;
        }

        #endregion

        #region Execution Statements

        public static IExecutionStatementVO loadExecutionStatement(XmlNode executionStatementNode)
        {
            // This follows the same pattern as loadCondition: a missing type attribute means Set,
            // only Set and Action are filled, and other types are returned as created.
            EExecutionStatementType executionStatementType = getExecutionStatementType(executionStatementNode);
            IExecutionStatementVO executionStatement = ExecutionStatementFactory.createExecutionStatement(executionStatementType);

            switch (executionStatementType)
            {
                case EExecutionStatementType.Set:
                    executionStatement = loadSetExecutionStatement((SetExecutionStatementVO)executionStatement, executionStatementNode);
                    break;
                case EExecutionStatementType.Action:
                    executionStatement = loadActionExecutionStatement((ActionExecutionStatementVO)executionStatement, executionStatementNode);
                    break;
            }

            return executionStatement;
        }

        #endregion

        #region Arguments

        public static ArgumentVO loadArgument(XmlNode argumentNode)
        {
            ArgumentVO argument = new ArgumentVO();
            // The argument node wraps a single child whose name picks the form: definition,
            // function, xPathElement, or anything else as a literal value.
            XmlNode realArgumentNode = argumentNode.ChildNodes[0];
            if (realArgumentNode.Name.Equals("definition"))
            {
                argument.Definition = loadDefinition(realArgumentNode);
            }
            else if (realArgumentNode.Name.Equals("function"))
            {
                argument.Function = loadFunction(realArgumentNode);
            }
            else if (realArgumentNode.Name.Equals("xPathElement"))
            {
                // An XPath argument keeps the unquoted expression and its own dataType. Its
                // idRelatedEntity defaults to -1 when absent.
                argument.XPathExpression = BusinessRulesUtil.unquoteString(realArgumentNode.Attributes["value"].Value);
                argument.DataType = (EDataType)Convert.ToInt32(realArgumentNode.Attributes["dataType"].Value);
                argument.IdRelatedEntity = realArgumentNode.Attributes["idRelatedEntity"] != null ?
                                               Convert.ToInt32(realArgumentNode.Attributes["idRelatedEntity"].Value) : -1;
                string visibleValue = realArgumentNode.Attributes["visibleValue"] != null ?
                                         realArgumentNode.Attributes["visibleValue"].Value : argument.Value;
                argument.VisibleValue = visibleValue;				
            }
            else
            {
                // For a literal, the data type comes from the argument node itself rather than
                // from the child. The value is unquoted before it is HTML-decoded.
                argument.DataType = (EDataType)Convert.ToInt32(realArgumentNode.ParentNode.Attributes["dataType"].Value);
                argument.Value = HttpUtility.HtmlDecode(BusinessRulesUtil.unquoteString(realArgumentNode.Attributes["value"].Value));
                argument.IdRelatedEntity = realArgumentNode.Attributes["idRelatedEntity"] != null ?
                                               Convert.ToInt32(realArgumentNode.Attributes["idRelatedEntity"].Value) : -1;
				string visibleValue = string.Empty;
				// Non-date literals use the decoded visibleValue attribute, or fall back to the
				// value. Dates ignore the attribute and rebuild the visible text from the value
				// with the current UI culture's short date pattern, so the text follows the
				// reader's culture.
				if (argument.DataType != EDataType.DateTime)
				{
					visibleValue = realArgumentNode.Attributes["visibleValue"] != null ?
												 HttpUtility.HtmlDecode(realArgumentNode.Attributes["visibleValue"].Value) : argument.Value;
				}
				else
				{
                    visibleValue = BusinessRulesUtil.convertDateTimeValue(argument.Value, Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern);
				}
				argument.VisibleValue = visibleValue;
            }

            return argument;
        }

        #endregion

        #region Operators

        public static OperatorVO loadOperator(XmlNode operatorNode)
        {
            // A missing id, or an id of 0, means lookup by the name attribute, which is then
            // required. Any other id is looked up directly, so id="3" calls getOperator(3). Either
            // lookup's result, null included, is returned as it is.
            int operatorId = operatorNode.Attributes["id"] != null ?
                                 Convert.ToInt32(operatorNode.Attributes["id"].Value) : 0;
            if (operatorId == 0)
            {
                string operatorName = operatorNode.Attributes["name"].Value;
                return OperatorManager.getInstance().getOperatorByName(operatorName);
            }
            else
            {
                return OperatorManager.getInstance().getOperator(operatorId);
            }
        }

        #endregion

        #region Definitions

        public static DefinitionVO loadDefinition(XmlNode definitionNode)
        {
            // Only id, name, dataType and use are required. A missing idRelatedEntity becomes 0,
            // and a missing display name or description becomes an empty string.
            int idRelatedEntity = definitionNode.Attributes["idRelatedEntity"] != null ?
                                      Convert.ToInt32(definitionNode.Attributes["idRelatedEntity"].Value) : 0;

            string displayName = definitionNode.Attributes["displayName"] != null ?
                                     definitionNode.Attributes["displayName"].Value : "";

            string description = definitionNode.Attributes["description"] != null ?
                                     definitionNode.Attributes["description"].Value : "";

            int id = -1;          
            Guid parsedGuid = Guid.Empty;
            // The id holds either an integer or a GUID, and TryParse sets id to 0 when the integer
            // parse fails. So id="42" gives id 42 and no Guid, while a GUID string gives id 0 plus
            // the parsed Guid. Text that is neither makes the Guid constructor throw a
            // FormatException.
            if (!Int32.TryParse(definitionNode.Attributes["id"].Value, out id))
            {
                parsedGuid = new Guid(definitionNode.Attributes["id"].Value);
            }
            

            DefinitionVO definition = new DefinitionVO(id,
                                                       definitionNode.Attributes["name"].Value,
                                                       displayName,
                                                       description,
                                                       (EDataType)Convert.ToInt32(definitionNode.Attributes["dataType"].Value),
                                                       (EDestinationUse)Convert.ToInt32(definitionNode.Attributes["use"].Value),
                                                       idRelatedEntity);
            if (parsedGuid != Guid.Empty)
            {
                definition.Guid = parsedGuid;
            }
            return definition;
        }

        #endregion

        #region Function

        public static FunctionVO loadFunction(XmlNode functionNode)
        {
            // The function template comes from FunctionManager by id, and a missing id means 0.
            // When no template is found, BusinessPolicyCantLoadException is thrown, which
            // loadExecutionStatements passes on instead of skipping.
            int functionId = functionNode.Attributes["id"] != null ?
                                 Convert.ToInt32(functionNode.Attributes["id"].Value) : 0;
            FunctionVO function = FunctionManager.getInstance().getFunction(functionId);
            if (function == null)
            {
                throw new BusinessPolicyCantLoadException(PoliciesBaseApplicationException.ENumberError.e877, "Business Library Rule (" + functionId + ") does not exist");
            }

            ArrayList arguments = new ArrayList();
            // The template's argument count rules. XML children are matched by position, missing
            // ones become empty arguments typed like the template, and extra children are ignored.
            // With three template arguments and two children, two are loaded and the third is
            // empty.
            for (int i = 0; i < function.Arguments.Count; i++)
            {
                ArgumentVO argument;
                if (i < functionNode.ChildNodes.Count)
                {
                    XmlNode child = functionNode.ChildNodes[i];
                    argument = loadArgument(child);
                }
                else
                {
                    //There are not enough arguments passed, we create an empty one
                    argument = new ArgumentVO();
                    argument.DataType = ((ArgumentVO)function.Arguments[i]).DataType;
                    argument.IdRelatedEntity = ((ArgumentVO)function.Arguments[i]).IdRelatedEntity;
                }

                // Display names always come from the template, never from the XML.
                argument.DisplayName = ((ArgumentVO)function.Arguments[i]).DisplayName;
                arguments.Add(argument);
            }

            // The returned object is the one getFunction gave back, with its argument list
            // replaced.
            function.Arguments = arguments;
            return function;
        }

        #endregion

        #region Columns

        public static ArrayList loadColumns(XmlNode columnsNode)
        {
            ArrayList columns = new ArrayList();
            // Each child node becomes one column, in document order.
            foreach (XmlNode columnNode in columnsNode.ChildNodes)
            {
                GenericColumnVO column = loadColumn(columnNode);
                columns.Add(column);
            }
            return columns;
        }

        public static GenericColumnVO loadColumn(XmlNode columnNode)
        {
            // order is required. width is 0 when absent or when it is the text NaN, so width="NaN"
            // loads as 0; any other non-integer throws.
            int order = Convert.ToInt32(columnNode.Attributes["order"].Value);
            int width = 0;
            if (columnNode.Attributes["width"] != null && columnNode.Attributes["width"].Value != "NaN")
            {
                width = Convert.ToInt32(columnNode.Attributes["width"].Value);
            }
            // A first child named definition or function yields a ColumnVO around it. No children,
            // or another name, yields a GenericColumnVO with only order and width.
            if (columnNode.ChildNodes.Count > 0)
            {
                if (columnNode.ChildNodes[0].Name == "definition")
                {
                    DefinitionVO definition = loadDefinition(columnNode.ChildNodes[0]);
                    return new ColumnVO(order, width, definition);
                }
                else if (columnNode.ChildNodes[0].Name == "function")
                {
                    FunctionVO function = loadFunction(columnNode.ChildNodes[0]);
                    return new ColumnVO(order, width, function);
                }
            }

            return new GenericColumnVO(order, width);
        }

        #endregion

        #region Cells

        public static ArrayList loadCells(XmlNode cellsNode)
        {
            ArrayList cells = new ArrayList();
            // Each child is a cell, and loadCell calls back here for its nested cells, so the
            // recursion ends at a cell whose cells node has no children.
            foreach (XmlNode cellNode in cellsNode.ChildNodes)
            {
                CellVO cell = loadCell(cellNode);
                cells.Add(cell);
            }
            return cells;
        }

        public static CellVO loadCell(XmlNode cellNode)
        {
            // Children are laid out as an optional operator, then the element, then the nested
            // cells node: [operator, element, cells] or [element, cells]. The cells node must be
            // present even when empty, because its children are read.
            bool hasOperator = cellNode.ChildNodes[0].Name == "operator";
            int operatorIndex = hasOperator ? 1 : 0;
            int cellsIndex = hasOperator ? 2 : 1;

            XmlNode elementNode = cellNode.ChildNodes[operatorIndex];
            XmlNode cellsNode = cellNode.ChildNodes[cellsIndex];

            OperatorVO operatorVO = null;
            if (hasOperator)
            {
                XmlNode operatorNode = cellNode.ChildNodes[0];
                operatorVO = loadOperator(operatorNode);
                // An operator the manager can't resolve falls back to operator id 1. A cell
                // without an operator node keeps null.
                if (operatorVO == null)
                {
                    operatorVO = OperatorManager.getInstance().getOperator(1);
                }
            }

            // An element node is a literal built here, without the unquoting and HTML decoding
            // that loadArgument applies. An argument node goes through loadArgument, and any other
            // name is read as a function.
            if (elementNode.Name == "element")
            {
                string value = elementNode.Attributes["value"].Value;
                string visibleValue = elementNode.Attributes["visibleValue"] != null ?
                                          elementNode.Attributes["visibleValue"].Value : value;
                EDataType dataType = (EDataType)Convert.ToInt32(elementNode.Attributes["dataType"].Value);

                ArgumentVO element = new ArgumentVO();
                element.DataType = dataType;
                element.Value = value;
                element.VisibleValue = visibleValue;
                ArrayList cells = loadCells(cellsNode);

                return new CellVO(element, operatorVO, cells);
            }
            else if (elementNode.Name == "argument")
            {
                ArgumentVO argument = loadArgument(elementNode);
                ArrayList cells = loadCells(cellsNode);

                return new CellVO(argument, operatorVO, cells);
            }
            else
            {
                FunctionVO function = loadFunction(elementNode);
                ArrayList cells = loadCells(cellsNode);

                return new CellVO(function, operatorVO, cells);
            }
        }

        #endregion

        #region Private Methods

        private static IConditionVO loadNormalCondition(NormalConditionVO conditionVO, XmlNode conditionNode)
        {
            // A normal condition's children are argument, operator, argument, in that order.
            // Unlike loadCell, an unresolved operator is not replaced here.
            conditionVO.Argument1 = loadArgument(conditionNode.ChildNodes[0]);
            conditionVO.Operator = loadOperator(conditionNode.ChildNodes[1]);
            conditionVO.Argument2 = loadArgument(conditionNode.ChildNodes[2]);

            return conditionVO;
        }


        private static IConditionVO loadOneParameterCondition(OneParameterConditionVO conditionVO, XmlNode conditionNode)
        {
            // A one-parameter condition has an argument and then an operator, with no second
            // argument.
            conditionVO.Argument1 = loadArgument(conditionNode.ChildNodes[0]);
            conditionVO.Operator = loadOperator(conditionNode.ChildNodes[1]);

            return conditionVO;
        }

        private static EConditionType getConditionType(XmlNode conditionNode)
        {
            // A missing conditionType means Normal. Any integer is cast without a range check, so
            // an unknown number reaches loadCondition's switch and comes back unfilled.
            XmlAttribute conditionTypeAttribute = conditionNode.Attributes["conditionType"];
            if (conditionTypeAttribute == null)
            {
                return EConditionType.Normal;
            }
            else
            {
                return (EConditionType)Convert.ToInt32(conditionTypeAttribute.Value);
            }
        }

        private static IExecutionStatementVO loadSetExecutionStatement(SetExecutionStatementVO executionStatementVO, XmlNode executionStatementNode)
        {
            // Child 0 is the definition being set and child 1 is the argument assigned, the order
            // that SetExecutionStatementSerializer writes.
            executionStatementVO.Definition = loadDefinition(executionStatementNode.ChildNodes[0]);
            executionStatementVO.Argument = loadArgument(executionStatementNode.ChildNodes[1]);

            return executionStatementVO;
        }

        private static IExecutionStatementVO loadActionExecutionStatement(ActionExecutionStatementVO executionStatementVO, XmlNode executionStatementNode)
        {
            // An Action statement holds only the function in its first child, so an unknown
            // function throws BusinessPolicyCantLoadException from loadFunction.
            executionStatementVO.Function = loadFunction(executionStatementNode.ChildNodes[0]);

            return executionStatementVO;
        }

        private static EExecutionStatementType getExecutionStatementType(XmlNode executionStatementNode)
        {
            // A missing executionStatementType means Set, and other integers are cast as they are.
            XmlAttribute executionStatementTypeAttribute = executionStatementNode.Attributes["executionStatementType"];
            if (executionStatementTypeAttribute == null)
            {
                return EExecutionStatementType.Set;
            }
            else
            {
                return (EExecutionStatementType)Convert.ToInt32(executionStatementTypeAttribute.Value);
            }
        }

        #endregion
    }
}
