/*
 * Authorization integrant for a single user. Besides the identity kept by the base class, it holds
 * a login, full name, domain and an enabled flag. It reports the MetadataAuthorizationUser catalog
 * type. The parameterless constructor, which XmlSerializer needs, starts with Guid.Empty and an
 * empty name. Enabled is false until set.
 */
using System;
using System.Xml.Serialization;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.BusinessEntities.MetadataSecurity
{
    /// <summary>
    /// User containing access permissions over a metadata element.
    /// </summary>
    [Serializable]
    public class MetadataAuthorizationUser : Integrant
    {
        #region Constructors

        public MetadataAuthorizationUser()
            : base(Guid.Empty, string.Empty)
        {
        }

        public MetadataAuthorizationUser(Guid id, string name)
            : base(id, name)
        {
        }
        #endregion

        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.MetadataAuthorizationUser; }
        }

        public string Login { get; set; }

        public string FullName { get; set; }

        public string Domain { get; set; }

        public bool Enabled { get; set; }
    }
}
