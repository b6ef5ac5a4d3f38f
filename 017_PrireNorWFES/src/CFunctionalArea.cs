/*
 * Holds one functional area as a read-only record. The constructor sets id, name, display name and
 * description once, and the four properties only read them back, with no setters.
 */
using PrireNor.Defs;

namespace PrireNor.WFES
{
    /// <summary>
    /// represents one available functional area.
    /// </summary>
    public class CFunctionalArea
    {
        /// <summary>
        /// Only the four-argument constructor writes these fields, and nothing else in the class
        /// changes them.
        /// </summary>
        int iId;
        string sName;
        string sDisplayName;
        string sDescription;
        
        #region IBIZAGI_FunctionalArea Members

        /// <summary>
        /// Id
        /// </summary>
        public int Id
        {
            get
            {
                return iId;
            }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get
            {
                return sName;
            }
        }

        /// <summary>
        /// DisplayName
        /// </summary>
        public string DisplayName
        {
            get
            {
                return sDisplayName;
            }
        }

        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            get
            {
                return sDescription;
            }
        }

        #endregion

        #region constructors

        /// <summary>
        /// No field is assigned here, so the id stays 0 and all three strings stay null.
        /// </summary>
        public CFunctionalArea()
        { 
        
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="iId">id</param>
        /// <param name="sName">name</param>
        /// <param name="sDisplayName">display name</param>
        /// <param name="sDescription">description</param>
        public CFunctionalArea(int iId,
                                string sName,
                                string sDisplayName,
                                string sDescription)
        {
            // Strings are stored as passed, so null or empty values reach the properties
            // unchanged.
            this.iId = iId;
            this.sName = sName;
            this.sDisplayName = sDisplayName;
            this.sDescription = sDescription;
        }

        #endregion
    }
}
