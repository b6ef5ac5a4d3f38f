/*
 * Maps a multiple-result element for XmlSerializer, where each kind of result is an optional child
 * that stays out of the output when null. Types are drawn from both XPDL and XPDL22 through
 * aliases. Unmapped content is kept in Any and AnyAttr.
 */
using System.Xml.Serialization;
using System.Xml;
using System.CodeDom.Compiler;
using ResultError = PrireNor.PM.BusinessEntities.XPDL22.ResultError;
using TriggerResultCompensation = PrireNor.PM.BusinessEntities.XPDL22.TriggerResultCompensation;

namespace PrireNor.PM.BusinessEntities.XPDL {
    [System.Xml.Serialization.XmlRootAttribute(IsNullable=false)]
    public class ResultMultiple {
        
        public TriggerResultMessage TriggerResultMessage;
        
        public ResultError ResultError;
        
        public TriggerResultCompensation TriggerResultCompensation;
        
        public TriggerResultSignal TriggerResultSignal;
        
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        
        /// <summary>
        /// XmlSerializer follows field order, so ResultCompensation and TriggerResultLink come
        /// after the others.
        /// </summary>
        public ResultCompensation ResultCompensation;
        
        public TriggerResultLink TriggerResultLink;
    }
}
