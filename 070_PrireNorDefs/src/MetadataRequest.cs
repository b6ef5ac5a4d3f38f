/*
 * Plain data holders with no behaviour. One pairs a render id with an XPath context string, one
 * pairs a content string with an editable flag, and one locates a file by entity, surrogate key,
 * attribute, optional content type and parent entity name. Every field is reachable through a
 * public getter and setter.
 */
using System;

namespace PrireNor.Defs
{
    /// <summary>
    ///  Class to manage metadata information into request
    /// </summary>
    public class MetadataRequest
    {
        private int _idRender;
        private string _metadataXpathContext;

        /// <summary>
        /// Render ID
        /// </summary>
        public int IdRender
        {
            get { return _idRender; }
            set { _idRender = value; }
        }

        /// <summary>
        /// Metadata content
        /// </summary>
        public string MetadataXPathContext
        {
            get { return _metadataXpathContext; }
            set { _metadataXpathContext = value; }
        }
    }

    /// <summary>
    /// This class has no constructor, so Content starts null and Editable starts false until they
    /// are set.
    /// </summary>
    public class MimeType
    {
        private string _Content;
        private bool _Editable;

        public string Content
        {
            set { _Content = value; }
            get { return _Content; }
        }

        public bool Editable
        {
            set { _Editable = value; }
            get { return _Editable; }
        }
    }

    public class ECMFileContext
    {
        private int _idEntity;
        private long _surrogateKey;
        private int _idAttribute;
        /// <summary>
        /// Nullable, so a file context can be built without a content type.
        /// </summary>
        private Guid? _idContentType;
        private long _fileId;
        private string _parentEntityName;

        /// <summary>
        /// Parameters arrive with fileId first rather than in field order. Each value is stored as
        /// passed, without checks, and any of them can be replaced later through the setters.
        /// </summary>
        public ECMFileContext(long fileId, int idEntity, long surrogateKey, int idAttribute, Guid? idContentType, string parentEntityName)
        {
            this._fileId = fileId;
            this._idEntity = idEntity;
            this._surrogateKey = surrogateKey;
            this._idAttribute = idAttribute;
            this._idContentType = idContentType;
            this._parentEntityName = parentEntityName;
        }
        public int IdEntity
        {
            get { return _idEntity; }
            set { _idEntity = value; }
        }
        public long SurrogateKey
        {
            get { return _surrogateKey; }
            set { _surrogateKey = value; }
        }
        public int IdAttribute
        {
            get { return _idAttribute; }
            set { _idAttribute = value; }
        }

        public Guid? IdContentType
        {
            get { return _idContentType; }
            set { _idContentType = value; }
        }

        public long FileId
        {
            get { return _fileId; }
            set { _fileId = value; }
        }

        public string ParentEntityName
        {
            get { return _parentEntityName; }
            set { _parentEntityName = value; }
        }

    }
}
