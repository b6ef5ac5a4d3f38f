/*
 * Builds and evaluates the conditions of a business policy. The factory picks a condition class by
 * the runtime type of the value object. The base class looks up its operator once, at
 * construction. Its resolve method evaluates every argument against the vocabulary, logs each
 * value, and passes the resolved list to the operator. Each subclass only supplies its argument
 * list: two arguments for a normal condition, one for a one-parameter condition.
 */
using System;
using System.Collections;
using PrireNor.Log;
using PrireNor.Util;
using System.Web;
using System.Security.AccessControl;
using Prirenor.BusinessEntities.Rules.Policies;
using PrireNor.Rules.BusinessPolicies;
using PrireNor.Rules.BusinessPolicies.Operators;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using Prirenor.DataServices.Rules.Policies;


namespace PrireNor.Rules.BusinessPolicies.Condition
{
    public class CConditionFactory {
        /// <summary>
        /// Any other IConditionVO type returns null, so callers must check the result before
        /// calling resolve.
        /// </summary>
        public static CCondition createCondition(IConditionVO conditionVO) {
            if (conditionVO is NormalConditionVO) {
                return new CNormalCondition(conditionVO);
            }
            if (conditionVO is OneParameterConditionVO) {
                return new COneParameterCondition(conditionVO);
            }
            return null;
        }
    }

    public abstract class CCondition {
        protected IConditionVO condition;
        protected COperator oOperator;
        protected abstract ArrayList getArguments();
        /// <summary>
        /// getArguments must not be called here, because subclass argument fields are assigned only
        /// after this base constructor returns and would still be null.
        /// </summary>
        public CCondition(IConditionVO condition) {
            this.condition = condition;
            oOperator = COperatorFactory.getOperator(condition.Operator);
        }

        /// <summary>
        /// Evaluates all arguments first, so their own log events come before the operator line.
        /// The resolved values then go to the operator in the same order as getArguments.
        /// </summary>
        public bool resolve(CVocabulary vocabulary, PolicyLogger logger)
        {
            ArrayList resolvedArguments = resolveArguments(vocabulary, logger);

            logger.addEvent(String.Format("Evaluating Operator {0} with the following parameters:", oOperator.getStringValue()));
            // A fresh list is built here, but it holds the same CArgument instances in the same
            // order. Indexing it by counter therefore pairs each resolved value with its source
            // argument.
            ArrayList Arguments = getArguments();
            int counter = 0;
            foreach (object argument in resolvedArguments) {
                CArgument carg = (CArgument)Arguments[counter];
                // A null resolved value is logged as the text NULL.
                logger.addEvent(String.Format("Parameter {0} --> [{1}] --> [{2}]", counter, carg.getStringValue(), argument == null ? "NULL" : argument));
                counter++;
            }

            return oOperator.resolve(resolvedArguments);
        }

        public String getStringValue() {
            return condition.getStringValue();
        }

        protected ArrayList resolveArguments(CVocabulary vocabulary, PolicyLogger logger){
            ArrayList resolvedArguments = new ArrayList();
            // Arguments are resolved strictly in list order; for a normal condition that is
            // argument1, then argument2.
            foreach (CArgument carg in this.getArguments()) { 
                resolvedArguments.Add(carg.resolve(vocabulary, logger));
            }
            return resolvedArguments;
        }
    }

    public class CNormalCondition : CCondition {
        private CArgument argument1;
        private CArgument argument2;

        public CNormalCondition(IConditionVO condition): base(condition)
        {
            // The cast throws InvalidCastException unless the value object is a NormalConditionVO;
            // the factory only passes that type here.
            argument1 = new CArgument(((NormalConditionVO)condition).Argument1);
            argument2 = new CArgument(((NormalConditionVO)condition).Argument2);
        }

        protected override ArrayList getArguments() {
            return new ArrayList(){
                argument1,
                argument2
            };
        }
    }

    public class COneParameterCondition : CCondition
    {
        private CArgument argument1;

        public COneParameterCondition(IConditionVO condition): base(condition)
        {
            // The cast requires a OneParameterConditionVO, which the factory guarantees.
            argument1 = new CArgument(((OneParameterConditionVO)condition).Argument1);
        }

        protected override ArrayList getArguments()
        {
            return new ArrayList(){argument1};
        }
    }
}
