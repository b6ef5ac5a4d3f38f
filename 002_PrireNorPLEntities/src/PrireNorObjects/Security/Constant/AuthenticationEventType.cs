/*
 * Defines a fixed set of authentication event types as a typed enumeration. Because the
 * constructor is private, the nine static readonly instances are the only ones created, each
 * pairing an integer id, a name and an AuthenticationEventTypeDefinition value. Constants builds a
 * dictionary of them keyed by id on first use and returns that same dictionary on later reads. The
 * class is tagged for table AuthEventType as constant content, with Id and AuthEventTypeName as
 * its columns.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.Commons.Collections;

namespace PrireNor.PL.Entities.PrireNorObjects.Security.Constant
{
    [Table("AuthEventType",TableContentType.Constant)]
    public class AuthenticationEventType
    {
        /// <summary>
        /// Null until Constants is first read; after that it holds the dictionary built there.
        /// </summary>
        private static CDictionary<int, AuthenticationEventType> _constants;
       
        public static CDictionary<int, AuthenticationEventType> Constants
        {
            get
            {
                // Static field initializers run before any static member is used, so the instances
                // added below are already set when this lazy branch runs. Ids 1 to 9 are distinct;
                // key 8, for example, is paired with OnLockAccount.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, AuthenticationEventType>();
                    _constants.Add(OnLogin.Id, OnLogin);
                    _constants.Add(OnLogOff.Id, OnLogOff);
                    _constants.Add(OnFailedLogin.Id, OnFailedLogin);
                    _constants.Add(OnChangePassword.Id, OnChangePassword);
                    _constants.Add(OnChangePasswordFailed.Id, OnChangePasswordFailed);
                    _constants.Add(OnPasswordReminder.Id, OnPasswordReminder);
                    _constants.Add(OnPasswordReminderFailed.Id, OnPasswordReminderFailed);
                    _constants.Add(OnLockAccount.Id, OnLockAccount);
                    _constants.Add(OnExpireAccount.Id, OnExpireAccount);

                }
                return _constants;
            }
        }
        /// <summary>
        /// The ids follow the order of the Add calls above, but each entry is keyed only by the Id
        /// passed to Add, not by its position.
        /// </summary>
        public static readonly AuthenticationEventType OnLogin = new AuthenticationEventType(1,"OnLogin",AuthenticationEventTypeDefinition.OnLogin);
        public static readonly AuthenticationEventType OnLogOff = new AuthenticationEventType(2, "OnLogOff", AuthenticationEventTypeDefinition.OnLogOff);
        public static readonly AuthenticationEventType OnFailedLogin = new AuthenticationEventType(3, "OnFailedLogin", AuthenticationEventTypeDefinition.OnFailedLogin);
        public static readonly AuthenticationEventType OnChangePassword = new AuthenticationEventType(4, "OnChangePassword", AuthenticationEventTypeDefinition.OnChangePassword);
        public static readonly AuthenticationEventType OnChangePasswordFailed = new AuthenticationEventType(5, "OnChangePasswordFailed", AuthenticationEventTypeDefinition.OnChangePasswordFailed);
        public static readonly AuthenticationEventType OnPasswordReminder = new AuthenticationEventType(6, "OnPasswordReminder", AuthenticationEventTypeDefinition.OnPasswordReminder);
        public static readonly AuthenticationEventType OnPasswordReminderFailed = new AuthenticationEventType(7, "OnPasswordReminderFailed", AuthenticationEventTypeDefinition.OnPasswordReminderFailed);
        public static readonly AuthenticationEventType OnLockAccount = new AuthenticationEventType(8, "OnLockAccount", AuthenticationEventTypeDefinition.OnLockAccount);
        public static readonly AuthenticationEventType OnExpireAccount = new AuthenticationEventType(9, "OnExpireAccount", AuthenticationEventTypeDefinition.OnExpireAccount);
        /// <summary>
        /// These fields are set only by the constructor and are exposed through getters alone, so
        /// each instance keeps its values after creation.
        /// </summary>
        private int _id;
        private string _AuthEventTypeName;
        private AuthenticationEventTypeDefinition _type;
        private AuthenticationEventType(int idAuthEventType, string AuthEventTypeName, AuthenticationEventTypeDefinition type)
        {
            _id = idAuthEventType;
            _AuthEventTypeName = AuthEventTypeName;
            _type = type;
        }
        [Column("idAuthEventType", CanBeNull = false)]
        public int Id
        {
            get { return _id; }
        }
        [Column("AuthEventTypeName", CanBeNull = false)]
        public string AuthEventTypeName
        {
            get { return _AuthEventTypeName; }
        }
        /// <summary>
        /// Type carries no Column attribute, unlike Id and the name.
        /// </summary>
        public AuthenticationEventTypeDefinition Type
        {
            get { return _type; }
        }
    }
}
