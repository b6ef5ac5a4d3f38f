using System;
using PrireNor.Defs;

namespace PrireNor.WFES
{
    /// <summary>
    /// allows the hability to register a rule for be executed in every case for this
    /// application 
    /// </summary>
    public class CCaseManagerRule:IDisposable
    {
        private int iId;

        /// <summary>
        /// id for this rule
        /// </summary>
        public int Id
        {
            get
            {
                return iId;
            }
        }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="iId">application id</param>
        public CCaseManagerRule(int iId, int iRuleId)
        {
            // Only the first argument is kept; iRuleId is accepted but not stored.
            this.iId = iId;
        }

        #region IDisposable Members

        private bool disposed = false;
        
        /// <summary>
        /// release all the resource used in this component
        /// </summary>
        public void Dispose()
        {
            // The flag makes repeated Dispose calls harmless; there are no resources to release.
            if (!disposed)
            {
                disposed = true;
            }
        }

        #endregion
    }
}
