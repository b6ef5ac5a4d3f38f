/*
 * Holds the XPDL 2.2 global activities as repeated Activity child elements, plus unknown elements
 * and attributes.
 */
using System.Xml.Serialization;
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    public class GlobalActivities
    {
        private List<Activity> _activity;

        [XmlAnyElement]
        public System.Xml.XmlElement[] Any;

        [XmlAnyAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;

        /// <summary>
        /// The getter creates an empty list on first read, so callers and the serializer can add
        /// items without a null check; setting null only lasts until the next read.
        /// </summary>
        [XmlElement("Activity")]
        public List<Activity> Activity
        {
            get
            {
                if (this._activity == null)
                {
                    this._activity = new List<Activity>();
                }

                return this._activity;
            }

            set
            {
                this._activity = value;
            }
        }
    }
}
