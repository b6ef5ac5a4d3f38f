using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// TimerDefinitionType specifies the different manners time can be specified in the timer event.
    /// </summary>
    /// <category>BPMN 2.0 - Types</category>
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IncludeInSchema = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public enum TimerDefinitionType
    {

        timeCycle,

        timeDate,

        timeDuration,
        TimeCycle,
        TimeDate,
    }
}
