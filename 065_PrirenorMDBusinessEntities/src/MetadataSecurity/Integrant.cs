/*
 * Abstract base shared by authorization groups and users. The XmlInclude attributes let
 * XmlSerializer handle either subtype wherever an Integrant is declared.
 */
using System;
using System.Xml.Serialization;

namespace Prirenor.MD.BusinessEntities.MetadataSecurity
{
    [XmlInclude(typeof(MetadataAuthorizationGroup))]
    [XmlInclude(typeof(MetadataAuthorizationUser))]
    public abstract class Integrant : MetadataObject
    {
        #region Constructors
        protected Integrant(Guid id, string name)
            : base(id, name)
        {

        }
        #endregion
    }
}
