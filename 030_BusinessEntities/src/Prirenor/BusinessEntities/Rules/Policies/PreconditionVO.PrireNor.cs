using System;
using System.Collections;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Value Object that contains the policy rule information
    /// </summary>
    [Serializable]
    public class PreconditionVO: PolicyItemVO
    {
        /// <summary>
        /// The precondition code.
        /// </summary>
        private PreconditionCodeVO preconditionCodeVO;

        /// <summary>
        /// Precondition X/Set.
        /// </summary>
        public PreconditionCodeVO Code
        {
            get { return preconditionCodeVO; }
            set { preconditionCodeVO = value; }
        }

        private Nullable<Guid> _guidPolicyDocumentation;
        /// <summary>
        /// Guid of the policy documentation.
        /// </summary>
        public Nullable<Guid> GuidPolicyDocumentation
        {
            get { return _guidPolicyDocumentation; }
            set { _guidPolicyDocumentation = value; }
        }

        private Guid _guidParent;
        /// <summary>
        /// Guid of the rule item
        /// </summary>
        public Guid GuidParent
        {
            get { return _guidParent; }
            set { _guidParent = value; }
        }

        private int _idScopeDef;

        /// <summary>
        /// ScopeDefinition identifier
        /// </summary>
        public int IdScopeDef
        {
            get { return _idScopeDef; }
            set { _idScopeDef = value; }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public PreconditionVO()
        {
            this.id = 0;
            this.policyItemId = 0;
            this.name = "";
            this.displayName = "";
            this.description = "";            
            this.xmlCode = "";
            this.priority = 1;
            this.enabled = true;
            this.enabledFromDate = DateTime.MinValue;
            this.enabledToDate = DateTime.MaxValue;
            this.alVocabularyContexts = new ArrayList();          
            this.idPolicyDocumentation = 0;
            this.idParentPrecondition = 0;
            // Code starts null; BuildPreconditionContent throws until it is assigned.
            this.preconditionCodeVO = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id"></param>
        /// <param name="policyItemId"></param>
        /// <param name="name"></param>
        /// <param name="displayName"></param>
        /// <param name="description"></param>
        /// <param name="priority"></param>        
        /// <param name="idPolicyDocumentation"></param>        
        /// <param name="idParentPrecondition"></param>
        /// <param name="alVocabularyContexts"></param>        
        /// <param name="ruleCode"></param>
        /// <param name="policyVersion"></param>
        private PreconditionVO(int id, int policyItemId, string name, string displayName,
             string description, int priority,
            int idPolicyDocumentation, 
            int idParentPrecondition, ArrayList alVocabularyContexts, string ruleCode,
            PolicyVersionVO policyVersion)
        {
            this.id = id;
            this.policyItemId = policyItemId;
            this.name = name;
            this.displayName = displayName;
            this.description = description;           
            this.priority = priority;
            // The ruleCode string is the precondition's XML text; it does not fill Code, which
            // stays null here.
            this.xmlCode = ruleCode;
            // Unlike rules and rule tables, a precondition cannot be created disabled or with a
            // date window. It is always enabled, from DateTime.MinValue to DateTime.MaxValue.
            this.enabled = true;
            this.enabledFromDate = DateTime.MinValue;
            this.enabledToDate = DateTime.MaxValue;
            this.alVocabularyContexts = alVocabularyContexts;          
            this.idPolicyDocumentation = idPolicyDocumentation;
            this.idParentPrecondition = idParentPrecondition;            
            // IdScopeDef and the Guid values are not set by this constructor and keep their
            // defaults (0 and Guid.Empty) until assigned.
            this.policyVersion = policyVersion;
        }

        /// <summary>
        /// Creates a new precondition.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="policyItemId"></param>
        /// <param name="name"></param>
        /// <param name="displayName"></param>
        /// <param name="description"></param>
        /// <param name="priority"></param>        
        /// <param name="idPolicyDocumentation"></param>        
        /// <param name="idParentPrecondition"></param>        
        /// <param name="alVocabularyContexts"></param>        
        /// <param name="ruleCode"></param>
        /// <param name="policyVersion"></param>
        /// <returns></returns>
        public static PreconditionVO CreatePrecondition(int id,  int policyItemId, string name,
             string displayName, string description, int priority,
            int idPolicyDocumentation,
            int idParentPrecondition, ArrayList alVocabularyContexts, string ruleCode,
            PolicyVersionVO policyVersion )
        {
            PreconditionVO preconditionVO = new PreconditionVO( id, policyItemId, name,
                displayName, description, priority,  
                idPolicyDocumentation, idParentPrecondition, 
                alVocabularyContexts, ruleCode, policyVersion );

            return preconditionVO;
        }

        /// <summary>
        /// Builds the precondition content based in precondition code.
        /// </summary>
        public void BuildPreconditionContent()
        {
            // This shares Code's table by reference rather than copying it.
            // Code.BuildPreconditionCodeContent should run first, or the table is empty.
            this.UsedVocabulary = Code.UsedVocabulary;
        }
    }
}
