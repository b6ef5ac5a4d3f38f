/*
 * Script rule data built on CBizRuleVO, where both constructors give the rule type Execution. The
 * full constructor lets the caller choose the category and passes the other values straight to the
 * base constructor.
 */
using System;

namespace PrireNor.Defs.BusinessRules
{
    /// <summary>
    /// A data class representing the script rule metadata.
    /// </summary>
    [Serializable()]
    public class CScriptRuleVO:CBizRuleVO
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>		
        public CScriptRuleVO()
            : base()
        {
            // Execution is already the base field's default, so this line restates it.
            this.Type = ERuleType.Execution;
        }
        /// <summary>
        /// Constructor 
        /// </summary>		
        public CScriptRuleVO(System.Guid id, string name, string displayName, string description, string formula, string version, Guid? idContextEnt, Guid? idWorkflow, 
            ERuleCategory eCategory, int dplyRule)
            :base(id,name,displayName,description,formula, version, idContextEnt, idWorkflow, eCategory, ERuleType.Execution, dplyRule)
        {
        }
        #endregion
    }
}
