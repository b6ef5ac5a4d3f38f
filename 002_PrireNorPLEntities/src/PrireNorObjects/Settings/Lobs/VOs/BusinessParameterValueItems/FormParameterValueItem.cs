/*
 * Holds the Form chosen for a business parameter and renders it as the text that the value manager
 * parses back.
 */
using PrireNor.PL.Entities.PrireNorObjects.Forms;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Settings.Lobs.VOs.BusinessParameterValueItems
{
    public class FormParameterValueItem : IBusinessParameterValueItem
    {
        private readonly Form _form;

        public FormParameterValueItem(Form form)
        {
            _form = form;
        }

        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Form Form
        {
            get
            {
                return _form;
            }
        }

        /// <summary>
        /// Renders the form's Id, or "-1" when there is no form, which is the marker Deserialize
        /// turns back into a null form.
        /// </summary>
        public string Value
        {
            get
            {
                if (_form != null)
                {
                    return _form.Id.ToString();
                }

                return "-1";
            }
        }
    }
}
