/*
 * Serializable, read-only pair of a workflow id and its version string, set once by the
 * constructor. Unlike WorkflowCompleteVO, it carries no GUID.
 */
using System;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    [Serializable]
    public class WorkflowVO
    {
        #region Properties

        public int Id
        {
            get { return id; }
        }

        public string WorkflowVersion
        {
            get { return wfVersion; }            
        } 

        #endregion

        private int id;
        private string wfVersion;

        /// <summary>
        /// Values are stored as passed; a null version string is kept as null.
        /// </summary>
        public WorkflowVO(int idWorkflow, string wfVersion)
        {
            this.id = idWorkflow;
            this.wfVersion = wfVersion;
        }

    }
}
