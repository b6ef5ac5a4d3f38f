using System;
using PrireNor.Defs;

namespace PrireNor.WFES
{
    /// <summary>
    /// This class represents a Transition between two process Tasks.
    /// </summary>
    public class CTransition
    {        
        #region Variables

        private int iId;
        private String sName;
        private String sDisplayName;
        /// <summary>
        /// Stored by the constructor but exposed by no property.
        /// </summary>
        private string sDescription;
        private int iTaskIdFrom;
        private int iTaskIdTo;
        private bool bIsDefaultOption;       

        private ETransitionType transitionType;

        /// <summary>
        /// Task Output associated with the Transition.
        /// </summary>
        private CTaskOutput taskOutput;

        /// <summary>
        /// Not set by either constructor, so it stays Guid.Empty until assigned through TransGuid.
        /// </summary>
        private Guid transGuid;

        #endregion Variables

        #region Properties

        /// <summary>
        /// Transition Id.
        /// </summary>
        public int Id
        {
            get { return iId; }
        }

        /// <summary>
        /// Transition name.
        /// </summary>
        public String Name
        {
            get { return sName; }
        }

        /// <summary>
        /// Transition Display Name.
        /// </summary>
        public String DisplayName
        {
            get { return sDisplayName; }
        }

        /// <summary>
        /// Source Task Index.
        /// </summary>
        public int TaskIdFrom
        {
            get { return iTaskIdFrom; }
        }

        /// <summary>
        /// Destination Task Index.
        /// </summary>
        public int TaskIdTo
        {
            get { return iTaskIdTo; }
        }

        /// <summary>
        /// Transition is Default Option.
        /// </summary>
        public bool IsDefaultOption
        {
            get { return bIsDefaultOption; }
        }

        /// <summary>
        /// Transition type.
        /// </summary>
        public ETransitionType TransitionType
        {
            get { return transitionType; }
        }        

        /// <summary>
        /// Task Output associated with this transition.
        /// </summary>
        public CTaskOutput TaskOutput
        {
            get { return taskOutput; }
            set { taskOutput = value; }
        }

        /// <summary>
        /// Transition Guid.   
        /// </summary>
        public Guid TransGuid
        {
            get { return transGuid; }
            set { transGuid = value; }
        }

        #endregion Properties

        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public CTransition()
        {

        }

        /// <summary>
        /// Constructor.            
        /// </summary>
        /// <param name="iId">Transition index</param>
        /// <param name="sName">Transition name</param>
        /// <param name="sDisplayName">Transition Display name</param>
        /// <param name="sDescription">Transition description</param>
        /// <param name="iTaskIdFrom">Source task index</param>
        /// <param name="iTaskIdTo">Destination task index</param>
        /// <param name="bIsDefaultOption">Is default option?</param>
        /// <param name="transitionType">Transition type</param>
        public CTransition(int iId, String sName, String sDisplayName, String sDescription, 
            int iTaskIdFrom, int iTaskIdTo, bool bIsDefaultOption, 
            ETransitionType transitionType)
        {
            this.iId = iId;
            this.sName = sName;
            this.sDisplayName = sDisplayName;
            this.sDescription = sDescription;
            // Source and destination indexes are stored without checking that they differ or refer
            // to existing tasks, so a transition may loop back to its own task.
            this.iTaskIdFrom = iTaskIdFrom;
            this.iTaskIdTo = iTaskIdTo;
            // Nothing here stops several transitions from the same task all being marked as the
            // default option.
            this.bIsDefaultOption = bIsDefaultOption;
            this.transitionType = transitionType;            

        }

        #endregion
    }
}
