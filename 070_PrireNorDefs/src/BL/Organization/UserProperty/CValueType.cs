using System;
using Prirenor.UtilCommon;
using Newtonsoft.Json;

namespace PrireNor.Defs.BL.Organization.UserProperty
{
    /// <summary>
    /// Container of user property value. This is used by CEntityInstanceValueNameTO to mantain data
    /// normalization.
    /// </summary>
    [Serializable]
    public class CValueType
    {
        /// <summary> The real value </summary>
        private object m_oInternalValue;

        /// <summary> Read/write for the field InternalValue. </summary>
        public object InternalValue
        {
            get { return m_oInternalValue; }
            set
            {
                // UtilCommons.IsNull decides which inputs are stored as null; everything else is
                // stored unchanged.
                if (UtilCommons.IsNull(value)) m_oInternalValue = null;
                else m_oInternalValue = value;
            }
        }
        /// <summary>
        /// This parameterless constructor is private, so normal code cannot use it and must supply
        /// a value.
        /// </summary>
        private CValueType() { }

        /// <summary> Constructor. </summary>
        /// <param name="oVal"> The value. </param>
        public CValueType(object oVal)
        {
            if (UtilCommons.IsNull(oVal)) m_oInternalValue = null;
            else m_oInternalValue = oVal;
        }
    }
}
