using System;
using System.Collections;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Value object that contains a Policy Rule Table Info
    /// </summary>
    [Serializable]
    public class PolicyRuleTableVO: PolicyItemVO
    {
        /// <summary>
        /// The list of rules defined in the rule table.
        /// </summary>
        private ArrayList rulesCode;

        /// <summary>
        /// The width of the rule table.
        /// </summary>
        private int width;

        /// <summary>
        /// The heigth of the rule table.
        /// </summary>
        private int height;

        /// <summary>
        /// The list of the columns in the rule table.
        /// </summary>
        private ArrayList columns;

        private Guid _guidParent;
        /// <summary>
        /// Identifier of parent policy.
        /// </summary>
        public Guid GuidParent
        {
            get { return _guidParent; }
            set { _guidParent = value; }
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

        /// <summary>
        /// RulesCode get/set.
        /// </summary>
        public ArrayList RulesCode
        {
            get { return rulesCode; }
            set { rulesCode = value; }
        }

        /// <summary>
        /// Columns get/set.
        /// </summary>
        public ArrayList Columns
        {
            get { return columns; }
            set { columns = value; }
        }

        /// <summary>
        /// Width get/set.
        /// </summary>
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>
        /// Height get/set.
        /// </summary>
        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PolicyRuleTableVO()
        {
            // Defaults give an always-enabled item: priority 1 and an enable window from
            // DateTime.MinValue to DateTime.MaxValue, so any date falls inside it.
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
            // Collections start empty rather than null, so BuildPolicyRuleTableContent can run on
            // a new table without checks.
            this.alVocabularyContexts = new ArrayList();           
            this.idPolicyDocumentation = 0;
            this.idParentPrecondition = 0;
            this.rulesCode = new ArrayList();
            // Columns is not set by either constructor and stays null until assigned.
            usedVocabulary = new Hashtable();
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
        /// <param name="xmlCode"></param>
        /// <param name="alRulesCode"></param>
        /// <param name="policyVersion"></param>
        private PolicyRuleTableVO(int id, int policyItemId, string name, string displayName,
            string description, int priority, bool enabled,
            DateTime enabledFromDate, DateTime enabledToDate,
            int idPolicyDocumentation, int idParentPrecondition, ArrayList alVocabularyContexts,
            string xmlCode, ArrayList alRulesCode, PolicyVersionVO policyVersion)
        {
            this.id = id;
            this.policyItemId = policyItemId;
            this.name = name;
            this.displayName = displayName;
            this.description = description;           
            this.priority = priority;
            this.enabled = enabled;
            this.enabledFromDate = enabledFromDate;
            this.enabledToDate = enabledToDate;
            // The lists are stored by reference, not copied; later changes made by the caller show
            // up in this table.
            this.alVocabularyContexts = alVocabularyContexts;
            this.xmlCode = xmlCode;
            this.idPolicyDocumentation = idPolicyDocumentation;
            this.idParentPrecondition = idParentPrecondition;            
            this.policyVersion = policyVersion;
            // If alRulesCode is null, BuildPolicyRuleTableContent throws when it enumerates the
            // rules.
            this.rulesCode = alRulesCode;
            usedVocabulary = new Hashtable();
        }

        /// <summary>
        /// Builds a new policy rule table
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
        /// <param name="xmlCode"></param>
        /// <param name="alRulesCode"></param>
        /// <param name="policyVersion"></param>
        /// <returns></returns>
        public static PolicyRuleTableVO CreatePolicyRuleTable(int id,int policyItemId, string name, 
            string displayName, string description, int priority, bool enabled,
            DateTime enabledFromDate, DateTime enabledToDate,
            int idPolicyDocumentation, int idParentPrecondition, ArrayList alVocabularyContexts, 
            string xmlCode, ArrayList alRulesCode, PolicyVersionVO policyVersion)
        {
            PolicyRuleTableVO policyRuleTableVO = new PolicyRuleTableVO(id, policyItemId, name,
                displayName, description, priority, enabled,
                enabledFromDate, enabledToDate, idPolicyDocumentation,
                idParentPrecondition, alVocabularyContexts, xmlCode,
                alRulesCode, policyVersion);
            return policyRuleTableVO;
        }

        /// <summary>
        /// Builds the rule table content based in the rule code
        /// </summary>
        public void BuildPolicyRuleTableContent()
        {
            // Each RuleCodeVO must already have run BuildRuleContent, or its UsedVocabulary is
            // empty and adds nothing here.
            loadVocabulary();
        }

        /// <summary>
        /// Loads the vocabulary used by the rules of the table.
        /// </summary>
        private void loadVocabulary()
        {
            RuleCodeVO ruleCodeVO;
            Hashtable usedVoc;
            VocabularyData vocabularyData;

            // The merge adds to what is already there and never clears it, so a second call keeps
            // all earlier entries; entries are only added, never replaced.
            foreach (RuleCodeVO aux in rulesCode)
            {
                ruleCodeVO = (RuleCodeVO)aux;
                usedVoc = ruleCodeVO.UsedVocabulary;
                foreach (DictionaryEntry entry in usedVoc)
                {
                    vocabularyData = (VocabularyData)entry.Value;
                    // Keys are matched by VocabularyData.Key and the first entry wins. For
                    // example, if two rules both use key "a/b", only the first rule's
                    // VocabularyData object is kept.
                    if (!usedVocabulary.Contains(vocabularyData.Key))
                    {
                        usedVocabulary.Add(vocabularyData.Key, vocabularyData);
                    }
                }
            }
        }
    }
}
