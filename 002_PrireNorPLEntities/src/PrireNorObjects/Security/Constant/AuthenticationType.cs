/*
 * Defines a fixed set of authentication types as a typed enumeration, which AuthenticationOption
 * references. Because the constructor is private, the seven static readonly instances are the only
 * ones created, each pairing an integer id, a name and an AuthenticationTypeDefinition value.
 * Constants builds a dictionary of them keyed by id on first use and returns that same dictionary
 * afterward. The class is tagged for table AuthenticationType as constant content.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.Commons.Collections;

namespace PrireNor.PL.Entities.PrireNorObjects.Security.Constant
{
    [Table("AuthenticationType",TableContentType.Constant)]
    public class AuthenticationType
    {
        /// <summary>
        /// Null until Constants is first read; after that it holds the dictionary built there.
        /// </summary>
        private static CDictionary<int, AuthenticationType> _constants;

        public static CDictionary<int, AuthenticationType> Constants
        {
            get
            {
                // Static field initializers run before any static member is used, so the instances
                // added below are already set when this lazy branch runs. Ids 1 to 7 are distinct;
                // key 7, for example, is paired with LDAP_Authentication.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, AuthenticationType>();
                    _constants.Add(Windows_Authentication.Id, Windows_Authentication);
                    _constants.Add(PrireNor_Authentication.Id, PrireNor_Authentication);
                    _constants.Add(Custom_Authentication.Id, Custom_Authentication);
                    _constants.Add(Mixed_Authentication.Id, Mixed_Authentication);
                    _constants.Add(No_Authentication.Id, No_Authentication);
                    _constants.Add(Integrated_Oracle_Portal.Id, Integrated_Oracle_Portal);
                    _constants.Add(LDAP_Authentication.Id, LDAP_Authentication);
                }
                return _constants;
            }
        }
        public static readonly AuthenticationType Windows_Authentication = new AuthenticationType(1, "Windows_Authentication", AuthenticationTypeDefinition.Windows_Authentication);
        public static readonly AuthenticationType PrireNor_Authentication = new AuthenticationType(2, "PrireNor_Authentication", AuthenticationTypeDefinition.PrireNor_Authentication);
        public static readonly AuthenticationType Custom_Authentication = new AuthenticationType(3, "Custom_Authentication", AuthenticationTypeDefinition.Custom_Authentication);
        public static readonly AuthenticationType Mixed_Authentication = new AuthenticationType(4, "Mixed_Authentication", AuthenticationTypeDefinition.Mixed_Authentication);
        public static readonly AuthenticationType No_Authentication = new AuthenticationType(5, "No_Authentication", AuthenticationTypeDefinition.No_Authentication);
        public static readonly AuthenticationType Integrated_Oracle_Portal = new AuthenticationType(6, "Integrated_Oracle_Portal", AuthenticationTypeDefinition.Integrated_Oracle_Portal);
        public static readonly AuthenticationType LDAP_Authentication = new AuthenticationType(7, "LDAP_Authentication", AuthenticationTypeDefinition.LDAP_Authentication);
        /// <summary>
        /// These fields are set only by the constructor and are exposed through getters alone, so
        /// each instance keeps its values after creation.
        /// </summary>
        private int _id;
        private string _authenticationTypeName;
        private AuthenticationTypeDefinition _type;
        private AuthenticationType(int idAuthenticationType, string authenticationTypeName, AuthenticationTypeDefinition type)
        {
            _id = idAuthenticationType;
            _authenticationTypeName = authenticationTypeName;
            _type = type;
        }
        [Column("idAuthenticationType", CanBeNull = false)]
        public int Id
        {
            get { return _id; }
        }
        [Column("authenticationTypeName", CanBeNull = false)]
        public string AuthenticationTypeName
        {
            get { return _authenticationTypeName; }
        }
        /// <summary>
        /// Type carries no Column attribute, unlike Id and AuthenticationTypeName.
        /// </summary>
        public AuthenticationTypeDefinition Type
        {
            get { return _type; }
        }
    }
}
