using System;
using PrireNor.PL.Entities.PrireNorObjects.Security.Constant;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Security.Log
{
    /// <summary>
    /// Class that represents the table AuthLog.
    /// Stores the user logging information.
    /// </summary>
    [TableAttribute("AuthLog", TableContentType.Log)]
    public abstract class AuthenticationLog
    {
        /// <summary>
        /// Identifier.
        /// </summary>
        [TypeColumn("Id")]
        [ColumnAttribute("idAuthLog", CanBeNull = false)]
        public abstract int idAuthLog { get; set; }

        /// <summary>
        /// Store the id user when the login success.
        /// </summary>
        [ColumnAttribute("idUser")]
        public abstract int? idUser { get; set; }

        /// <summary>
        /// Store the user domain.
        /// </summary>
        [ColumnAttribute("domain")]
        public abstract string domain { get; set; }

        /// <summary>
        /// Store the User Name.
        /// </summary>
        [ColumnAttribute("userName")]
        public abstract string userName { get; set; }

        /// <summary>
        /// Store the authentication Event, for example (Success, Failure, etc.)
        /// </summary>
        [ColumnAttribute("idAuthEventType", CanBeNull = false)]
        [ReferenceRelationUsed(true)] //Used to saved data
        public abstract AuthenticationEventType idAuthEventType { get; set; }

        /// <summary>
        /// Store the authentication Event Sub Type if exists.
        /// </summary>
        [ColumnAttribute("idAuthEventSubType")]
        [ReferenceRelationUsed(true)] //Used to saved data
        public abstract AuthenticationEventSubType idAuthEventSubType { get; set; }

        /// <summary>
        /// Store the Network Address (IP) from the client requester.
        /// </summary>
        [ColumnAttribute("ipAddress")]
        public abstract string ipAddress { get; set; }

        /// <summary>
        /// Store the sub process context from the requester.
        /// </summary>
        [ColumnAttribute("awSubProcessContext")]
        public abstract byte[] awSubProcessContext { get; set; }

        /// <summary>
        /// Store the time when the log was created.
        /// </summary>
        [ColumnAttribute("alEntryDate")]
        public abstract DateTime alEntryDate { get; set; }
    }
}
