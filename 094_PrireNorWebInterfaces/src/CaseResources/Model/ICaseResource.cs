using System;

namespace PrireNor.Web.Interfaces.CaseResources.Model
{
    /// <summary>
    /// Type of Case Resource
    /// </summary>
    public enum CaseResourceType
    {
        /// <summary>
        /// The numeric values are fixed explicitly, so reordering the members does not change what
        /// is stored; existing values must not be renumbered.
        /// </summary>
        DISCUSSION = 1,
        /// <summary>
        /// Comments belong to a discussion through their parent id.
        /// </summary>
        COMMENT = 2,
        /// <summary>
        /// Files are counted and paged per global parent.
        /// </summary>
        FILE = 3,
        /// <summary>
        /// Tags are listed per global parent.
        /// </summary>
        TAG = 4
    }

    /// <summary>
    /// Generic interface for all case resources
    /// </summary>
    public interface ICaseResource
    {
        /// <summary>
        /// Converts the resource into the business entity that the repository persists.
        /// </summary>
        Prirenor.BusinessEntities.CaseResources.BACaseResource CreateCaseResource();
    }
}
