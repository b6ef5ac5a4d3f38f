using PrireNor.PAL;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// Updates the data context with the collection posted by a grid control
    /// </summary>
    internal class UpdateControlProcessorFactory
    {
        /// <summary>
        /// Stores the posted collection value (a ValueTO or one of its grid kinds) in the data context of the scope context
        /// </summary>
        public void UpdateControlTo(ScopeContext context, IValueTO value)
        {
            IXPathable xpathable = context.DataContext;
            new XPathValueDataStorer().SaveData(xpathable, value);
        }
    }
}
