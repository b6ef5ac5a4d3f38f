/*
 * Turns stored rule XML into the rule engine's value objects. AssembleRuleCode builds a decision
 * table row's code, and AssembleBooleanExpression builds a boolean expression's precondition code
 * through AssemblePreconditionCode. Both walk the XML top-down by child position: the conditions
 * element gives an operator and a list of conditions, each condition gives arguments and an
 * operator, and an argument may hold a definition, a library function or a literal, with functions
 * recursing back into argument loading. The class keeps no state; every helper is static and works
 * only on the node it is given. A missing library function raises BusinessPolicyCantLoadException,
 * which passes through the list loaders, while any other failure inside one condition or statement
 * drops just that item.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Web;
using System.Xml;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Exceptions;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using Prirenor.DA.Defs;
using Prirenor.Interfaces.Rules;
using Prirenor.Metadata.Rules.Policies;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// Builds the rule code of a decision table row and the boolean expressions of the catalog from
    /// their stored XML, on the Prirenor.BusinessEntities value objects. It reads the XML the way
    /// PrireNor.DataServices.Rules.Policies.ComplexPolicyObjectsAssembler and XmlUtil (086) read it
    /// for the PrireNor.BusinessEntities ones; library functions come from the function manager.
    /// </summary>
    public class ComplexPolicyObjectsAssembler
    {
        public BooleanExpressionVO AssembleBooleanExpression(
            Guid id,
            string name,
            string displayName,
            string description,
            string ruleCode,
            Guid? idContextEntity,
            Guid? idContextWorkflow,
            bool reusable)
        {
            // The value object is created first with the raw rule code; parsed code and vocabulary
            // are attached only when there is code to parse.
            BooleanExpressionVO booleanExpression = BooleanExpressionVO.CreateBooleanExpression(id, name, displayName, description, ruleCode,
                idContextEntity, idContextWorkflow, reusable);

            // An empty rule code leaves the expression without parsed code or used vocabulary.
            if (!string.IsNullOrEmpty(ruleCode))
            {
                // Only BusinessPolicyCantLoadException is caught here, so the expression's id and
                // display name can be added to its message. Malformed XML or a missing conditions
                // operator attribute leaves AssemblePreconditionCode with its own exception,
                // unchanged.
                try
                {
                    booleanExpression.BooleanExpressionCodeVO = AssemblePreconditionCode(ruleCode);
                }
                catch (BusinessPolicyCantLoadException e)
                {
                    // 1130 is BusinessPolicyBooleanExpressionCantLoad of the PrireNor.BusinessEntities
                    // error list; the Prirenor one has no name for it.
                    throw new BusinessPolicyCantLoadException((PoliciesBaseApplicationException.ENumberError)1130,
                        string.Format("Can't load boolean expression ({0}-{1}) - {2}", id, displayName, e.Message));
                }

                // Must follow the assignment above, since the vocabulary is read from the freshly
                // parsed code object.
                booleanExpression.SetUsedVocabulary(booleanExpression.BooleanExpressionCodeVO.UsedVocabulary);
            }
            return booleanExpression;
        }

        public PreconditionCodeVO AssemblePreconditionCode(string code)
        {
            PreconditionCodeVO preconditionCode = new PreconditionCodeVO();
            XmlNode rootNode = LoadRoot(code);
            // The root element name is kept so that the same root tag is written back.
            preconditionCode.RootElement = rootNode.Name;
            // The conditions element must be the root's first child; it supplies both the
            // combining operator and the condition list.
            XmlNode conditionsNode = rootNode.ChildNodes[0];
            preconditionCode.ConditionsOperator = LoadConditionsOperator(conditionsNode);
            preconditionCode.Conditions = LoadConditions(conditionsNode);
            preconditionCode.BuildPreconditionCodeContent();
            return preconditionCode;
        }

        public RuleCodeVO AssembleRuleCode(string code)
        {
            RuleCodeVO ruleCode = new RuleCodeVO();
            // A rule's root holds the conditions as child 0 and the execution statements as child 1;
            // an optional <else> child holds its statements inside its first child.
            XmlNode ruleNode = LoadRoot(code);
            XmlNode conditionsNode = ruleNode.ChildNodes[0];
            ruleCode.ConditionsOperator = LoadConditionsOperator(conditionsNode);
            ruleCode.Conditions = LoadConditions(conditionsNode);
            // Execution statements are taken from the second child by position, so the else
            // element, which is found by name, must not sit in either of the first two places. A
            // rule root with a single child fails here with an exception.
            ruleCode.ExecutionStatements = LoadExecutionStatements(ruleNode.ChildNodes[1]);
            XmlNode elseNode = ruleNode.SelectSingleNode("else");
            if (elseNode != null)
            {
                // Only the else element's first child is read as its statement list; any further
                // children of else are ignored.
                ruleCode.ElseExecutionStatements = LoadExecutionStatements(elseNode.ChildNodes[0]);
            }
            ruleCode.BuildRuleContent();
            return ruleCode;
        }

        private static XmlNode LoadRoot(string code)
        {
            XmlDocument document = new XmlDocument();
            // A null resolver stops the loader from fetching any external DTD or entity that the
            // stored text refers to.
            document.XmlResolver = null;
            // PreserveWhitespace stays false, so whitespace between tags is not kept as nodes and
            // the positional ChildNodes indexes used below count elements rather than blank text.
            document.Load(new System.IO.StringReader(code));
            // The first document child is taken rather than DocumentElement, so the code must
            // begin directly with its root element; a leading XML declaration or comment would be
            // returned in its place.
            return document.ChildNodes[0];
        }

        private static int LoadConditionsOperator(XmlNode conditionsNode)
        {
            // The operator attribute is required and must be an integer. A missing one gives a
            // NullReferenceException and non-numeric text a FormatException, and both reach the
            // public caller.
            return Convert.ToInt32(conditionsNode.Attributes["operator"].Value);
        }

        /// <summary>
        /// Only BusinessPolicyCantLoadException is rethrown; any other failure drops that one
        /// condition and goes on with the rest.
        /// </summary>
        private static List<IConditionVO> LoadConditions(XmlNode conditionsNode)
        {
            List<IConditionVO> conditions = new List<IConditionVO>();
            foreach (XmlNode conditionNode in conditionsNode.ChildNodes)
            {
                try
                {
                    // Example: with three conditions where the second lacks its operator child,
                    // the result holds the first and third, and nothing records the dropped one.
                    conditions.Add(LoadCondition(conditionNode));
                }
                catch (BusinessPolicyCantLoadException)
                {
                    // Rethrowing keeps a missing library function from being silently dropped, so
                    // it reaches the Assemble methods.
                    throw;
                }
                catch
                {
                }
            }
            return conditions;
        }

        /// <summary>
        /// Same rule as for conditions.
        /// </summary>
        private static List<IExecutionStatementVO> LoadExecutionStatements(XmlNode executionsNode)
        {
            List<IExecutionStatementVO> executionStatements = new List<IExecutionStatementVO>();
            foreach (XmlNode executionStatementNode in executionsNode.ChildNodes)
            {
                try
                {
                    executionStatements.Add(LoadExecutionStatement(executionStatementNode));
                }
                catch (BusinessPolicyCantLoadException)
                {
                    throw;
                }
                catch
                {
                }
            }
            return executionStatements;
        }

        private static IConditionVO LoadCondition(XmlNode conditionNode)
        {
            // A condition without a conditionType attribute is a normal (two argument) condition.
            XmlAttribute typeAttribute = conditionNode.Attributes["conditionType"];
            // A non-numeric conditionType throws a FormatException, which LoadConditions swallows,
            // so the condition is dropped.
            Prirenor.BusinessEntities.Rules.Policies.EConditionType conditionType = typeAttribute == null ? Prirenor.BusinessEntities.Rules.Policies.EConditionType.Normal : (Prirenor.BusinessEntities.Rules.Policies.EConditionType)Convert.ToInt32(typeAttribute.Value);
            IConditionVO condition = ConditionFactory.createCondition(conditionType);

            // Condition types other than Normal and OneParameter come back as the factory built
            // them, with no child nodes read.
            switch (conditionType)
            {
                case Prirenor.BusinessEntities.Rules.Policies.EConditionType.Normal:
                    NormalConditionVO normalCondition = (NormalConditionVO)condition;
                    // Children are read by position: argument, operator, second argument. A
                    // missing child comes back as null, which fails and drops the whole condition.
                    normalCondition.Argument1 = LoadArgument(conditionNode.ChildNodes[0]);
                    normalCondition.Operator = LoadOperator(conditionNode.ChildNodes[1]);
                    normalCondition.Argument2 = LoadArgument(conditionNode.ChildNodes[2]);
                    break;
                case Prirenor.BusinessEntities.Rules.Policies.EConditionType.OneParameter:
                    OneParameterConditionVO oneParameterCondition = (OneParameterConditionVO)condition;
                    oneParameterCondition.Argument1 = LoadArgument(conditionNode.ChildNodes[0]);
                    oneParameterCondition.Operator = LoadOperator(conditionNode.ChildNodes[1]);
                    break;
            }
            return condition;
        }

        private static IExecutionStatementVO LoadExecutionStatement(XmlNode executionStatementNode)
        {
            // A statement without an executionStatementType attribute is a set statement.
            XmlAttribute typeAttribute = executionStatementNode.Attributes["executionStatementType"];
            // As with conditions, a non-numeric executionStatementType drops the statement through
            // LoadExecutionStatements.
            EExecutionStatementType statementType = typeAttribute == null ? EExecutionStatementType.Set : (EExecutionStatementType)Convert.ToInt32(typeAttribute.Value);
            IExecutionStatementVO executionStatement = ExecutionStatementFactory.createExecutionStatement(statementType);

            // Statement types other than Set and Action come back as the factory built them, with
            // no child nodes read.
            switch (statementType)
            {
                case EExecutionStatementType.Set:
                    SetExecutionStatementVO setStatement = (SetExecutionStatementVO)executionStatement;
                    // A set statement's target definition is child 0 and its value argument is
                    // child 1; an action's function is child 0.
                    setStatement.Definition = LoadDefinition(executionStatementNode.ChildNodes[0]);
                    setStatement.Argument = LoadArgument(executionStatementNode.ChildNodes[1]);
                    break;
                case EExecutionStatementType.Action:
                    ((ActionExecutionStatementVO)executionStatement).Function = LoadFunction(executionStatementNode.ChildNodes[0]);
                    break;
            }
            return executionStatement;
        }

        /// <summary>
        /// An argument node wraps a definition, a function, an XPath element or a constant value.
        /// </summary>
        private static ArgumentVO LoadArgument(XmlNode argumentNode)
        {
            ArgumentVO argument = new ArgumentVO();
            // Only the first child of the argument node is examined. Its element name picks the
            // kind, and anything not named definition, function or xPathElement is read as a
            // constant.
            XmlNode realArgumentNode = argumentNode.ChildNodes[0];
            if (realArgumentNode.Name.Equals("definition"))
            {
                argument.Definition = LoadDefinition(realArgumentNode);
            }
            else if (realArgumentNode.Name.Equals("function"))
            {
                argument.Function = LoadFunction(realArgumentNode);
            }
            else if (realArgumentNode.Name.Equals("xPathElement"))
            {
                // The XPath text is unquoted but, unlike a constant's value, not HTML-decoded.
                argument.XPathExpression = BusinessRulesUtil.unquoteString(realArgumentNode.Attributes["value"].Value);
                argument.DataType = (Prirenor.DA.Defs.EDataType)Convert.ToInt32(realArgumentNode.Attributes["dataType"].Value);
                // An absent idRelatedEntity becomes -1 for arguments, whereas LoadDefinition uses
                // 0.
                argument.IdRelatedEntity = realArgumentNode.Attributes["idRelatedEntity"] != null ?
                    Convert.ToInt32(realArgumentNode.Attributes["idRelatedEntity"].Value) : -1;
                argument.VisibleValue = realArgumentNode.Attributes["visibleValue"] != null ?
                    realArgumentNode.Attributes["visibleValue"].Value : argument.Value;
            }
            else
            {
                // A constant takes its data type from the argument node itself.
                argument.DataType = (Prirenor.DA.Defs.EDataType)Convert.ToInt32(realArgumentNode.ParentNode.Attributes["dataType"].Value);
                // The stored value is unquoted first and then HTML-decoded. The data type must
                // already be set at this point, since the date check below reads it.
                argument.Value = HttpUtility.HtmlDecode(BusinessRulesUtil.unquoteString(realArgumentNode.Attributes["value"].Value));
                argument.IdRelatedEntity = realArgumentNode.Attributes["idRelatedEntity"] != null ?
                    Convert.ToInt32(realArgumentNode.Attributes["idRelatedEntity"].Value) : -1;
                if (argument.DataType != Prirenor.DA.Defs.EDataType.DateTime)
                {
                    argument.VisibleValue = realArgumentNode.Attributes["visibleValue"] != null ?
                        HttpUtility.HtmlDecode(realArgumentNode.Attributes["visibleValue"].Value) : argument.Value;
                }
                else
                {
                    // Date values get a display text built from the current thread's UI culture
                    // short date pattern, so the same stored value can show differently per user
                    // culture; a stored visibleValue is ignored for dates.
                    argument.VisibleValue = BusinessRulesUtil.convertDateTimeValue(argument.Value, Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern);
                }
            }
            return argument;
        }

        /// <summary>
        /// An operator is found by id, or by name when it has no id.
        /// </summary>
        private static OperatorVO LoadOperator(XmlNode operatorNode)
        {
            // A missing id attribute and an id of 0 are treated alike.
            int operatorId = operatorNode.Attributes["id"] != null ? Convert.ToInt32(operatorNode.Attributes["id"].Value) : 0;
            if (operatorId == 0)
            {
                // The name lookup needs a name attribute; without one this throws, which drops the
                // enclosing condition.
                return OperatorManager.getInstance().getOperatorByName(operatorNode.Attributes["name"].Value);
            }
            return OperatorManager.getInstance().getOperator(operatorId);
        }

        /// <summary>
        /// The id attribute holds either the numeric id or the guid of the definition.
        /// </summary>
        private static DefinitionVO LoadDefinition(XmlNode definitionNode)
        {
            int idRelatedEntity = definitionNode.Attributes["idRelatedEntity"] != null ?
                Convert.ToInt32(definitionNode.Attributes["idRelatedEntity"].Value) : 0;
            string displayName = definitionNode.Attributes["displayName"] != null ? definitionNode.Attributes["displayName"].Value : "";
            string description = definitionNode.Attributes["description"] != null ? definitionNode.Attributes["description"].Value : "";

            int id;
            Guid parsedGuid = Guid.Empty;
            // Example: id "42" gives id 42 and no Guid; an id in GUID form gives id -1 with Guid
            // set; any other text makes the Guid constructor throw a FormatException.
            if (!Int32.TryParse(definitionNode.Attributes["id"].Value, out id))
            {
                id = -1;
                parsedGuid = new Guid(definitionNode.Attributes["id"].Value);
            }

            // The name, dataType and use attributes are required; a missing one throws, and the
            // enclosing condition or statement is dropped.
            DefinitionVO definition = new DefinitionVO(id,
                definitionNode.Attributes["name"].Value,
                displayName,
                description,
                (Prirenor.DA.Defs.EDataType)Convert.ToInt32(definitionNode.Attributes["dataType"].Value),
                (EDestinationUse)Convert.ToInt32(definitionNode.Attributes["use"].Value),
                idRelatedEntity);
            if (parsedGuid != Guid.Empty)
            {
                definition.Guid = parsedGuid;
            }
            return definition;
        }

        /// <summary>
        /// The library function named by the node's id defines the argument list: stored arguments
        /// beyond its count are dropped, missing ones get only a data type and related entity, and
        /// display names come from the library.
        /// </summary>
        private static FunctionVO LoadFunction(XmlNode functionNode)
        {
            string functionId = functionNode.Attributes["id"] != null ? functionNode.Attributes["id"].Value : string.Empty;
            Guid guidFunction;
            // A missing or non-GUID id skips the library lookup entirely and counts as a missing
            // function.
            FunctionVO function = Guid.TryParse(functionId, out guidFunction)
                ? FunctionVOMapper.ConvertToFunctionVO(ServiceLocator.GlobalLazyComponentForLegacyCode<IFunctionManager>.Service.getFunction(guidFunction))
                : null;
            if (function == null)
            {
                // This exception type passes through LoadConditions and LoadExecutionStatements,
                // and AssembleBooleanExpression rewraps it with error 1130.
                throw new BusinessPolicyCantLoadException(PoliciesBaseApplicationException.ENumberError.e877, "Business Library Rule (" + functionId + ") does not exist");
            }

            List<ArgumentVO> arguments = new List<ArgumentVO>();
            for (int i = 0; i < function.Arguments.Count; i++)
            {
                ArgumentVO argument;
                // Example: a library function with three arguments and a node with two children
                // loads arguments 0 and 1 from XML and builds argument 2 empty; a node with four
                // children never has its fourth child read.
                if (i < functionNode.ChildNodes.Count)
                {
                    // Argument children are matched to library arguments by position. A failure
                    // while loading one is not caught here, so it fails the whole enclosing
                    // condition or statement.
                    argument = LoadArgument(functionNode.ChildNodes[i]);
                }
                else
                {
                    argument = new ArgumentVO();
                    argument.DataType = function.Arguments[i].DataType;
                    argument.IdRelatedEntity = function.Arguments[i].IdRelatedEntity;
                }
                // Display names always come from the library definition, for loaded and built
                // arguments alike.
                argument.DisplayName = function.Arguments[i].DisplayName;
                arguments.Add(argument);
            }
            function.Arguments = arguments;
            return function;
        }
    }
}
