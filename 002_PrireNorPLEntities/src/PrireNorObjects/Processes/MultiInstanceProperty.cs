using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceProperty.MultiInstanceLoopCardinality.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceProperty.MultiInstanceTargetXPath.VOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
    /// <summary>
    /// Class that represents a multi instance property
    /// </summary>
    [TableAttribute("BAMultiInstanceProperty", TableContentType.Undefined)]
    public abstract class MultiInstanceProperty
    {
        /// <summary>
        /// Represents the id for this multi instance property
        /// </summary>
        [Column("idMultiInstanceProperty",CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract Int32 Id { get; set; }

        /// <summary>
        /// Determinates if this instances should me executed in a sequential or parallel way
        /// </summary>
        [Column("sequential", CanBeNull = false)]
        public abstract Boolean IsSequential { get; set; }

        /// <summary>
        /// Returns the metadata object of this multi instance loop cardinality using xpath
        /// </summary>
        [Column("loopCardinalityXPath")]
        public abstract MultiInstanceLoopCardinalityVOWrapper LoopCardinalityXPath { get; }

        /// <summary>
        /// Determinates the amount of instances with fixed number
        /// </summary>
        [Column("loopCardinalityInt")]
        public abstract Int32? LoopCardinalityInt { get; set; }

        /// <summary>
        /// The multi instance type 
        /// </summary>
        [Column("loopCardinalityType", CanBeNull = false)]
        public abstract Int32 LoopCardinalityType { get; set; }

        /// <summary>
        /// Determinates what collection is used to order
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("orderByAttrib")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute OrderByAttrib { get; set; }
 
        /// <summary>
        /// Determinate how collection should be ordered (desc=0, asc=1)
        /// </summary>
        [Column("orderDirection")]
        public abstract Int32? OrderDirection { get; set; }

        /// <summary>
        /// Determinates if multi instance can clear previous data
        /// </summary>
        [Column("canClearPrevious", CanBeNull = false)]
        public abstract Boolean CanClearPrevious { get; set; }

        /// <summary>
        /// Gets the target xpath wrapper
        /// </summary>
        [Column("targetXPath", CanBeNull = false)]
        public abstract MultiInstanceTargetXPathVOWrapper TargetXPath { get; }

        /// <summary>
        /// Gets or sets a guid used to sync objects in deployment time
        /// </summary>
        [Column("guidMultiInstanceProperty", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// Gets or Sets the deployment state of this Deploy.
        /// </summary>
        /// <value>
        /// An <see cref="System.Int32"/> value that identifies the deployment state of this Deploy.
        /// </value>
        [Column("dplyMultiInstanceProperty", CanBeNull = false)]
        public abstract Int32 DeploymentState { get; set; }

        /// <summary>
        /// Represents a multi instance group each one is particular
        /// </summary>
        [CompositionMultipleRelationParts(true, "idMultiInstanceProperty")]
        public abstract List<MultiInstanceGroup> MultiInstanceGroupList { get; set; }

        /// <summary>
        /// Represents the owner for this relation (owner)
        /// </summary>
        [CompositionSingleRelationOwner(true, "idMultiInstanceProperty")]
        public abstract Task TaskOwner { get; set; }

    }
}
