/*
 * Maps the XPDL 2.2 InputSet element, which groups Input, ArtifactInput and PropertyInput children
 * into three lists. Each list is created on first read, so callers can add to it without a null
 * check. Input exposes the Inputs list as an array for code that works with arrays.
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
    public class InputSet
    {
        #region Public Properties
        /// <remarks/>
        [XmlElementAttribute("Input")]
        public List<Input> Inputs
        {
            get
            {
                // Null is allowed in the field; reading turns it into an empty list.
                if (this._inputs == null)
                {
                    this._inputs = new List<Input>();
                }
                return this._inputs;
            }
            set
            {
                this._inputs = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute("ArtifactInput")]
        public List<ArtifactInput> ArtifactInput
        {
            get
            {
                if (this._artifactInput == null)
                {
                    this._artifactInput = new List<ArtifactInput>();
                }

                return this._artifactInput;
            }
            set
            {
                this._artifactInput = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute("PropertyInput")]
        public List<PropertyInput> PropertyInput
        {
            get
            {
                if (this._propertyInput == null)
                {
                    this._propertyInput = new List<PropertyInput>();
                }
                return this._propertyInput;
            }
            set
            {
                this._propertyInput = value;
            }
        }

        /// <remarks/>
        [XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        /// <remarks/>
        [XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        #endregion

        #region Member Variables
        /// <summary>
        /// These backing fields stay null until the matching property is read or set.
        /// </summary>
        private List<Input> _inputs;
        private List<ArtifactInput> _artifactInput;
        private List<PropertyInput> _propertyInput;
        #endregion

        /// <summary>
        /// The Inputs as an array.
        /// </summary>
        [XmlIgnore()]
        public Input[] Input
        {
            // ToArray returns a copy, so replacing an element slot in the returned array does not
            // change Inputs. With no inputs it returns an empty array, never null.
            get { return this.Inputs.ToArray(); }
            // Copies the given array into a new list. Assigning null clears the list, and the next
            // read yields an empty array.
            set { this.Inputs = value == null ? null : new List<Input>(value); }
        }
    }
}
