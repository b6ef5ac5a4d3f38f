#region Header

// <summary>Value Object Entity Admin</summary>

#endregion

#region Using

using System;
using System.Collections.Generic;

#endregion

namespace PrireNor.Web.Services.Rest.EntityHandler.Model.ValueObject
{
    /// <summary>
    /// Describes how an entity is shown and queried: its id, the attributes to display, the
    /// ordering attribute, the filter, the display attribute, and the names of the self-recursive
    /// and surrogate key attributes.
    /// </summary>
    public class EntityInformationVO
    {
        #region Properties

        /// <summary>
        /// IdEntity is 0 until set.
        /// </summary>
        private int _idEntity;
        public int IdEntity
        {
            get { return _idEntity; }
            set { _idEntity = value; }
        }

        /// <summary>
        /// Starts as an empty list, so callers can add attribute names at once; the setter can
        /// still replace it with null.
        /// </summary>
        private List<string> _attributesToDisplay = new List<string>();
        public List<string> AttributesToDisplay
        {
            get { return _attributesToDisplay; }
            set { _attributesToDisplay = value; }
        }

        /// <summary>
        /// The string properties have no initializer and stay null until set, so consumers must
        /// handle null as well as empty values.
        /// </summary>
        private string _orderAttrib;
        public string OrderAttrib
        {
            get { return _orderAttrib; }
            set { _orderAttrib = value; }
        }

        private string _filter;
        public string Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }

        private string _displayAttrib;
        public string DisplayAttrib
        {
            get { return _displayAttrib; }
            set { _displayAttrib = value; }
        }

        /// <summary>
        /// Show the attribute name of self recursive relation
        /// </summary>
        private string _selfRecursiveAttribName;
        public string SelfRecursiveAttribName
        {
            get { return _selfRecursiveAttribName; }
            set { _selfRecursiveAttribName = value; }
        }

        /// <summary>
        /// Gets or Sets the surrogate key attribute name to compare if hierarchy attributes coincides with it.
        /// </summary>
        private string _surrogateKeyName;
        public string SurrogateKeyName
        {
            get { return _surrogateKeyName; }
            set { _surrogateKeyName = value; }
        }

        #endregion 
    }
}
