/*
 * Translates policy arguments between the editor-side value objects (ArgumentVO) and the stored
 * metadata entities (Argument), in both directions. Each argument becomes one of three things: a
 * reference to a vocabulary definition, a function call, or a literal Element. A literal Element's
 * value is serialized according to its data type, and it may point at a related entity instance or
 * carry business-key values. Definitions are resolved through DefinitionMapper and the metadata
 * adapter, functions through a FunctionMapper built fresh for each call, related entities through
 * UtilMapper, and business keys through BusinessKeyMapper. When loading, a definition or function
 * short-circuits the literal mapping, so the returned value object carries only that reference.
 */
using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Interfaces.Rules;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers.Resolvers;
using Prirenor.Metadata;
using Prirenor.Metadata.BusinessRules.Policies;
using Prirenor.Metadata.BusinessRules.Vocabularies;
using Prirenor.Metadata.Catalog.Adapter.Facade;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    /// <summary>
    /// Holds no per-call state beyond the injected services and the two helper mappers, so one
    /// instance can map many arguments in sequence.
    /// </summary>
    public class ArgumentsMapper
    {
        private readonly IERResolver _erResolver;
        private readonly DefinitionMapper _definitionMapper;
        private readonly BusinessKeyMapper _businessKeyMapper;
        private readonly IFunctionManager _functionManager;
        private readonly IMetadataAdapterService _metadataAdapter;

        

        /// <summary>
        /// The resolver and metadata adapter are shared with the DefinitionMapper built here; the
        /// function manager is only kept for the FunctionMapper that each public method creates.
        /// </summary>
        public ArgumentsMapper(IERResolver erResolver, IFunctionManager functionManager, IMetadataAdapterService metadataAdapter)
        {
            _erResolver = erResolver;
            _functionManager = functionManager;
            _metadataAdapter = metadataAdapter;
            _definitionMapper = new DefinitionMapper(_erResolver, _metadataAdapter);
            _businessKeyMapper = new BusinessKeyMapper();
        }

        /// <summary>
        /// Gets Arguments in BusinessEntity from Arguments value object
        /// </summary>
        /// <param name="argumentsVO">arguments value object</param>
        /// <returns></returns>
        public List<Metadata.BusinessRules.Policies.Argument> GetArgumentsBE(List<ArgumentVO> argumentsVO)
        {
            // Arguments are mapped in input order, one Argument per ArgumentVO, so positions in
            // the result line up with the condition's argument slots.
            FunctionMapper functionMapper = new FunctionMapper(_erResolver, _functionManager, _metadataAdapter);
            List<Metadata.BusinessRules.Policies.Argument> arguments = new List<Metadata.BusinessRules.Policies.Argument>();
            foreach (ArgumentVO argumentVO in argumentsVO)
            {
                Metadata.BusinessRules.Policies.Argument argumentBE = new Metadata.BusinessRules.Policies.Argument();
                Element element = new Element();

                // DataType crosses between two enum types through its integer value, so both enums
                // must keep the same numbering; a VO data type with value 3 becomes the metadata
                // EDataType with value 3.
                argumentBE.DataType = (EDataType)System.Convert.ToInt32(argumentVO.DataType);
                if (argumentVO.Definition != null)
                {
                    // Only the definition's id is stored on the argument; the full definition is
                    // reloaded from the adapter below when needed.
                    argumentBE.Definition = _definitionMapper.GetDefinitionBE(argumentVO.Definition).Id;
                }
                argumentBE.DisplayName = argumentVO.DisplayName;
                argumentBE.Function = functionMapper.GetFunctionBE(argumentVO.Function);

                DefinitionJson definition = null;

                // Guid.Empty is treated the same as having no definition, so no lookup is made for
                // it.
                if (argumentBE.Definition != null && argumentBE.Definition != System.Guid.Empty)
                    definition = _metadataAdapter.GetById(argumentBE.Definition.Value, LoadType.FullLoad) as DefinitionJson;

                // -1 is the marker for no related entity, matching what LoadArgumentVO writes when
                // the stored entity guid is empty.
                if (argumentVO.IdRelatedEntity != -1)
                {
                    if (argumentBE.Definition == null && argumentBE.Function == null && arguments.Count > 0 && definition != null && definition.RelatedEntity != null && definition.RelatedEntity != System.Guid.Empty)
                    {
                        element.Entity = UtilMapper.GetEntity(argumentsVO[0].Definition.IdRelatedEntity).Id;
                        if (element.Entity != null && argumentVO.IsBusnessKey == false && element.Entity != System.Guid.Empty)
                        {
                            element.EntityValue = UtilMapper.GetGuidInstanceEntity((System.Guid)element.Entity, argumentVO.Value).ToString();
                        }
                        else
                        {
                            element.EntityValue = argumentVO.Element.EntityValue;
                        }
                    }

                    // The entity comes from the argument's own IdRelatedEntity. For an ordinary
                    // argument, the instance guid is looked up from Value; for a business-key
                    // argument, the instance reference arrives ready-made in Element.EntityValue
                    // and is copied only when present.
                    element.Entity = UtilMapper.GetEntity(argumentVO.IdRelatedEntity).Id;
                    if (element.Entity != null)
                    {
                        if (!argumentVO.IsBusnessKey)
                        {
                            element.EntityValue = UtilMapper.GetGuidInstanceEntity((System.Guid)element.Entity, argumentVO.Value).ToString();
                        }
                        else
                        {
                            if (argumentVO.Element != null && argumentVO.Element.EntityValue != null)
                            {
                                element.EntityValue = argumentVO.Element.EntityValue;
                            }
                        }

                        if (argumentVO.Element != null && argumentVO.Element.DisplayAttributeValue != null)
                        {
                            element.DisplayAttributeValue = argumentVO.Element.DisplayAttributeValue;
                        }
                    }
                }                

                // DataType must be set on the element before SerializeArgumentValue, which picks
                // the numeric or date format from it.
                element.DataType = argumentBE.DataType;
                SerializeArgumentValue(element, argumentVO.Value);
                
                element.VisibleValue = argumentVO.VisibleValue;

                argumentBE.Element = element;
                argumentBE.IsBusinessKey = argumentVO.IsBusnessKey;
                
                // Business-key values are carried over only when the VO supplies them, and the
                // display attribute is copied here only when it is non-empty.
                if (argumentVO.Element != null && argumentVO.Element.BusinessKeyValues != null)
                {
                    if (!string.IsNullOrEmpty(argumentVO.Element.DisplayAttributeValue))
                    {
                        argumentBE.Element.DisplayAttributeValue = argumentVO.Element.DisplayAttributeValue;
                    }

                    argumentBE.Element.BusinessKeyValues = new Interfaces.BusinessKey.Model.BusinessKeyValues();
                    argumentBE.Element.BusinessKeyValues = _businessKeyMapper.GetBusinessKeyValueFromVO(argumentVO.Element.BusinessKeyValues);
                }
                
                arguments.Add(argumentBE);
            }
            return arguments;
        }

        /// <summary>
        /// Loads the ArgumentVO from the BEs
        /// </summary>
        /// <param name="argumentBE">Argument</param>
        /// <returns></returns>
        public ArgumentVO LoadArgumentVO(Argument argumentBE)
        {
            FunctionMapper functionMapper = new FunctionMapper(_erResolver, _functionManager, _metadataAdapter);
            ArgumentVO argumentVO = new ArgumentVO();

            // A definition reference takes precedence over a function. When the argument has a
            // non-empty definition id, the value object carries only the loaded definition and
            // every other field keeps its default.
            if (argumentBE.Definition != null && argumentBE.Definition != System.Guid.Empty)
            {
                DefinitionJson definitionJson = _metadataAdapter.GetById(argumentBE.Definition.Value, LoadType.FullLoad) as DefinitionJson;
                argumentVO.Definition = _definitionMapper.LoadDefinitionVO((DefinitionJson)definitionJson);
                return argumentVO;
            }
            else if (argumentBE.Function != null && argumentBE.Function.Id != System.Guid.Empty)
            {
                // A function with a non-empty id is returned the same way, with only Function
                // filled in.
                argumentVO.Function = functionMapper.LoadFunctionVO((Function)argumentBE.Function);
                return argumentVO;
            }

            // Only literal arguments reach this point; the data type is converted back through its
            // integer value.
            argumentVO.DataType = (Prirenor.DA.Defs.EDataType)System.Convert.ToInt32(argumentBE.DataType);
            if (argumentBE.Element.Entity != null)
            {
                // An empty entity guid maps to -1, the no-entity marker that GetArgumentsBE
                // checks; a null entity leaves IdRelatedEntity at its default.
                argumentVO.IdRelatedEntity = argumentBE.Element.Entity != System.Guid.Empty ? UtilMapper.GetIdEntity(argumentBE.Element.Entity.Value) : -1;
            }
            

            string value = string.Empty;
            string visibleValue = string.Empty;

            
            // The stored value is unquoted and HTML-decoded for display in the editor. This
            // assumes Element is not null; a null Value leaves the value empty.
            if (argumentBE.Element.Value != null)
                value = System.Web.HttpUtility.HtmlDecode(BusinessRulesUtil.unquoteString(argumentBE.Element.Value.ToString()));

            // Only T_DATE takes the date branch; every other type, T_DATETIME included, shows the
            // stored VisibleValue decoded from HTML. For T_DATE the visible text is rebuilt from
            // the stored value in the current UI culture's short date pattern, so the same stored
            // date can show in day-first or month-first order. If deserialization throws, the
            // exception is swallowed and the visible value stays empty.
            if (argumentBE.DataType != EDataType.T_DATE)
            {
                visibleValue = argumentBE.Element.VisibleValue != null ? System.Web.HttpUtility.HtmlDecode(argumentBE.Element.VisibleValue) : argumentVO.Value;
            }
            else
            {
                try
                {
                    if (!string.IsNullOrEmpty(argumentBE.Element.Value.ToString()))
                    {
                        visibleValue = BusinessRulesUtil.deserializeDateTimeValue(argumentBE.Element.Value.ToString()).ToString(System.Threading.Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern);
                    }
                }
                catch { }
            }

    
            argumentVO.Value = value;
            argumentVO.VisibleValue = visibleValue;
            // IsBusinessKey is nullable on the entity; null leaves the VO flag at its default.
            if (argumentBE.IsBusinessKey != null)
                argumentVO.IsBusnessKey = (bool)argumentBE.IsBusinessKey;

            // Business-key values are mapped back only when present, with the display attribute
            // copied only when non-empty.
            if (argumentBE.Element != null && argumentBE.Element.BusinessKeyValues != null)
            {
                argumentVO.Element = new ElementVO();
                if (!string.IsNullOrEmpty(argumentBE.Element.DisplayAttributeValue))
                {
                    argumentVO.Element.DisplayAttributeValue = argumentBE.Element.DisplayAttributeValue;
                }

                argumentVO.Element.BusinessKeyValues = new BusinessKeyValuesVO();
                argumentVO.Element.BusinessKeyValues = _businessKeyMapper.GetVOFromBusinessKeyValue(argumentBE.Element.BusinessKeyValues);
            }

            return argumentVO;
        }

        /// <summary>
        /// Gets an argument of BusinessEntity from an Argument value object
        /// </summary>
        /// <param name="argumentsVO">arguments value object</param>
        /// <returns>Argument for the business entity</returns>
        public Metadata.BusinessRules.Policies.Argument GetArgumentBE(ArgumentVO argumentsVO, ColumnVO columnVO)
        {
            FunctionMapper functionMapper = new FunctionMapper(_erResolver, _functionManager, _metadataAdapter);
            Metadata.BusinessRules.Policies.Argument argumentBE = new Metadata.BusinessRules.Policies.Argument();
            argumentBE.Element = new Element();

            argumentBE.DataType = (EDataType)System.Convert.ToInt32(argumentsVO.DataType);
            // The private helpers turn a missing or empty definition into null and return the
            // mapped function as is.
            argumentBE.Definition = GetDefinitionFrom(argumentsVO);
            argumentBE.DisplayName = argumentsVO.DisplayName;
            // Both 0 and -1 count as no related entity here. The column's definition supplies the
            // entity first. For a non-business-key argument, the instance guid is looked up from
            // the argument's Value; otherwise the VO's EntityValue is used, which needs
            // argumentsVO.Element to be set.
            if (columnVO.Definition != null && columnVO.Definition.IdRelatedEntity != 0 && columnVO.Definition.IdRelatedEntity != -1)
            {
                argumentBE.Element.Entity = UtilMapper.GetEntity(columnVO.Definition.IdRelatedEntity).Id;
                if (argumentBE.Element.Entity != null && argumentsVO.IsBusnessKey == false)
                {
                    argumentBE.Element.EntityValue = UtilMapper.GetGuidInstanceEntity((System.Guid)argumentBE.Element.Entity, argumentsVO.Value).ToString();
                }
                else
                {
                    argumentBE.Element.EntityValue = argumentsVO.Element.EntityValue;
                }
            }
            // An entity id on the argument itself replaces the column's entity, while EntityValue
            // keeps what was computed from the column.
            if (argumentsVO.IdRelatedEntity != 0 && argumentsVO.IdRelatedEntity != -1)
            {
                argumentBE.Element.Entity = UtilMapper.GetEntity(argumentsVO.IdRelatedEntity).Id;
            }
            
            argumentBE.Function = GetFunctionFrom(argumentsVO);
            
            // As in GetArgumentsBE, the element's DataType is set before serialization chooses the
            // format.
            argumentBE.Element.DataType = argumentBE.DataType;
            SerializeArgumentValue(argumentBE.Element, argumentsVO.Value);
            argumentBE.Element.VisibleValue = argumentsVO.VisibleValue;

            argumentBE.IsBusinessKey = argumentsVO.IsBusnessKey;
            if (argumentsVO.Element != null && argumentsVO.Element.BusinessKeyValues != null)
            {
                if (!string.IsNullOrEmpty(argumentsVO.Element.DisplayAttributeValue))
                {
                    argumentBE.Element.DisplayAttributeValue = argumentsVO.Element.DisplayAttributeValue;
                }

                argumentBE.Element.BusinessKeyValues = new Interfaces.BusinessKey.Model.BusinessKeyValues();
                argumentBE.Element.BusinessKeyValues = _businessKeyMapper.GetBusinessKeyValueFromVO(argumentsVO.Element.BusinessKeyValues);
            }
            return argumentBE;
        }

        /// <summary>
        /// Gets the definition id from an argument
        /// </summary>
        /// <param name="argument">Argument value object</param>
        /// <returns>guid for the definition</returns>
        private Guid? GetDefinitionFrom(ArgumentVO argument)
        {
            DefinitionJson definitionBE = _definitionMapper.GetDefinitionBE(argument.Definition);

            // Returns null both when the mapper yields no definition and when its id is null or
            // Guid.Empty, so the caller never stores an empty guid as a definition.
            if (definitionBE != null && definitionBE.Id != null && definitionBE.Id != System.Guid.Empty)
            {
                return definitionBE.Id;
            }
            return null;
        }

        /// <summary>
        /// Gets the function from an argument
        /// </summary>
        /// <param name="argument">Argument value object</param>
        /// <returns>function for the business entity</returns>
        private Function GetFunctionFrom(ArgumentVO argument)
        {
            FunctionMapper functionMapper = new FunctionMapper(_erResolver, _functionManager, _metadataAdapter);

            // The mapper's result is returned unchanged, null included.
            Function function = functionMapper.GetFunctionBE(argument.Function);

            if (function != null)
            {
                return function;
            }
            return null;
        }

        /// <summary>
        /// Serializes the value of an argument producing the correct string for the BusinessEntities.
        /// </summary>
        /// <param name="element">arguments element</param>
        /// <param name="originalValue">value of the argument</param>
        private static void SerializeArgumentValue(Element element, string originalValue)
        {
            // The raw value is stored first, so null or empty input stays unchanged when the
            // method returns early.
            element.Value = originalValue;

            if (string.IsNullOrEmpty(originalValue))
                return;

            string value = originalValue;

            if (value.Length > 0)
            {
                // All four numeric types share one decimal serialization and both date types share
                // one date-time serialization; any other type, such as text, keeps the raw string.
                if (element.DataType == EDataType.T_INTEGER ||
                    element.DataType == EDataType.T_DOUBLE ||
                    element.DataType == EDataType.T_FLOAT ||
                    element.DataType == EDataType.T_DECIMAL)
                {
                    value = BusinessRulesUtil.serializeDecimalValue(value);
                }
                else if (element.DataType == EDataType.T_DATE ||
                    element.DataType == EDataType.T_DATETIME)
                {
                    value = BusinessRulesUtil.serializeDateTimeValue(value);
                }

                element.Value = value;
            }
        }
    }
}
