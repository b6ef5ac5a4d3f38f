/*
 * Resolves the form to show for an offline device. GetForm first asks the specific form service
 * for an offline form id, passing the form type mapped to its offline code. If the service reports
 * an offline form, it loads that form by id. Otherwise it looks up the regular form id and
 * generates an offline form from it. Each call overwrites _key with the id it resolved, so GetForm
 * changes the object's state.
 */
using System;
using Prirenor.Injection;
using Prirenor.Metadata.Forms;
using PrireNor.Web.Interfaces.Forms;
using LanguageExt;
using ServiceLocator = Prirenor.Injection.ServiceLocator;


namespace PrireNor.Render.JQuery.Metadata
{
    internal class MetadataStrategyNewOfflineForm : MetadataStrategy
    {

        /// <summary>
        /// Id passed to the form lookups; GetForm replaces it with whichever form id it resolved.
        /// </summary>
        private Guid _key;
        private Option<string> _formType;
        private Option<string> _hardwareCode;
        private bool _isStartForm;

        internal MetadataStrategyNewOfflineForm(Guid key, Option<string> formType, Option<string> hardwareCode, bool IsStartForm)
        {
            _key = key;
            _formType = formType;
            _hardwareCode = hardwareCode;
            _isStartForm = IsStartForm;
        }
        
        public override Form GetForm()
        {         
            bool IsOfflineForm = false;
            Guid tmpFormId = ServiceLocator.GlobalLazyComponentForLegacyCode<ISpecificFormService>.Service.GetOffLineFormIdByType(_key, GetDeviceTypeOffline(_formType), _hardwareCode, _isStartForm, out IsOfflineForm);
            // The out flag decides the branch, not tmpFormId; tmpFormId is used only when the flag
            // is set.
            if (!IsOfflineForm)
            {
                _key = ServiceLocator.GlobalLazyComponentForLegacyCode<ISpecificFormService>.Service.GetFormIdByType(_key, _formType, _hardwareCode, _isStartForm);
                return ServiceLocator.GlobalLazyComponentForLegacyCode<IFormsMetadataFacade>.Service.GenerateOfflineForm(_key);
            }
            else
            {
                _key = tmpFormId;
                return GetFormById(_key);
            }
        }

        /// <summary>
        /// Maps "1" to "6" and "2" to "7". Any other value, including None (read as ""), gives
        /// null.
        /// </summary>
        private Option<string> GetDeviceTypeOffline(Option<string> formType)
        {
            string FinaType = formType.IfNone("");

            switch (FinaType)
            {
                case "1":
                    FinaType = "6";
                    break;
                case "2":
                    FinaType = "7";
                    break;
                default:
                    FinaType = null;
                    break;
            }

            return FinaType;
        }   
    }
}
