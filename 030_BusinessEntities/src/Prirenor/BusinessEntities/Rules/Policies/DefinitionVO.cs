/*
 * Describes a vocabulary definition: a named, typed term with a destination use and a related
 * entity, identified by a Guid. getVocabularyData turns the definition into a one-entry vocabulary
 * built through VocabularyData, and getStringValue returns its display name. ArgumentVO, ColumnVO
 * and DecisionTableVO read from it. DictionaryExtensions supplies the copies between mutable and
 * read-only dictionaries used here and by BooleanExpressionVO.
 */
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using Prirenor.DA.Defs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prirenor.Persistence.Mapping;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    internal static class DictionaryExtensions
    {
        /// <summary>
        /// Copies into a new Dictionary that uses the default key comparer, whatever comparer the
        /// source used; Add throws if two source keys turn out equal under it.
        /// </summary>
        internal static Dictionary<K,V> ToDictionary<K,V>(this IReadOnlyDictionary<K,V> readonlyDict) {
            var dict = new Dictionary<K, V>();
            foreach (var kvp in readonlyDict)
            {
                dict.Add(kvp.Key, kvp.Value);
            }
            return dict;
        }

        /// <summary>
        /// Copies the entries first and then wraps the copy, so later changes to the source
        /// dictionary do not show through the returned view.
        /// </summary>
        internal static IReadOnlyDictionary<K,V> ToReadOnlyDictionary<K,V>(this Dictionary<K,V> dict) {
            var readOnlyDict = new Dictionary<K, V>();
            foreach (var kvp in dict)
            {
                readOnlyDict.Add(kvp.Key, kvp.Value);
            }

            return new ReadOnlyDictionary<K, V>(readOnlyDict);
        }
    }

    /// <summary>
    ///   Summary description for DefinitionVO.
    /// </summary>
    [Serializable]
    public class DefinitionVO
    {
        #region Constructors
        /// <summary>
        /// An unsaved definition: id -1, Text type, read use (Get) and related entity 0; Guid,
        /// GuidRelatedEntity and Vocabulary keep their defaults until set.
        /// </summary>
        public DefinitionVO()
        {
            id = -1;
            name = "";
            displayName = "";
            description = "";
            dataType = EDataType.Text;
            use = EDestinationUse.Get;
            idRelatedEntity = 0;
        }

        /// <summary>
        /// Does not set Guid, GuidRelatedEntity or Vocabulary, so they must be assigned separately,
        /// and getVocabularyData reads Guid.
        /// </summary>
        public DefinitionVO(int id, string name, string displayName, string description, EDataType dataType, EDestinationUse use, int idRelatedEntity)
        {
            this.id = id;
            this.name = name;
            this.displayName = displayName;
            this.description = description;
            this.dataType = dataType;
            this.use = use;
            this.idRelatedEntity = idRelatedEntity;
        }
        #endregion
        #region Attributes
        private int id;
        private string name;
        private string displayName;
        private string description;
        private EDataType dataType;
        private EDestinationUse use;
        private int idRelatedEntity;
        private Guid _guid;
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        private bool _inOverride;
        private Guid _vocabulary;
        /// <summary>
        ///   Summary description for id.
        /// </summary>
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        ///   Summary description for name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        ///   Summary description for displayName.
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        /// <summary>
        ///   Summary description for description.
        /// </summary>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        ///   Summary description for dataType.
        /// </summary>
        public EDataType DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        /// <summary>
        ///   Summary description for use.
        /// </summary>
        public EDestinationUse Use
        {
            get { return use; }
            set { use = value; }
        }

        /// <summary>
        ///   Summary description for idRelatedEntity.
        /// </summary>
        public int IdRelatedEntity
        {
            get { return idRelatedEntity; }
            set { idRelatedEntity = value; }
        }

        public bool InOverride
        {
            get { return _inOverride; }
            set { _inOverride = value; }
        }

        public Guid GuidRelatedEntity { get; set; }

        public Guid Vocabulary
        {
            get { return _vocabulary; }
            set { _vocabulary = value; }
        }
        #endregion

        #region Methods

        public IReadOnlyDictionary<string, IVocabularyData> getVocabularyData()
        {
            var myNewDict = new Dictionary<string, IVocabularyData>();

            // Built fresh on each call from the current Guid, its string form, DataType and Use,
            // so changes to those fields show up in the next result.
            VocabularyData data = new VocabularyData(_guid, _guid.ToString(), null, dataType, use);
            myNewDict.Add(data.Key, data);
            return myNewDict.ToReadOnlyDictionary();
        }

        public string getStringValue()
        {
            // Returned by ArgumentVO.getStringValue when an argument points at this definition,
            // and used as the column name by ColumnVO.
            return displayName;
        }
        #endregion
    }
}
