/*
 * Runs a letter binding when an event fires: the event's reference GUID is mapped to the numeric
 * BizLetterBinding id through the metadata facade, and the letter manager then executes that
 * binding for the work item.
 */
using Prirenor.Metadata.ProcessEngine.ActionEvents;
using PrireNor.WFES.ProcessEngine.Letters;
using Prirenor.MD.Services.Metadata;

namespace PrireNor.WFES.ProcessEngine.ActionEvents.ExecuteActions
{
    internal class LetterEvent : IActionEvent
    {
        private readonly IMetadataRelationalFacade _metadataRelationalFacade;
        private readonly ILetterManager _letterManager;

        public LetterEvent(ILetterManager letterManager, IMetadataRelationalFacade metadataRelationalFacade)
        {
            this._letterManager = letterManager;
            this._metadataRelationalFacade = metadataRelationalFacade;
        }

        /// <summary>
        /// Executes the specified eventAction.
        /// </summary>
        /// <param name="eventAction">The eventAction.</param>
        /// <param name="apiWorkItem">The Workitem.</param>
        public void Execute(EventAction eventAction, ICAPIWorkItem apiWorkItem)
        {
            //Get the id object of the letter definition form the reference guid
            int idLetterBinding = this._metadataRelationalFacade.GetIdObject("BizLetterBinding", "idBizLetterBinding", "guidBizLetterBinding", eventAction.Reference);
            // Besides the binding id, the letter manager gets the case id, the id of the scope's
            // base entity, the work item and its scope; SupportScopes is passed on rather than
            // checked here.
            this._letterManager.Execute(idLetterBinding, apiWorkItem.IdCase, apiWorkItem.Scope.getBaseEntity(true).getIdEnt(), apiWorkItem, apiWorkItem.Scope, apiWorkItem.SupportScopes);
        }
    }
}
