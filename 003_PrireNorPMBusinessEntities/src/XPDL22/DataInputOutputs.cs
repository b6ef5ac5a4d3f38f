/*
 * Groups data inputs and data outputs as two flat runs of DataInput and DataOutput elements, with
 * unknown elements and attributes kept in Any and AnyAttr. Both lists use the same item type, and
 * each list is created the first time it is read.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DataInputOutputs
    {
        /// <summary>
        /// Stays null until DataInputs is read or assigned, and the same holds for the outputs
        /// field.
        /// </summary>
        private List<DataInputOutput> _dataInputs;
        private List<DataInputOutput> _dataOutputs;
        [XmlAnyElement()]
        public System.Xml.XmlElement[] Any;
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        [XmlElement("DataInput")]
        public List<DataInputOutput> DataInputs
        {
            // Because the list is created on demand, callers and the serializer can add to it
            // without a null check. Assigning null only means the next read starts a new empty
            // list.
            get
            {
                if ((_dataInputs == null))
                {
                    _dataInputs = new List<DataInputOutput>();
                }
                return _dataInputs;
            }
            set
            {
                _dataInputs = value;
            }
        }
        /// <summary>
        /// There is no wrapper element, so each item is written as its own DataOutput element, and
        /// an empty list writes nothing.
        /// </summary>
        [XmlElement("DataOutput")]
        public List<DataInputOutput> DataOutputs
        {
            get
            {
                if ((_dataOutputs == null))
                {
                    _dataOutputs = new List<DataInputOutput>();
                }
                return _dataOutputs;
            }
            set
            {
                _dataOutputs = value;
            }
        }
    }
}
