/*
 * Models a decision table policy item, with columns, cells and rule code kept in untyped
 * ArrayLists alongside the inherited PolicyItemVO fields. The public constructor builds an empty
 * table with defaults. CreateDecisionTablePartially fills the header fields from the given values
 * and leaves columns and cells empty for the caller to add. Once columns are filled,
 * BuildDecisionTableContent collects the vocabulary data of each definition column into
 * UsedVocabulary, keyed by vocabulary key.
 */
using System;
using System.Collections;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Represents a rule in a matrix (table) format. Each column represents
    /// a variable or function with its associated operator (=, !=, &lt;, and so on). 
    /// Each row represents a value tested on the rule.
    /// </summary>
    [Serializable]
    public class DecisionTableVO : PolicyItemVO
    {
        #region Business Rule Members
        /// <summary>
        /// loadVocabulary casts each element to ColumnVO, so any other element type throws
        /// InvalidCastException there.
        /// </summary>
        private ArrayList columns;
        public ArrayList Columns
        {
            get { return this.columns; }
            set { this.columns = value; }
        }

        private ArrayList cells;
        public ArrayList Cells
        {
            get { return this.cells; }
            set { this.cells = value; }
        }

        private ArrayList rulesCode;
        public ArrayList RulesCode
        {
            get { return this.rulesCode; }
            set { this.rulesCode = value; }
        }

        private int width;
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        private int height;
        public int Height
        {
            get { return height; }
            set { height = value; }
        }


        private Guid _guidParent;
        public Guid GuidParent
        {
            get { return _guidParent; }
            set { _guidParent = value; }
        }

        private Guid? _guidPolicyDocumentation;
        public Guid? GuidPolicyDocumentation
        {
            get { return _guidPolicyDocumentation; }
            set { _guidPolicyDocumentation = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Builds a new instance
        /// </summary>
        public DecisionTableVO()
        {
            this.id = 0;
            this.policyItemId = 0;
            this.name = "";
            this.displayName = "";
            this.description = "";
            // New tables start with priority 1 and are enabled over the widest date range;
            // GuidParent and Guid stay Guid.Empty.
            this.priority = 1;
            this.enabled = true;
            this.enabledFromDate = DateTime.MinValue;
            this.enabledToDate = DateTime.MaxValue;
            this.alVocabularyContexts = new ArrayList();
            this.idPolicyDocumentation = 0;
            this.idParentPrecondition = 0;
            this.xmlCode = "";
            this.rulesCode = new ArrayList();
            this.columns = new ArrayList();
            this.cells = new ArrayList();
            this.usedVocabulary = new Hashtable();
        }

        /// <summary>
        /// Unlike the public constructor, this one stores the name, lists and contexts exactly as
        /// given, so null arguments stay null. It does not assign xmlCode, which therefore remains
        /// null.
        /// </summary>
        private DecisionTableVO( int id,
                        int policyItemId,
                        string name,
                        string displayName,
                        string description,
                        int priority,
                        bool enabled,
                        DateTime enabledFromDate,
                        DateTime enabledToDate,
                        int idPolicyDocumentation,
                        int idParentPrecondition,
                        ArrayList alVocabularyContexts,
                        ArrayList rulesCode,
                        PolicyVersionVO policyVersion)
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
            this.alVocabularyContexts = alVocabularyContexts;
            this.idPolicyDocumentation = idPolicyDocumentation;
            this.idParentPrecondition = idParentPrecondition;
            this.policyVersion = policyVersion;

            // Columns, cells and used vocabulary start empty even when rulesCode is supplied, so
            // columns must be added before BuildDecisionTableContent has anything to collect.
            this.rulesCode = rulesCode;
            this.columns = new ArrayList();
            this.cells = new ArrayList();
            this.usedVocabulary = new Hashtable();
        }

        public static DecisionTableVO CreateDecisionTablePartially(int id, int policyItemId,
                                                                   string name, string displayName, string description,
                                                                   int priority, bool enabled,
                                                                   DateTime enabledFromDate,
                                                                   DateTime enabledToDate,
                                                                   int idPolicyDocumentation, int idParentPrecondition,
                                                                   ArrayList alVocabularyContexts, ArrayList rulesCode,
                                                                   PolicyVersionVO policyVersion)
        {
            return new DecisionTableVO(id, policyItemId, name, displayName, description, priority, enabled, enabledFromDate,
                enabledToDate, idPolicyDocumentation, idParentPrecondition, alVocabularyContexts, rulesCode, policyVersion);
        }
        #endregion

        #region DecisionTableVO Members
        /// <summary>
        /// A second call only adds keys not yet present, because loadVocabulary skips existing
        /// keys; entries from columns removed since the last call are not cleared.
        /// </summary>
        public void BuildDecisionTableContent()
        {
            this.loadVocabulary();
        }

        /// <summary>
        /// Gets all used Vocabulary for this decision table
        /// </summary>
        private void loadVocabulary()
        {
            foreach (ColumnVO column in this.columns)
            {
                // Function columns are skipped, so only vocabulary from definitions is collected.
                if (column.Definition != null)
                {
                    Hashtable hshVocabData = column.Definition.getVocabularyData();
                    foreach (DictionaryEntry entry in hshVocabData)
                    {
                        // Each hashtable value must be a VocabularyData, or the cast throws.
                        VocabularyData vocData = (VocabularyData)entry.Value;
                        // When columns share a key, the first column's entry is kept: if columns A
                        // and B both yield key K, K stays mapped to A's data.
                        if (!this.usedVocabulary.Contains(vocData.Key))
                        {
                            this.usedVocabulary.Add(vocData.Key, vocData);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
