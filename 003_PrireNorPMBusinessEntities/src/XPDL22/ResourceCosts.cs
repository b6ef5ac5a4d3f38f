/*
 * Maps a named resource cost, its amount and its time unit, each written as a child element named
 * after its field.
 */
using System.Xml.Serialization;
namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ResourceCosts
    {
        /// <summary>
        /// There is no Any or AnyAttr field here, so unrecognized content is not carried through.
        /// </summary>
        public string ResourceCostName;
        public decimal ResourceCost;
        public ResourceCostsCostUnitOfTime CostUnitOfTime;
    }
}
