/*
 * Converts the stored text of a business parameter value into a value object and back. Deserialize
 * reads the owning parameter's Id. For the message template, form and user group parameters it
 * resolves the text as a numeric id through the persistence manager, records an error and returns
 * null when that fails. Every other Id keeps the text as it is. Serialize asks the wrapped item
 * for its Value, so each item type has to render the same text that its Deserialize branch
 * accepts.
 */
using System.Diagnostics.CodeAnalysis;
using PrireNor.PL.Entities.PrireNorObjects.Forms;
using PrireNor.PL.Entities.PrireNorObjects.Security;
using PrireNor.PL.Entities.PrireNorObjects.Settings.Lobs.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Templates;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.Validations.Advise;

namespace PrireNor.PL.Entities.PrireNorObjects.Settings.Lobs.ManagerVOs
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class BusinessParameterValueParamValueManagerVo : IValueObjectManager<BusinessParameterValue, BusinessParameterValueParamValueVo, string>
    {
        /// <summary>
        /// Names the parameter Ids that the switch tests; Ids missing here, such as 3 or 8, still
        /// cast and fall to the default branch.
        /// </summary>
        private enum EBusinessParameter
        {
            ContentDispositionMethod = 1,
            ContentTypes = 2,
            AbortNotification = 4,
            ProcessAlarm = 5,
            TaskAlarm = 6,
            TaskNotification = 7,
            GlobalCulture = 13,
            GlobalCulture_ShortDatePattern = 14,
            GlobalCulture_ShortTimePattern = 15,
            GlobalCulture_LongDatePattern = 16,
            ShowCaseInformation = 17,
            ShowEventAssignees = 18,
            ShowExportToExcelLink = 19,
            ShowEventsAsTasks = 20,
            HideTaskTypesInStateLog = 21,
            CurrencyCulture_CurrencyDecimalDigits = 22,
            CurrencyCulture_CurrencyDecimalSeparator = 26,
            CurrencyCulture_CurrencyGroupSeparator = 27,
            CurrencyCulture_CurrencySymbol = 28,
            DefaultAssignationUserGroupId = 29,
            UserPreferencesFormId = 30,
            DisableParentCaseLink = 31,
            GroupByCaseNumber = 32
        }

        public BusinessParameterValueParamValueVo Deserialize(BusinessParameterValue businessEntity, string valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            // The entity's idBABusinessParam has to be set, since its Id is read first; an Id of
            // 30, for example, selects the UserPreferencesFormId branch.
            switch ((EBusinessParameter)businessEntity.idBABusinessParam.Id)
            {
                case EBusinessParameter.AbortNotification:
                case EBusinessParameter.ProcessAlarm:
                case EBusinessParameter.TaskAlarm:
                case EBusinessParameter.TaskNotification:
                    MessageTemplate messageTemplate;
                    // Passes null as the default, so only null text means no template;
                    // MessageTemplateParameterValueItem.Value returns null for that case, which
                    // keeps the round trip consistent.
                    if (TryGetBusinessObject(businessEntity.idBABusinessParam, valueLob, null, persistenceManager, errorList, PrirenorObjectsErrorMessages.BusinessParameterValueParamValue_ErrorBusinessParameterValueMessageTemplateNotFound, PrirenorObjectsErrorMessages.BusinessParameterValueParamValue_ErrorBusinessParameterValueInvalidMessageTemplateId, out messageTemplate))
                    {
                        return new BusinessParameterValueParamValueVo(messageTemplate);
                    }

                    break;
                case EBusinessParameter.UserPreferencesFormId:
                    Form form;
                    // Forms use "-1" as the empty marker: text "-1" yields a null form without a
                    // lookup, and FormParameterValueItem.Value writes "-1" back for it.
                    if (TryGetBusinessObject(businessEntity.idBABusinessParam, valueLob, "-1", persistenceManager, errorList, PrirenorObjectsErrorMessages.BusinessParameterValueParamValue_ErrorBusinessParameterValueFormNotFound, PrirenorObjectsErrorMessages.BusinessParameterValueParamValue_ErrorBusinessParameterValueInvalidFormId, out form))
                    {
                        return new BusinessParameterValueParamValueVo(form);
                    }

                    break;
                case EBusinessParameter.DefaultAssignationUserGroupId:
                    UserGroup userGroup;
                    if (TryGetBusinessObject(businessEntity.idBABusinessParam, valueLob, null, persistenceManager, errorList, PrirenorObjectsErrorMessages.BusinessParameterValueParamValue_ErrorBusinessParameterValueUserGroupNotFound, PrirenorObjectsErrorMessages.BusinessParameterValueParamValue_ErrorBusinessParameterValueInvalidUserGroupId, out userGroup))
                    {
                        return new BusinessParameterValueParamValueVo(userGroup);
                    }

                    break;
                default:
                    // All other Ids, ContentTypes and GlobalCulture among them, wrap the raw text
                    // unchanged, even when it is null.
                    return new BusinessParameterValueParamValueVo(valueLob);
            }

            // Reached only when a lookup branch failed and has already added its error to
            // errorList.
            return null;
        }

        /// <summary>
        /// Expects valueObject and its item to be non-null, because both are dereferenced here.
        /// </summary>
        public string Serialize(BusinessParameterValueParamValueVo valueObject)
        {
            return valueObject.BusinessParameterValue.Value;
        }

        /// <summary>
        /// Returns true with a null object for null text and for text equal to defaultValue, and
        /// neither case is looked up. Otherwise the text has to parse as an int. For example, "42"
        /// loads id 42 and succeeds if an object comes back; if not, it adds the not-found error
        /// formatted with 42 and the parameter name. The text "abc" adds the invalid-id error
        /// formatted with "abc" instead. Errors go into errorList rather than being thrown.
        /// </summary>
        private static bool TryGetBusinessObject<T>(BusinessParameter parameter, string valueLob, string defaultValue, IPersistenceManager persistenceManager, AdviseDictionary errorList, string errorBusinessEntityNotFound, string errorBusinessEntityInvalidId, out T businessObject)
        {
            businessObject = default(T);

            if (valueLob == null)
            {
                return true;
            }

            if (defaultValue != null)
            {
                if (valueLob == defaultValue)
                {
                    return true;
                }
            }

            int id;
            // int.TryParse also accepts surrounding whitespace and a sign, so " -5 " reaches Load
            // as -5.
            if (int.TryParse(valueLob, out id))
            {
                businessObject = persistenceManager.Load<T>(id, false);
                if (businessObject != null)
                {
                    return true;
                }

                errorList.Add(new Error(string.Format(errorBusinessEntityNotFound, id, parameter.BusinessParamName)));
            }
            else
            {
                errorList.Add(new Error(string.Format(errorBusinessEntityInvalidId, valueLob, parameter.BusinessParamName)));
            }

            return false;
        }
    }
}
