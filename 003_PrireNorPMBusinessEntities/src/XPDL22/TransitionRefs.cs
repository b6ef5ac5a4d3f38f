/*
 * Maps the XPDL 2.2 TransitionRefs element: a list of TransitionRef children written directly
 * under it without an extra wrapper, plus Any and AnyAttr for unknown content.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [SerializableAttribute]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class TransitionRefs
    {
        #region Public Properties
        [XmlElementAttribute("TransitionRef")]
        public List<TransitionRef> TransitionRef
        {
            get
            {
                // Lazy creation keeps the getter from returning null, even after null was assigned
                // through the setter.
                if (this._transitionRef == null)
                {
                    this._transitionRef = new List<TransitionRef>();
                }
                return this._transitionRef;
            }
            set
            {
                this._transitionRef = value;
            }
        }

        [XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        [XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        #endregion

        #region Member Variables
        /// <summary>
        /// Null until TransitionRef is first read or set.
        /// </summary>
        private List<TransitionRef> _transitionRef;
        #endregion
    }
}
