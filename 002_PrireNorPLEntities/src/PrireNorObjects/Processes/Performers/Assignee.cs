using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Rules;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers
{
    /// <summary>
    /// Represents the definition and asssociation of a organization object with a initial data in the assignation process
    /// </summary>
    [TableAttribute("Assignee", TableContentType.Undefined)]
    public abstract class Assignee
    {
        /// <summary>
        /// Identifies the structure as an Identity
        /// </summary>
        [Column("idAssignee", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract Int32 Id { get; set; }

        /// <summary>
		/// Gets or Sets the assignation rule
		/// </summary>
        /// <value>
		/// An <see cref="Performers.AssignationRule"/> that connotes the
		/// rule used to apply the assignation.
		/// </value> 
		[Column("idAssigRule", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
		public abstract AssignationRule AssigRule { get; set; }
        
        /// <summary>
        /// Gets or Sets the role assigned in the assignation
        /// </summary>
        /// <value>
		/// An <see cref="Organizations.Role"/> that connotes the
		/// role used to apply the assignation.
		/// </value> 
        [Column("idRole")]
        [ReferenceRelationUsed(true)]
        public abstract Role Role { get; set; }
        
        /// <summary>
        /// Gets or Sets the skill assigned in the assignation
        /// </summary>
        /// <value>
		/// An <see cref="Organizations.Skill"/> that connotes the
		/// skill used to apply the assignation.
		/// </value> 
        [Column("idSkill")]
        [ReferenceRelationUsed(true)]
        public abstract Skill Skill { get; set; }
        
        /// <summary>
        /// Gets or Sets the position assigned in the assignation
        /// </summary>
        /// <value>
		/// An <see cref="Organizations.OrganizationPosition"/> that connotes the
		/// position used to apply the assignation.
		/// </value> 
        [Column("idPosition")]
        [ReferenceRelationUsed(true)]
        public abstract OrganizationPosition Position { get; set; }

        /// <summary>
        /// Gets or Sets the area assigned in the assignation
        /// </summary>
        /// <value>
		/// An <see cref="Organizations.Area"/> that connotes the
		/// area used to apply the assignation.
		/// </value> 
        [Column("idArea")]
        [ReferenceRelationUsed(true)]
        public abstract Area Area { get; set; }

        /// <summary>
        /// Gets or Sets the location assigned in the assignation
        /// </summary>
        /// <value>
		/// An <see cref="Organizations.Location"/> that connotes the
		/// location used to apply the assignation.
		/// </value> 
        [Column("idLocation")]
        [ReferenceRelationUsed(true)]
        public abstract Location Location { get; set; }

        /// <summary>
        /// Gets or Sets the Rule used to evaluate the user in the assignation
        /// </summary>
        /// <value>
		/// An <see cref="Rules.Rule"/> that connotes the
		/// rule used to apply the user assignation.
		/// </value> 
        [ReferenceRelationUsed(true)]
        [Column("idRule")]
        public abstract Rule Rule { get; set; }


        /// <summary>
        /// Determinates if the assignee should be include in the assignation or should be exclude if its true means that  
        /// should be included
        /// </summary>
        [Column("include", CanBeNull = false)]
        public abstract Boolean Include { get; set; }

        /// <summary>
        /// Gets or sets a guid used to sync objects in deployment time
        /// </summary>
        [TypeColumn("Guid")]
        [Column("guidAssignee", CanBeNull = false)]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// Gets or Sets the deployment state of this Deploy.
        /// </summary>
        /// <value>
        /// An <see cref="System.Int32"/> value that identifies the deployment state of this Deploy.
        /// </value>
        [Column("dplyAssignee", CanBeNull = false)]
        public abstract Int32 DeploymentState { get; set; }
    }
}
