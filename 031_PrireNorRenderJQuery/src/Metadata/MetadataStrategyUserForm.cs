/*
 * Gets the user administration form from the forms metadata facade. It passes on the key, the
 * editable flag, the option string and the authentication type exactly as the constructor received
 * them.
 */
using System;
using Prirenor.Injection;
using Prirenor.Metadata.Forms;
using Prirenor.MD.Services.Forms;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Metadata
{
    internal class MetadataStrategyUserForm : MetadataStrategy
    {
        private Guid _key;
        private bool _editable;
        private string _optionForm;
        private EAuthenticationType _authenticationType;
        internal MetadataStrategyUserForm(Guid key, bool editable, string optionForm, EAuthenticationType authenticationType)
	    {
            _key = key;
            _editable = editable;
            _optionForm = optionForm;
            _authenticationType = authenticationType;
	    }

        public override Form GetForm()
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IFormsMetadataFacade>.Service.GetUserAdminForm(
                _key, _editable, _optionForm, _authenticationType);
        }
    }
}
