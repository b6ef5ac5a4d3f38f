using System;
using PrireNor.Defs;

namespace PrireNor.WFES
{
    /// <summary>
    /// represent a object phase all the data that an activity has
    /// </summary>
    public class CPhase
    {
        /// <summary>
        /// Every field except guidPhase is fixed at construction and has no setter.
        /// </summary>
        int iId;
        string sName;
        string sDisplayName;
        string sDescription;
        string sHelpText;
        PrireNor.Defs.EPhaseType phaseType;
        /// <summary>
        /// The guid is not part of the constructor; it stays Guid.Empty until GuidPhase is
        /// assigned.
        /// </summary>
        Guid guidPhase;


        #region IBIZAGI_Phase Members

        /// <summary>
        /// Id phase
        /// </summary>
        public int Id
        {
            get
            {
                return iId;
            }
        }

        /// <summary>
        /// Phase name
        /// </summary>
        public string Name
        {
            get
            {
                return sName;
            }
        }

        /// <summary>
        /// Phase display name
        /// </summary>
        public string DisplayName
        {
            get
            {
                return sDisplayName;
            }
        }

        /// <summary>
        /// Phase description
        /// </summary>
        public string Description
        {
            get
            {
                return sDescription;
            }
        }

        /// <summary>
        /// Phase help text
        /// </summary>
        public string HelpText
        {
            get
            {
                return sHelpText;
            }
        }
        /// <summary>
        /// Phase Type, is a attribute from phase type collection.        
        /// </summary>
        public PrireNor.Defs.EPhaseType PhaseType
        {
            get
            {
                return this.phaseType;
            }
        }
        /// <summary>
        /// guid phase to use
        /// </summary>
        public Guid GuidPhase
        {
            get { return guidPhase; }
            // GuidPhase is the only member that can change after construction.
            set { guidPhase = value; }
        }
        #endregion

        #region constructors

        /// <summary>
        /// The parameterless constructor leaves Id at 0, strings null and PhaseType at the enum
        /// default value.
        /// </summary>
        public CPhase() { }

        /// <summary>
        /// constructor
        /// </summary>
        public CPhase(int iId,
                            string sName,
                            string sDisplayName,
                            string sDescription ,
                            string sHelpText,
                            PrireNor.Defs.EPhaseType phaseType)
        {
            // The values are taken as given with no validation, so a phase can be built with any
            // id and null text.
            this.iId = iId;
            this.sName = sName;
            this.sDisplayName = sDisplayName;
            this.sDescription = sDescription;
            this.sHelpText = sHelpText;
            this.phaseType = phaseType;
        }

        #endregion
    }
}
