/*
 * Defines a fixed set of authentication event subtypes as a typed enumeration. Because the
 * constructor is private, the seven static readonly instances are the only ones created, each
 * pairing an integer id, a name and an AuthenticationEventSubTypeDefinition value. Constants
 * builds a dictionary of them keyed by id on first use and returns that same dictionary afterward.
 * The class is tagged for table AuthEventSubType as constant content, with Id and
 * AuthEventSubTypeName as its columns.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.Commons.Collections;

namespace PrireNor.PL.Entities.PrireNorObjects.Security.Constant
{
    [Table("AuthEventSubType",TableContentType.Constant)]
    public class AuthenticationEventSubType
    {
        /// <summary>
        /// Null until Constants is first read; after that it holds the dictionary built there.
        /// </summary>
        private static CDictionary<int, AuthenticationEventSubType> _constants;

        public static CDictionary<int, AuthenticationEventSubType> Constants
        {
            get
            {
                // Static field initializers run before any static member is used, so the instances
                // added below are already set when this lazy branch runs. Ids 1 to 7 are distinct;
                // key 3, for example, is paired with InvalidPassword.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, AuthenticationEventSubType>();
                    _constants.Add(LockedAccount.Id, LockedAccount);
                    _constants.Add(ExpiredAccount.Id, ExpiredAccount);
                    _constants.Add(InvalidPassword.Id, InvalidPassword);
                    _constants.Add(InvalidPolicy.Id, InvalidPolicy);
                    _constants.Add(UserNotFound.Id, UserNotFound);
                    _constants.Add(UserNotEnabled.Id, UserNotEnabled);
                    _constants.Add(InvalidAnswer.Id, InvalidAnswer);
                }
                return _constants;
            }
        }
        public static readonly AuthenticationEventSubType LockedAccount = new AuthenticationEventSubType(1, "LockedAccount", AuthenticationEventSubTypeDefinition.LockedAccount);
        public static readonly AuthenticationEventSubType ExpiredAccount = new AuthenticationEventSubType(2, "ExpiredAccount", AuthenticationEventSubTypeDefinition.ExpiredAccount);
        public static readonly AuthenticationEventSubType InvalidPassword = new AuthenticationEventSubType(3, "InvalidPassword", AuthenticationEventSubTypeDefinition.InvalidPassword);
        public static readonly AuthenticationEventSubType InvalidPolicy = new AuthenticationEventSubType(4, "InvalidPolicy", AuthenticationEventSubTypeDefinition.InvalidPolicy);
        public static readonly AuthenticationEventSubType UserNotFound = new AuthenticationEventSubType(5, "UserNotFound", AuthenticationEventSubTypeDefinition.UserNotFound);
        public static readonly AuthenticationEventSubType UserNotEnabled = new AuthenticationEventSubType(6, "UserNotEnabled", AuthenticationEventSubTypeDefinition.UserNotEnabled);
        public static readonly AuthenticationEventSubType InvalidAnswer = new AuthenticationEventSubType(7, "InvalidAnswer", AuthenticationEventSubTypeDefinition.InvalidAnswer);
        /// <summary>
        /// These fields are set only by the constructor and are exposed through getters alone, so
        /// each instance keeps its values after creation.
        /// </summary>
        private int _id;
        private string _AuthEventSubTypeName;
        private AuthenticationEventSubTypeDefinition _type;
        private AuthenticationEventSubType(int idAuthEventSubType,string AuthEventSubTypeName,AuthenticationEventSubTypeDefinition type)
        {
            _id=idAuthEventSubType;
            _AuthEventSubTypeName=AuthEventSubTypeName;
            _type = type;
        }
        [Column("idAuthEventSubType", CanBeNull = false)]
        public int Id
        {
            get { return _id; }
        }
        [Column("AuthEventSubTypeName", CanBeNull = false)]
        public string AuthEventSubTypeName
        {
            get { return _AuthEventSubTypeName; }
        }
        /// <summary>
        /// Type carries no Column attribute, unlike Id and the name.
        /// </summary>
        public AuthenticationEventSubTypeDefinition Type
        {
            get { return _type; }
        }
    }
}
