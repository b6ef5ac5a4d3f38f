namespace PrireNor.Defs.BusinessRules
{
    /// <summary>
    /// A data class representing the custom class datatype.
    /// </summary>
    public class CLibraryRuleVO : CBizRuleVO
    {
        /// <summary>
        /// holds the custom class parameters
        /// </summary>
        private CRuleParamVOList m_oParameters = new CRuleParamVOList();

        /// <summary>
        /// Gets or sets the class parameters (CRuleParamVOList)
        /// </summary>
        public CRuleParamVOList RuleParameters
        {
            // The list is created with the object, so it starts empty rather than null, but the
            // setter accepts null.
            get { return m_oParameters; }
            set { m_oParameters = value; }
        }

        /// <summary>
        /// the custom class datatype.
        /// </summary>
        private ERuleDataType returnType;

        /// <summary>
        /// Gets or sets the custom class datatype.
        /// </summary>
        public ERuleDataType ReturnType
        {
            get { return returnType; }
            set { returnType = value; }
        }

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>		
        public CLibraryRuleVO()
            : base()
        {
            // Without this line the parameterless constructor would leave the type at the base
            // default, Execution.
            this.Type = ERuleType.Library;
        }

        /// <summary>
        /// Constructor
        /// </summary>		
        public CLibraryRuleVO(System.Guid id, string name, string displayName, string description, string formula, string version, ERuleDataType returnType, int dplyRule)
            : base(id, name, displayName, description, formula, version, null, null, ERuleCategory.Scripting, ERuleType.Library, dplyRule)
        {
            // Library rules always pass null for the context entity and the workflow, and
            // Scripting as the category.
            this.returnType = returnType;
        }

        #endregion
    }
}
