/*
 * Holds one rule-policy variable definition (names, data type, read/write use, related entity and
 * Guids) behind plain field-backed properties. The constructors fill the core fields.
 * getVocabularyData turns the Guid, data type and use into a one-entry table keyed by
 * VocabularyData, and getStringValue gives the text form. Because the class is [Serializable],
 * every field, including the backing field of GuidRelatedEntity, travels with a serialized
 * instance.
 */
using Vision.Defs;
using System;
using System.Collections;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Definition represents a defined Variable, that may be of any type and use (read/write)
    /// </summary>
    [Serializable]
    public class DefinitionVO
    {
        #region Atributes
        
        /// <summary>
        /// Assigned by both constructors; the property setter accepts any value without a range
        /// check.
        /// </summary>
        private int id;
        public int Id
        {
            get {return id;}
            set {id = value;}
        }

        private string name;
        public string Name
        {
            get {return this.name;}
            set {this.name = value;}
        }

        private string displayName;
        public string DisplayName
        {
            get {return this.displayName;}
            set {this.displayName = value;}
        }

        private string description;
        public string Description
        {
            get {return this.description;}
            set {this.description = value;}
        }

        private EDataType dataType;
        public EDataType DataType
        {
            get {return this.dataType;}
            set {this.dataType = value;}
        }

        private EDestinationUse use;
        public EDestinationUse Use
        {
            get {return this.use;}
            set {this.use = value;}
        }

        private int idRelatedEntity;
        public int IdRelatedEntity
        {
            get { return idRelatedEntity; }
            set { idRelatedEntity = value; }
        }

        /// <summary>
        /// getVocabularyData reads this for both the entry's Guid and its text. Neither constructor
        /// assigns it, so it must be set through the property before that call.
        /// </summary>
        private Guid _guid;
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        private bool _inOverride;
        public bool InOverride
        {
            get { return _inOverride; }
            set { _inOverride = value; }
        }

        /// <summary>
        /// Auto-property that neither constructor touches, so it keeps its default unless set
        /// explicitly.
        /// </summary>
        public Guid GuidRelatedEntity { get; set; }

        private Guid _vocabulary;
        public Guid Vocabulary
        {
            get { return _vocabulary; }
            set { _vocabulary = value; }
        }
        #endregion

        #region Public members

        public DefinitionVO() : base()
        {
            // -1 marks a definition not yet stored.
            this.id = -1;
            // Strings start empty rather than null, so getStringValue on a default-built instance
            // returns an empty string rather than null.
            this.name = "";
            this.displayName = "";
            this.description = "";
            this.dataType = EDataType.VarChar;
            this.use = EDestinationUse.Get;
            this.idRelatedEntity = 0;
        }

		/// <summary>
		/// Copies every argument as given, nulls included, and leaves Guid, GuidRelatedEntity,
		/// Vocabulary and InOverride at their defaults.
		/// </summary>
		public DefinitionVO(int id, string name, string displayName, string description, EDataType dataType, EDestinationUse use, int idRelatedEntity) : base()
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

        #region DefinitionVO Members

        public Hashtable getVocabularyData()
        {
            // A fresh table on each call, so the Add below never meets an existing key and callers
            // may change the result freely.
            Hashtable hshVocBand = new Hashtable();
            // The key derives from the Guid, so two definitions sharing a Guid, including an unset
            // one, collapse into one vocabulary entry.
            VocabularyData vocData = new VocabularyData(_guid, _guid.ToString(), null, this.DataType, this.Use);
            hshVocBand.Add(vocData.Key, vocData);
            return hshVocBand;
        }

        /// <summary>
        /// Returns null when the seven-argument constructor was given a null displayName.
        /// </summary>
        public string getStringValue()
        {
            // The display name stands for the definition in rule text.
            return displayName;
        }

        #endregion
    }
}
