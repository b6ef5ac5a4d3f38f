/*
 * Models a policy item built from a table of rules: a list of RuleCodeVO entries, table columns
 * and a width and height. Instances come from the default constructor or from
 * CreatePolicyRuleTable, which wraps a private constructor. After RulesCode is assigned,
 * BuildPolicyRuleTableContent merges each rule's vocabulary into the inherited usedVocabulary map.
 */
namespace Prirenor.BusinessEntities.Rules.Policies
{
    using System;
    using System.Collections.Generic;

    using Prirenor.BusinessEntities.Rules.Policies;

    /// <summary>
    /// Contains information that defines a business policy
    /// </summary>
    [Serializable()]
    public class PolicyRuleTableVO : PolicyItemVO
    {
        private List<RuleCodeVO> rulesCode;
        private int width;
        private int height;
        private List<GenericColumnVO> columns;
        private Guid _guidParent;
        private Guid? _guidPolicyDocumentation;


        public Guid GuidParent
        {
            get { return _guidParent; }
            set { _guidParent = value; }
        }

        public Guid? GuidPolicyDocumentation
        {
            get { return _guidPolicyDocumentation; }
            set { _guidPolicyDocumentation = value; }
        }


        public List<RuleCodeVO> RulesCode
        {
            get
            {
                return this.rulesCode;
            }
            set
            {
                this.rulesCode = value;
            }
        }

        public List<GenericColumnVO> Columns
        {
            get
            {
                return this.columns;
            }
            set
            {
                this.columns = value;
            }
        }

        public int Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }

        public int Height
        {
            get
            {
                return this.height;
            }
            set
            {
                this.height = value;
            }
        }


        /// <summary>
        /// The defaults give priority 1, enabled, a window from DateTime.MinValue to
        /// DateTime.MaxValue, and empty lists and vocabulary. Columns and policyVersion are left
        /// null.
        /// </summary>
        public PolicyRuleTableVO()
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
            this.rulesCode = new List<RuleCodeVO>();
            this.usedVocabulary = new Dictionary<string, IVocabularyData>();
        }

        /// <summary>
        /// Unlike the default constructor, this leaves rulesCode null and priority as passed in.
        /// RulesCode must be assigned before BuildPolicyRuleTableContent is called.
        /// </summary>
        private PolicyRuleTableVO(int id, int policyItemId, string name, string displayName, string description, int priority,
            bool enabled, DateTime enabledFromDate, DateTime enabledToDate, int idPolicyDocumentation,
            int idParentPrecondition, List<VocabularyContext> alVocabularyContexts, string xmlCode, PolicyVersionVO policyVersion)
        {
            //General Attributes
            this.id = id;
            this.policyItemId = policyItemId;
            this.name = name;
            this.displayName = displayName;
            this.description = description;
            this.priority = priority;
            this.enabled = enabled;
            this.enabledFromDate = enabledFromDate;
            this.enabledToDate = enabledToDate;
            this.alVocabularyContexts = alVocabularyContexts;
            this.xmlCode = xmlCode;
            this.idPolicyDocumentation = idPolicyDocumentation;
            this.idParentPrecondition = idParentPrecondition;
            this.policyVersion = policyVersion;
            this.usedVocabulary = new Dictionary<string, IVocabularyData>();
        }




        /// <summary>
        /// The only public way to supply every field at once. It passes all arguments unchanged to
        /// the private constructor.
        /// </summary>
        public static PolicyRuleTableVO CreatePolicyRuleTable(int id, int policyItemId, string name, string displayName, string description, int priority,
           bool enabled, DateTime enabledFromDate, DateTime enabledToDate, int idPolicyDocumentation,
           int idParentPrecondition, List<VocabularyContext> alVocabularyContexts, string xmlCode, PolicyVersionVO policyVersion)
        {
            return new PolicyRuleTableVO(id, policyItemId, name, displayName, description, priority,
             enabled, enabledFromDate, enabledToDate, idPolicyDocumentation,
         idParentPrecondition, alVocabularyContexts, xmlCode, policyVersion);

        }

        public void BuildPolicyRuleTableContent()
        {
            // Must run after RulesCode is filled. With rulesCode still null, the loop in
            // loadVocabulary throws NullReferenceException.
            loadVocabulary();
        }

        /// <summary>
        /// Load the Vocabulary
        /// </summary>
        private void loadVocabulary()
        {
            // Adds to the existing map rather than rebuilding it. Entries from earlier calls stay,
            // and calling it again adds only keys not yet present.
            foreach (RuleCodeVO rcvo in this.rulesCode)
            {
                foreach (var vd in rcvo.UsedVocabulary)
                {
                    IVocabularyData tmpVD = vd.Value;
                    // The first rule code to report a key wins. A later rule with the same key, or
                    // an updated value on a rebuild, does not replace it.
                    if (!this.usedVocabulary.ContainsKey(tmpVD.Key))
                    {
                        this.usedVocabulary.Add(tmpVD.Key, tmpVD);
                    }
                }
            }
        }
    }
}
