/*
 * Sends one authentication event to the AuthLogService resolved through the service locator. The
 * event carries the user id, domain, user name, IP address, event type and subtype. Callers set
 * the values through the properties before commit, which forwards them and marks the log Commited.
 */
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using System;
using PrireNor.Log.DA;
using Prirenor.Injection;

namespace PrireNor.Log
{
    public class CAuthenticationLog : CBaseLog
    {
        private int _idUser;
        private string _domain;
        private string _userName;
        private string _ipAddress;
        private Prirenor.Interfaces.AuthLog.AuthenticationLogEventType _idAuthEventType;
        private Prirenor.Interfaces.AuthLog.AuthenticationLogEventSubType _idAuthEventSubType;
        private DateTime _entryDate;

        public CAuthenticationLog()
        {
            // The entry date defaults to the construction time. commit does not forward this
            // value, so it only serves readers of EntryDate.
            _entryDate = DateTime.Now;
        }

        #region Properties

        public int IdUser
        {
            get { return _idUser; }
            set { if (_idUser != value) { _idUser = value; } }
        }

        public string Domain
        {
            get { return _domain; }
            set { _domain = value; }
        }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public string IpAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value; }
        }

        public Prirenor.Interfaces.AuthLog.AuthenticationLogEventType IdAuthEventType
        {
            get { return _idAuthEventType; }
            set { _idAuthEventType = value; }
        }

        public Prirenor.Interfaces.AuthLog.AuthenticationLogEventSubType IdAuthEventSubType
        {
            get { return _idAuthEventSubType; }
            set { _idAuthEventSubType = value; }
        }

        public DateTime EntryDate
        {
            get { return _entryDate; }
            set { _entryDate = value; }
        }

        #endregion Properties

        #region Methods

        public override void commit()
        {
            // The Operation property is not consulted, so a log whose Operation is set to Delete
            // is still added as an event. The service instance comes from the lazy global locator;
            // it is not created per call the way CLoggerDA is in the other logs.
            ServiceLocator.GlobalLazyComponentForLegacyCode<AuthLogService>.Service.AddToAuthenticationLog(_idUser, _domain, _userName, _ipAddress,
                _idAuthEventType, _idAuthEventSubType);
            base.commit();
        }

        /// <summary>
        /// Gets the log type.
        /// </summary>
        /// <returns></returns>
        public override Defs.LogType GetLogType()
        {
            return Defs.LogType.AUTHENTICATION_LOG;
        }

        #endregion Methods
    }
}
