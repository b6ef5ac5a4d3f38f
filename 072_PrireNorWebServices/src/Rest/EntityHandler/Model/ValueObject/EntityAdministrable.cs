#region Header

// <summary>Value Object Entity Administrable</summary>

#endregion

#region Using

using PrireNor.Web.Services.Rest.Base.ValueObject;

using System;

#endregion

namespace PrireNor.Web.Services.Rest.EntityHandler.Model.ValueObject
{
    /// <summary>
    /// Plain data holder for an entity's id, type, display name, content type, administrable flag,
    /// DplyEnt and GuidEnt. Every property is auto-implemented, so numbers default to 0, strings to
    /// null and the flag to false.
    /// </summary>
    public class EntityAdministrable
    {
        #region Properties

        public int IdEnt
        {
            get;
            set;
        }

        public int EntType
        {
            get;
            set;
        }


        public string EntDisplayName
        {
            get;
            set;
        }
        public int EntContentType
        {
            get;
            set;
        }

        public bool EntAdministrable
        {
            get;
            set;
        }

        public int DplyEnt
        {
            get;
            set;
        }

        /// <summary>
        /// GuidEnt holds the guid as a string rather than a Guid value, so its format is not
        /// checked when set.
        /// </summary>
        public string GuidEnt
        {
            get;
            set;
        }
        #endregion
    }
}
