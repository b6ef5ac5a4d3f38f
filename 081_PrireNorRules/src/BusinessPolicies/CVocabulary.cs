/*
 * Holds the values a policy reads and writes, keyed by string, and moves them to and from data
 * through XPath. For each key, the entry's definition decides the source: a constant, an XPath on
 * the scope object, or an XPath on the entity held by a vocabulary context. The constructor
 * registers the entries' contexts in a table indexed by Guid and by XPath. setContext then
 * attaches entities to those contexts, and getValue, setValue and evalContext read them. The
 * definition is rebuilt on every getValue and setValue call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrireNor.EntityManager.Entities;
using PrireNor.Rules.ExceptionManagement;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Injection;
using Prirenor.BusinessEntities.Rules.Policies.Exceptions;
using Prirenor.UtilCommon;
using Prirenor.DA.Defs;
using Prirenor.DataServices.Rules.Policies;
using PrireNor.UI.Util;
using PrireNor.Defs;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Rules.BusinessPolicies
{
    public class CVocabulary
    {
        private object apiWorkitem;
        public object APIWorkitem
        {
            get { return this.apiWorkitem; }
            set { this.apiWorkitem = value; }
        }

        /// <summary>
        /// Root object for XPath reads and writes when a definition has no context. It is also the
        /// fallback when a context read fails or finds no entity.
        /// </summary>
        private PrireNor.PAL.IXPathable scope;
        /// <summary>
        /// The constructor replaces this initial dictionary with the one passed in, so the entries
        /// updated here belong to the caller's dictionary.
        /// </summary>
        private Dictionary<string, VocabularyData> htValues = new Dictionary<string, VocabularyData>();
        /// <summary>
        /// Indexed both by context Guid and by context XPath; the entities attached by setContext
        /// live on these entries.
        /// </summary>
        private VocabularyContextHashtable htContexts = new VocabularyContextHashtable();
        private Hashtable htParameters = new Hashtable();
        public Hashtable Parameters { get { return this.htParameters; } }

        /// <summary>
        /// Constructor del vocabulario
        /// </summary>
        public CVocabulary(object apiWorkitem, PrireNor.PAL.IXPathable scope, Dictionary<string, VocabularyData> htValues,
            Hashtable htParameters)
        {
            this.apiWorkitem = apiWorkitem;
            this.htValues = htValues;
            this.htParameters = htParameters;
            this.scope = scope;
            // For every entry, clears ValueSetted when its use is Get, and registers the entry's
            // context, if it has one, in htContexts.
            foreach (KeyValuePair<string, VocabularyData> pair in htValues)
            {
                VocabularyData data = pair.Value;
                if (data.Use == EDestinationUse.Get)
                    data.ValueSetted = false;
                VocabularyContext context = null;
                // An entry with a definition Id takes the context named by its stored definition.
                // It falls back to its own VocabularyContext only when the definition names none.
                // An entry without an Id gets a context only when it is virtual.
                if (data.Id != Guid.Empty)
                {
                    var def = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>.Service.GetVocabularyDefinition(data.Id);
                    if (def.GuidVocabularyContext != Guid.Empty)
                    {
                        context = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>.Service.GetVocabularyContext(def.GuidVocabularyContext);
                    }
                    else if (data.VocabularyContext != null)
                    {
                        context = data.VocabularyContext;
                    }
                }
                else if (data is VirtualVocabularyData)
                {
                    context = data.VocabularyContext;
                }
                if (context != null)
                {
                    // Add skips a Guid or an XPath that is already registered, so when two entries
                    // share a context, the first instance registered is kept.
                    htContexts.Add(context);
                }
            }
        }

        /// <summary>
        /// Obtiene el valor para una llave determinada
        /// </summary>
        public VocabularyData getValue(string key)
        {
            if (!htValues.ContainsKey(key))
            {
                throw new RuleException(BaseApplicationException.ENumberError.KEY_NOT_IN_VOCABULARY, "The key " + key + " is not in the vocabulary");
            }

            VocabularyData vocabularyData = htValues[key];
            // Built before the try so the catch can name the definition. A missing definition
            // raises RuleException here, outside the wrapping below.
            VocabularyDefinition definition = createVocabularyDefinition(vocabularyData);

            // Any failure inside, including the Set-use check, is rethrown as
            // BusinessPolicyException e338 with the original exception as its inner exception.
            try
            {
                //Validate ExpressionType
                if (vocabularyData.Use == EDestinationUse.Set)
                    throw new RuleException(BaseApplicationException.ENumberError.INVALID_DEFINITION_USE, "Cannot get the definition value for \"" + definition.DisplayName + "\" because is a Set definition");

                //Validate if the definition has a constant value
                if (definition.DefinitionType == EDefinitionType.Constant)
                {
                    // Constant values are stored without setting ValueSetted.
                    vocabularyData.setValue(definition.ConstantValue);
                    htValues[key] = vocabularyData;
                }
                //Validate if the definition has a context value
                else if (definition.VocabularyContext == null)
                {
                    // With no context, the value is read directly from the scope using the
                    // definition's XPath.
                    vocabularyData.setValue(scope.getXPath(definition.XPathExpression));
                    vocabularyData.ValueSetted = true;
                    htValues[key] = vocabularyData;
                }
                else
                {
                    // Context-bound definitions are read from the entity attached to the context;
                    // getContextValue handles the fallbacks.
                    vocabularyData = getContextValue(vocabularyData, definition);
                    htValues[key] = vocabularyData;
                }
            }
            catch (Exception ex)
            {
                // When the display name is empty, the message shows the XPath expression instead.
                if (definition.DisplayName.Length == 0)
                {
                    throw new BusinessPolicyException(PoliciesBaseApplicationException.ENumberError.e338,
                        "Cannot load xpath value : " + definition.XPathExpression + ", Message: " + ex.Message, ex);
                }
                throw new BusinessPolicyException(PoliciesBaseApplicationException.ENumberError.e338,
                        "Cannot load definition value : " + definition.DisplayName + ", Message: " + ex.Message, ex);
            }
            return vocabularyData;
        }

        /// <summary>
        /// Stores the value in the vocabulary, if it is the a simple context, the value is stored in the scope, otherwise, the value will be set in the parent context.
        /// </summary>
        public void setValue(string key, object oValue)
        {
            if (!htValues.ContainsKey(key))
            {
                throw new RuleException(BaseApplicationException.ENumberError.KEY_NOT_IN_VOCABULARY, "The key " + key + " is not in the vocabulary");
            }

            VocabularyData vocabularyData = htValues[key];
            VocabularyDefinition definition = createVocabularyDefinition(vocabularyData);

            // Writes happen only for Set-use XPath definitions. Any other entry is left unchanged
            // and no error is raised.
            if (definition.VocabularyContext == null)
            {
                if (vocabularyData.Use == EDestinationUse.Set && definition.DefinitionType == EDefinitionType.XPath)
                {
                    vocabularyData.setValue(oValue);
                    // The entry keeps the raw value, while the scope receives it converted to the
                    // definition's data type. For example, an Int definition given 3.0 writes 3.
                    object convertedValue = formatDefinitionValue(definition, vocabularyData);
                    this.scope.setXPath(definition.XPathExpression, convertedValue);
                    vocabularyData.ValueSetted = true;
                    htValues[key] = vocabularyData;
                }
            }
            else
            {
                if (vocabularyData.Use == EDestinationUse.Set && definition.DefinitionType == EDefinitionType.XPath)
                {
                    // Writes into the context's entity. If no entity is attached, nothing is
                    // written and ValueSetted stays as it was.
                    vocabularyData = setContextValue(vocabularyData, definition, oValue);
                    htValues[key] = vocabularyData;
                }
            }
        }

        /// <summary>
        /// Establece el contexto indicado con la entidad suministrada
        /// </summary>
        public void setContext(VocabularyContext vocabularyContext, object oValue)
        {
            // Contexts are matched by XPath here. If one with the same XPath is already
            // registered, that stored instance receives the entity instead of the one passed in.
            if (!htContexts.Contains(vocabularyContext.XPath))
            {
                htContexts.Add(vocabularyContext);
            }
            else
            {
                vocabularyContext = htContexts[vocabularyContext.XPath];
            }
            vocabularyContext.XPathContext = oValue;
            // Reassigns only the XPath index; the Guid index is not touched here.
            htContexts[vocabularyContext.XPath] = vocabularyContext;
        }

        /// <summary>
        /// Obtiene la variable de contexto del vocabulario
        /// </summary>
        public BaseEntity getContext(VocabularyContext vocabularyContext)
        {
            // Looks up by Guid when it is non-empty, otherwise by XPath. The context must already
            // be registered, and its entity must be a BaseEntity or null.
            return (BaseEntity)htContexts[vocabularyContext].XPathContext;
        }

        /// <summary>
        /// Evalua un contexto y devuelve una coleccion de entidades
        /// </summary>
        public ArrayList evalContext(VocabularyContext vocabularyContext)
        {
            try
            {
                // For a child context that already holds its own entity, the context's XPath is
                // evaluated against that entity. Any exception here is swallowed, and the parent
                // or scope path below is tried instead.
                try
                {
                    //In case is a a lower level context, validate if parent context exists
                    if (vocabularyContext.GuidParentVocabularyContext != Guid.Empty && htContexts[vocabularyContext].XPathContext != null)
                    {
                        return PAL.BeanUtils.BAPropertyUtils.getValueAsCollection(((BaseEntity)htContexts[vocabularyContext].XPathContext).getXPath(vocabularyContext.XPath));
                    }
                }
                catch { }

                // Otherwise, the XPath is evaluated against the parent context's entity when it
                // has one, and against the scope when it does not.
                if (vocabularyContext.ParentContext != null && htContexts[vocabularyContext.ParentContext].XPathContext != null)
                {
                    return PAL.BeanUtils.BAPropertyUtils.getValueAsCollection(((BaseEntity)htContexts[vocabularyContext.ParentContext].XPathContext).getXPath(vocabularyContext.XPath));
                }
                else
                {
                    return PAL.BeanUtils.BAPropertyUtils.getValueAsCollection(scope.getXPath(vocabularyContext.XPath));
                }

            }
            catch (Exception ex)
            {
                // Failures on the parent or scope paths are wrapped as BusinessPolicyException
                // e193 naming the context.
                throw new BusinessPolicyException(PoliciesBaseApplicationException.ENumberError.e193,
                        "Cannot eval vocabulary context : " + vocabularyContext.DisplayName + ", Message: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Clears the vocabulary contexts
        /// </summary>
        public void CleanContexts()
        {
            //delete cache contexts
            foreach (VocabularyContext context in ((Hashtable)htContexts.HTById.Clone()).Values)
            {
                // Removes each context's entry from the cache under "CTX" and drops the context
                // from both indexes. Enumerating a clone avoids changing the Hashtable while it is
                // being enumerated. Contexts with an empty Guid are only in the XPath index, so
                // this loop does not reach them.
                Cache.CCacheManager.GlobalCache.Remove("CTX", context.Guid.ToString());
                htContexts.Remove(context);
            }
        }

        private VocabularyData setContextValue(VocabularyData data, VocabularyDefinition definition, object oValue)
        {
            // The entity comes from the context attached by createVocabularyDefinition; if it is
            // null, nothing is written.
            BaseEntity context = (BaseEntity)definition.VocabularyContext.XPathContext;
            if (context != null)
            {
                data.setValue(oValue);
                object convertedValue = formatDefinitionValue(definition, data);
                context.setXPath(definition.XPathExpression, convertedValue);
                data.ValueSetted = true;
            }
            return data;
        }

        private VocabularyData getContextValue(VocabularyData data, VocabularyDefinition definition)
        {
            try
            {
                // The entity attached to the registered context; it is null when no entity has
                // been set on that context.
                BaseEntity context = (BaseEntity)htContexts[definition.VocabularyContext].XPathContext;
                object oValue = null;
                try
                {
                    string xpath = definition.XPathExpression;
                    if (context != null)
                    {
                        // An XPath prefixed with the entity's name is made relative to that
                        // entity. For example, with entity name Account, "Account.Balance" becomes
                        // "Balance".
                        if (definition.XPathExpression.Contains(".") &&
                            definition.XPathExpression.StartsWith(context.getEntityName()))
                        {
                            xpath = definition.XPathExpression.Replace(context.getEntityName() + ".", "");
                        }
                        oValue = context.getXPath(xpath);
                    }
                    else
                        oValue = scope.getXPath(definition.XPathExpression);
                }
                catch
                {
                    // If the read from the entity fails, the full expression is retried on the
                    // scope. If that also fails, the entry is returned unchanged and ValueSetted
                    // is not set.
                    try { oValue = scope.getXPath(definition.XPathExpression); }
                    catch { return data; }
                }

                // A list result is accepted only when it has exactly one element, which is
                // unwrapped, so [42] yields 42. An empty or longer list raises e193.
                if (oValue is ArrayList)
                {
                    ArrayList arrayResult = oValue as ArrayList;
                    if (arrayResult.Count == 1)
                        oValue = arrayResult[0];
                    else
                        throw new BusinessPolicyException(PoliciesBaseApplicationException.ENumberError.e193,
                        string.Format("Error retrieving definition {0} from scope, it returned more than one value, please check the definition expression", definition.DisplayName));
                }

                if (data != null)
                {
                    data.setValue(oValue);
                    data.ValueSetted = true;
                }

                return data;
            }
            catch (Exception ex)
            {
                // Every failure here, including the list-size error above, is rethrown as e193
                // naming the definition.
                throw new BusinessPolicyException(PoliciesBaseApplicationException.ENumberError.e193,
                        "Cannot load definition value from context : " + definition.DisplayName + ", Message: " + ex.Message, ex);
            }
        }

        private VocabularyDefinition createVocabularyDefinition(VocabularyData data)
        {
            VocabularyDefinition definition = null;
            // Virtual entries get a definition built on the spot from their key and data type,
            // bound to the entry's own context.
            if (data is VirtualVocabularyData)
            {
                definition = new VocabularyDefinition(data.Key, data.DataType);
                definition.VocabularyContext = ((data as VirtualVocabularyData)).VocabularyContext;
            }
            else
            {
                // Stored definitions are fetched from the policy manager by Id. Their context is
                // taken from htContexts by Guid, and is null when that Guid was not registered.
                definition = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>.Service.GetVocabularyDefinition(data.Id);
                if (definition == null) throw new RuleException(BaseApplicationException.ENumberError.DEFINITION_NOT_FOUND, "The definition " + data.Id + " does not exist in Prirenor");
                definition.VocabularyContext = htContexts[definition.GuidVocabularyContext];
            }

            return definition;
        }

        /// <summary>
        /// Converts the stored value to the CLR type that matches the definition's data type before
        /// it is written; a null value stays null.
        /// </summary>
        private static object formatDefinitionValue(VocabularyDefinition definition, VocabularyData data)
        {
            if (data.Value == null)
            {
                return null;
            }
            EDataType dataType = definition.DataType;
            switch (dataType)
            {
                case EDataType.BigInt:
                    return Convert.ToInt64(data.Value);
                case EDataType.Boolean:
                    return Convert.ToBoolean(data.Value);
                case EDataType.Decimal:
                case EDataType.Float:
                case EDataType.Money:
                case EDataType.Numeric:
                case EDataType.Real:
                    // All decimal-like types, Money and Decimal included, are written as double,
                    // so 12.5m is written as the double 12.5.
                    return Convert.ToDouble(data.Value);
                case EDataType.DateTime:
                case EDataType.SmallDateTime:
                    return Convert.ToDateTime(data.Value);
                case EDataType.Int:
                    return Convert.ToInt32(data.Value);
                case EDataType.SmallInt:
                    return Convert.ToInt16(data.Value);
                case EDataType.TinyInt:
                    // Convert.ToByte throws OverflowException for values outside 0 to 255.
                    return Convert.ToByte(data.Value);
                case EDataType.Char:
                case EDataType.NText:
                case EDataType.NVarChar:
                case EDataType.Text:
                case EDataType.Guid:
                case EDataType.VarChar:
                default:
                    // Text types, Guid and any unlisted type are written as the value's
                    // ToString().
                    return data.Value.ToString();
            }
        }

        /// <summary>
        /// Determines if an entity attribute is a factual attribute
        /// </summary>
        private bool isFactContext(int idEntity, string xpath)
        {
            // The result inverts IsEMXPathAttribute, so true means the XPath is not an
            // entity-manager attribute of that entity.
            var entity = EntityManager.CEntityManager.GetEntity(idEntity);
            //Determines if the attribute is defined in EM
            return !PAL.Util.BACEntityManagerUtil.IsEMXPathAttribute(entity, xpath);
        }
    }
}
