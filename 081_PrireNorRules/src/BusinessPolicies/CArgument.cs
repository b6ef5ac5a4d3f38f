/*
 * Turns one argument value object into the runtime value a policy works with. The constructor
 * prepares a definition wrapper and a function object when the argument carries them. resolve then
 * picks one source in a fixed priority: definition, function, an XPath lookup in the vocabulary,
 * or else the stored constant. Constants flagged as business keys are translated into surrogate
 * keys through the entity manager.
 */
using System;
using Prirenor.DataServices.Rules.Policies;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entity.BusinessKey;
using PrireNor.Rules.BusinessPolicies.Functions;
using Prirenor.BusinessEntities.Rules.Policies;
using LanguageExt;

namespace PrireNor.Rules.BusinessPolicies
{
    public class CArgument
    {
        private ArgumentVO argument;
        /// <summary>
        /// Set only when the argument has a Definition; otherwise null, which is safe because
        /// resolve reads it only when getArgumentType returns Definition.
        /// </summary>
        private CDefinition definition;
        /// <summary>
        /// Set only when the argument has a Function; same rule as definition, read only for the
        /// Function case.
        /// </summary>
        private CFunction function;        

        public CArgument(ArgumentVO argument)
        {
            this.argument = argument;

            if (argument.Definition != null)
                definition = new CDefinition(argument.Definition);

            if (argument.Function != null)
                function = CFunctionFactory.getFunction(argument.Function);
        }

        /// <summary>
        /// getArgumentType is asked again for each branch, so an argument with both a Definition
        /// and a Function always resolves through the definition.
        /// </summary>
        public object resolve(CVocabulary vocabulary, PolicyLogger logger)
        {
            if (getArgumentType() == EArgumentType.Definition)
                return definition.resolve(vocabulary, logger);
            if (getArgumentType() == EArgumentType.Function)
                return function.resolve(vocabulary, logger);
            // The raw vocabulary entry is converted by getTypedValue, so the result is typed by
            // the entry's declared data type (for example a long for Int).
            if (getArgumentType() == EArgumentType.XPath)
                return CBusinessPoliciesUtil.getTypedValue(vocabulary.getValue(argument.XPathExpression));

            return this.getConstantValue();
        }

        public String getStringValue()
        {
            return argument.getStringValue();
        }

        #region Helpers

        /// <summary>
        /// Order matters: a business-key constant wins over a related-entity id, and only plain
        /// constants fall through to TypedValue.
        /// </summary>
        private object getConstantValue()
        {

            if (this.IsBussinesKeyConstant)
                return GetSurrogateKeyByBusinessKey( argument.Element.BusinessKeyValues );
            
            // A positive IdRelatedEntity makes the stored Value an entity id, so a Value of "42"
            // resolves to the int 42.
            if (argument.IdRelatedEntity > 0)
                return Convert.ToInt32(argument.Value); 

            return argument.TypedValue;
        }        

        private EArgumentType getArgumentType()
        {
            if (argument.Definition != null)
                return EArgumentType.Definition;
            
            if (argument.Function != null)
                return EArgumentType.Function;
            
            // A non-empty XPath expression selects XPath; an empty one falls through to Constant.
            if (argument.XPathExpression.Length > 0)
                return EArgumentType.XPath;
            
            return EArgumentType.Constant;
        }

        /// <summary>
        /// False when the flag is off, when Element is null (the ?. yields null) or when it has no
        /// BusinessKeyValues.
        /// </summary>
        private bool IsBussinesKeyConstant => argument.IsBusnessKey ? (argument.Element?.BusinessKeyValues != null) : false;

        private static object GetSurrogateKeyByBusinessKey(BusinessKeyValuesVO bKValues)
        {
            // Stays -1 when FindInstance yields no match; the result is returned boxed as a long.
            long sKey = -1;
            CEntityManager.GetEntity( bKValues.ContextEntity )
                          .FindInstance( bKValues ).IfSome( e => sKey = Convert.ToInt64( e.SurrogateKeyValue ) );
            return sKey;
        }

        #endregion
    }
}
