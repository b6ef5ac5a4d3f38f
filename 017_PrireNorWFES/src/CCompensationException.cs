/*
 * Defines the compensation exception, which can carry the CWorkItem involved. Every constructor
 * sets the prefix to the numeric value 22 cast to EPrefix. The error code is
 * CXsCompensationException in the parameterless constructor, set directly, and in the
 * inner-exception constructor, set through the base call. The work-item-only constructor leaves
 * the code at whatever the base default is.
 */
using PrireNor.Defs;
using System;

namespace PrireNor.WFES
{
    /// <summary>
    /// Class to define compensation exceptions
    /// </summary>
    [Serializable()]
    public class CCompensationException : PrireNor.Defs.BaseException
    {
        /// <summary>
        /// Backing field for workItem; it stays null unless a work-item constructor or the setter
        /// supplies a value.
        /// </summary>
        private CWorkItem m_workItem;

        public CWorkItem workItem
        {
            get
            {
                return m_workItem;
            }
            set
            {
                m_workItem = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CCompensationException()
            :base()
        {
            this.Prefix = (PrireNor.Defs.BaseApplicationException.EPrefix)22;
            this.codError = System.Convert.ToInt32(PrireNor.Defs.BaseApplicationException.ENumberError.CXsCompensationException);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="workItem">The compensable work item</param>
        public CCompensationException (CWorkItem workItem)
            : base()
        {
            this.workItem = workItem;
            this.Prefix = (PrireNor.Defs.BaseApplicationException.EPrefix)22;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="workItem">The compensable work item</param>
        public CCompensationException(CWorkItem workItem, Exception innerException)
            : base(BaseApplicationException.ENumberError.CXsCompensationException, "", innerException)
        {
            this.workItem = workItem;
            this.Prefix = (PrireNor.Defs.BaseApplicationException.EPrefix)22;
        }
    }    
}
