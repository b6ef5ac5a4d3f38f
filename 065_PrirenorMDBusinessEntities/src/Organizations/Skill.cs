using System;

namespace Prirenor.MD.BusinessEntities.Organizations
{
    using Prirenor.Catalog;

    /// <summary>
    /// Organization skill
    /// </summary>
    public class Skill : MetadataObject
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Skill"/> class
        /// </summary>
        public Skill()
        {
            // Skills are always deployed with their parent, whichever constructor is used.
            DeployOnParent = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Skill"/> class
        /// </summary>
        /// <param name="id">The skill identifier</param>
        /// <param name="name">The skill name</param>
        /// <param name="displayName">The skill display name</param>
        public Skill(Guid id, string name, string displayName)
            : base(id, name)
        {
            this.DisplayName = displayName;
            // DeployOnParent is set again here because this constructor does not call the
            // parameterless one.
            DeployOnParent = true;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override Objects Type
        {
            // Skills are reported as Objects.Skill.
            get { return Objects.Skill; }
        }

        /// <summary>
        /// Gets or sets the display name
        /// </summary>
        public string DisplayName { get; set; }

        #endregion Properties
    }
}
