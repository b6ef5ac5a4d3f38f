namespace Prirenor.MD.BusinessEntities.Rules
{
    using System;
    using Prirenor.Catalog;
    using Vision.Defs;

    /// <summary>
    /// This class represents a rule
    /// </summary>
    public class Rule : MetadataObject
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Rule"/> class
        /// </summary>
        public Rule()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Rule"/> class
        /// </summary>
        /// <param name="id">The rule identifier</param>
        /// <param name="name">The rule name</param>
        public Rule(Guid id, string name)
            : base(id, name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Rule"/> class
        /// </summary>
        /// <param name="id">The rule identifier</param>
        /// <param name="name">The rule name</param>
        /// <param name="displayName">The rule display name</param>
        public Rule(Guid id, string name, string displayName)
            : base(id, name)
        {
            // Only DisplayName is set; FamilyName, ReturnType and RuleType keep their defaults.
            this.DisplayName = displayName;
        }

        #endregion Constructor

        #region Properties


        /// <summary>
        /// Gets or sets the rule display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the family name
        /// </summary>
        public string FamilyName { get; set; }

        /// <summary>
        /// Gets or sets the return type
        /// </summary>
        public int? ReturnType { get; set; }

        /// <summary>
        /// Gets or sets the rule type
        /// </summary>
        public Int32 RuleType { get; set; }

        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override Objects Type
        {
            // Rules are reported as Objects.Rule. ReturnType is nullable while RuleType is not, so
            // RuleType defaults to 0.
            get { return Objects.Rule; }
        }

        #endregion Properties
    }
}
