using System;
using System.Collections;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Value object that contains a Policy Rule Info
    /// </summary>
    [Serializable]
    public class PolicyRuleVO: PolicyItemVO
    {
        /// <summary>
        /// The rule code.
        /// </summary>
        private RuleCodeVO ruleCode;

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
        /// Guid of the policy item
        /// </summary>
        public Guid GuidParent
        {
            get { return _guidParent; }
            set { _guidParent = value; }
        }
        /// <summary>
        /// RuleCode get/set.
        /// </summary>
        public RuleCodeVO RuleCode
        {
            get { return ruleCode; }
            set { ruleCode = value; }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public PolicyRuleVO()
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
            // RuleCode starts null; BuildPolicyRuleContent throws until it is assigned.
            this.ruleCode = null;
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
        /// <param name="enabled"></param>
        /// <param name="enabledFromDate"></param>
        /// <param name="enabledToDate"></param>
        /// <param name="idPolicyDocumentation"></param> 
        /// <param name="idParentPrecondition"></param>
        /// <param name="alVocabularyContexts"></param>
        /// <param name="ruleCode"></param>
        /// <param name="policyVersion"></param>
        private PolicyRuleVO(int id, int policyItemId, string name, string displayName, 
            string description, int priority, 
            bool enabled, DateTime enabledFromDate, DateTime enabledToDate, int idPolicyDocumentation,
            int idParentPrecondition, ArrayList alVocabularyContexts, string ruleCode,
            PolicyVersionVO policyVersion)
        {
            this.id = id;
            this.policyItemId = policyItemId;
            this.name = name;
            this.displayName = displayName;
            this.description = description;
            // The ruleCode string is the rule's XML text and goes into xmlCode; it does not set
            // the RuleCode object, which stays null.
            this.xmlCode = ruleCode;
            this.priority = priority;
            this.enabled = enabled;
            this.enabledFromDate = enabledFromDate;
            this.enabledToDate = enabledToDate;
            this.alVocabularyContexts = alVocabularyContexts;            
            this.idPolicyDocumentation = idPolicyDocumentation;
            this.idParentPrecondition = idParentPrecondition;
            // The RuleCode object is not set by this constructor and must be assigned before
            // BuildPolicyRuleContent is called.
            this.policyVersion = policyVersion;
        }

        /// <summary>
        /// Creates a new policy rule.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="policyItemId"></param>
        /// <param name="name"></param>
        /// <param name="displayName"></param>
        /// <param name="description"></param>
        /// <param name="priority"></param>
        /// <param name="enabled"></param>
        /// <param name="enabledFromDate"></param>
        /// <param name="enabledToDate"></param>
        /// <param name="idPolicyDocumentation"></param>        
        /// <param name="idParentPrecondition"></param>
        /// <param name="alVocabularyContexts"></param>        
        /// <param name="ruleCode"></param>
        /// <param name="policyVersion"></param>
        /// <returns></returns>
        public static PolicyRuleVO CreatePolicyRule(int id, int policyItemId, string name, 
            string displayName, string description, int priority, bool enabled, 
            DateTime enabledFromDate, DateTime enabledToDate, int idPolicyDocumentation,
            int idParentPrecondition, ArrayList alVocabularyContexts, string ruleCode,
            PolicyVersionVO policyVersion)
        {
            PolicyRuleVO policyRuleVO = new PolicyRuleVO(id, policyItemId, name, displayName, description, 
                priority, enabled, enabledFromDate, enabledToDate, idPolicyDocumentation,
                idParentPrecondition, alVocabularyContexts, ruleCode, policyVersion );

            return policyRuleVO;
        }

        /// <summary>
        /// Builds the rule content based in rule code
        /// </summary>
        public void BuildPolicyRuleContent()
        {
            // This shares the RuleCodeVO's table rather than copying it, so later additions to
            // either one appear in both. RuleCode.BuildRuleContent should run first, or the table
            // is empty.
            this.UsedVocabulary = RuleCode.UsedVocabulary;
        }
    }
}
