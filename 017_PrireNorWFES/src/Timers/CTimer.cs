/*
 * Holds a timer definition: an id, an interval, a schedule type, a recurring flag and the rule
 * that CRuleManager returns for a rule id when the timer is built. Every field is set only in a
 * constructor and read through get-only properties, so an instance does not change after creation.
 */
using Prirenor.UtilCommon.Scheduler;
using PrireNor.Defs;
using Prirenor.UtilCommon.Scheduler.Enum;


namespace PrireNor.WFES.Timers
{
    /// <summary>
    /// CTimer
    /// </summary>
    public class CTimer
    {
        #region Variables

        private int iId;
        private int iInterval;
        private PrireNor.Rules.IRule rule;
        private SchType schType;
        private bool schRecurring;

        #endregion

        #region Properties

        public int id
        {
            get
            {
                return iId;
            }
        }

        public int Interval
        {
            get
            {
                return iInterval;
            }
        }

        public PrireNor.Rules.IRule Rule
        {
            get
            {
                return rule;
            }
        }


        public SchType SchType
        {
            get
            {
                return schType;
            }
        }


        public bool Recurring
        {
            get
            {
                return schRecurring;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// CTimer
        /// </summary>
        public CTimer(int iId, int iIdRule, int iInterval, SchType schType)
        {
            this.iId = iId;
            this.iInterval = iInterval;
            // Only the rule object returned for the id is kept; the rule id itself is not stored
            // on the timer.
            this.rule = PrireNor.Rules.CRuleManager.getRule(iIdRule);
            this.schType = schType;

        }

        /// <summary>
        /// Same as the four-argument constructor but also sets the recurring flag, which the other
        /// constructor leaves at false.
        /// </summary>
        public CTimer(int iId, int iIdRule, int iInterval, SchType schType, bool Recurring)
        {
            this.iId = iId;
            this.iInterval = iInterval;
            this.rule = this.rule = PrireNor.Rules.CRuleManager.getRule(iIdRule);
            this.schType = schType;            
            this.schRecurring = Recurring;

        }

        #endregion





    }

}
