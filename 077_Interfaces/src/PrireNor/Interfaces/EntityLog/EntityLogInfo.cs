using System;

namespace Prirenor.Interfaces.EntityLog
{
    /// <summary>
    /// Header line of an entity change log for a case.
    /// </summary>
    public class EntityLogInfo
    {
        /// <summary>
        /// Unset fields read as zero, null or DateTime.MinValue.
        /// </summary>
        int _idCase;
        int _idEntity;
        int _idSurrogateKey;
        string _guidEnt;
        string _entityDisplayName;
        int _idUser;
        int _idEntLogOpType;
        int _idWorkitem;
        /// <summary>
        /// Nullable, so a change that leaves the disabled flag untouched can be told apart from one
        /// that sets it to false.
        /// </summary>
        bool? _elNewDisabled;
        DateTime _elEntryDate;
        string _header;
        /// <summary>
        /// Tells whether detail lines exist for this entry.
        /// </summary>
        bool _hasDetails;
        Guid _guidEntityLog;

        /// <summary>
        /// Gets or sets the _idCase value.
        /// </summary>
        public int IdCase
        {
            get { return _idCase; }
            set { _idCase = value; }
        }

        /// <summary>
        /// Gets or sets the _idEntity value.
        /// </summary>
        public int IdEntity
        {
            get { return _idEntity; }
            set { _idEntity = value; }
        }

        /// <summary>
        /// Gets or sets the _idSurrogateKey value.
        /// </summary>
        public int IdSurrogateKey
        {
            get { return _idSurrogateKey; }
            set { _idSurrogateKey = value; }
        }

        /// <summary>
        /// Gets or sets the _guidEnt value.
        /// </summary>
        public string GuidEnt
        {
            get { return _guidEnt; }
            set { _guidEnt = value; }
        }

        /// <summary>
        /// Gets or sets the _entityDisplayName value.
        /// </summary>
        public string EntityDisplayName
        {
            get { return _entityDisplayName; }
            set { _entityDisplayName = value; }
        }

        /// <summary>
        /// Gets or sets the _idUser value.
        /// </summary>
        public int IdUser
        {
            get { return _idUser; }
            set { _idUser = value; }
        }

        /// <summary>
        /// Gets or sets the _idEntLogOpType value.
        /// </summary>
        public int IdEntLogOpType
        {
            get { return _idEntLogOpType; }
            set { _idEntLogOpType = value; }
        }

        /// <summary>
        /// Gets or sets the _idWorkitem value.
        /// </summary>
        public int IdWorkitem
        {
            get { return _idWorkitem; }
            set { _idWorkitem = value; }
        }

        /// <summary>
        /// Gets or sets the _elNewDisabled value.
        /// </summary>
        public bool? ElNewDisabled
        {
            get { return _elNewDisabled; }
            set { _elNewDisabled = value; }
        }

        /// <summary>
        /// Gets or sets the _elEntryDate value.
        /// </summary>
        public DateTime ElEntryDate
        {
            get { return _elEntryDate; }
            set { _elEntryDate = value; }
        }

        /// <summary>
        /// Gets or sets the _header value.
        /// </summary>
        public string Header
        {
            get { return _header; }
            set { _header = value; }
        }

        /// <summary>
        /// Gets or sets the _hasDetails value.
        /// </summary>
        public bool HasDetails
        {
            get { return _hasDetails; }
            set { _hasDetails = value; }
        }

        /// <summary>
        /// Gets or sets the _guidEntityLog value.
        /// </summary>
        public Guid GuidEntityLog
        {
            get { return _guidEntityLog; }
            set { _guidEntityLog = value; }
        }
    }
}
