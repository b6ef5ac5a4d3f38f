/*
 * Builds business policies in the shared catalog and evaluates them the way the engine does. The
 * version is fetched through the catalog's manager and its used vocabulary is read, then
 * CPolicyVersion.eval runs on a CVocabulary over a case dictionary. Each test attaches items by
 * Guid, either to a version or to a precondition: a precondition, a decision table, a rule or a
 * rule table. It then checks which values the evaluation wrote back into the dictionary. Static
 * builders at the end create conditions, arguments and statements, and precondition code makes a
 * round trip through the XML serializer and ComplexPolicyObjectsAssembler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Exceptions;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using Prirenor.Metadata.BusinessRules.Policies;
using PrireNor.Rules.BusinessPolicies;
using PrireNor.Defs;
using PrireNor.Rules.ExceptionManagement;
using Xunit;
using EConditionType = Prirenor.BusinessEntities.Rules.Policies.EConditionType;
using EDataType = Prirenor.DA.Defs.EDataType;

namespace PrireNor.Rules.Tests
{
    /// <summary>
    /// Business policies evaluated the way the process engine's PolicyFacade runs them: the
    /// policy of a version through WebAppPolicyManager, its used vocabulary, a CVocabulary on the
    /// case and CPolicyVersion.eval. Precondition code is the XML 018's serializer writes, read
    /// back by 081's ComplexPolicyObjectsAssembler.
    /// </summary>
    [Collection("Rules")]
    public class PolicyTests
    {
        /// <summary>
        /// The catalog is shared across tests, so every policy name gets a fresh Guid suffix.
        /// </summary>
        private readonly Catalog _catalog = Catalog.Instance;

        /// <summary>
        /// xUnit builds one instance per test, so Catalog.Register runs before every test.
        /// </summary>
        public PolicyTests()
        {
            Catalog.Register();
        }

        [Fact]
        public void PolicyRunsItsPreconditionDecisionTableAndRule()
        {
            var version = _catalog.AddPolicy("Discounts-" + Guid.NewGuid().ToString("N"));
            var amount = _catalog.Path("Amount", EDataType.Decimal, EDestinationUse.Get);
            var discount = _catalog.Path("Discount", EDataType.Int, EDestinationUse.Set);
            var bonus = _catalog.Path("Bonus", EDataType.Int, EDestinationUse.Set);
            // A constant definition with value 200, compared against Amount by the rule below.
            var minimum = _catalog.Constant("MinimumForBonus", "200", EDataType.Decimal);

            var gold = Precondition(PolicyConstants.Conditions.AND,
                Condition(Path("Customer.Type", EDataType.Text), "=", Value("Gold", EDataType.Text)));
            // The decision table is attached under gold.Guid rather than the version, so it runs
            // only when the precondition holds; the rule hangs directly on the version.
            _catalog.Add(version.Guid, "Precondition", gold);
            _catalog.Add(gold.Guid, "DecisionTable", Table(amount, discount));
            _catalog.Add(version.Guid, "Rule", Rule(PolicyConstants.Conditions.AND,
                new[] { Condition(Def(amount), ">", Def(minimum)) }, Set(bonus, Value("50", EDataType.Int))));

            // Worked case: Customer.Type Gold makes the precondition hold. The table's second row,
            // 100 <= 500 < 1000, gives Discount 5, and 500 > 200 makes the rule set Bonus 50.
            var scope = Run(version, new Dictionary<string, object> { { "Amount", 500m }, { "Customer.Type", "Gold" } });

            Assert.Equal(5, scope["Discount"]);
            Assert.Equal(50, scope["Bonus"]);
        }

        /// <summary>
        /// Rows are picked by their chained conditions (two Amount columns bound a range); an
        /// amount no row takes sets nothing, and a missing amount counts as zero.
        /// </summary>
        [Theory]
        [InlineData(1000.0, 10)]
        [InlineData(999.99, 5)]
        [InlineData(100.0, 5)]
        [InlineData(99.99, 0)]
        [InlineData(null, 0)]
        [InlineData(-1.0, null)]
        public void DecisionTablePicksTheRowWhoseCellsHold(double? value, int? expected)
        {
            var version = _catalog.AddPolicy("Table-" + Guid.NewGuid().ToString("N"));
            var amount = _catalog.Path("Amount", EDataType.Decimal, EDestinationUse.Get);
            var discount = _catalog.Path("Discount", EDataType.Int, EDestinationUse.Set);
            _catalog.Add(version.Guid, "DecisionTable", Table(amount, discount));

            // The double from InlineData becomes a decimal to match the Decimal Amount path; null
            // stays null. Traced through Table: 999.99 passes >= 100 and < 1000 and gets 5. 99.99
            // passes < 100 and >= 0 and gets 0. -1 passes < 100 but fails >= 0, so no row writes
            // Discount.
            var scope = Run(version, new Dictionary<string, object> { { "Amount", value.HasValue ? (object)(decimal)value.Value : null } });

            // TryGetValue leaves result null when no row wrote Discount, so the cast yields a null
            // int? for the -1 case.
            scope.TryGetValue("Discount", out var result);
            Assert.Equal(expected, (int?)result);
        }

        /// <summary>
        /// AND needs every condition, OR any; the precondition's items run only when it holds.
        /// </summary>
        [Theory]
        [InlineData(PolicyConstants.Conditions.AND, "Gold", "EU", true)]
        [InlineData(PolicyConstants.Conditions.AND, "Gold", "US", false)]
        [InlineData(PolicyConstants.Conditions.OR, "Silver", "EU", true)]
        [InlineData(PolicyConstants.Conditions.OR, "Silver", "US", false)]
        public void PreconditionJoinsItsConditions(int joiner, string type, string region, bool runs)
        {
            var version = _catalog.AddPolicy("Pre-" + Guid.NewGuid().ToString("N"));
            var flag = _catalog.Path("Flag", EDataType.Text, EDestinationUse.Set);
            // Worked cases: with AND, Gold/US fails on the region; with OR, Silver/EU passes on
            // the region alone and Silver/US fails both conditions.
            var precondition = Precondition(joiner,
                Condition(Path("Customer.Type", EDataType.Text), "=", Value("Gold", EDataType.Text)),
                Condition(Path("Customer.Region", EDataType.Text), "=", Value("EU", EDataType.Text)));
            _catalog.Add(version.Guid, "Precondition", precondition);
            // The rule has no conditions, so it sets Flag whenever its precondition lets it run,
            // and the presence of Flag is the whole signal.
            _catalog.Add(precondition.Guid, "Rule", Rule(PolicyConstants.Conditions.AND, new IConditionVO[0], Set(flag, Value("on", EDataType.Text))));

            var scope = Run(version, new Dictionary<string, object> { { "Customer.Type", type }, { "Customer.Region", region } });

            Assert.Equal(runs, scope.ContainsKey("Flag"));
        }

        /// <summary>
        /// A rule table runs every row in order, not only the first that matches, so a later
        /// matching row overrides an earlier one; a row that fails runs its else statements.
        /// </summary>
        [Theory]
        [InlineData(5000, "Gold")]
        [InlineData(500, "Silver")]
        [InlineData(50, "None")]
        public void RuleTableRunsEveryMatchingRow(int value, string expected)
        {
            var version = _catalog.AddPolicy("RuleTable-" + Guid.NewGuid().ToString("N"));
            var amount = _catalog.Path("Amount", EDataType.Int, EDestinationUse.Get);
            var level = _catalog.Path("Level", EDataType.Text, EDestinationUse.Set);
            // Row order matters here. For 5000 both rows match and the later Gold overwrites
            // Silver. For 500 only the first row matches. For 50 the first row fails into its else
            // statement, giving None, and the second row sets nothing.
            var silver = Code(PolicyConstants.Conditions.AND, new[] { Condition(Def(amount), ">", Value("100", EDataType.Int)) }, Set(level, Value("Silver", EDataType.Text)));
            silver.ElseExecutionStatements.Add(Set(level, Value("None", EDataType.Text)));
            // Code already built the content before this else statement was added, so it is built
            // again to include it.
            silver.BuildRuleContent();
            var table = new PolicyRuleTableVO { Guid = Guid.NewGuid() };
            table.RulesCode.Add(silver);
            table.RulesCode.Add(Code(PolicyConstants.Conditions.AND, new[] { Condition(Def(amount), ">", Value("1000", EDataType.Int)) }, Set(level, Value("Gold", EDataType.Text))));
            // The table content is built only after both rows are in place.
            table.BuildPolicyRuleTableContent();
            _catalog.Add(version.Guid, "RuleTable", table);

            var scope = Run(version, new Dictionary<string, object> { { "Amount", value } });

            Assert.Equal(expected, scope["Level"]);
        }

        /// <summary>
        /// A rule naming a definition the catalog does not have fails when the vocabulary is built,
        /// naming the definition's guid; an operator the engine does not know fails as
        /// EXPRESSION_NOT_SUPPORTED; a version number the policy does not have fails as
        /// BusinessPolicyVersionDoesNotExistException.
        /// </summary>
        [Fact]
        public void MissingVocabularyOperatorOrVersionIsReported()
        {
            var name = "Broken-" + Guid.NewGuid().ToString("N");
            var version = _catalog.AddPolicy(name);
            var result = _catalog.Path("Result", EDataType.Int, EDestinationUse.Set);
            // missing is never added to the catalog; only the rule's condition names it, so
            // building the used vocabulary cannot resolve its Guid.
            var missing = new DefinitionVO(0, "Gone", "Gone", "", EDataType.Int, EDestinationUse.Get, 0) { Guid = Guid.NewGuid() };
            _catalog.Add(version.Guid, "Rule", Rule(PolicyConstants.Conditions.AND,
                new[] { Condition(Def(missing), ">", Value("1", EDataType.Int)) }, Set(result, Value("1", EDataType.Int))));

            // xUnit's Assert.Throws matches the exact type, so the failure must be a plain
            // Exception and not a subclass.
            var e = Assert.Throws<Exception>(() => Run(version, new Dictionary<string, object>()));
            Assert.Contains("Could not find the Vocabulary Definition for the GUID ' " + missing.Guid, e.Message);

            // Operator 99 with symbol ~ is expected to be rejected by the CPolicyRule constructor,
            // so this check needs no case and no vocabulary.
            var unknown = new OperatorVO(99, "matches", "~", "matches", EConditionType.Normal);
            Assert.Throws<RuleException>(() => new CPolicyRule(Rule(PolicyConstants.Conditions.AND,
                new[] { Condition(Value("a", EDataType.Text), unknown, Value("a", EDataType.Text)) }, Set(result, Value("1", EDataType.Int))), version));

            // Version 2 is requested by policy name; the test expects the policy made by AddPolicy
            // not to have it.
            Assert.Throws<BusinessPolicyVersionDoesNotExistException>(() => _catalog.Manager.GetPolicyVocabulary(name, 2));
        }

        /// <summary>
        /// Letter and message template send conditions are catalog rules whose content is the
        /// condition XML; CTemplateCondition turns them into a CBooleanExpression evaluated on the
        /// case. A failing evaluation is reported as E_EVAL_RULE_ERROR naming that rule.
        /// </summary>
        [Theory]
        [InlineData("Gold", true)]
        [InlineData("Silver", false)]
        public void TemplateSendConditionIsEvaluatedOnTheCase(string type, bool send)
        {
            // The condition compares the case's Customer.Type with the text Gold, so Gold sends
            // and Silver does not.
            var condition = SendCondition("SendToGold", Condition(Path("Customer.Type", EDataType.Text), "=", Value("Gold", EDataType.Text)));

            Assert.Equal(send, condition.evalRule(Catalog.Case(new Dictionary<string, object> { { "Customer.Type", type } }), new object[0]));

            // Comparing the Text path with > against an Int value makes evaluation fail, and the
            // RuleException carries both the error code and the rule's catalog name.
            var broken = SendCondition("SendToBig", Condition(Path("Customer.Type", EDataType.Text), ">", Value("5", EDataType.Int)));
            var e = Assert.Throws<RuleException>(() => broken.evalRule(Catalog.Case(new Dictionary<string, object> { { "Customer.Type", type } }), new object[0]));
            Assert.Equal((int)BaseApplicationException.ENumberError.E_EVAL_RULE_ERROR, e.codError);
            Assert.Equal("SendToBig", e.SRule);
        }

        private static BooleanExpressions.CBooleanExpression SendCondition(string name, params IConditionVO[] conditions)
        {
            // This is the same code type that Precondition uses, but with root element
            // booleanExpression and always joined by AND.
            var code = new PreconditionCodeVO { RootElement = "booleanExpression", ConditionsOperator = PolicyConstants.Conditions.AND };
            code.Conditions.AddRange(conditions);
            // Content holds the serialized condition XML, and CatalogName is what the exception
            // reports as SRule when evaluation fails.
            var rule = new Prirenor.Metadata.Rule
            {
                Id = Guid.NewGuid(), CatalogName = name, DisplayName = name,
                Content = SerializerFactoryManager.Instance.GetSerializerFactory(0).GetPreconditionCodeSerializer().GetXmlCode(code)
            };
            return new BooleanExpressions.CBooleanExpression(CRuleManager.ConvertRuleCatalogToBooleanExpression(rule));
        }

        // --- the engine's path (PolicyFacade.Eval) -------------------------------------------

        private Dictionary<string, object> Run(PolicyVersionVO versionVO, Dictionary<string, object> values)
        {
            // Follows the engine's order: the version by Guid, then its used vocabulary, then a
            // case over values, then eval. The only context entry is idCase 7.
            var policyVersion = _catalog.Manager.GetPolicyByPolicyVersion(versionVO.Guid).getVersion(versionVO.Guid);
            var vocabulary = policyVersion.getUsedVocabulary();
            var scope = Catalog.Case(values);
            policyVersion.eval(new CVocabulary(null, scope, vocabulary, new Hashtable { { "idCase", 7 } }));
            // The caller's dictionary is returned rather than scope, because the Set statements
            // write into values.
            return values;
        }

        // --- policy items as the catalog gives them ------------------------------------------

        /// <summary>Amount >= 1000 -> 10; 100 <= Amount < 1000 -> 5; 0 <= Amount < 100 -> 0.</summary>
        private static DecisionTableVO Table(DefinitionVO amount, DefinitionVO discount)
        {
            // Columns 1 and 2 both bind Amount, so a single row can bound a range; column 3 is the
            // Discount output.
            var table = new DecisionTableVO { Guid = Guid.NewGuid(), Name = "DiscountByAmount", DisplayName = "Discount by amount" };
            table.Columns.Add(new ColumnVO(1, 100, amount));
            table.Columns.Add(new ColumnVO(2, 100, amount));
            table.Columns.Add(new ColumnVO(3, 100, discount));
            // Worked case for Amount 150: row one fails >= 1000; row two passes >= 100 and < 1000
            // and gives 5; row three fails < 100.
            table.Cells.Add(Row(">=", "1000", ">=", "0", "10"));
            table.Cells.Add(Row(">=", "100", "<", "1000", "5"));
            table.Cells.Add(Row("<", "100", ">=", "0", "0"));
            // The content is built only after all three rows are added.
            table.BuildDecisionTableContent();
            return table;
        }

        /// <summary>
        /// A row is a chain of cells. The first Amount cell leads to the second, and the second
        /// leads to the action cell holding the result, which has no operator and no children.
        /// </summary>
        private static CellVO Row(string op1, string value1, string op2, string value2, string result)
        {
            var action = new CellVO(Value(result, EDataType.Int), null, new List<CellVO>());
            var second = new CellVO(Value(value2, EDataType.Decimal), Catalog.Op(op2), new List<CellVO> { action });
            return new CellVO(Value(value1, EDataType.Decimal), Catalog.Op(op1), new List<CellVO> { second });
        }

        /// <summary>The precondition's code goes through the XML 018 writes and 081 reads.</summary>
        private static PreconditionVO Precondition(int joiner, params IConditionVO[] conditions)
        {
            var code = new PreconditionCodeVO { RootElement = "precondition", ConditionsOperator = joiner };
            code.Conditions.AddRange(conditions);
            // The conditions are written to XML and parsed back by ComplexPolicyObjectsAssembler,
            // so what gets evaluated is the parsed code, not the object built above.
            var xml = SerializerFactoryManager.Instance.GetSerializerFactory(0).GetPreconditionCodeSerializer().GetXmlCode(code);
            var precondition = new PreconditionVO { Guid = Guid.NewGuid(), Name = "Gold", DisplayName = "Gold customers" };
            precondition.Code = new ComplexPolicyObjectsAssembler().AssemblePreconditionCode(xml);
            // Content is built after Code is assigned, so it reflects the parsed conditions.
            precondition.BuildPreconditionContent();
            return precondition;
        }

        private static PolicyRuleVO Rule(int joiner, IConditionVO[] conditions, IExecutionStatementVO statement) =>
            new PolicyRuleVO { Guid = Guid.NewGuid(), Name = "Rule", DisplayName = "Rule", RuleCode = Code(joiner, conditions, statement) };

        private static RuleCodeVO Code(int joiner, IConditionVO[] conditions, IExecutionStatementVO statement)
        {
            var code = new RuleCodeVO { ConditionsOperator = joiner };
            code.Conditions.AddRange(conditions);
            code.ExecutionStatements.Add(statement);
            // Content is built here, so anything added to the returned code later needs another
            // BuildRuleContent call, as the rule-table test makes.
            code.BuildRuleContent();
            return code;
        }

        /// <summary>
        /// Operator symbols are resolved through Catalog.Op; the overload taking an OperatorVO lets
        /// a test pass an operator outside the catalog.
        /// </summary>
        private static NormalConditionVO Condition(ArgumentVO left, string op, ArgumentVO right) => Condition(left, Catalog.Op(op), right);

        private static NormalConditionVO Condition(ArgumentVO left, OperatorVO op, ArgumentVO right) =>
            new NormalConditionVO { Argument1 = left, Operator = op, Argument2 = right };

        private static SetExecutionStatementVO Set(DefinitionVO definition, ArgumentVO value) =>
            new SetExecutionStatementVO { Definition = definition, Argument = value };

        /// <summary>
        /// A literal argument: the value text plus its data type, with no definition or path.
        /// </summary>
        private static ArgumentVO Value(string value, EDataType type) => new ArgumentVO("", value, type);

        /// <summary>
        /// An argument bound to a catalog definition, taking the definition's data type.
        /// </summary>
        private static ArgumentVO Def(DefinitionVO definition) => new ArgumentVO { Definition = definition, DataType = definition.DataType };

        /// <summary>
        /// An argument read straight from a case path with no catalog definition, as Customer.Type
        /// and Customer.Region are used.
        /// </summary>
        private static ArgumentVO Path(string path, EDataType type) => new ArgumentVO { DataType = type, XPathExpression = path };
    }
}
