using System.Collections;
using Prirenor.BusinessEntities.Rules.Policies;

namespace PrireNor.Rules.BusinessPolicies
{
    ///<summary>
    /// TAD is a unit to stores Vocabulary Contexts indexing it by ID and by Entity Name
    /// For example:
    /// The Guid for vocabulary context Account Transaction rules is 6bae1d77-91b5-45c9-b781-c8e2a0353512 and its XPath is Account.AccountTransaction
    /// VocabularyContextHashtable htContexts = new VocabularyContextHashtable();
    /// Get by guid : htContexts.GetById = new Guid 6bae1d77-91b5-45c9-b781-c8e2a0353512
    /// Get by xPath: htContexts.GetByXPath = "Account.AccountTransaction"
    /// Contains(Guid): The same that htById.Contains that means the guid contains in the hashtable
    /// Contains(XPath):The same that htByXPath.Contains that means the XPath contains in the hashtable
    /// </summary>
    public class VocabularyContextHashtable
    {
        private Hashtable htById=new Hashtable();
        private Hashtable htByXPath = new Hashtable();

        public Hashtable HTById { get { return htById; } }

        /// <summary>
        /// Both single-key indexers return null for a missing key instead of throwing.
        /// </summary>
        public VocabularyContext this[System.Guid id]
        {
            get { return htById[id] as VocabularyContext ; }
            set { htById[id] = value; }
        }

        public VocabularyContext this[string xPath]
        {
            get { return htByXPath[xPath] as VocabularyContext; }
            set { htByXPath[xPath] = value; }
        }

        /// <summary>
        /// Lookup prefers the Guid and falls back to the path. The setter always writes the path
        /// and writes the Guid only when it is set.
        /// </summary>
        public VocabularyContext this[VocabularyContext context]
        {
            get{ return context.Guid != System.Guid.Empty ? this[context.Guid] : this[context.XPath]; }
            set
            {
                if (value.Guid != System.Guid.Empty)
                {
                    this[value.Guid] = value;
                }
                this[value.XPath] = value;
            }
        }

        /// <summary>
        /// Add a vocabularyContext
        /// </summary>
        public void Add(VocabularyContext vocabularyContext)
        {
            // Adding never replaces: a Guid or path already present keeps its first context. Only
            // the indexer setter overwrites.
            if (vocabularyContext.Guid != System.Guid.Empty && !Contains(vocabularyContext.Guid))
            {
                htById.Add(vocabularyContext.Guid, vocabularyContext);
            }
            if (!Contains(vocabularyContext.XPath))
            {
                htByXPath.Add(vocabularyContext.XPath, vocabularyContext);
            }
        }

        /// <summary>
        /// Remove a vocabularyContext
        /// </summary>
        public void Remove(VocabularyContext vocabularyContext)
        {
            // Both keys are removed. Removing a key that is absent is a no-op.
            if (vocabularyContext.Guid != System.Guid.Empty)
            {
                htById.Remove(vocabularyContext.Guid);
            }
            htByXPath.Remove(vocabularyContext.XPath);
        }

        public bool Contains(System.Guid id)
        {
            return htById.Contains(id);
        }

        public bool Contains(string xPath)
        {
            return htByXPath.Contains(xPath);
        }
    }
}
