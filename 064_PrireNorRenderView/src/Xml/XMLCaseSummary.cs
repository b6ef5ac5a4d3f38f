using Prirenor.DA.Defs;
using PrireNor.Render.Controls;
using System;

namespace PrireNor.Render.View.Xml
{
    /// <summary>
    /// Renders the CaseInfo block: case and work item ids, then the creator, activity and process
    /// summaries, in that order.
    /// </summary>
    [Serializable]
    public class XMLCaseSummary : XMLControl
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="XMLCaseSummary"/> class.
        /// </summary>
        /// <param name="control">The control.</param>
        public XMLCaseSummary(CaseSummary control) : base(control) {}
        #endregion

        #region Methods

        /// <summary>
        /// Renders the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Render(RenderContext context)
        {
            #region Rendering

            var renderContext = (XMLRenderContext)context;
            var caseInfo = (CaseSummary)this.Control;

            // The ids come from the response page rather than from the summary control, so the
            // context must hold a response with a page.
            renderContext.StartElement("CaseInfo");
            
            // Rendering Case Data
            renderContext.WriteSingleElement("IdCase", Convert.ToString(renderContext.Response.Page.IdCase));
            renderContext.WriteSingleElement("IdWorkItem", Convert.ToString(renderContext.Response.Page.IdWorkitem));
            renderContext.WriteSingleElement("RadicationNumber", Convert.ToString(caseInfo.RadicationNumber));
            // Date formatting is delegated to XMLUtil. A value that formats to blank drops the
            // element.
            renderContext.WriteSingleElement("SolutionDate", XMLUtil.FormatToXML(caseInfo.SolutionDate, EDataType.DateTime));

            // Rendering Creator Data
            this.RenderUserSummary(renderContext, caseInfo.CreatorInfo);

            // Rendering Task Summary
            this.RenderTaskSummary(renderContext, caseInfo.TaskInfo);

            // Rendering Process Summary
            this.RenderProcessSummary(renderContext, caseInfo.ProcessInfo);

            renderContext.EndElement();

            #endregion
        }

        #region PRIVATE FUNCTIONS
        /// <summary>
        /// Renders the user summary data
        /// </summary>
        /// <param name="renderContext">rendering context</param>
        /// <param name="creatorSummary">user info</param>
        private void RenderUserSummary(XMLRenderContext renderContext, CaseSummary.UserSummary creatorSummary)
        {
            // Rendering Creator Info
            renderContext.StartElement("Creator");
            // Precondition: creatorSummary is not null, because its fields are read directly.
            renderContext.WriteSingleElement("Id", Convert.ToString(creatorSummary.Id));
            renderContext.WriteSingleElement("UserName", creatorSummary.UserName);
            renderContext.WriteSingleElement("Domain", creatorSummary.Domain);
            renderContext.WriteSingleElement("FullName", creatorSummary.FullName);
            renderContext.EndElement();
        }

        /// <summary>
        /// Renders the task summary
        /// </summary>
        /// <param name="renderContext">rendering context</param>
        /// <param name="taskSummary">Task summary</param>
        private void RenderTaskSummary(XMLRenderContext renderContext, CaseSummary.TaskSummary taskSummary)
        {
            // Activity is always written. With a null summary it stays empty.
            renderContext.StartElement("Activity");
            //Render the standrd data
            this.RenderSummary(renderContext, taskSummary);
            //Render a special data
            if (taskSummary != null)
            {
                // Boolean ToString gives "True" or "False", so this element is always present when
                // the summary exists.
                renderContext.WriteSingleElement("AllowsReassign", taskSummary.AllowsReassign.ToString());
                renderContext.WriteSingleElement("WIEstimatedSolutionDate", XMLUtil.FormatToXML(taskSummary.WIEstimatedSolutionDate, EDataType.DateTime));
            }

            renderContext.EndElement();
        }

        /// <summary>
        /// Renders the process summary
        /// </summary>
        /// <param name="renderContext">Rendering context</param>
        /// <param name="processSummary">Process summary</param>
        private void RenderProcessSummary(XMLRenderContext renderContext, CaseSummary.ProcessSummary processSummary)
        {
            // Precondition: processSummary is not null, because its ids are read directly after
            // the shared fields.
            renderContext.StartElement("Process");

            //Render the standrd data
            this.RenderSummary(renderContext, processSummary);
            //Render a special data
            renderContext.WriteSingleElement("IdWFClass", processSummary.IdWFClass.ToString());
            renderContext.WriteSingleElement("IdCategory", processSummary.IdCategory.ToString());

            renderContext.EndElement();
        }
        /// <summary>
        /// Renders the standard summary data
        /// </summary>
        /// <param name="renderContext">Rendering context</param>
        /// <param name="summary">Summary object</param>
        private void RenderSummary(XMLRenderContext renderContext, CaseSummary.Summary summary)
        {
            // Shared fields for task and process summaries. A null summary writes nothing, and
            // each null or blank field is omitted on its own.
            if (summary != null)
            {
                
                renderContext.WriteSingleElement("Id", Convert.ToString(summary.Id));
                renderContext.WriteSingleElement("Name", summary.Name);
                renderContext.WriteSingleElement("DisplayName", summary.DisplayName);
                renderContext.WriteSingleElement("Description", summary.Description);
                renderContext.WriteSingleElement("HelpText", summary.HelpText);
                renderContext.WriteSingleElement("HelpURL", summary.HelpURL);
            }
        }
        #endregion

        #endregion
    }
}
