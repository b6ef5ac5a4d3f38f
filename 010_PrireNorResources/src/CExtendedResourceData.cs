using System;

namespace PrireNor.Resources {
    /// <summary>
    /// Stores extended resource data
    /// </summary>
    public class CExtendedResourceData
    {
        #region Attribute Definitions
        /// <summary>
        /// Immutable after construction; there are no setters on this type.
        /// </summary>
        private int m_iIdExtendedResourceData;
        private CLanguage m_language;
        /// <summary>
        /// Links the value to a named resource, so the pair of metadata and language identifies one
        /// translation.
        /// </summary>
        private CExtendedResourceMetadata m_extendedResourceMetadata;
        /// <summary>
        /// Stored exactly as given, including null or empty, with no trimming or validation.
        /// </summary>
        private string m_sResourceValue;
        #endregion

        #region Properties

        /// <summary>
        /// Extended resource identifier
        /// </summary>
        public int IdExtendedResourceData
        {
            get { return m_iIdExtendedResourceData; }
        }

        /// <summary>
        /// Resource language
        /// </summary>
        public CLanguage language
        {
            get { return m_language; }
        }

        /// <summary>
        /// Metadata of the resource
        /// </summary>
        public CExtendedResourceMetadata MetaData
        {
            get { return m_extendedResourceMetadata; }
        }

        /// <summary>
        /// Resource value
        /// </summary>
        public string Value
        {
            get { return m_sResourceValue; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for extended resource data
        /// </summary>
        /// <param name="iIdExtendedResourceData">Extended resource data identifier</param>
        /// <param name="language">Language</param>
        /// <param name="metadata">Resource</param>
        /// <param name="sResourceValue">Resource value</param>
        public CExtendedResourceData(int iIdExtendedResourceData, CLanguage language, 
                            CExtendedResourceMetadata metadata, string sResourceValue)
        {
            this.m_iIdExtendedResourceData = iIdExtendedResourceData;
            this.m_language = language;
            this.m_extendedResourceMetadata = metadata;
            this.m_sResourceValue = sResourceValue;
        }
        #endregion
    }
}
