/*
 * Builds the policy value objects (decision tables, rule tables, rules, boolean expressions and
 * preconditions) from their stored fields and their XML code. Each Assemble method that takes
 * stored fields first creates the object through its VO factory method. It then parses the XML
 * with XmlDocument into typed parts and calls the object's Build...Content method, so that call
 * runs only after parsing has filled those parts. Decision tables and rule tables are then
 * re-serialized, so their XmlCode becomes the serializer's output rather than the input string. A
 * BusinessPolicyCantLoadException raised while parsing rule or condition code is rethrown with an
 * item-specific error number and a message naming the item, while other exceptions pass through
 * unchanged.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections;
using PrireNor.BusinessEntities.Rules.Policies;
using PrireNor.BusinessEntities.Rules.Policies.Exceptions;
using Vision.Defs;

namespace PrireNor.DataServices.Rules.Policies
{
	public class ComplexPolicyObjectsAssembler
	{
		/// <summary>
		/// Because the table is re-serialized at the end, the returned XmlCode always carries width
		/// and height attributes and a columns-then-cells layout, even when the stored xmlCode
		/// lacked width or height. rulesCode is handed to the factory method but is not parsed
		/// here.
		/// </summary>
		public DecisionTableVO  AssembleDecisionTable(
			int id,
			int policyItemId,
			string name,
			string displayName,
			string description,
			int priority,
			bool enabled,
			DateTime enabledFromDate,
			DateTime enabledToDate,
			int idPolicyDocumentation,
			int idParentPrecondition,
			ArrayList alVocabularyContexts,
			string xmlCode,
			ArrayList rulesCode,
			PolicyVersionVO policyVersion
			)
		{
			DecisionTableVO oDecisionTable;
			oDecisionTable = DecisionTableVO.CreateDecisionTablePartially(
				id,
				policyItemId,
				name,
				displayName,
				description,
				priority,
				enabled,
				enabledFromDate,
				enabledToDate,
				idPolicyDocumentation,
				idParentPrecondition,
				alVocabularyContexts,
				rulesCode,
				policyVersion
				);

			// Parsing comes before BuildDecisionTableContent so that this call sees the Width,
			// Height, Columns and Cells read from xmlCode. An empty xmlCode makes XmlDocument.Load
			// throw, whereas loadRuleTable skips empty input.
			loadDecisionTable(oDecisionTable,xmlCode);

			oDecisionTable.BuildDecisionTableContent();

			ISerializerFactory oSerializerFactory = SerializerFactoryManager.Instance.GetSerializerFactory(0);
			// The serializer reads the object's current state, so the XML written back reflects
			// the parsed and built content and not the input string.
			oDecisionTable.XmlCode = new DecisionTableSerializer(oSerializerFactory,oDecisionTable).XmlCode;
			return oDecisionTable;
		}

		/// <summary>
		/// The root must be the document's first child, because an XML declaration or comment
		/// before it would take ChildNodes[0]. Columns are taken from child index 0 and cells from
		/// index 1, by position and not by element name. A missing width or height attribute leaves
		/// the value set by the factory method, and a non-numeric one makes Convert.ToInt32 throw
		/// FormatException.
		/// </summary>
		private void loadDecisionTable(DecisionTableVO decisionTable,string decisionTableCode)
		{
			XmlDocument oDocument = new System.Xml.XmlDocument();
			// With no resolver, Load fetches no external DTDs or entities referenced in the stored
			// code.
			oDocument.XmlResolver = null;
			System.IO.StringReader srdReader = new System.IO.StringReader(decisionTableCode);
			oDocument.Load(srdReader);
			XmlNode oDecisionTableNode = oDocument.ChildNodes[0];
			if(oDecisionTableNode.Attributes["width"]!=null)
			{
				decisionTable.Width = System.Convert.ToInt32(oDecisionTableNode.Attributes["width"].Value);
			}
			if(oDecisionTableNode.Attributes["height"]!=null)
			{
				decisionTable.Height = System.Convert.ToInt32(oDecisionTableNode.Attributes["height"].Value);
			}
			XmlNode oColumnsNode = oDecisionTableNode.ChildNodes[0];
			XmlNode oCellsNode = oDecisionTableNode.ChildNodes[1];
			decisionTable.Columns = XmlUtil.loadColumns(oColumnsNode);
			decisionTable.Cells = XmlUtil.loadCells(oCellsNode);
		}

		public PolicyRuleTableVO  AssemblePolicyRuleTable(
			int id,
			int policyItemId,
			string name,
			string displayName,
			string description,
			int priority,
			bool enabled,
			DateTime enabledFromDate,
			DateTime enabledToDate,
			int idPolicyDocumentation,
			int idParentPrecondition,
			ArrayList alVocabularyContexts,
			string xmlCode,
			ArrayList alRulesCode,
			PolicyVersionVO policyVersion
			)
		{
			PolicyRuleTableVO oPolicyRuleTable;
			oPolicyRuleTable = PolicyRuleTableVO.CreatePolicyRuleTable(
				id,
				policyItemId,
				name,
				displayName,
				description,
				priority,
				enabled,
				enabledFromDate,
				enabledToDate,
				idPolicyDocumentation,
				idParentPrecondition,
				alVocabularyContexts,
				xmlCode,
				alRulesCode,
				policyVersion
				);

			try
			{
				// RulesCode is replaced by a new list holding one parsed RuleCodeVO per string in
				// alRulesCode, in the same order. Parsing stops at the first failure: with three
				// strings where the second raises BusinessPolicyCantLoadException, only the first
				// is added before the rethrow leaves the method.
				oPolicyRuleTable.RulesCode = new ArrayList();
				foreach(string sRuleCode in alRulesCode)
				{
					oPolicyRuleTable.RulesCode.Add(AssembleRuleCode(sRuleCode));
				}
			}
			catch(BusinessPolicyCantLoadException e)
			{
				// The message is rebuilt from policyItemId and displayName. For example, item 12
				// named Pricing gives "Can't load policy rule table (12-Pricing) - " followed by
				// the inner message.
				throw new BusinessPolicyCantLoadException(PoliciesBaseApplicationException.ENumberError.BusinessPolicyRuleTableCantLoad,
				    string.Format("Can't load policy rule table ({0}-{1}) - {2}",
					    policyItemId,displayName,e.Message));
			}

			// Layout loading runs after the rules and outside the try, so its XML errors are not
			// rewrapped.
			loadRuleTable(oPolicyRuleTable,xmlCode);

			oPolicyRuleTable.BuildPolicyRuleTableContent();
			ISerializerFactory oSerializerFactory = SerializerFactoryManager.Instance.GetSerializerFactory(0);
			oPolicyRuleTable.XmlCode = new PolicyRuleTableSerializer(oSerializerFactory,oPolicyRuleTable).XmlCode;
			return oPolicyRuleTable;
		}

		/// <summary>
		/// Empty code returns at once and leaves Width, Height and Columns as the factory method
		/// set them. Otherwise the root's first child is read as the columns node, and unlike a
		/// decision table, no cells are read.
		/// </summary>
		private void loadRuleTable(PolicyRuleTableVO policyRuleTable,string ruleTableCode)
		{
			if(ruleTableCode.Length == 0)
				return;
			XmlDocument oDocument = new System.Xml.XmlDocument();
			oDocument.XmlResolver = null;
			System.IO.StringReader srdReader = new System.IO.StringReader(ruleTableCode);
			oDocument.Load(srdReader);
			XmlNode oPolicyRuleTableNode = oDocument.ChildNodes[0];
			if(oPolicyRuleTableNode.Attributes["width"]!=null)
			{
				policyRuleTable.Width = System.Convert.ToInt32(oPolicyRuleTableNode.Attributes["width"].Value);
			}
			if(oPolicyRuleTableNode.Attributes["height"]!=null)
			{
				policyRuleTable.Height = System.Convert.ToInt32(oPolicyRuleTableNode.Attributes["height"].Value);
			}
			XmlNode oColumnsNode = oPolicyRuleTableNode.ChildNodes[0];
			policyRuleTable.Columns = XmlUtil.loadColumns(oColumnsNode);
		}

		/// <summary>
		/// Exposes the boolean-expression variant, which loads its conditions through the
		/// serializer factory's condition serializer instead of XmlUtil.
		/// </summary>
		public PreconditionCodeVO GenerateCodeForBooleanExpression(string code)
		{
			return AssemblePreconditionCodeForBooleanExpression(code);
		}

		/// <summary>
		/// ruleCode is parsed into RuleCode before BuildPolicyRuleContent runs. Unlike the table
		/// methods, this method does not regenerate the rule's XML afterwards.
		/// </summary>
		public PolicyRuleVO AssemblePolicyRule(
			int id,
			int policyItemId,
			string name,
			string displayName,
			string description,
			int priority,
			bool enabled,
			DateTime enabledFromDate,
			DateTime enabledToDate,
			int idPolicyDocumentation,
			int idParentPrecondition,
			ArrayList alVocabularyContexts,
			string ruleCode,
			PolicyVersionVO policyVersion
			)
		{
			PolicyRuleVO oPolicyRule;
			oPolicyRule = PolicyRuleVO.CreatePolicyRule(
				id,
				policyItemId,
				name,
				displayName,
				description,
				priority,
				enabled,
				enabledFromDate,
				enabledToDate,
				idPolicyDocumentation,
				idParentPrecondition,
				alVocabularyContexts,
				ruleCode,
				policyVersion
				);

			try
			{
				oPolicyRule.RuleCode = AssembleRuleCode(ruleCode);
			}
			catch(BusinessPolicyCantLoadException e)
			{
				throw new BusinessPolicyCantLoadException(PoliciesBaseApplicationException.ENumberError.BusinessPolicyRuleCantLoad,
					string.Format("Can't load policy rule ({0}-{1}) - {2}",
					policyItemId,displayName,e.Message));
			}

			oPolicyRule.BuildPolicyRuleContent();
			return oPolicyRule;
		}
		
		public BooleanExpressionVO AssembleBooleanExpression(
			int id,
			string name,
			string displayName,
			string description,
			string ruleCode,
			int idContextEntity,
			int idContextWorkflow,
			bool reusable
			)
		{
			BooleanExpressionVO oBooleanExpression;
			oBooleanExpression = BooleanExpressionVO.CreateBooleanExpression(
				id,
				name,
				displayName,
				description,
				ruleCode,
				idContextEntity,
				idContextWorkflow,
				reusable
				);

			// An empty ruleCode skips parsing, so BooleanExpressionCodeVO and UsedVocabulary stay
			// as CreateBooleanExpression left them.
			if(ruleCode.Length > 0)
			{
				try
				{
					oBooleanExpression.BooleanExpressionCodeVO =AssemblePreconditionCodeForBooleanExpression(ruleCode);
				}
				catch(BusinessPolicyCantLoadException e)
				{
					// The expression is named by id here, because this method receives no
					// policyItemId.
					throw new BusinessPolicyCantLoadException(PoliciesBaseApplicationException.ENumberError.BusinessPolicyBooleanExpressionCantLoad,
						string.Format("Can't load boolean expression ({0}-{1}) - {2}",
						id,displayName,e.Message));
				}

				// UsedVocabulary is taken from the code object after BuildPreconditionCodeContent
				// has run on it.
				oBooleanExpression.UsedVocabulary = oBooleanExpression.BooleanExpressionCodeVO.UsedVocabulary;
			}
			return oBooleanExpression;
		}

		private PreconditionCodeVO AssemblePreconditionCodeForBooleanExpression(string code)
		{
			PreconditionCodeVO oPreconditionCodeVO = new PreconditionCodeVO();
			loadPreconditionCodeForBooleanExpression(oPreconditionCodeVO,code);
			oPreconditionCodeVO.BuildPreconditionCodeContent();
			return oPreconditionCodeVO;
		}

		/// <summary>
		/// Reads the same root-and-conditions layout as loadPreconditionCode, but passes the
		/// conditions to the factory's condition serializer, which picks a normal or one-parameter
		/// loader from each condition's conditionType attribute.
		/// </summary>
		private void loadPreconditionCodeForBooleanExpression(PreconditionCodeVO preconditionCode,string code)
		{
			ISerializerFactory oSerializerFactory = SerializerFactoryManager.Instance.GetSerializerFactory(0);
			IConditionSerializer oConditionSerializer = oSerializerFactory.GetConditionSerializer();

			XmlDocument oDocument = new XmlDocument();
			oDocument.XmlResolver = null;
			System.IO.StringReader srdReader = new System.IO.StringReader(code);
			oDocument.Load(srdReader);
			XmlNode oRootNode = oDocument.ChildNodes[0];
			// The root's name is kept in RootElement. Only the root's first child is read, and
			// both the operator and the condition list come from it.
			preconditionCode.RootElement = oRootNode.Name;
			XmlNode oConditionsNode = oRootNode.ChildNodes[0];
			preconditionCode.ConditionsOperator = XmlUtil.loadConditionsOperator(oConditionsNode);
			preconditionCode.Conditions = oConditionSerializer.loadConditions(oConditionsNode);
		}
		
		public PreconditionVO AssemblePrecondition(
			int id,
			int policyItemId,
			string name,
			string displayName,
			string description,
			int priority,
			int idPolicyDocumentation,
			int idParentPrecondition,
			ArrayList alVocabularyContexts,
			string ruleCode,
			PolicyVersionVO policyVersion
			)
		{
			PreconditionVO oPrecondition;
			oPrecondition = PreconditionVO.CreatePrecondition(
				id,
				policyItemId,
				name,
				displayName,
				description,
				priority,
				idPolicyDocumentation,
				idParentPrecondition,
				alVocabularyContexts,
				ruleCode,
				policyVersion
				);

			try
			{
				oPrecondition.Code = AssemblePreconditionCode(ruleCode);
			}
			catch(BusinessPolicyCantLoadException e)
			{
				throw new BusinessPolicyCantLoadException(PoliciesBaseApplicationException.ENumberError.BusinessPolicyPreconditionCantLoad,
				    string.Format("Can't load precondition ({0}-{1}) - {2}",
				    policyItemId,displayName,e.Message));
			}

			oPrecondition.BuildPreconditionContent();
			return oPrecondition;
		}

		public PreconditionCodeVO AssemblePreconditionCode(string code)
		{
			PreconditionCodeVO oPreconditionCodeVO = new PreconditionCodeVO();
			loadPreconditionCode(oPreconditionCodeVO,code);
			oPreconditionCodeVO.BuildPreconditionCodeContent();
			return oPreconditionCodeVO;
		}

		private void loadPreconditionCode(PreconditionCodeVO preconditionCode,string code)
		{
			XmlDocument oDocument = new XmlDocument();
			oDocument.XmlResolver = null;
			System.IO.StringReader srdReader = new System.IO.StringReader(code);
			oDocument.Load(srdReader);
			XmlNode oRootNode = oDocument.ChildNodes[0];
			preconditionCode.RootElement = oRootNode.Name;
			XmlNode oConditionsNode = oRootNode.ChildNodes[0];
			preconditionCode.ConditionsOperator = XmlUtil.loadConditionsOperator(oConditionsNode);
			preconditionCode.Conditions = XmlUtil.loadConditions(oConditionsNode);
		}

		public RuleCodeVO AssembleRuleCode(string code)
		{
			RuleCodeVO ruleCode = new RuleCodeVO();
			loadRule(ruleCode,code);
			ruleCode.BuildRuleContent();
			return ruleCode;
		}

		/// <summary>
		/// The root's child 0 must be the conditions node and child 1 the execution statements. The
		/// else element is an optional direct child found by name, and its own first child holds
		/// the else statements. Without it, ElseExecutionStatements keeps whatever the new
		/// RuleCodeVO holds.
		/// </summary>
		private void loadRule(RuleCodeVO ruleCode,string code)
		{
			XmlDocument oDocument = new XmlDocument();
			oDocument.XmlResolver = null;
			System.IO.StringReader srdReader = new System.IO.StringReader(code);
			oDocument.Load(srdReader);
			XmlNode ruleNode = oDocument.ChildNodes[0];		
			XmlNode conditionsNode = ruleNode.ChildNodes[0];
			XmlNode executionStatementsNode = ruleNode.ChildNodes[1];
			ruleCode.ConditionsOperator = XmlUtil.loadConditionsOperator(conditionsNode);
			ruleCode.Conditions = XmlUtil.loadConditions(conditionsNode);
			ruleCode.ExecutionStatements = XmlUtil.loadExecutionStatements(executionStatementsNode);
			XmlNode elseExecutionStatementsNode = ruleNode.SelectSingleNode("else");
			if(elseExecutionStatementsNode != null)
			{
				XmlNode oRootElseExecutionStatements = elseExecutionStatementsNode.ChildNodes[0];
				ruleCode.ElseExecutionStatements = XmlUtil.loadExecutionStatements(oRootElseExecutionStatements);
			}
		}
	}
}
