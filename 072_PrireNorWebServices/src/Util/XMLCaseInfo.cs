/*
 * Writes a case summary as a CaseInfo XML element through a render context: case ids and number,
 * the solution date, a Creator element, an optional Activity element and a Process element. Render
 * is the only entry point; it calls the private render methods in that fixed order, and each of
 * them opens and closes its own element inside CaseInfo.
 */
using PrireNor.Render.JQuery.View;
using PrireNor.Render.View.Xml;
using XMLRenderContext = PrireNor.Render.View.Xml.XMLRenderContext;
using PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject;

namespace PrireNor.Web.Services.Util
{
    internal class XMLCaseInfo
    {
        /// <summary>
        /// The summary is read at render time, so changes made to it between construction and
        /// Render appear in the output.
        /// </summary>
        private readonly CaseSummary caseSummary;

        public XMLCaseInfo(CaseSummary caseSummary)
        {
            this.caseSummary = caseSummary;
        }

        /// <summary>
        /// Each StartElement is paired with an EndElement, so the child elements are closed before
        /// CaseInfo ends.
        /// </summary>
        public void Render(XMLRenderContext renderContext)
        {
            renderContext.StartElement("CaseInfo");

            renderContext.WriteSingleElement("IdCase", System.Convert.ToString(caseSummary.IdCase));
            // The work item id is written only when the case has exactly one current state; with
            // zero or several it is left out.
            if (caseSummary.CurrentState.Count == 1)
            {
                renderContext.WriteSingleElement("IdWorkItem", System.Convert.ToString(caseSummary.CurrentState[0].IdWorkitem));
            }

            renderContext.WriteSingleElement("CaseNumber", System.Convert.ToString(caseSummary.CaseNumber));

            // The date goes through XMLUtil with the DateTime data type rather than a plain
            // ToString, so the format matches other XML date output.
            renderContext.WriteSingleElement("SolutionDate", XMLUtil.FormatToXML(caseSummary.SolutionDate, Prirenor.DA.Defs.EDataType.DateTime));

            // No null check is made on the creator here, unlike the task summary.
            this.RenderUserSummary(renderContext, caseSummary.CreatedBy);

            // The same single-state rule decides whether the Activity element appears.
            if (caseSummary.CurrentState.Count == 1)
            {
                this.RenderTaskSummary(renderContext, caseSummary.CurrentState[0]);                
            }
            this.RenderProcessSummary(renderContext, caseSummary.ProcessSummary);            
            
            renderContext.EndElement();
        }

        private void RenderUserSummary(XMLRenderContext renderContext, CreatedBy creatorSummary)
        {
            renderContext.StartElement("Creator");

            renderContext.WriteSingleElement("Id", System.Convert.ToString(creatorSummary.Id));
            renderContext.WriteSingleElement("UserName", creatorSummary.UserName);
            renderContext.WriteSingleElement("Domain", creatorSummary.Domain);
            renderContext.WriteSingleElement("FullName", creatorSummary.Name);

            renderContext.EndElement();
        }

        private void RenderTaskSummary(XMLRenderContext renderContext, WorkItemInfo taskSummary)
        {
            // A null work item writes no Activity element at all rather than an empty one.
            if (taskSummary != null)
            {
                renderContext.StartElement("Activity");

                renderContext.WriteSingleElement("Id", System.Convert.ToString(taskSummary.IdTask));
                renderContext.WriteSingleElement("Name", taskSummary.TskName);
                renderContext.WriteSingleElement("DisplayName", taskSummary.TskDisplayName);
                renderContext.WriteSingleElement("Description", taskSummary.TskDescription);
                renderContext.WriteSingleElement("HelpText", taskSummary.TskHelpText);
                renderContext.WriteSingleElement("HelpURL", taskSummary.TskHelpUrl);
                // The boolean is written with ToString, giving "True" or "False".
                renderContext.WriteSingleElement("AllowsReassign", taskSummary.AllowsReassign.ToString());

                renderContext.EndElement();
            }
        }

        private void RenderProcessSummary(XMLRenderContext renderContext, ProcessSummary summary)
        {
            renderContext.StartElement("Process");
            renderContext.WriteSingleElement("Id", System.Convert.ToString(summary.Id));
            renderContext.WriteSingleElement("Name", summary.Name);
            renderContext.WriteSingleElement("DisplayName", summary.DisplayName);
            renderContext.WriteSingleElement("Description", summary.Description);
            renderContext.WriteSingleElement("HelpText", summary.HelpText);
            renderContext.WriteSingleElement("HelpURL", summary.HelpURL);
            // Numeric ids are converted with Convert.ToString before being written as element
            // text.
            renderContext.WriteSingleElement("IdWFClass", System.Convert.ToString(summary.IdWfClass));
            renderContext.WriteSingleElement("IdCategory", System.Convert.ToString(summary.IdCategory));
            renderContext.EndElement();     
        }
    }
}
