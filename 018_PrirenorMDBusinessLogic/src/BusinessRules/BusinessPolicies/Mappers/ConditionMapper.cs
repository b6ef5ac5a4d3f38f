/*
 * Converts policy conditions between stored Condition entities and the editor's condition value
 * objects. Loading dispatches on the condition type to fill either a NormalConditionVO, with two
 * arguments and an operator, or a OneParameterConditionVO, with one argument and an operator. Each
 * argument is delegated to ArgumentsMapper and the operator to OperatorMapper. Saving converts a
 * whole list the other way, taking each value object's arguments from getArguments and its type by
 * integer cast.
 */
using System.Collections.Generic;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Exceptions;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using Prirenor.Interfaces.Rules;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers.Resolvers;
using Prirenor.Metadata.BusinessRules.Policies;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using EConditionType = Prirenor.Metadata.BusinessRules.Policies.EConditionType;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    /// <summary>
    /// Map objects used for Condition.
    /// </summary>
    public class ConditionMapper
    {
        /// <summary>
        /// Both helper mappers are reused for every condition this instance maps.
        /// </summary>
        private ArgumentsMapper _argumentsMapper;
        private OperatorMapper _operatorMapper = new OperatorMapper();
        
        private readonly IMetadataAdapterService _metadataAdapter;


        /// <summary>
        /// The services are passed on to ArgumentsMapper, which needs them to resolve definitions,
        /// functions and related entities.
        /// </summary>
        public ConditionMapper(IERResolver erResolver, IFunctionManager functionManager, IMetadataAdapterService metadataAdapter)
        {
            this._metadataAdapter = metadataAdapter;
            _argumentsMapper = new ArgumentsMapper(erResolver, functionManager, metadataAdapter);
        }

        /// <summary>
        /// Gets a List of ConditionVO from Conditions
        /// </summary>
        /// <param name="conditionsBE">Conditions</param>
        /// <returns>List of ConditionVO</returns>
        public List<IConditionVO> LoadConditionsVO(List<Condition> conditionsBE)
        {
            List<IConditionVO> conditionsVO = new List<IConditionVO>();
            // A BusinessPolicyCantLoadException stops the whole load and propagates to the caller.
            // Any other failure drops just that condition, so the result can be shorter than the
            // input and no longer index-aligned with it.
            foreach (Condition condition in conditionsBE)
            {
                try
                {
                    IConditionVO conditionVO = LoadConditionVO(condition);
                    conditionsVO.Add(conditionVO);
                }
                catch (BusinessPolicyCantLoadException bpcle)
                {
                    throw bpcle;
                }
                catch
                {
                }
            }
            return conditionsVO;
        }

        /// <summary>
        /// Loads a condition
        /// </summary>
        /// <param name="conditionBE">Condition</param>
        /// <returns>ConditionVO</returns>
        public IConditionVO LoadConditionVO(Condition conditionBE)
        {
            EConditionType conditionType = conditionBE.Type;
            IConditionVO conditionVO = null;
            
            // Only the normal and one-parameter types are handled. Any other type returns null,
            // which LoadConditionsVO adds to its list as a null entry.
            switch (conditionType)
            {
                case EConditionType.CONDITION_NORMAL:
                    NormalConditionVO normalConditionVO = new NormalConditionVO();
                    conditionVO = LoadNormalCondition(normalConditionVO, conditionBE);
                    break;
                case EConditionType.CONDITION_ONE_PARAMETER:
                    OneParameterConditionVO oneParameterConditionVO = new OneParameterConditionVO();
                    conditionVO = LoadOneParameterConditionVO(oneParameterConditionVO, conditionBE);
                    break;
            }

            return conditionVO;
        }

        /// <summary>
        /// Loads a normal condition
        /// </summary>
        /// <param name="conditionVO">NormalConditionVO to be filled</param>
        /// <param name="conditionBE">Condition</param>
        /// <returns></returns>
        private IConditionVO LoadNormalCondition(NormalConditionVO conditionVO, Condition conditionBE)
        {
            // A normal condition reads the first stored argument as the left side and the second
            // as the right. With fewer than two arguments the indexing throws, and
            // LoadConditionsVO then skips the condition.
            conditionVO.Argument1 = _argumentsMapper.LoadArgumentVO(conditionBE.Arguments[0]);
            conditionVO.Operator = _operatorMapper.LoadOperatorVO(conditionBE.Operator);
            conditionVO.Argument2 = _argumentsMapper.LoadArgumentVO(conditionBE.Arguments[1]);

            return conditionVO;
        }

        /// <summary>
        /// Loads a Condition with one parameter
        /// </summary>
        /// <param name="conditionVO">OneParameterConditionVO to be filled</param>
        /// <param name="conditionBE">Condition</param>
        /// <returns></returns>
        private IConditionVO LoadOneParameterConditionVO(OneParameterConditionVO conditionVO, Condition conditionBE)
        {
            // Only the first stored argument is read; any further ones are ignored.
            conditionVO.Argument1 = _argumentsMapper.LoadArgumentVO(conditionBE.Arguments[0]);
            conditionVO.Operator = _operatorMapper.LoadOperatorVO(conditionBE.Operator);

            return conditionVO;
        }

        /// <summary>
        /// Gets a List of Conditions from ConditionVOs
        /// </summary>
        /// <param name="conditionsVO">List of ConditionVO</param>
        /// <returns>List of Conditions</returns>
        public List<Condition> LoadConditionsBE(List<IConditionVO> conditionsVO)
        {
            List<Condition> conditionsBE = new List<Condition>();
            // Unlike loading, no exception is caught here, so one failing condition aborts the
            // whole conversion.
            foreach (IConditionVO conditionVO in conditionsVO)
            {
                Condition condition = new Condition();
                condition.Arguments = new List<Argument>();
                condition.Arguments = _argumentsMapper.GetArgumentsBE(conditionVO.getArguments());
                // The VO's condition type is cast by integer value, so both enums must number
                // their types alike.
                condition.Type = (EConditionType)conditionVO.ConditionType;
                condition.Operator = _operatorMapper.GetOperator(conditionVO.Operator);
                condition.Description = null;

                conditionsBE.Add(condition);
            }
            return conditionsBE;
        }

    }

}
