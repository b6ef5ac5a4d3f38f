/*
 * Serializable, read-only record of a workflow: a numeric id, a version string and a GUID, all
 * fixed by the constructor with no validation.
 */
using System;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    [Serializable]
    public class WorkflowCompleteVO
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
        public Guid GuidWorkflow
        {
            get { return guidWorkflow; }
        } 
        #endregion

        private int id;
        private string wfVersion;
        private Guid guidWorkflow;

        /// <summary>
        /// idWorkflow is exposed as Id and guid as GuidWorkflow. There are no setters, so changing
        /// any value needs a new instance.
        /// </summary>
        public WorkflowCompleteVO(int idWorkflow, string wfVersion, Guid guid)
        {
            this.id = idWorkflow;
            this.wfVersion = wfVersion;
            this.guidWorkflow = guid;
        }

    }
}
