using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.Common
{
    //ENTITY CLASS
    // This Class is a container for the default sizes of the bpmn elements, one per element kind.
    [Serializable]
    public class DefaultBpmnElementSizeCollection : List<DefaultBpmnElementSize>
    {
        /// <summary>
        /// The default size of the given element kind, or null when none is defined.
        /// </summary>
        public DefaultBpmnElementSize this[ElementSizeType id]
        {
            get { return this.Find(elementSize => elementSize.ID == id); }
        }
    }//End class
}
