/*
 * Plain data holder that pairs a group type with a settable list of property filters, both
 * read-write.
 */
using System.Collections.Generic;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.BusinessLogic.BusinessModel
{
    public class BpmnElementPropertyGroupFilter
    {
        public UIElementParameterType GroupType { get; set; }
        public List<BpmnElementPropertyFilter> FilteredProperties { get; set; }       
    }


}
