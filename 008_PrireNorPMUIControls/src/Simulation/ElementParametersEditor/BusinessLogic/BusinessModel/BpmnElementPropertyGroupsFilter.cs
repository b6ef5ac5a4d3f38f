/*
 * Holds the list of group filters for element properties; the list is null until someone assigns
 * it.
 */
using System.Collections.Generic;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.BusinessLogic.BusinessModel
{
    public class BpmnElementPropertyGroupsFilter
    {
        public List<BpmnElementPropertyGroupFilter> FilteredGroups
        {
            get;
            set;
        }
    }
}
