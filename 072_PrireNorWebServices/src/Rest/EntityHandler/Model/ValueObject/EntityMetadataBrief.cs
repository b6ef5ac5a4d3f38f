#region Header

// <summary>Value Object Entity Metadata</summary>

#endregion

#region Using

using System;

#endregion

namespace PrireNor.Web.Services.Rest.EntityHandler.Model.ValueObject
{
    /// <summary>
    /// Minimal pair of an id and a display attribute. Id is 0 and DisplayAttrib is null until set.
    /// </summary>
    public class EntityMetadataBrief
    {
        #region Properties

        public int Id { get; set; }
        public string DisplayAttrib { get; set; }

        #endregion
    }
}
