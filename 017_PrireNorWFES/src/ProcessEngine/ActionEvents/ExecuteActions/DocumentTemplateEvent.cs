/*
 * Creates a document from the template the action references, for the work item and under its
 * working credential.
 */
using System.Globalization;
using System.Threading;
using Prirenor.Metadata.ProcessEngine.ActionEvents;
using PrireNor.Web.Interfaces.DocumentTemplates;
using PrireNor.WFES.Util;
using Prirenor.Settings;

namespace PrireNor.WFES.ProcessEngine.ActionEvents.ExecuteActions
{
    class DocumentTemplateEvent : IActionEvent
    {
        private readonly IDocumentTemplatesFacade _documentTemplateFacade;

        public DocumentTemplateEvent(IDocumentTemplatesFacade documentTemplateFacade)
        {
            _documentTemplateFacade = documentTemplateFacade;
        }

        public void Execute(EventAction eventAction, ICAPIWorkItem apiWorkItem)
        {
            // Uses the current thread's UI culture, unless the code runs in the server operations
            // service and a GlobalCulture setting exists, in which case CCulture.CurrencyCulture
            // replaces it.
            CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;

            if (CAppSettings.PrireNorApplicationContext == ePrireNorApplication.ServerOperationsService && CSettingsFactory.Settings["GlobalCulture"] != null)
            {
                uiCulture = CCulture.CurrencyCulture;
            }

            // The arguments not taken from the work item or culture are passed as empty strings
            // and nulls.
            _documentTemplateFacade.CreateDocument(
                apiWorkItem.Scope,
                apiWorkItem,
                eventAction.Reference,
                apiWorkItem.WorkingCredential,
                string.Empty,
                string.Empty,
                null,
                uiCulture,
                null);
        }
    }
}
