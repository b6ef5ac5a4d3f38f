using System;
using System.ComponentModel;
using System.Xml.Serialization;

using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
	///An automatic Task requires no human performance. This Activity is intended to be executed by a business process engine.
	/// </summary>
	[Serializable, XmlType(TypeName = "tScriptTask", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [DesignerCategory("code")]
    [XmlRootAttribute("scriptTask", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ScriptTask : Task
    {
        #region Fields

        private Script _script;

        #endregion

        #region Constructors

        /// <summary>
        /// Instantiates the ScriptTask class.
        /// </summary>
        public ScriptTask()
        {
            _script = new Script();
        }

        #endregion

        #region Properties

        [XmlElement(ElementName = "script", Type = typeof(Script))]
        public Script Script
        {
            get { return _script; }
            set { _script = CommonUtil.EnsureNotNull(value).Clone(); }
        }

        [XmlAttribute(AttributeName = "scriptFormat")]
        public String ScriptFormat { get; set; }

        /// <summary>
        /// Gets the element type.
        /// </summary>
        public override ElementType ElementType
        {
            get
            {
                return ElementType.ScriptTask;
            }
        }

        /// <summary>
        /// Gets the Task type.
        /// </summary>
        public override TaskType TaskType
        {
            get
            {
                return TaskType.Script;
            }
        }

        #endregion
    }
}
