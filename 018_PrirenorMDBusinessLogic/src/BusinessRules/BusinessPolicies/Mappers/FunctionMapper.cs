/*
 * Maps business-library functions between catalog Function objects and FunctionVO. Saving copies
 * the VO's fields and delegates its arguments to ArgumentsMapper. Loading takes the function's
 * registered signature from the function manager and fills it with the stored argument values.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Exceptions;
using Prirenor.Interfaces.Rules;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers.Resolvers;
using Prirenor.Metadata.BusinessRules.Policies;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using Prirenor.Metadata.Rules.Policies;
using System;
using System.Collections.Generic;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    public class FunctionMapper
    {
        private ArgumentsMapper _argumentsMapper;
        private IFunctionManager _functionManager;
        private IMetadataAdapterService _metadataAdapter;

        public FunctionMapper(IERResolver erResolver, IFunctionManager functionManager, IMetadataAdapterService metadataAdapter)
        {
            _metadataAdapter = metadataAdapter;
            _argumentsMapper = new ArgumentsMapper(erResolver, functionManager, _metadataAdapter);
            _functionManager = functionManager;
        }

        /// <summary>
        /// A null VO gives null. NumberOfParameters becomes NumberOfArguments.
        /// </summary>
        public Function GetFunctionBE(FunctionVO functionVO)
        {
            if (functionVO == null)
                return null;

            Function functionBE = new Function
            {
                Id = functionVO.Id,
                Name = functionVO.Name,
                DataType = functionVO.DataType,
                NumberOfArguments = functionVO.NumberOfParameters,
                Arguments = _argumentsMapper.GetArgumentsBE(functionVO.Arguments),
            };

            return functionBE;
        }

        /// <summary>
        /// The argument list follows the registered function, not the stored one. Stored arguments
        /// fill positions by index, extra registered positions get placeholders carrying the
        /// registered DataType and IdRelatedEntity, and stored arguments beyond the registered
        /// count are dropped. For example, 3 registered arguments and 1 stored one give the stored
        /// argument plus two placeholders. Display names always come from the registered function.
        /// </summary>
        public FunctionVO LoadFunctionVO(Function functionBE)
        {
            if (functionBE == null)
                return null;

            Guid id = (Guid)functionBE.Id;
            FunctionVO functionVO = FunctionVOMapper.ConvertToFunctionVO(_functionManager.getFunction(id));
            // When the registered function does not convert to a VO, this throws
            // BusinessPolicyCantLoadException. LoadExecutionStatementsVO rethrows it rather than
            // skipping the statement.
            if (functionVO == null)
                throw new BusinessPolicyCantLoadException(PoliciesBaseApplicationException.ENumberError.e434, "Business Library Rule (" + id + ") does not exist");

            List<ArgumentVO> arguments = new List<ArgumentVO>();
            for (int i = 0; i < functionVO.Arguments.Count; i++)
            {
                ArgumentVO argumentVO;
                if (i < functionBE.Arguments.Count)
                    argumentVO = _argumentsMapper.LoadArgumentVO(((Argument)functionBE.Arguments[i]));
                else
                {
                    argumentVO = new ArgumentVO();
                    argumentVO.DataType = functionVO.Arguments[i].DataType;
                    argumentVO.IdRelatedEntity = functionVO.Arguments[i].IdRelatedEntity;
                }
                argumentVO.DisplayName = functionVO.Arguments[i].DisplayName;
                arguments.Add(argumentVO);
            }
            functionVO.Arguments = arguments;

            return functionVO;
        }
    }
}
