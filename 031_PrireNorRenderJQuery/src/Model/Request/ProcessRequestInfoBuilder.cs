using System;
using System.Collections.Generic;
using Prirenor.UtilCommon.JSON;
using PrireNor.Render.JQuery.Model.Request.Context;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.Model.Request
{
    /// <summary>
    /// Used for NEWCASE and for any process-context action without a dedicated builder.
    /// </summary>
    class ProcessRequestInfoBuilder : AbstractRequestInfoBuilder
    {
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="action">The action.</param>
        public ProcessRequestInfoBuilder(ContextType type, Actions action) :
            base(type, action) { }

        /// <summary>
        /// Creates the request info.
        /// </summary>
        /// <param name="credential">The credential.</param>
        protected override void CreateRequestInfo(Authentication.CCredential credential)
        {
            // Request Info
            this.RequestInfo = new ProcessRequestInfo(credential);
        }        

        /// <summary>
        /// Builds the request info.
        /// </summary>
        protected override void BuildRequestInfo()
        {
            ProcessRequestInfo rInfo = (ProcessRequestInfo)RequestInfo;
            
            // Gets the idClass parameter
            if (this.Action == Actions.NEWCASE)
            {
                // Throws KeyNotFoundException if "h_idwfclass" is missing and InvalidCastException
                // if the value is not a string.
                string idWfClass = (string)_contextValues["h_idwfclass"];
                // A null string converts to 0 here, not to null, so IdWfClass then holds 0.
                rInfo.IdWfClass = System.Convert.ToInt32(idWfClass);
            }

            // Transitions are read only for these two actions; for any other action the list stays
            // null.
            if(this.Action == Actions.NEXT || this.Action == Actions.TRYNEXT)
            {
                if(_contextValues.ContainsKey("h_transitions"))
                {
                    // "h_transitions" holds a JSON array text such as "[3,7]", which yields
                    // Transitions = [3, 7].
                    JSONArray transitions = new JSONArray(Convert.ToString(_contextValues["h_transitions"]));
                    rInfo.Transitions = new List<int>();
                    for (int i = 0; i < transitions.length(); i++)
                    {
                        // Each element must convert to an int, otherwise Convert.ToInt32 throws
                        // and the whole request fails.
                        rInfo.Transitions.Add(Convert.ToInt32(transitions.get(i)));
                    }
                }
            }
        }
    }
}
