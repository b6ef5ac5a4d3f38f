/*
 * Sends a templated message for an event action when mail is enabled in settings. Recipients come
 * from the work item's assignees plus, for each assignee, one user found through the delegation
 * manager for the process class. Their addresses are joined into one comma-separated string and
 * passed, with the message reference, work item, case id and base scope entity id, to the message
 * template facade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Web.Interfaces.MessageTemplate;
using Prirenor.Metadata.ProcessEngine.ActionEvents;
using PrireNor.WFES.ProcessEngine.Settings;
using PrireNor.Organization.UserDelegate;
using PrireNor.Organization;
using PrireNor.PAL;

namespace PrireNor.WFES.ProcessEngine.ActionEvents.ExecuteActions
{
    internal class MessageEvent : IActionEvent
	{
		#region Fields

		/// <summary>
		/// The settings manager reference
		/// </summary>
		readonly ISettings _settingsManager;
        readonly IMessageTemplateFacade _messageTemplateFacade;
        private readonly IUserDelegationManager _userDelegationManager;
        private readonly CUserManager _userManager;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageEvent"/> class.
        /// </summary>
        /// <param name="messageTemplate">The message Template.</param>
        /// <param name="settings">The Settings.</param>
        /// <param name="userDelegationManager">The user delegation manager</param>
        public MessageEvent(
            IMessageTemplateFacade messageTemplate,
            ISettings settings,
            IUserDelegationManager userDelegationManager)
        {          
            _settingsManager = settings;
            _messageTemplateFacade = messageTemplate;
            _userDelegationManager = userDelegationManager;
            _userManager = new CUserManager();
        }
        #endregion Constructors

        #region IActionEvent Members

        /// <summary>
		/// Executes the specified eventAction.
		/// </summary>
		/// <param name="eventAction">The eventAction.</param>
		/// <param name="apiWorkItem">The Workitem.</param>
		public void Execute(EventAction eventAction, ICAPIWorkItem apiWorkItem)
		{
            // Scope support is checked first, so this exception is thrown even when mail is
            // disabled.
            if (!apiWorkItem.SupportScopes)
            {
                throw new Exception("The process must support scopes to use letter bindings");
            }

            // With mail disabled the action does nothing.
            if (_settingsManager.HasEnableMail())
			{
			    var emailAssigne = GetEmailAssignee(apiWorkItem.Assignees, apiWorkItem.Case.ProcessDefinition.ProcDefClassId);
                // The direct cast throws InvalidCastException if the work item does not implement
                // IXPathable.
                _messageTemplateFacade.ProcessMessage(eventAction.Reference, (IXPathable)apiWorkItem, emailAssigne, apiWorkItem.IdCase, apiWorkItem.Scope.getBaseEntity(true).getIdEnt());
            }
		
		}
		#endregion IActionEvent Members

        #region Private Methods

        /// <summary>
        /// For assignees A and B where only A gets delegation ids [7, 9], the result is "A's
        /// email,user 7's email,B's email"; only the first returned id is used.
        /// </summary>
        private string GetEmailAssignee(System.Collections.ArrayList assignees, int wfClassId)
        {
            var listUsers = new List<string>();

            if (assignees != null && assignees.Count > 0)
            {

                foreach (CUser user in assignees)
                {
                    listUsers.Add(user.Email);
                    // When no delegation manager was injected, the null-conditional call yields
                    // null and the delegation lookup is skipped.
                    var idUserFrom = _userDelegationManager?.GetUsersDelegatedByUser(user.Id, wfClassId);

                    if (idUserFrom != null && idUserFrom.Count > 0)
                    {
                        var userFrom = _userManager.getUser(idUserFrom[0]);
                        listUsers.Add(userFrom.Email);
                    }
                }
            }
            // No assignees give an empty string; duplicate addresses are kept.
            return string.Join(",", listUsers);
        }

        #endregion
    }
}
