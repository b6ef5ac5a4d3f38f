/*
 * Gets the form for its key as an OfflineForm from the forms metadata manager, passing a fixed
 * string as the second argument.
 */
using System;
using Prirenor.Injection;
using Prirenor.Metadata.Forms;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Metadata
{
    internal class MetadataStrategyOfflineForm : MetadataStrategy
    {
        private readonly Guid _key;
        internal MetadataStrategyOfflineForm(Guid key)
        {
            this._key = key;
        }

        public override Form GetForm()
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.Render.IFormsMetadataManager>.Service.GetForm<OfflineForm>(_key, "FCMt");
        }
    }
}
