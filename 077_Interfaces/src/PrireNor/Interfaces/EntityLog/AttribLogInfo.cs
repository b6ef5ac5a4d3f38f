using System;

namespace Prirenor.Interfaces.EntityLog
{
    /// <summary>
    /// Logged new value of one attribute on an entity record.
    /// </summary>
    public class AttribLogInfo
    {
        /// <summary>
        /// Backing fields start at their defaults: zero ids, an empty Guid, DateTime.MinValue and a
        /// null value string.
        /// </summary>
        int _idEntityLog;
        int _idAttrib;
        string _alNewValue;
        Guid _guidEntityLog;
        DateTime _elEntryDate;
        int _idWorkItem;
        /// <summary>
        /// Surrogate key is an int here, while the job log types hold it as a long.
        /// </summary>
        int _idSurrogateKey;
        int _idEnt;
        int _idUser;

        /// <summary>
        /// Gets or sets the IdEntityLog value.
        /// </summary>
        public int IdEntityLog
        {
            get { return _idEntityLog; }
            set { _idEntityLog = value; }
        }

        /// <summary>
        /// Gets or sets the _idAttrib value.
        /// </summary>
        public int IdAttrib
        {
            get { return _idAttrib; }
            set { _idAttrib = value; }
        }

        /// <summary>
        /// Gets or sets the _alNewValue value.
        /// </summary>
        public string AlNewValue
        {
            get { return _alNewValue; }
            set { _alNewValue = value; }
        }

        /// <summary>
        /// Gets or sets the _guidEntityLog value.
        /// </summary>
        public Guid GuidEntityLog
        {
            get { return _guidEntityLog; }
            set { _guidEntityLog = value; }
        }

        /// <summary>
        /// Gets or sets the _idWorkItem value.
        /// </summary>
        public int IdWorkItem
        {
            get { return _idWorkItem; }
            set { _idWorkItem = value; }
        }

        /// <summary>
        /// Gets or sets the IdSurrogateKey value.
        /// </summary>
        public int IdSurrogateKey
        {
            get { return _idSurrogateKey; }
            set { _idSurrogateKey = value; }
        }

        /// <summary>
        /// Gets or sets the IdEnt value.
        /// </summary>
        public int IdEnt
        {
            get { return _idEnt; }
            set { _idEnt = value; }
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
        /// Gets or sets the _idUser value.
        /// </summary>
        public int IdUser
        {
            get { return _idUser; }
            set { _idUser = value; }
        }
    }
}
