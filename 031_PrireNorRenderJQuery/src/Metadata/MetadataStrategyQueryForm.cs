/*
 * Gets the query form for its key from the forms metadata facade. It does no other work.
 */
using Prirenor.Injection;
using Prirenor.Metadata.Forms;
using System;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Metadata
{
    internal class MetadataStrategyQueryForm : MetadataStrategy
    {
        readonly Guid _key;

        internal MetadataStrategyQueryForm(Guid key)
        {
            _key = key;
        }

        public override Form GetForm()
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IFormsMetadataFacade>.Service.GetQueryForm(_key);
        }
    }
}
