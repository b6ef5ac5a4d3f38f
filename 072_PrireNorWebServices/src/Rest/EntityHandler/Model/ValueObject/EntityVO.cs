#region Header

// <summary>Value Object Entity</summary>

#endregion

#region Using

using System;
using System.Collections.Generic;

#endregion

namespace PrireNor.Web.Services.Rest.EntityHandler.Model.ValueObject
{
    /// <summary>
    /// Values starts empty and is keyed by attribute display name. A repeated display name would
    /// clash in the dictionary.
    /// </summary>
    public class EntityVO
    {
        #region Properties

        private Dictionary<string, object> _values = new Dictionary<string, object>();
        /// <summary>
        /// Values to be loaded, the key represents the attribute DisplayName text and object represents the display value
        /// </summary>
        public Dictionary<string, object> Values
        {
            get { return _values; }
            set { _values = value; }
        }

        /// <summary>
        /// Defaults to 0 when it is not set.
        /// </summary>
        private long _surrogateKeyValue;
        public long SurrogateKeyValue
        {
            get { return _surrogateKeyValue; }
            set { _surrogateKeyValue = value; }
        }

        #endregion
    }
}
