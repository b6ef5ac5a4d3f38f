#region Header

// <summary>Value Object Entity Businness Key</summary>

#endregion

#region Using

using System.Collections.Generic;

#endregion

namespace PrireNor.Web.Services.Rest.EntityHandler.Model.ValueObject
{
    /// <summary>
    /// Holds the values of an entity's business key as untyped objects. KeyValues is null until
    /// assigned, because the list has no initializer.
    /// </summary>
    public class EntityBusinessKey
    {
        #region Properties

        private List<object> _list;
        public List<object> KeyValues
        {
            get { return _list; }
            set { _list = value; }
        }

        #endregion
    }
}
