/*
 * Carries a workflow id and its version string as a serializable value whose fields are set once
 * by the constructor and only read afterwards.
 */
namespace PrireNor.BusinessEntities.Rules.Policies
{
    using System;
    using System.Data.Linq.Mapping;

    [Serializable()]
    public class WorkflowVO
    {
        private int id;

        private string wfVersion;

        public int Id
        {
            get { return this.id; }
        }

        public string WorkflowVersion
        {
            get { return this.wfVersion; }
        }

        /// <summary>
        /// The idWorkflow argument becomes Id; neither value is checked.
        /// </summary>
        public WorkflowVO(int idWorkflow, string wfVersion)
        {
            this.id = idWorkflow;
            this.wfVersion = wfVersion;
        }
    }
}
