using System;
using Prirenor.UtilCommon;

namespace PrireNor.Defs.BL.Organization.UserProperty
{
    /// <summary>
    /// Object that encapsulates a value and its name/display name
    /// </summary>
    [Serializable]
    public class CEntityInstanceValueNameTO
    {
        private CValueType m_oIdValue;
        private string m_sDisplayName;
        private bool m_bDisabled;

        private CValueType m_oIdParentValue;

        private CValueType m_oIdOrganization;

        private string _guid;

        /// <summary>
        /// Gets the value
        /// </summary>
        public object IdValue
        {
            // Every constructor creates m_oIdValue, so reading this does not hit a null wrapper.
            get { return m_oIdValue.InternalValue; }
        }

        /// <summary>
        /// Gets the display name of the value
        /// </summary>
        public string DisplayName
        {
            get { return m_sDisplayName; }
        }

        /// <summary>
        /// Gets whether or not the value must be shown but not selectable
        /// </summary>
        public bool Disabled
        {
            get { return m_bDisabled; }
        }

        /// <summary>
        /// Gets the parent value
        /// </summary>
        public object IdParentValue
        {
            get
            {
                // These wrappers are optional and are stored by reference, so a null one reads as
                // null.
                if (m_oIdParentValue == null) return null;
                return m_oIdParentValue.InternalValue;
            }
        }
        public object IdOrganization
        {
            get
            {
                if (m_oIdOrganization == null) return null;
                return m_oIdOrganization.InternalValue;
            }
        }
        /// <summary>
        /// Gets the Guid user property values.
        /// </summary>
        public string Guid
        {
            get { return _guid; }
        }
        /// <summary>
        /// Builds an instance of type CEntityInstanceValueNameTO with the given parameters
        /// </summary>		
        /// <param name="oIdValue">The value</param>        
        public CEntityInstanceValueNameTO(object oIdValue)
        {
            m_oIdValue = new CValueType(oIdValue);
            // Disabled stays false here and in the two-argument constructor.
            m_sDisplayName = null;
        }

        /// <summary>
        /// Builds an instance of type CEntityInstanceValueNameTO with the given parameters
        /// </summary>		
        /// <param name="oIdValue">The value</param>
        /// <param name="sDisplayName">The value display name</param>
        public CEntityInstanceValueNameTO(object oIdValue, string sDisplayName)
        {
            m_oIdValue = new CValueType(oIdValue);
            m_sDisplayName = sDisplayName;
        }

        /// <summary>
        /// Builds an instance of type CEntityInstanceValueNameTO with the given parameters
        /// </summary>		
        /// <param name="oIdValue">The value</param>
        /// <param name="sDisplayName">The value display name</param>
        /// <param name="bDisabled">Indicates whether or not the value must be shown but not selectable</param>
        public CEntityInstanceValueNameTO(object oIdValue, string sDisplayName, bool bDisabled)
        {
            m_oIdValue = new CValueType(oIdValue);
            m_sDisplayName = sDisplayName;
            m_bDisabled = bDisabled;
        }
        public CEntityInstanceValueNameTO(object oIdValue, string sDisplayName, bool bDisabled, CValueType oIdOrganization)
        {
            m_oIdValue = new CValueType(oIdValue);
            m_sDisplayName = sDisplayName;
            m_bDisabled = bDisabled;
            m_oIdOrganization = oIdOrganization;
        }
        /// <summary>
        /// Builds an instance of type CEntityInstanceValueNameTO with the given parameters
        /// </summary>		
        /// <param name="oIdValue">The value</param>
        /// <param name="sDisplayName">The value display name</param>
        /// <param name="oIdParentValue">The parent value</param>
        public CEntityInstanceValueNameTO(object oIdValue, string sDisplayName, CValueType oIdParentValue)
        {
            m_oIdValue = new CValueType(oIdValue);
            m_sDisplayName = sDisplayName;
            m_oIdParentValue = oIdParentValue;
        }

        /// <summary>
        /// Builds an instance of type CEntityInstanceValueNameTO with the given parameters
        /// </summary>		
        /// <param name="oIdValue">The value</param>
        /// <param name="sDisplayName">The value display name</param>
        /// <param name="oIdParentValue">The parent value</param>
        /// <param name="oIdOrganization">The organization Id</param>
        public CEntityInstanceValueNameTO(object oIdValue, string sDisplayName, CValueType oIdParentValue, CValueType oIdOrganization)
        {
            m_oIdValue = new CValueType(oIdValue);
            m_sDisplayName = sDisplayName;
            m_oIdParentValue = oIdParentValue;
            m_oIdOrganization = oIdOrganization;
        }

        /// <summary>
        /// Builds an instance of type CEntityInstanceValueNameTO with the given parameters
        /// </summary>		
        /// <param name="oIdValue">The value</param>
        /// <param name="sDisplayName">The value display name</param>
        /// <param name="oIdParentValue">The parent value</param>
        /// <param name="oIdOrganization">The organization Id</param>
        /// <param name="guid">store the guid of the entity instance</param>
        public CEntityInstanceValueNameTO(object oIdValue, string sDisplayName, CValueType oIdParentValue, CValueType oIdOrganization, string guid)
        {
            m_oIdValue = new CValueType(oIdValue);
            m_sDisplayName = sDisplayName;
            m_oIdParentValue = oIdParentValue;
            m_oIdOrganization = oIdOrganization;
            _guid = guid;
        }
    }
}
