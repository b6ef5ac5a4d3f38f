using System;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using PrireNor.PM.BusinessEntities.Common;
using System.Drawing.Design;
using System.Diagnostics;
using System.CodeDom.Compiler;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [XmlType(TypeName = "tTextAnnotation", Namespace = Namespaces.BPMN20)]
    [XmlRoot("textAnnotation", Namespace = Namespaces.BPMN20, IsNullable = false)]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [Serializable]
    public class TextAnnotation : Artifact
    {
        Text _text;

        public TextAnnotation()
        {
            TextFormat = "text/plain";
            _text = new Text();
        }

        [XmlElement(ElementName = "text", Type = typeof(Text))]
        public Text Text
        {
            get { return _text; }
            set { _text = CommonUtil.EnsureNotNull(value).Clone(); }
        }

        [XmlAttribute(AttributeName = "textFormat")]
        [DefaultValue("text/plain")]
        public string TextFormat { get; set; }

        public override ArtifactType ArtifactType
        {
            get { return ArtifactType.TextAnnotation; }
        }

        public override ElementType ElementType
        {
            get { return ElementType.TextAnnotation; }
        }

        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                var result = base.DefaultGraphicalProperties;
                result.BorderColor   = System.Drawing.Color.FromArgb(213, 213, 213);
                result.BackgroundColor = System.Drawing.Color.FromArgb(213, 213, 213);
                result.Size = new System.Drawing.SizeF(100, 60);
                return result;
            }
        }

        public override System.Drawing.SizeF MinimumSize
        {
            get { return new System.Drawing.SizeF(20, 20); }
        }

        public override System.Drawing.SizeF MaximumSize
        {
            get { return new System.Drawing.SizeF(250, 250); }
        }
    }

}
