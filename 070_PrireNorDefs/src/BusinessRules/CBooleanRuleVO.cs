/*
 * Boolean-expression rule data built on CBizRuleVO. The full constructor passes its xpath argument
 * into the base formula slot and fixes the category to Boolean and the type to BooleanExpression.
 * The parameterless constructor only sets the type.
 */
namespace PrireNor.Defs.BusinessRules
{   
    /// <summary>
    /// A data class representing the xpath rule metadata.
    /// </summary>
    [System.Serializable]
    public class CBooleanRuleVO:CBizRuleVO
    {
        ///<summary>
        /// reusable
        ///</summary>		
        bool m_bReusable;
        public bool Reusable { get { return m_bReusable; } set { m_bReusable = value; } }

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>		
        public CBooleanRuleVO():base()
        {
            // Category is left at the base default All here, whereas the full constructor passes
            // Boolean.
            this.Type = ERuleType.BooleanExpression;
        }

        /// <summary>
        /// Constructor
        /// </summary>		
        public CBooleanRuleVO(System.Guid id, string name, string displayName, string description, string xpath, string version, System.Guid? idContextEnt, System.Guid? idWorkflow, bool bReusable, int dplyRule)
            :base(id,name,displayName,description,xpath, version, idContextEnt, idWorkflow, ERuleCategory.Boolean, ERuleType.BooleanExpression, dplyRule)
        {
            this.m_bReusable=bReusable;
        }       	
        #endregion
    }
}
