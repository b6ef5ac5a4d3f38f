/*
 * Holds a decision table as a policy item: its columns, cells, generated rule code strings, size,
 * and links to a parent and to documentation. Both constructors start columns, cells and the used
 * vocabulary empty. The table is then filled through the properties, and BuildDecisionTableContent
 * recomputes the used vocabulary from the columns' definitions.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    /// <summary>
    ///   Summary description for DecisionTableVO.
    /// </summary>
    [System.Serializable]
    public class DecisionTableVO : PolicyItemVO
    {
        #region constructors

        /// <summary>
        /// Default item: ids 0, priority 1, enabled across the full DateTime range, with empty code
        /// text and empty lists and vocabulary.
        /// </summary>
        public DecisionTableVO()
        {
            id = 0;
            policyItemId = 0;
            name = "";
            displayName = "";
            description = "";
            priority = 1;
            enabled = true;
            enabledFromDate = DateTime.MinValue;
            enabledToDate = DateTime.MaxValue;
            alVocabularyContexts = new List<VocabularyContext>();
            idPolicyDocumentation = 0;
            idParentPrecondition = 0;
            xmlCode = "";
            rulesCode = new List<string>();
            columns = new List<GenericColumnVO>();
            cells = new List<CellVO>();
            usedVocabulary = new Dictionary<string, IVocabularyData>();
        }

        /// <summary>
        /// Private, and called only from CreateDecisionTablePartially. The passed lists are stored
        /// by reference, xmlCode is not assigned, and columns, cells and vocabulary start empty for
        /// the caller to fill.
        /// </summary>
        private DecisionTableVO(int id, int policyItemId, string name, string displayName, string description,
            int priority, bool enabled, DateTime enabledFromDate, DateTime enabledToDate,
            int idPolicyDocumentation, int idParentPrecondition, List<VocabularyContext> alVocabularyContexts,
            List<string> rulesCode, PolicyVersionVO policyVersion)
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

            this.rulesCode = rulesCode;
            columns = new List<GenericColumnVO>();
            cells = new List<CellVO>();
            usedVocabulary = new Dictionary<string, IVocabularyData>();
        }

        /// <summary>
        /// Sets only the header data. Columns and cells are added afterwards through their
        /// properties, and usedVocabulary stays empty until BuildDecisionTableContent runs.
        /// </summary>
        public static DecisionTableVO CreateDecisionTablePartially(int id, int policyItemId, string name, string displayName, string description,
            int priority, bool enabled, DateTime enabledFromDate, DateTime enabledToDate,
            int idPolicyDocumentation, int idParentPrecondition, List<VocabularyContext> alVocabularyContexts,
            List<string> rulesCode, PolicyVersionVO policyVersion)
        {
            return new DecisionTableVO(id, policyItemId, name, displayName, description,
            priority, enabled, enabledFromDate, enabledToDate,
            idPolicyDocumentation, idParentPrecondition, alVocabularyContexts,
            rulesCode, policyVersion);
        }

        #endregion

        #region attributes

        private List<GenericColumnVO> columns;
        private List<CellVO> cells;
        private List<string> rulesCode;
        /// <summary>
        /// Plain stored values with no checks; nothing here derives them from the columns or cells.
        /// </summary>
        private int width;
        private int height;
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

        public List<GenericColumnVO> Columns
        {
            get { return columns; }
            set { columns = value; }
        }

        public List<CellVO> Cells
        {
            get { return cells; }
            set { cells = value; }
        }

        public List<string> RulesCode
        {
            get { return rulesCode; }
            set { rulesCode = value; }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }
        #endregion

        /// <summary>
        /// Builds the decision table content, loading the vocabulary used by its columns
        /// </summary>
        public void BuildDecisionTableContent()
        {
          // Replaces usedVocabulary as a whole, so any entries placed there earlier are dropped.
          this.usedVocabulary = loadVocabulary(this);
        }

        /// <summary>
        /// Loads the vocabulary.
        /// </summary>
        private static Dictionary<string, IVocabularyData> loadVocabulary(DecisionTableVO vo)
        {
            Dictionary<string, IVocabularyData> myNewDict = new Dictionary<string, IVocabularyData>();
            // The foreach casts each element of columns to ColumnVO, and a column with only a
            // function contributes nothing.
            foreach (ColumnVO oColumnVO in vo.columns)
            {
                if (oColumnVO.Definition != null)
                {
                    foreach (KeyValuePair<string, IVocabularyData> keyValue in oColumnVO.Definition.getVocabularyData())
                    {
                        var oVocabularyData = keyValue.Value;
                        // The first entry for a key wins. Example: two columns whose definitions
                        // produce the same key add one entry, the earlier column's.
                        if (!myNewDict.ContainsKey(oVocabularyData.Key))
                        {
                            myNewDict.Add(oVocabularyData.Key, oVocabularyData);
                        }
                    }
                }
            }
            return myNewDict;
        }
    }
}
