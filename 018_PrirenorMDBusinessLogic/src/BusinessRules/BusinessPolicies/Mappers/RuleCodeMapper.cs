/*
 * Converts one rule's code between the stored RuleCode and the RuleCodeVO view object: its
 * conditions, the operator that combines them, and the then and else execution statements. It owns
 * a ConditionMapper and an ExecutionStatementMapper, built from the injected services, and passes
 * each list to the matching one. It carries no injection attribute; RuleTableMapper creates one
 * per instance and calls it for every rule in a table.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using Prirenor.Interfaces.Rules;
using Prirenor.Metadata.BusinessRules.Policies;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers.Resolvers;
using System;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    /// <summary>
    /// To be documented by Methodology
    /// </summary>
    public class RuleCodeMapper
    {
        #region Properties

        private ConditionMapper _conditionMapper;
        private ExecutionStatementMapper _executionStatementMapper;
        private IMetadataAdapterService _metadataAdapter;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RuleCodeMapper"/> class.
        /// </summary>
        /// <param name="erResolver">The er resolver.</param>
        /// <param name="serializerFactory">The serializer factory.</param>
        /// <param name="functionManager">The function manager.</param>
        /// <param name="metadataAdapter">The metadata adapter.</param>
        public RuleCodeMapper(IERResolver erResolver, ISerializerFactory serializerFactory, IFunctionManager functionManager, IMetadataAdapterService metadataAdapter)
        {
            _metadataAdapter = metadataAdapter;
            _conditionMapper = new ConditionMapper(erResolver, functionManager, metadataAdapter);
            _executionStatementMapper = new ExecutionStatementMapper(erResolver, serializerFactory, functionManager, metadataAdapter);
        }

        #endregion

        #region Functions

        /// <summary>
        /// Gets the rule code vo.
        /// </summary>
        /// <param name="ruleCodeBE">The rule code be.</param>
        /// <returns></returns>
        public RuleCodeVO GetRuleCodeVO(RuleCode ruleCodeBE)
        {
            RuleCodeVO ruleCodeVO = new RuleCodeVO();
            ruleCodeVO.Conditions = new System.Collections.Generic.List<IConditionVO>();
            // Only a positive operator is copied; zero or a negative value leaves
            // ConditionsOperator at the view object's default.
            if (ruleCodeBE.Operator > 0)
            {
                ruleCodeVO.ConditionsOperator = Convert.ToInt32(ruleCodeBE.Operator);
            }

            ruleCodeVO.Conditions = _conditionMapper.LoadConditionsVO(ruleCodeBE.Conditions);
            // The then and else lists are mapped only when present and non-empty; otherwise the
            // view object keeps whatever those properties were initialized to.
            if (ruleCodeBE.ExecutionStatements != null && ruleCodeBE.ExecutionStatements.Count > 0)
            {
                ruleCodeVO.ExecutionStatements = _executionStatementMapper.LoadExecutionStatementsVO(ruleCodeBE.ExecutionStatements);
            }

            if (ruleCodeBE.ElseExecutionStatements != null && ruleCodeBE.ElseExecutionStatements.Count > 0)
            {
                ruleCodeVO.ElseExecutionStatements = _executionStatementMapper.LoadExecutionStatementsVO(ruleCodeBE.ElseExecutionStatements);
            }

            //Build rule content
            ruleCodeVO.BuildRuleContent();
            // BuildRuleContent has already run, so the returned object carries content built from
            // the mapped conditions and statements.
            return ruleCodeVO;
        }

        /// <summary>
        /// Gets the rule code be.
        /// </summary>
        /// <param name="ruleCodeVO">The rule code vo.</param>
        /// <returns></returns>
        public RuleCode GetRuleCodeBE(RuleCodeVO ruleCodeVO)
        {
            RuleCode ruleCodeBE = new RuleCode();
            // Conditions and then statements are always passed on, even when empty; only the else
            // list is checked for null or empty.
            ruleCodeBE.Conditions = _conditionMapper.LoadConditionsBE(ruleCodeVO.Conditions);
            ruleCodeBE.ExecutionStatements = _executionStatementMapper.LoadExecutionStatementsBE(ruleCodeVO.ExecutionStatements);
            // The operator goes through its text and back, so 3 becomes "3" and then 3 again.
            ruleCodeBE.Operator = Convert.ToInt32(ruleCodeVO.ConditionsOperator.ToString());
            // An absent or empty else list leaves ElseExecutionStatements at RuleCode's default.
            if (ruleCodeVO.ElseExecutionStatements != null && ruleCodeVO.ElseExecutionStatements.Count > 0)
            {
                ruleCodeBE.ElseExecutionStatements = _executionStatementMapper.LoadExecutionStatementsBE(ruleCodeVO.ElseExecutionStatements);
            }

            return ruleCodeBE;
        }
        #endregion
    }
}
