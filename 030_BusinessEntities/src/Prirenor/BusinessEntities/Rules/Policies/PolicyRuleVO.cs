/*
 * Models a policy item backed by a single RuleCodeVO, with a parent Guid and an optional
 * documentation Guid. Instances come from the default constructor or from CreatePolicyRule, which
 * wraps a private constructor. Once RuleCode is set, BuildPolicyRuleContent copies that rule
 * code's vocabulary into the inherited usedVocabulary map.
 */
namespace Prirenor.BusinessEntities.Rules.Policies
{
    using System;
    using System.Collections.Generic;

    using Prirenor.BusinessEntities.Rules.Policies;

    /// <summary>
    /// Business policy
    /// </summary>
    [Serializable()]
    public class PolicyRuleVO : PolicyItemVO
    {
        /// <summary>
        /// Null until assigned through RuleCode; neither constructor sets it to an object.
        /// </summary>
        private RuleCodeVO ruleCode;
        private Guid _guidParent;
        private Guid? _guidPolicyDocumentation;

        public Guid? GuidPolicyDocumentation
        {
            get { return _guidPolicyDocumentation; }
            set { _guidPolicyDocumentation = value; }
        }


        public Guid GuidParent
        {
            get { return _guidParent; }
            set { _guidParent = value; }
        }

        /// <summary>
        /// Property RuleCode
        /// </summary>
        public RuleCodeVO RuleCode
        {
            get
            {
                return this.ruleCode;
            }
            set
            {
                this.ruleCode = value;
            }
        }



        /// <summary>
        /// Default constructor
        /// </summary>
        public PolicyRuleVO()
        {
            //General Attributes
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
            this.alVocabularyContexts = new List<VocabularyContext>();
            this.idPolicyDocumentation = 0;
            this.idParentPrecondition = 0;
            // The defaults match the rule table's defaults, but usedVocabulary and policyVersion
            // are left null until they are set or built.
            this.ruleCode = null;
        }

        private PolicyRuleVO(int id, int policyItemId, string name, string displayName, string description,
            int priority, bool enabled, DateTime enabledFromDate, DateTime enabledToDate, int idPolicyDocumentation,
            int idParentPrecondition, List<VocabularyContext> alVocabularyContexts, string ruleCode, PolicyVersionVO policyVersion)
        {
            //General Attributes
            this.id = id;
            this.policyItemId = policyItemId;
            this.name = name;
            this.displayName = displayName;
            this.description = description;
            // The string passed as ruleCode is stored as the XML code; it does not fill the
            // RuleCode object.
            this.xmlCode = ruleCode;
            this.priority = priority;
            this.enabled = enabled;
            this.enabledFromDate = enabledFromDate;
            this.enabledToDate = enabledToDate;
            this.alVocabularyContexts = alVocabularyContexts;
            this.idPolicyDocumentation = idPolicyDocumentation;
            this.idParentPrecondition = idParentPrecondition;
            this.policyVersion = policyVersion;
        }

        /// <summary>
        /// Factory method to create PolicyRuleVO object
        /// </summary>
        /// <returns></returns>
        public static PolicyRuleVO CreatePolicyRule(int id, int policyItemId, string name, string displayName, string description, 
            int priority, bool enabled, DateTime enabledFromDate, DateTime enabledToDate, int idPolicyDocumentation,
            int idParentPrecondition, List<VocabularyContext> alVocabularyContexts, string ruleCode, PolicyVersionVO policyVersion)
        {
            // Passes every argument unchanged to the private constructor, whose ruleCode string
            // becomes XmlCode.
            return new PolicyRuleVO(id, policyItemId, name, displayName, description, priority,
                enabled, enabledFromDate, enabledToDate, idPolicyDocumentation, idParentPrecondition,
                alVocabularyContexts, ruleCode, policyVersion);
        }

        /// <summary>
        /// Method responsable to build the content of the policy rule
        /// </summary>
        public void BuildPolicyRuleContent()
        {
            // RuleCode must be set first, or this throws NullReferenceException. The map is
            // replaced with a new dictionary built from the rule code's vocabulary, so any earlier
            // entries are discarded.
            this.usedVocabulary = this.RuleCode.UsedVocabulary.ToDictionary();
        }
    }
}
