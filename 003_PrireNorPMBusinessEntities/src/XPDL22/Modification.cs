/*
 * An XML-serializable record whose Date and UserName are written as attributes; both are plain
 * strings, so no date format is parsed or checked.
 */
using System;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class Modification
    {
        #region Fields
        [XmlAttribute]
        public String Date;

        [XmlAttribute]
        public String UserName;
        #endregion

        #region Cosntructors
        public Modification()
        { }
        #endregion
    }

}
