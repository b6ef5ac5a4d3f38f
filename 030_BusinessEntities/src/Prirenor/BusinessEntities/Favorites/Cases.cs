/*
 * Holds a case id that XML serialization writes and reads as the idCase element.
 */
using System.Xml.Serialization;

namespace Prirenor.BusinessEntities.Favorites
{
    public class Cases
    {
        private int _idCase;
        [XmlElement("idCase")]
        public int IdCase
        {
            get { return _idCase; }
            set { _idCase = value; }
        }


    }
}
