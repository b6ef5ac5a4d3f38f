using System;
using PrireNor.Defs;
using System.Collections.Generic;

namespace PrireNor.WFES
{
	/// <summary>
	/// Summary description for CSubProcessException.
	/// </summary>
	public class CSubProcessException : BaseException
	{

        /// <summary>
        /// Holds the work item whose task requires a child process; it is null when the
        /// parameterless constructor is used.
        /// </summary>
        private CWorkItem m_workItem;

        /// <summary>
        /// Represents the workItem that started the new case. 
        /// <para>PROPERTY used as setter {@a CWorkItem}</para>
        /// <para>PROPERTY used as getter {@a CWorkItem}</para>
        /// </summary>        
        public CWorkItem workItem
        {
            get { return m_workItem; }            
            set { m_workItem = value; }
        }        
        //State of the transitions that new case must start with

        private List<int> m_iTransitions = new List<int>();
        /// <summary>
        /// Represent the transition id where a new subProcess could start
        /// <para>PROPERTY uses as setter {@a int}</para>
        /// <para>PROPERTY uses as getter {@a int}</para>
        /// </summary>        
        public List<int> TransitionIds
        {
            get { return m_iTransitions; }
            set { m_iTransitions = value; }
        }        

        /// <summary>
        /// Constructor of SubProcess Exception
        /// </summary>
        public CSubProcessException()
            : base()
        {
            // Only this constructor sets codError; the other constructors leave it at whatever the
            // base constructor assigns.
            this.Prefix = BaseApplicationException.EPrefix.WFES;

            this.codError = Convert.ToInt32(BaseApplicationException.ENumberError.ERR_EXCEPTION_CREATING_SUBPROCESS);
        }


        /// <summary>
        /// Constructor of SubProcess Exception
        /// </summary>
        /// <param name="workItem">WorkItem that generates the exception</param>
        public CSubProcessException(CWorkItem workItem) : base()
        {
            this.workItem = workItem;            
            this.Prefix = BaseApplicationException.EPrefix.WFES;
        }

        /// <summary>
        /// Constructor of SubProcess Exception
        /// </summary>
        /// <param name="workItem">WorkItem that generates the exception</param>
        /// <param name="iTransition">Transition id where a CWorkItem should start</param>
        public CSubProcessException(CWorkItem workItem, List<int> iTransition) : base()
        {
            // Keeps the caller's list itself rather than a copy, so later changes to that list are
            // visible through TransitionIds; passing null makes TransitionIds null.
            m_iTransitions = iTransition;

            this.workItem = workItem;            

            this.Prefix = BaseApplicationException.EPrefix.WFES;
        }


        /// <summary>
        /// Constructor of SubProcess Exception
        /// </summary>
        /// <param name="workItem">WorkItem that generates the exception</param>
        /// <param name="innerException">The inner Exception</param>
        public CSubProcessException(CWorkItem workItem, Exception innerException)
            : base(BaseApplicationException.ENumberError.ERR_EXCEPTION_CREATING_SUBPROCESS, "", innerException)
        {
            // The error number and the inner exception travel to the base constructor; Prefix is
            // still set here, as in the other constructors.
            this.workItem = workItem;

            this.Prefix = BaseApplicationException.EPrefix.WFES;
        }
	}
}
