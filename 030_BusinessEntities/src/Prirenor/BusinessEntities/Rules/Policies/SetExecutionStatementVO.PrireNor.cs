using System;
using System.Collections;
using PrireNor.BusinessEntities.Rules.Policies.Interfaces;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Value Object that contains rule command 
    /// covering SET action
    /// </summary>
    [Serializable]
    public class SetExecutionStatementVO : IExecutionStatementVO
    {
        /// <summary>
        /// Definition.
        /// </summary>
        private DefinitionVO definition;

        /// <summary>
        /// Definition X/Set.
        /// </summary>
        public DefinitionVO Definition
        {
            get{ return definition; }
            set{ definition = value; }
        }

        /// <summary>
        /// Argument (variable or constant).
        /// </summary>
        private ArgumentVO argument;

        /// <summary>
        /// Argument X/Set.
        /// </summary>
        public ArgumentVO Argument
        {
            get{ return argument; }
            set{ argument = value; }
        }

        /// <summary>
        /// Statement type.
        /// </summary>
        public EExecutionStatementType StatementType
        {
            get{ return EExecutionStatementType.Set; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SetExecutionStatementVO()
        {
            // Both parts start as empty objects, never null, so getVocabularyData and
            // getStringValue work before they are assigned.
            definition = new DefinitionVO();
            argument = new ArgumentVO();
        }

        /// <summary>
        /// Gets the vocabulary data of the condition
        /// </summary>
        /// <returns></returns>
        public Hashtable getVocabularyData()
        {
            // A new table is built on every call, so callers can change the result without
            // affecting this statement.
            Hashtable hashVocabulary = new Hashtable();
            // Definition entries are added before argument entries, so when a key appears in both,
            // the definition's VocabularyData is kept.
            Hashtable aux = definition.getVocabularyData();
            VocabularyData vocabularyData;
            foreach (DictionaryEntry entry in aux )
            {
                vocabularyData = (VocabularyData)entry.Value;
                if (!hashVocabulary.Contains(vocabularyData.Key))
                {
                    hashVocabulary.Add(vocabularyData.Key, vocabularyData);
                }
            }
            aux = argument.getVocabularyData();
            foreach (DictionaryEntry entry in aux)
            {
                vocabularyData = (VocabularyData)entry.Value;
                if (!hashVocabulary.Contains(vocabularyData.Key))
                {
                    hashVocabulary.Add(vocabularyData.Key, vocabularyData);
                }
            }
            return hashVocabulary;
        }

        /// <summary>
        /// Gets the string representation of the condition along
        /// with its operators
        /// </summary>
        /// <returns></returns>
        public string getStringValue()
        {
            // The result reads as "definition = argument"; for example, "x" and "5" give "x = 5".
            return definition.getStringValue() + " = " + argument.getStringValue();
        }
    }
}
