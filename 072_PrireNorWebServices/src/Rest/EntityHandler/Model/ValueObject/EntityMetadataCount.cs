#region Header

// <summary>Value Object Entity Metadata Count</summary>

#endregion

#region Using

using System;

#endregion

namespace PrireNor.Web.Services.Rest.EntityHandler.Model.ValueObject
{
    /// <summary>
    /// Pairs an entity guid with a count. The empty constructor leaves Count at 0 and GuidEntity
    /// without an assigned value.
    /// </summary>
    public class EntityMetadataCount
    {
        #region Properties

        public Guid GuidEntity { get; set; }
        public int Count { get; set; }

        #endregion

        #region Constructor

        public EntityMetadataCount()
        {
        }
     
        #endregion
    }
}
