/*
 * Resolves the start form for a key. For an offline request, it asks the specific form service for
 * an offline form id, using a device type derived from the form type. Depending on the out flag,
 * it either resolves the id again and generates an offline form, or loads the form by that id. A
 * non-empty task guid then merges task buttons into the form.
 */
using System;
using Prirenor.Injection;
using Prirenor.Metadata.Forms;
using PrireNor.Web.Interfaces.Forms;
using LanguageExt;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Metadata
{
    internal class MetadataStrategyStartForm : MetadataStrategy
    {
        private Guid _key;
        private readonly Guid _taskGuid;
        private readonly bool _isOfflineFormRequest;
        private readonly Option<string> _formType;
        private readonly Option<string> _hardwareCode;


        internal MetadataStrategyStartForm(Guid key, Guid taskGuid, bool hasOfflineForm, Option<string> formType,
            Option<string> hardwareCode)
        {
            _key = key;
            this._taskGuid = taskGuid;
            _isOfflineFormRequest = hasOfflineForm;
            _formType = formType;
            _hardwareCode = hardwareCode;
        }

        public override Form GetForm()
        {
            Form form;
            if (_isOfflineFormRequest)
            {
                var error = false;
                // This overwrites _key, so a second call to GetForm starts from the id already
                // resolved.
                _key = ServiceLocator.GlobalLazyComponentForLegacyCode<ISpecificFormService>.Service.GetOffLineFormIdByType(_key,
                    GetDeviceTypeOffline(_formType), _hardwareCode, IsStartForm: true, hasFoundForm: out error);
                // The flag that comes back false takes the generation path. When it is true, the
                // form is loaded by the resolved id.
                if (error == false)
                {
                    _key = ServiceLocator.GlobalLazyComponentForLegacyCode<ISpecificFormService>.Service.GetFormIdByType(_key, _formType, _hardwareCode, IsStartForm: true);
                    form = ServiceLocator.GlobalLazyComponentForLegacyCode<IFormsMetadataFacade>.Service.GenerateOfflineForm(_key);
                }
                else
                {
                    form = GetFormById(_key);
                }
            }
            else
            {
                form = GetFormById(_key);
            }

            // Guid.Empty means there is no task, and no buttons are merged.
            if (_taskGuid != Guid.Empty)
            {
                MergeTaskButtonsIntoForm(form, _taskGuid);
            }

            return form;
        }

        private Option<string> GetDeviceTypeOffline(Option<string> formType)
        {
            // When formType has no value it becomes an empty string. For example, "1" gives "6",
            // "2" gives "7", and anything else, including none, gives null.
            var type = formType.IfNone(string.Empty) switch
            {
                "1"     => "6",
                "2"     => "7",
                _       => null
            };
            return type;
            
        }
    }
}
