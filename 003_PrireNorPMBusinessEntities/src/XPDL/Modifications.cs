/*
 * Maps a Modifications element for XmlSerializer that holds its Modification children as repeated
 * elements; the empty public constructor lets the serializer create instances.
 */
using System.Xml.Serialization;
using System.Xml;
using System.CodeDom.Compiler;


namespace PrireNor.PM.BusinessEntities.XPDL {
    [System.Xml.Serialization.XmlRootAttribute(IsNullable = false)]
    public class Modifications {

        [System.Xml.Serialization.XmlElementAttribute("Modification")]
        public Modification[] Modification;

        public Modifications()
		{
        }
    }
}
