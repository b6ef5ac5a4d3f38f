/*
 * Turns a JSON argument that describes a business key into data about a matching entity instance.
 * The private lookup takes the entity Guid from contextEntity.baref.ref and builds a business-key
 * value object from the optional entityValueGuid and the columnName/value pairs in
 * businessKeyValues. It then asks that entity for the instance. The public methods read the
 * instance's surrogate key, or its key and display value as JSON, and fall back to defaults when
 * no instance is found.
 */
using System;
using System.Collections.Generic;
using PrireNor.Defs.Validations;
using Prirenor.UtilCommon.JSON;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entity.BusinessKey;
using LanguageExt;
using static LanguageExt.Prelude;

namespace PrireNor.Render.JQuery.Metadata
{
    internal class ParameterAssemblerHelper
    {
        #region Constants

        private const string IS_BUSINESS_KEY = "isBusinessKey";
        private const string BUSINESS_KEY_VALUES = "businessKeyValues";
        private const string ENTITY_VALUE_GUID = "entityValueGuid";
        private const string CONTEXT_ENTITY = "contextEntity";
        private const string BAREF = "baref";
        private const string REF = "ref";
        private const string LABEL = "label";
        private const string COLUMN_NAME = "columnName";        
        private const string VALUE = "value";
        private const string DEFAULT_VALUE = "0";
        #endregion

        /// <summary>
        /// Determines whether the specified json xpath is business key value.
        /// </summary>
        /// <param name="argument">The argument.</param>
        /// <returns><c>true</c> if the specified json xpath is business key value; otherwise, <c>false</c>.</returns>
        internal static bool IsBusinessKeyValue(JSONObject argument)
        {
            // A null argument, or one without isBusinessKey, gives false; the flag is read only
            // when present.
            return argument != null && argument.has(IS_BUSINESS_KEY) && argument.getBoolean(IS_BUSINESS_KEY);
        }

        internal static long GetSurrogateKeyByBusinessKey(JSONObject argument)
        {
            // Stays -1 when no instance matches; malformed input still throws from the lookup.
            long result = -1L;

            // get entity by guid
            GetCEntityByBusinessKey(argument).IfSome(e =>
            {
                result = Convert.ToInt64(e.SurrogateKeyValue);
            });
            return result;
        }

        /// <summary>
        /// Gets the parameter command argument.
        /// </summary>
        /// <param name="argument">The command argument.</param>
        internal static string GetParameterCommandArgument(JSONObject argument)
        {
            var jsonArgument = new JSONObject();

            // Get entity by guid
            // default values
            Object value = DEFAULT_VALUE;
            var label = string.Empty;

            // The value and label are replaced only when the Option holds an instance.
            GetCEntityByBusinessKey(argument).IfSome(e =>
            {
                value = e.SurrogateKeyValue;
                label = e.DisplayAttribValue;
            });

            jsonArgument.put(VALUE, value);
            jsonArgument.put(LABEL, label);

            return jsonArgument.ToString();
        }

        internal static string GetBusinessKeyValueVoByBusinessKey(JSONObject argument)
        {
            // Needs only businessKeyValues and label to be present; the label is returned as given
            // and no entity lookup is made.
            if (argument.has(BUSINESS_KEY_VALUES) && argument.has(LABEL))
            {
                return argument.getString(LABEL);
            }

            throw new Exception(string.Format("json xpath has an invalid format: {0}{1}", 
                Environment.NewLine, argument));
        }

        private static Option<CEntity> GetCEntityByBusinessKey(JSONObject argument)
        {
            // Both keys are required, and baref.ref must parse as a Guid; otherwise this throws,
            // so GetSurrogateKeyByBusinessKey and GetParameterCommandArgument fail instead of
            // returning their defaults.
            if (argument.has(BUSINESS_KEY_VALUES) && argument.has(CONTEXT_ENTITY))
            {
                // Get entity by guid
                var entity = CEntityManager.GetEntity(
                    Guid.Parse(argument.getJSONObject(CONTEXT_ENTITY).getJSONObject(BAREF).getString(REF)));

                // compose the bussines key value
                var businessKeyValueVo = new Prirenor.BusinessEntities.Rules.Policies.BusinessKeyValuesVO
                {
                    EntityvalueGuid = GetEntityValueGuid(argument).IfNone(Guid.Empty),
                    ColumnValues =
                        GetBusinessKeyValues(argument.getJSONArray(BUSINESS_KEY_VALUES))
                };  
           
                // The Option returned here is what lets callers keep their defaults when it is
                // None.
                return entity.FindInstance(businessKeyValueVo);
            }
            throw new Exception(string.Format("json xpath has an invalid format: {0}{1}",
                Environment.NewLine, argument));
        }

        /// <returns>Entity value guid</returns>
        private static Option<Guid> GetEntityValueGuid(JSONObject argument)
        {
            // An absent entityValueGuid gives None, which the caller turns into Guid.Empty; a
            // present but malformed value throws from Guid.Parse.
            Option<Guid> guid = None;
            if (argument.has(ENTITY_VALUE_GUID))
            {
                guid = Some(Guid.Parse(argument.getString(ENTITY_VALUE_GUID)));
            }

            return guid;
        }

        private static List<Prirenor.BusinessEntities.Rules.Policies.ColumnValueVO> GetBusinessKeyValues(JSONArray businessKeyValues)
        {
            var businessKeys = new List<Prirenor.BusinessEntities.Rules.Policies.ColumnValueVO>();

            for (var i = 0; i < businessKeyValues.Length; i++)
            {
                var businessKeyValue = businessKeyValues.getJSONObject(i);

                // Entries missing columnName or value are skipped without error, so an array
                // holding only such entries yields an empty column list.
                if (businessKeyValue.has(COLUMN_NAME) && businessKeyValue.has(VALUE))
                {
                    businessKeys.Add(new Prirenor.BusinessEntities.Rules.Policies.ColumnValueVO 
                    {
                        Name = businessKeyValue.getString(COLUMN_NAME),
                        Value = businessKeyValue.getString(VALUE)
                    });
                }                
            }

            return businessKeys;
        }
    }
}
