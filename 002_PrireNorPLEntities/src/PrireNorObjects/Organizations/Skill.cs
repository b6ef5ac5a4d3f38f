/*
 * Maps the Skill table to an abstract entity with the same shape as Role. idSkill, skillName and
 * guidSkill are the Id, Name and Guid columns, the display name and description may be null, and
 * dplySkill holds the deployment state as a non-null Int32.
 */
using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Organizations
{
    using PrireNor.PL.PersistenceEngine.Attributes;
    #region Skill

    /// <summary>
    /// The persistence attributes come from a using directive placed inside the namespace block, so
    /// that import applies only within this namespace body; like Role, the class has no reference
    /// attributes.
    /// </summary>
    [Table("Skill", TableContentType.Data)]
    public abstract class Skill
    {
        /// <summary>
        /// the skill identifier
        /// </summary>
        [Column("idSkill", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract Int32 idSkill
        {
            set;
            get;
        }

        /// <summary>
        /// The skill name
        /// </summary>
        [Column("skillName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract String skillName
        {
            set;
            get;
        }

        /// <summary>
        /// Skill identifier
        /// </summary>
        [Column("guidSkill", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid guidSkill
        {
            set;
            get;
        }

        /// <summary>
        /// Skill display name
        /// </summary>
        [Column("skillDisplayName")]
        public abstract String skillDisplayName
        {
            set;
            get;
        }

        /// <summary>
        /// Skill description
        /// </summary>
        [Column("skillDescription")]
        public abstract String skillDescription
        {
            set;
            get;
        }

        /// <summary>
        /// Deployment state
        /// </summary>
        [Column("dplySkill", CanBeNull = false)]
        public abstract Int32 dplySkill
        {
            set;
            get;
        }

    }
    #endregion
}
