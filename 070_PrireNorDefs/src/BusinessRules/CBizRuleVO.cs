namespace PrireNor.Defs.BusinessRules
{
    using System;

    /// <summary>
    /// Base business rule data class. Additional  rule types can inherit 
    /// from this data class.
    /// </summary>
    public abstract class CBizRuleVO
    {

        ///<summary>
        /// Rule usege type, default Execution
        ///</summary>
        ERuleType eType = PrireNor.Defs.ERuleType.Execution;

        ///<summary>
        /// Rule Category type, default All
        ///</summary>
        protected ERuleCategory eCategory = PrireNor.Defs.ERuleCategory.All;        
                
        ///<summary>
        /// Rule guid
        ///</summary>
        protected System.Guid _id;
        /// <summary>
        /// Id and Guid both read and write the same _id field, so setting either one changes the
        /// other.
        /// </summary>
        public System.Guid Id { get { return _id; } set { _id = value; } }
        public System.Guid Guid { get { return _id; } set { _id = value; } }

        ///<summary>
        /// Rule name
        ///</summary>
        protected string name;
        public string Name { get { return name; } set { name = value; } }
        /// <summary>
        /// Rule display name
        /// </summary>
        protected string displayName;
        public string DisplayName { get { return displayName; } set { displayName = value; } }
        ///<summary>
        /// Rule description
        ///</summary>
        protected string description;
        public string Description { get { return description; } set { description = value; } }
        ///<summary>
        /// Rule formula
        ///</summary>
        protected string formula;
        public string Formula { get { return formula; } set { formula = value; } }


        ///<summary>
        /// Rule Version
        ///</summary>
        protected string version;
        public string Version { get { return version; } set { version = value; } }

        ///<summary>
        /// Context Entity Guid (what entity belong rule)        
        ///<remarks>Nullable because OTB Organization rules not context enity values</remarks>
        ///</summary>
        protected Guid? idContextEnt;        
        public Guid? IdContextEnt { get { return idContextEnt; } set { idContextEnt = value; } }

        ///<summary>
        /// Context Workflow Guid (what workflow belong rule)        
        ///<remarks>Nullable because OTB Organization rules not context enity values</remarks>
        ///</summary>
        protected Guid? idWorkflow;
        public Guid? IdWorkflow { get { return idWorkflow; } set { idWorkflow = value; } }

        ///<summary>
        /// Global flag
        ///</summary>
        protected bool @global;

        ///<summary>
        /// Reuse flag
        ///</summary>
        protected bool reuse;

        /// <summary>
        /// workspace Guid (context)
        /// </summary>
        public System.Guid? GuidWorkspace { get; set; }

        ///<summary>
        /// read ERuleCategory.
         ///</summary>		
        public ERuleCategory Category { get { return eCategory; } set { eCategory = value; } }

        /// <summary>
        /// read ERuleType.
        /// </summary>		
        public ERuleType Type { get { return eType; } set { eType = value; } }

        /// <summary>
        /// Rule Family Guid
        /// </summary>
        public System.Guid? IdRuleFamily { get; set; }

        /// <summary>
        /// Apply this rule when create process, update process or both cases. This value applies to rules used in decisionTables
        /// </summary>		
        protected int dplyRule;
        /// <summary>
        /// read or write Apply rule only when create or modify process or always val.
        /// </summary>		
        public int DplyRule { get { return dplyRule; } set { dplyRule = value; } }

        /// <summary>
        /// This the entity task guid by witch this rule will be define can grab data
        /// </summary>
        protected Guid? guidScopeDefTask;
        public Guid? GuidScopeDefTask { get { return guidScopeDefTask; } set { guidScopeDefTask = value; } }

        /// <summary>
        /// Indicates if the rule is in production environment
        /// </summary>
        public Nullable<Boolean> IsInProduction { get; set; }

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>		
        public CBizRuleVO(){}

        /// <summary>
        /// Constructor
        /// </summary>		
        public CBizRuleVO(System.Guid id, string name, string displayName, string description, string formula, string version, Guid? idContextEnt, Guid? idWorkflow, ERuleCategory eCategory, ERuleType eType, int dplyRule)
        {
            // Only the fields passed in are set here; GuidWorkspace, IdRuleFamily, IsInProduction,
            // @global and reuse keep their defaults.
            _id = id;

            this.name = name;
            this.displayName = displayName;
            this.description = description;
            this.formula = formula;
            this.version = version;
            this.idContextEnt = idContextEnt;
            this.idWorkflow = idWorkflow;
            // Category and type are stored exactly as passed and are not checked against each
            // other, so subclasses choose the pair they need.
            this.eCategory = eCategory;
            this.eType = eType;
            // DplyRule is a plain int with no range check; any value passed in is stored
            // unchanged.
            this.dplyRule = dplyRule;
        }
        #endregion
    }
}
