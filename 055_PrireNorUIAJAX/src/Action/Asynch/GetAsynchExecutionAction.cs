/*
 * Reports to the AJAX client whether an asynchronous workitem execution is currently running, by
 * asking the workflow business layer and returning the answer as JSON under the key
 * asynchExecution. A positive idCase selects the case-bound lookup; otherwise the offline lookup
 * uses only the workitem id.
 */
using PrireNor.Defs;
using Prirenor.UtilCommon.JSON;
using PrireNor.WFES.ExceptionManagement.WFE;

using System;
using System.Collections;

namespace PrireNor.UI.AJAX.Action.Asynch
{
    public class GetAsynchExecutionAction : AJAXAction
    {
        public GetAsynchExecutionAction(PrireNor.UI.WFBase.CSite context) : base(context)
        {
        }

        public override JSONObject execute(Hashtable htParams)
        {
            //GET PARAMETERS
            int idCase = 0;
            Int64 idAsyncWorkitem = 0;
            if (htParams.ContainsKey("idCase"))
            {
                // Int32.Parse throws on a non-numeric value; an absent key leaves idCase at 0,
                // which routes to the offline lookup below.
                idCase = Int32.Parse(htParams["idCase"].ToString());
            }
            if (htParams.ContainsKey("idAsynchWorkitem"))
            {
                idAsyncWorkitem = Convert.ToInt64(htParams["idAsynchWorkitem"].ToString());
            }

            bool dbError = false;
            //GET THE RESPONSE
            CAsynchExecutionDTO response = null;
            try
            {
                if (idCase > 0)
                    response = context.oBLWFES.getCurrentAsynchExecution(idCase, idAsyncWorkitem);
                else
                    response = context.oBLWFES.getCurrentAsynchExecutionOffline(idAsyncWorkitem);
            }
            catch (AsynchWorkitemException)
            {
                // Only AsynchWorkitemException is turned into the error flag; any other exception
                // propagates to the caller.
                dbError = true;
            }


            //RESPONSE
            JSONObject asynchResponseJson = new JSONObject();
            // A non-null DTO means an execution is in progress, so processing is true and error is
            // false.
            if (response != null)
            {
                asynchResponseJson.put("radNumber", response.RadicationNumber);
                asynchResponseJson.put("process", response.WfClassDisplayName);
                asynchResponseJson.put("taskDisplayName", response.TaskDisplayName);
                asynchResponseJson.put("processing", true);
                asynchResponseJson.put("error", false);
            }
            else
            {
                // With no DTO the text fields are empty strings, and error separates a caught
                // lookup failure (true) from simply nothing running (false).
                asynchResponseJson.put("radNumber", "");
                asynchResponseJson.put("process", "");
                asynchResponseJson.put("taskDisplayName", "");
                asynchResponseJson.put("processing", false);
                asynchResponseJson.put("error", dbError);
            }

            JSONObject returnValueJson = new JSONObject();
            returnValueJson.put("asynchExecution", asynchResponseJson);

            return returnValueJson;
        }
    }
}
