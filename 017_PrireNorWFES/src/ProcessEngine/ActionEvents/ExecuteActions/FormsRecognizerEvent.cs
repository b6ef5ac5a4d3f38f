/*
 * Runs the forms recognizer the action references against the work item's scope, passing the guid
 * of the scope's base entity and the work item id.
 */
using Prirenor.Metadata.ProcessEngine.ActionEvents;
using PrireNor.Web.Interfaces.FormsRecognizer;

namespace PrireNor.WFES.ProcessEngine.ActionEvents.ExecuteActions
{
    class FormsRecognizerEvent : IActionEvent
    {
        private readonly IFormsRecognizerFacade _formsRecognizerFacade;

        public FormsRecognizerEvent(IFormsRecognizerFacade formsRecognizerFacade)
        {
            this._formsRecognizerFacade = formsRecognizerFacade;
        }

        public void Execute(EventAction eventAction, ICAPIWorkItem apiWorkItem)
        {
            _formsRecognizerFacade.ExecuteFormsRecognizer(apiWorkItem.Scope, eventAction.Reference, apiWorkItem.Scope.getBaseEntity(true).getGuidEnt(), apiWorkItem.Id);
        }
    }
}
