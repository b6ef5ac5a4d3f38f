/*
 * Holds the body of a script, serialized as the text content of a BPMN script element. Cloning
 * comes from the generic CloneableObject base.
 */
using System;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;
using System.CodeDom.Compiler;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{    
    [Serializable()]
    [XmlType(TypeName = "tScript", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
		
	[XmlRoot("script", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable=false)]
	public class Script : CloneableObject<Script>
	{
        private string _text;

        public Script()
        {
            // The text starts as an empty string rather than null, so a script that was never set
            // still has a usable Text.
            _text = string.Empty;
        }

		/// <summary>
		/// XmlText writes the value as element content, not as an attribute or a child element.
		/// </summary>
		[XmlText]
		public string Text 
		{
            get { return _text; }
            set { _text = CommonUtil.EnsureNotNull(value); }
		}
	}
}
