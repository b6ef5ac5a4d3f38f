using System;
using System.Collections;

namespace PrireNor.WFES
{
    public class CCurrentAssignee
    {
        private long _idWorkitem;
        private ArrayList alCurrentAssignees;

        /// <summary>
        /// Get or Set idWorkitem by flow is begun
        /// </summary>
        public long IdWorkitem
        {
            get { return _idWorkitem; }
            set { _idWorkitem = value; }
        }

        /// <summary>
        /// List of CWorkflowEngine.CCurrentAssignee
        /// </summary>
        public ArrayList CurrentAssignees
        {
            get { return alCurrentAssignees; }
            set { alCurrentAssignees = value; }
        }

        /// <summary>
        /// Default Constructor without parameters
        /// </summary>
        public CCurrentAssignee()
        {
            alCurrentAssignees = new ArrayList();
        }

        /// <summary>
        /// Constructor that have a IdWorkitem parameter
        /// </summary>
        /// <param name="idWorkitem">New IdWorkitem</param>
        public CCurrentAssignee(long idWorkitem)
        {
            _idWorkitem = idWorkitem;
            alCurrentAssignees = new ArrayList();
        }

        /// <summary>
        /// Constructor of class
        /// </summary>
        /// <param name="idWorkitem">New IdWorkitem</param>
        /// <param name="alCurrentAssignees">List of CWorkflowEngine.CCurrentAssignee</param>
        public CCurrentAssignee(long idWorkitem, ArrayList alCurrentAssignees)
        {
            _idWorkitem = idWorkitem;
            // The given list is kept as it is, not copied; changes made by the caller show up
            // here. A null list makes addAssignee throw.
            this.alCurrentAssignees = alCurrentAssignees;
        }

        /// <summary>
        /// Add one assignee (idUser) in list of Assignees
        /// </summary>
        /// <param name="iAssigneeId">New assignee id user</param>
        public void addAssignee(int iAssigneeId)
        {
            // Duplicate ids are ignored, so each assignee appears at most once in the list.
            if (!alCurrentAssignees.Contains(iAssigneeId))
            {
                alCurrentAssignees.Add(iAssigneeId);
            }
        }


        /// <summary>
        /// Empties the list while keeping the same ArrayList instance.
        /// </summary>
        public void clearAssignees()
        {
            alCurrentAssignees.Clear();
        }
    }
}
