/*
 * Stores LDAP settings as key/value metadata rows in table LDAPConf. Each row has an integer type,
 * a required key and an optional value, plus Guid and dply columns.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Security
{
    [Table("LDAPConf", TableContentType.Metadata)]
    public  abstract class LDAPConfiguration
    {
        [Column("idLDAPConf", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idLDAPConf
        {
            get;
            set;
        }

        /// <summary>
        /// Integer code stored with each key; its values are not defined in this class.
        /// </summary>
        [Column("ldapConfType", CanBeNull = false)]
        public abstract int ldapConfType
        {
            get;
            set;
        }

        [Column("ldapConfKey", CanBeNull = false)]
        public abstract String ldapConfKey
        {
            get;
            set;
        }

        /// <summary>
        /// Only the value may be null, so a key can be kept with no setting.
        /// </summary>
        [Column("ldapConfValue")]
        public abstract String ldapConfValue
        {
            get;
            set; 
        }

        [TypeColumn("Guid")]
        [Column("guidLDAPConf", CanBeNull = false)]
        public abstract Guid guidLDAPConf
        {
            get;
            set;
        }

        [Column("dplyLDAPConf", CanBeNull = false)]
        public abstract int dplyLDAPConf
        {
            get;
            set;
        }

    }
}
