using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entity.BusinessKey;
using LanguageExt;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Prirenor.MD.BusinessEntities;

using static LanguageExt.Prelude;

namespace PrireNor.UI.BusinessPolicies
{
    /// <summary>
    /// Converts business-key arguments both ways: between the stored business key values and the
    /// surrogate key plus display text used in the view.
    /// </summary>
    public class BusinessKeyTranslator
    {
        private const String EMPTY_VALUE = "0";

        /// <summary>
        ///  : Attributes on Entities with the flag BusinessKey persist the Surrogate key of the relate entity when the attribute is SetValue 
        ///    Since the view need a readable value for the users it is necessary to change the Surrogate key by human readable value before send 
        ///    thi VO to the VIEW.
        /// </summary>
        /// <param name="policyRule">Policy</param>
        public static void TranslateToDisplayable(PolicyRuleVO policyRule)
        {
            TranslateArgumentsPolicy(policyRule, ToDisplayableVO);
        }

        /// <summary>
        ///  : Attributes on Entities with the flag BusinessKey persist business key values of the related entity.
        ///    The value chosen in the view is changed back into business key values before saving.
        /// </summary>
        /// <param name="policyRule">Policy</param>
        public static void TranslateToSavable(PolicyRuleVO policyRule)
        {
            TranslateArgumentsPolicy(policyRule, ToSavableVO);
        }

        /// <summary>
        /// : Attributes on Entities with the flag BusinessKey persist the Surrogate key of the relate entity when the attribute is SetValue 
        ///   Since the view need a readable value for the users it is necessary to change the Surrogate key by human readable value before send 
        ///   thi VO to the VIEW.
        /// </summary>
        /// <param name="decisionTable">Decision table</param>
        public static DecisionTableVO TranslateToDisplayable(DecisionTableVO decisionTable)
        {
            return TranslateArguments(decisionTable, ToDisplayableVO);
        }

        /// <summary>
        /// : Attributes on Entities with the flag BusinessKey persist business key values of the related entity.
        ///   The value chosen in the view is changed back into business key values before saving.
        /// </summary>
        /// <param name="decisionTable">Decision table</param>
        public static DecisionTableVO TranslateToSavable(DecisionTableVO decisionTable)
        {
            return TranslateArguments(decisionTable, ToSavableVO);
        }

        private static DecisionTableVO TranslateArguments(DecisionTableVO decisionTable, Func<ArgumentVO, ArgumentVO> translator)
        {
            // Edits the table's cells in place and returns the same instance.
            decisionTable.Cells.Iter(cell => TranslateCell(cell, translator));
            return decisionTable;
        }

        private static void TranslateCell(CellVO cell, Func<ArgumentVO, ArgumentVO> translator)
        {
            cell.Argument = translator(cell.Argument);
            // Walks the whole chain of next cells. NextCells may be null at a leaf.
            cell.NextCells?.Iter(nCell => TranslateCell(nCell, translator));
        }

        private static void TranslateArgumentsPolicy(PolicyRuleVO policyRule, Func<ArgumentVO, ArgumentVO> traslator)
        {
            policyRule.RuleCode.Conditions?.Iter(condition => TraslateCondition(condition, traslator));
            // Only Set statements carry an argument to translate. Other statement types are left
            // as they are.
            policyRule.RuleCode.ExecutionStatements.FindAll(x => x.StatementType == EExecutionStatementType.Set)?.Iter(execution => TraslateExecutionStatement(execution, traslator));
        }

        private static void TraslateCondition(IConditionVO condition, Func<ArgumentVO, ArgumentVO> traslator)
        {
            // The translator's return value is dropped. This relies on the translators changing
            // the argument in place, which both do.
            condition.getArguments()?.Iter(argument => traslator(argument));
        }

        private static void TraslateExecutionStatement(IExecutionStatementVO excecution, Func<ArgumentVO, ArgumentVO> traslator)
        {
            traslator(((SetExecutionStatementVO)excecution).Argument);
        }

        private static ArgumentVO ToDisplayableVO(ArgumentVO argument)
        {
            if (argument.IsBusnessKey)
            {
                BusinessKeyValuesVO bkvVO = argument.Element.BusinessKeyValues;
                // If no instance matches the stored business key, the argument is left as it is.
                CEntityManager.GetEntity(bkvVO.ContextEntity).FindInstance(bkvVO)
                    .Iter(e =>
                    {
                        argument.Value = e.SurrogateKeyValue.ToString();
                        argument.Element.DisplayAttributeValue = e.DisplayAttribValue;
                    });
            }
            return argument;
        }

        private static ArgumentVO ToSavableVO(ArgumentVO argument)
        {
            CreateBusinessKeyValuesVO(argument).Iter(bkvVO =>
            {
                argument.Element.BusinessKeyValues = bkvVO;
                argument.Element.VisibleValue = bkvVO.DataText;
                argument.Element.DisplayAttributeValue = bkvVO.DisplayAttribute;

                argument.VisibleValue = bkvVO.DataText;
                // Once the business key values are stored, Value is cleared to "0" and the flag is
                // set, so loading again takes the lookup path.
                argument.Value = EMPTY_VALUE;
                argument.IsBusnessKey = true;
            });

            return argument;
        }

        private static Option<BusinessKeyValuesVO> CreateBusinessKeyValuesVO(ArgumentVO argument)
        {
            Option<BusinessKeyValuesVO> bkvVO = None;
            // Only arguments that point to a related entity (ID greater than 0) are converted. All
            // others come back as None and stay unchanged.
            if (argument.IdRelatedEntity > 0)
                Some(CEntityManager.GetEntity(argument.IdRelatedEntity, (object)argument.Value))
                    .Iter(e => bkvVO = e.CreateBusinessKeyValuesVO());

            return bkvVO;
        }
    }
}
