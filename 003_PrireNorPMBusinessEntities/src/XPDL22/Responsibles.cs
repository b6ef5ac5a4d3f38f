/*
 * Maps a Responsibles element in the XPDL 2.2 namespace. It holds a list of Responsible entries
 * from the XPDL model, written as repeated Responsible elements directly inside it. The list is
 * created on first access, so callers can add items without a null check, and unmapped content
 * goes to Any and AnyAttr.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using Responsible = PrireNor.PM.BusinessEntities.XPDL.Responsible;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Serializable]
    public class Responsibles
    {
        /// <summary>
        /// Stays null until the getter runs, or after null is assigned through the setter.
        /// </summary>
        private List<Responsible> _responsible;

        [System.Xml.Serialization.XmlElementAttribute("Responsible")]
        public List<Responsible> Responsible
        {
            get
            {
                // Recreates an empty list whenever the field is null, so even after Responsible =
                // null the next read returns a new list.
                if (_responsible == null)
                {
                    _responsible = new List<Responsible>();
                }
                return this._responsible;
            }
            set
            {
                this._responsible = value;
            }
        }


        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }

}
