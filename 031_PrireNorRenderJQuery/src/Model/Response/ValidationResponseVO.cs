/*
 * Serializable validation result holding a message list and an alert flag, on top of the action
 * and context value object inherited from ResponseVO. ValidationResponseBuilder sets all four.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace PrireNor.Render.JQuery.Model.Response
{
    [Serializable]
    class ValidationResponseVO : ResponseVO
    {
        #region Properties
        private List<string> messages;
        public List<string> Messages
        {
            get { return messages; }
            set { messages = value; }
        }

        private bool showMessagesAsAlert;
        public bool ShowMessagesAlert
        {
            get { return showMessagesAsAlert; }
            set { showMessagesAsAlert = value; }
        }

        #endregion
    }
}
