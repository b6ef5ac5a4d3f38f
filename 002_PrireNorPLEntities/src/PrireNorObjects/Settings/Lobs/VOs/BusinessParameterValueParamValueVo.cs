/*
 * Wraps one business parameter value as a value object that holds a single item, with a
 * constructor for each kind: plain text, form, message template or user group. Each constructor
 * picks the matching item class, so the kind of item is fixed by which overload the value manager
 * calls. The setter can later replace it with any item.
 */
using System.Diagnostics.CodeAnalysis;
using PrireNor.PL.Entities.PrireNorObjects.Forms;
using PrireNor.PL.Entities.PrireNorObjects.Security;
using PrireNor.PL.Entities.PrireNorObjects.Settings.Lobs.VOs.BusinessParameterValueItems;
using PrireNor.PL.Entities.PrireNorObjects.Templates;
using PrireNor.PL.Entities.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Settings.Lobs.VOs
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class BusinessParameterValueParamValueVo : IValueObject
    {
        /// <summary>
        /// Holds exactly one item at a time; the manager's Serialize reads its Value to produce the
        /// stored text.
        /// </summary>
        private IBusinessParameterValueItem _businessParameterValue;

        public BusinessParameterValueParamValueVo(string value)
        {
            _businessParameterValue = new GenericParameterValueItem(value);
        }

        public BusinessParameterValueParamValueVo(Form form)
        {
            _businessParameterValue = new FormParameterValueItem(form);
        }

        public BusinessParameterValueParamValueVo(MessageTemplate messageTemplate)
        {
            _businessParameterValue = new MessageTemplateParameterValueItem(messageTemplate);
        }

        public BusinessParameterValueParamValueVo(UserGroup userGroup)
        {
            _businessParameterValue = new UserGroupParameterValueItem(userGroup);
        }

        public IBusinessParameterValueItem BusinessParameterValue
        {
            get
            {
                return _businessParameterValue;
            }

            set
            {
                _businessParameterValue = value;
            }
        }
    }
}
