/*
 * Maps a business policy's execution statements between catalog ExecutionStatement objects and
 * their view objects, in both directions. A Set statement pairs a definition with an argument, and
 * an Action statement carries a function. Each direction dispatches on that distinction and hands
 * the parts to its own ArgumentsMapper, FunctionMapper, DefinitionMapper and BusinessKeyMapper,
 * all built in the constructor from the same resolver, function manager and metadata adapter. For
 * Set statements, the element details of the argument are read back from the XML that the
 * serializer produces for the whole VO.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Exceptions;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using Prirenor.Interfaces.BusinessKey.Model;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Interfaces.Rules;
using Prirenor.MD.BusinessEntities.Entities;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers.Resolvers;
using Prirenor.Metadata.BusinessRules.Policies;
using Prirenor.Metadata.BusinessRules.Vocabularies;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using Prirenor.Metadata.Rules.Policies;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    public class ExecutionStatementMapper
    {
        private ArgumentsMapper _argumentsMapper;
        private FunctionMapper _functionMapper;
        private DefinitionMapper _definitionMapper;
        private BusinessKeyMapper _businessKeyMapper;
        private ISerializerFactory _serializerFactory;
        private IMetadataAdapterService _metadataAdapter;

        /// <summary>
        /// Creates private mapper instances itself, so the only thing they share with other mappers
        /// is the injected services.
        /// </summary>
        public ExecutionStatementMapper(IERResolver erResolver, ISerializerFactory serializerFactory, IFunctionManager functionManager, IMetadataAdapterService metadataAdapter)
        {
            _metadataAdapter = metadataAdapter;
            _argumentsMapper = new ArgumentsMapper(erResolver, functionManager, metadataAdapter);
            _functionMapper = new FunctionMapper(erResolver, functionManager, metadataAdapter);
            _definitionMapper = new DefinitionMapper(erResolver, metadataAdapter);
            _businessKeyMapper = new BusinessKeyMapper();
            _serializerFactory = serializerFactory;
        }
        #region Load Methods

        /// <summary>
        /// Statement types other than Set and Action match no case, so the method returns null.
        /// </summary>
        public IExecutionStatementVO LoadExecutionStatementVO(ExecutionStatement executionStatement)
        {
            IExecutionStatementVO executionStatementVO = null;
            switch (executionStatement.Type)
            {
                case ExecutionStatementType.Set:
                    SetExecutionStatementVO setExecutionStatementVO = new SetExecutionStatementVO();
                    executionStatementVO = LoadSetExecutionStatement(setExecutionStatementVO, executionStatement);
                    break;
                case ExecutionStatementType.Action:
                    ActionExecutionStatementVO actionExecutionStatementVO = new ActionExecutionStatementVO();
                    executionStatementVO = LoadActionExecutionStatement(actionExecutionStatementVO, executionStatement);
                    break;
            }
            return executionStatementVO;
        }

        private IExecutionStatementVO LoadSetExecutionStatement(SetExecutionStatementVO setExecutionVO, ExecutionStatement executionStatement)
        {
            // A null or empty Definition leaves the VO's Definition unset. The definition is
            // fetched here, and LoadDefinitionVO fetches it again by its Id.
            if (executionStatement.Definition != null && executionStatement.Definition != Guid.Empty)
            {
                DefinitionJson definitionBE = (DefinitionJson)_metadataAdapter.GetById((Guid)executionStatement.Definition);
                setExecutionVO.Definition = _definitionMapper.LoadDefinitionVO(definitionBE);
            }

            if (executionStatement.Argument != null)
            {
                setExecutionVO.Argument = _argumentsMapper.LoadArgumentVO(executionStatement.Argument);
            }

            return setExecutionVO;
        }

        private IExecutionStatementVO LoadActionExecutionStatement(ActionExecutionStatementVO executionStatementVO, ExecutionStatement executionStatement)
        {
            // Uses the statement's own Function when it has one, and otherwise the function on its
            // Argument. When both Function and Argument are null, this line throws.
            executionStatementVO.Function = executionStatement.Function != null ? _functionMapper.LoadFunctionVO(executionStatement.Function) : _functionMapper.LoadFunctionVO(executionStatement.Argument.Function);

            return executionStatementVO;
        }

        /// <summary>
        /// A BusinessPolicyCantLoadException, such as the one FunctionMapper raises for a missing
        /// library rule, aborts the whole list. Any other exception only drops that one statement,
        /// so the result can be shorter than the input. A statement of an unknown type adds a null
        /// entry.
        /// </summary>
        public List<IExecutionStatementVO> LoadExecutionStatementsVO(List<ExecutionStatement> executionStatements)
        {
            List<IExecutionStatementVO> executionStatementVO = new List<IExecutionStatementVO>();
            foreach (ExecutionStatement ExecutionStatement in executionStatements)
            {
                try
                {
                    IExecutionStatementVO temp = LoadExecutionStatementVO(ExecutionStatement);
                    executionStatementVO.Add(temp);
                }
                catch (BusinessPolicyCantLoadException)
                {
                    throw;
                }
                catch
                {
                }
            }
            return executionStatementVO;
        }
        #endregion Load Methods

        #region Get Methods

        /// <summary>
        /// A VO that is neither Set nor Action still adds an ExecutionStatement to the list, with
        /// nothing filled in.
        /// </summary>
        public List<ExecutionStatement> LoadExecutionStatementsBE(List<IExecutionStatementVO> executionStatementsVO)
        {
            List<ExecutionStatement> executionStatements = new List<ExecutionStatement>();

            foreach (IExecutionStatementVO ExecutionStatementVO in executionStatementsVO)
            {
                ExecutionStatement executionStatement = new ExecutionStatement();
                if (ExecutionStatementVO is SetExecutionStatementVO)
                {
                    GetSetExecutionStatement((SetExecutionStatementVO)ExecutionStatementVO, executionStatement);
                    executionStatement.Type = ExecutionStatementType.Set;
                }
                else if (ExecutionStatementVO is ActionExecutionStatementVO)
                {
                    GetActionExecutionStatement((ActionExecutionStatementVO)ExecutionStatementVO, executionStatement);
                    executionStatement.Type = ExecutionStatementType.Action;
                }
                executionStatements.Add(executionStatement);
            }
            return executionStatements;
        }

        /// <summary>
        /// Fills the given statement in place. The VO's Argument must be present: its DataType is
        /// converted to int and cast to the catalog EDataType. The statement's Definition is taken
        /// from GetDefinitionBE(...).Id, so a null Definition on the VO throws at the last step.
        /// </summary>
        public void GetSetExecutionStatement(SetExecutionStatementVO setExecutionStatementVO, ExecutionStatement executionStatementBE)
        {
            Argument argumentBE = new Argument();

            argumentBE.Element = new Element();
            argumentBE.DataType = (EDataType)Convert.ToInt32(setExecutionStatementVO.Argument.DataType);

            argumentBE.Definition = SetArgumentDefinitionFrom(setExecutionStatementVO);
            argumentBE.IsBusinessKey = setExecutionStatementVO.Argument.IsBusnessKey;

            if (setExecutionStatementVO.Argument.Element != null)
            {
                // The display value and business-key values are copied only for business-key
                // arguments. For them BusinessKeyValues is always created, and it stays empty
                // unless the VO supplies values.
                if (argumentBE.IsBusinessKey == true)
                {
                    if (!string.IsNullOrEmpty(setExecutionStatementVO.Argument.Element.DisplayAttributeValue))
                    {
                        argumentBE.Element.DisplayAttributeValue = setExecutionStatementVO.Argument.Element.DisplayAttributeValue;
                    }
                    argumentBE.Element.BusinessKeyValues = new BusinessKeyValues();
                    if (setExecutionStatementVO.Argument.Element.BusinessKeyValues != null)
                    {
                        argumentBE.Element.BusinessKeyValues = SetBusinessKeyValuesFrom(setExecutionStatementVO.Argument.Element.BusinessKeyValues);
                    }
                }
            }
            // Runs after the business-key copy, so a displayAttributeValue in the serialized XML
            // overwrites the one copied above.
            GetInformationElementXml(_serializerFactory, argumentBE, setExecutionStatementVO);

            argumentBE.Function = _functionMapper.GetFunctionBE(setExecutionStatementVO.Argument.Function);

            executionStatementBE.Argument = argumentBE;
            executionStatementBE.Definition = _definitionMapper.GetDefinitionBE(setExecutionStatementVO.Definition).Id;
        }

        public void GetActionExecutionStatement(ActionExecutionStatementVO actionExecutionStatementVO, ExecutionStatement executionStatementBE)
        {
            Argument argumentBE = new Argument();
            argumentBE.Function = _functionMapper.GetFunctionBE(actionExecutionStatementVO.Function);
            argumentBE.IsBusinessKey = false;
            executionStatementBE.Argument = argumentBE;
        }

        /// <summary>
        /// Serializes the whole Set VO and takes the first element node found anywhere in it. Its
        /// displayName, value, visibleValue and displayAttributeValue attributes are copied onto
        /// the argument. An absent attribute leaves its field unchanged, and when there is no
        /// element node nothing changes. argument.Element must already exist.
        /// </summary>
        public static void GetInformationElementXml(ISerializerFactory serializerFactory, Argument argument, SetExecutionStatementVO setExecutionStatementVO)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(serializerFactory.GetExecutionStatementSerializer().GetXmlCode(setExecutionStatementVO));
            XmlNode node = xmlDoc.SelectSingleNode("//element");
            int idRelatedEntity = 0;

            if (node == null)
                return;

            if (node.Attributes["displayName"] != null)
            {
                argument.DisplayName = node.Attributes["displayName"].Value;
            }

            if (node.Attributes["value"] != null)
            {
                argument.Element.Value = node.Attributes["value"].Value;
            }

            if (node.Attributes["idRelatedEntity"] != null)
            {
                idRelatedEntity = Convert.ToInt32(node.Attributes["idRelatedEntity"].Value);
            }

            if (node.Attributes["visibleValue"] != null)
            {
                argument.Element.VisibleValue = node.Attributes["visibleValue"].Value;
            }

            if (node.Attributes["displayAttributeValue"] != null)
            {
                argument.Element.DisplayAttributeValue = node.Attributes["displayAttributeValue"].Value;
            }

            // An idRelatedEntity of 0 or -1, or no such attribute at all, stops here, so no entity
            // is attached.
            if (idRelatedEntity == 0 || idRelatedEntity == -1)
            {
                return;
            }

            Entity entity = new Entity();
            entity.Id = UtilMapper.GetGuidEntity(idRelatedEntity);

            // For an argument that is not a business key and has a resolvable entity, the element
            // value is used as an instance key. It is looked up to an instance Guid, which is
            // stored as text; this relies on Element.Value having been set from the value
            // attribute.
            if (entity.Id != Guid.Empty && setExecutionStatementVO.Argument.IsBusnessKey == false)
            {
                argument.Element.EntityValue = UtilMapper.GetGuidInstanceEntity(entity.Id, argument.Element.Value.ToString()).ToString();
            }

            // Entity is set even when UtilMapper returned Guid.Empty.
            argument.Element.Entity = entity.Id;
        }

        /// <summary>
        /// Null when the argument has no definition, because GetDefinitionBE returns null for a
        /// null input.
        /// </summary>
        private Guid? SetArgumentDefinitionFrom(SetExecutionStatementVO setExecutionStatementVO)
        {
            DefinitionJson definitionBE = _definitionMapper.GetDefinitionBE(setExecutionStatementVO.Argument.Definition);
            if (definitionBE == null)
                return null;

            return definitionBE.Id;
        }

        private BusinessKeyValues SetBusinessKeyValuesFrom(BusinessKeyValuesVO businessKeyValuesVO)
        {
            return _businessKeyMapper.GetBusinessKeyValueFromVO(businessKeyValuesVO);
        }
        #endregion Get Methods
    }
}
