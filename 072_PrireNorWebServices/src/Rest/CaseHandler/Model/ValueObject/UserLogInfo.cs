/*
 * One entry of a case's user log, identifying the case, the user (id, full name, full user name,
 * position), a header string and whether detail rows exist. All accessors are direct
 * pass-throughs.
 */
namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    public class UserLogInfo
    {
        /// <summary>
        /// These fields have no access modifier, so C# makes them private.
        /// </summary>
        int _idCase;
        string _fullName;
        string _fullUserName;
        string _position;
        string _header;
        bool _hasDetails;
        int _idUser;

        public int IdCase
        {
            get
            {
                return _idCase;
            }
            set
            {
                _idCase = value;
            }
        }
        public int IdUser
        {
            get
            {
                return _idUser;
            }
            set
            {
                _idUser = value;
            }
        }
        public string FullName
        {
            get
            {
                return _fullName;
            }
            set
            {
                _fullName = value;
            }
        }
        public string FullUserName
        {
            get
            {
                return _fullUserName;
            }
            set
            {
                _fullUserName = value;
            }
        }
        public string Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
            }
        }
        public string Header
        {
            get
            {
                return _header;
            }
            set
            {
                _header = value;
            }
        }
        /// <summary>
        /// HasDetails is only a flag set by whoever builds the object. This class holds no detail
        /// rows itself.
        /// </summary>
        public bool HasDetails
        {
            get
            {
                return _hasDetails;
            }
            set
            {
                _hasDetails = value;
            }
        }
    }
}
