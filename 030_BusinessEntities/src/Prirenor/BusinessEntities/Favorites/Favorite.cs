/*
 * Describes a saved favorite for XML serialization, with each property mapped to a named element.
 * The user appears only as a numeric id. The workflow and the case are nested Workflow and Cases
 * objects, each serialized as its own child element.
 */
using System;
using System.Xml.Serialization;

namespace Prirenor.BusinessEntities.Favorites
{
    public class Favorite
    {

        private Guid _guidFavorite;
        [XmlElement("guidFavorite")]
        public Guid GuidFavorite
        {
            get { return _guidFavorite; }
            set { _guidFavorite = value; }
        }
        private string _typeFavorite;
        /// <summary>
        /// The element is named type, not after the property, so serialized XML must use type.
        /// </summary>
        [XmlElement("type")]
        public string TypeFavorite
        {
            get { return _typeFavorite; }
            set { _typeFavorite = value; }
        }
        private int _idUser;
        [XmlElement("idUser")]
        public int IdUser
        {
            get { return _idUser; }
            set { _idUser = value; }
        }
        private Workflow _workflow;
        [XmlElement("Workflow")]
        public Workflow Workflow
        {
            get { return _workflow; }
            set { _workflow = value; }
        }
        private Cases _case;
        [XmlElement("case")]
        public Cases Case
        {
            get { return _case; }
            set { _case = value; }
        }
    }
}
