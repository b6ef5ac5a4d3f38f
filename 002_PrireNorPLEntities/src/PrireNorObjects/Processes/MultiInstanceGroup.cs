/*
 * Maps the BAMultiInstanceGroup metadata table. Each row belongs to one MultiInstanceProperty,
 * carries a GroupOrder number and stores an XPath lob exposed through
 * MultiInstanceGroupXpathVOWrapper.
 */
using System;
using System.Xml.Serialization;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceGroupXPath.VOs;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{

    /// <summary>
    /// This class is the PL wrapper for the table BAMultiInstanceGroup.
    /// </summary>
    [Table("BAMultiInstanceGroup", TableContentType.Metadata)]
    public abstract class MultiInstanceGroup			
    {
        #region Columns Mapping

        [Column("idMultiInstanceGroup", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }

        /// <summary>
        /// Required link to the owning MultiInstanceProperty, marked as a multiple-relation owner.
        /// </summary>
        [Column("idMultiInstanceProperty", CanBeNull = false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract MultiInstanceProperty MultiInstanceProperty { get; set; }

        /// <summary>
        /// A non-null int; nothing in this class enforces uniqueness or range.
        /// </summary>
        [Column("GroupOrder", CanBeNull = false)]
        public abstract int GroupOrder { get; set; }

        /// <summary>
        /// Getter only. The wrapper pairs the group with MultiInstanceGroupXPathVO and
        /// MultiInstanceGroupXPathManagerVO to read and write the xpath column.
        /// </summary>
        [Column("xpath", CanBeNull = false)]
        public abstract MultiInstanceGroupXpathVOWrapper Xpath { get; }

        [TypeColumn("Guid")]
        [Column("guidMultiInstanceGroup", CanBeNull = false)]
        public abstract Guid Guid { get; set; }

        [Column("dplyMultiInstanceGroup", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }

        #endregion
    }

}
