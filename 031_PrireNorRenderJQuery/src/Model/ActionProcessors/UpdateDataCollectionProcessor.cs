/*
 * Finds the first request value that describes a grid result, an upload-grid result or a
 * master-detail collection. It passes that value with the current scope context to an
 * UpdateControlProcessorFactory. A value counts only when its DataType is one of those three
 * prefixes and its runtime type is exactly the class paired with that prefix. When no value
 * matches, the request passes through with tracing only.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;

using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Controls;


namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// Handles to update a collection data from the forms controls
    /// </summary>
    class UpdateDataCollectionProcessor : ActionHandler
    {
        //Trace
        private static RenderTrace log = new RenderTrace(typeof(UpdateDataCollectionProcessor));

        /// <summary>
        /// Process the update data collection operation
        /// </summary>
        /// <param name="requestInfo">Request information</param>
        /// <returns></returns>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            // Begin
            log.LogParameters("ProcessAction", requestInfo);

            //Check received parameters:
            if (requestInfo == null)
                throw new PrireNorArgumentNullException("requestInfo", this.GetType().Name, "ProcessAction");

            ScopeContext context = requestInfo.RequestContext.CurrentScopeContext;
            IScopeable scope = context.CurrentScope;

            //Get parameters
            // Types of the valuesTo send to the update
            Dictionary<string, Type> parametres = new Dictionary<string, Type>();
            // Each prefix is paired with the exact transfer type it must arrive as. For example, a
            // master-detail item that arrives as a plain ValueTO is not selected.
            parametres.Add(XPathConstant.PREFIX_XPATH_GRIDRESULT, typeof(ValueTO));
            parametres.Add(XPathConstant.PREFIX_XPATH_UPLOADGRIDRESULT, typeof(GridFileControlTO));
            parametres.Add(XPathConstant.PREFIX_XPATH_MASTERDETAIL, typeof(ExpandedGridControlTO));

            // Find returns the first match in list order, so only one collection is updated per
            // request even if several are sent. Comparing GetType for equality also excludes
            // subclasses of the paired type.
            IValueTO value = requestInfo.RequestData.Find(dataItem =>
                dataItem.HasType() && parametres.TryGetValue(dataItem.DataType, out Type type) && type == dataItem.GetType()
            );

            // The default for this reference type is null, so this checks whether Find returned a
            // match.
            if (value != default)
            {
                log.LogVariable("dataType", value.DataType);

                //Make the updates
                UpdateControlProcessorFactory updateControlProcessorFactory = new UpdateControlProcessorFactory();

                // All three branches make the same call with the same arguments, so any matched
                // value reaches the factory the same way.
                if (value.DataType == XPathConstant.PREFIX_XPATH_MASTERDETAIL)
                {
                    updateControlProcessorFactory.UpdateControlTo(context,value);
                }
                else
                if (value.DataType == XPathConstant.PREFIX_XPATH_GRIDRESULT)
                {
                    updateControlProcessorFactory.UpdateControlTo(context, value);
                }
                else
                if (value.DataType == XPathConstant.PREFIX_XPATH_UPLOADGRIDRESULT)
                {
                    updateControlProcessorFactory.UpdateControlTo(context, value);
                }

              
                
            }

            // Finish
            log.LogReturnValue("ProcessAction", requestInfo);

            return requestInfo;
        }
    }
}
