using System;
using PrireNor.Rules;

namespace PrireNor.WFES
{
    /// <summary>
    /// This class represents a Task Output which is used for Intermediate branching task.
    /// </summary>
    public class CTaskOutput
    {
        #region Variables

        private int iId;
        private String sName;
        private String sDisplayName;
        private Boolean bIsElse;
        private IRule rule;
        private CTransition transition;
        /// <summary>
        /// Never assigned or read in this class.
        /// </summary>
        private bool disposed;

        #endregion Variables

        #region Properties

        public int Id
        {
            get { return iId; }
        }

        public String Name
        {
            get { return sName; }
        }

        public String DisplayName
        {
            get { return sDisplayName; }
        }

        public Boolean IsElse
        {
            get { return bIsElse; }
        }

        public IRule Rule
        {
            get { return rule; }
        }

        public CTransition Transition
        {
            get { return transition; }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        ///  Constructor
        /// </summary>
        /// <param name="iId">index</param>
        /// <param name="sName">Output name</param>
        /// <param name="sDisplayName">Output Display Name</param>
        /// <param name="bIsElse">Output is 'Else'</param>
        /// <param name="iRuleId">Output rule</param>
        /// <param name="transition">Output transition</param>
        public CTaskOutput(int iId, String sName, String sDisplayName, Boolean bIsElse,
            Guid iRuleId, CTransition transition)
        {
            this.iId = iId;
            this.sName = sName;
            this.sDisplayName = sDisplayName;
            this.bIsElse = bIsElse;            
            // The rule is resolved once, at construction, from the id; later changes to the rule
            // manager are not seen by this output, and whatever getRule returns for an unknown id
            // is stored as is.
            this.rule = CRuleManager.getRule(iRuleId);
            // The transition passed in is stored by reference, and its TaskOutput is not set here,
            // so the link back from transition to output must be made by the caller.
            this.transition = transition;
        }

        #endregion Constructors
    }
}
