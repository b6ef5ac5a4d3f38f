/*
 * A list of event definitions that also reports one overall definition type, worked out from how
 * many definitions it holds.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Collection of EventDefinition
    /// </summary>
    [Serializable]
    public class EventDefinitionCollection : List<EventDefinition>
    {
        #region Properties
        /// <summary>
        /// Gets the event definition type
        /// </summary>
        public EventDefinitionType EventDefinitionType
        {
            get
            {
                // An empty list gives None and a single entry reports that entry's own type. Two
                // or more entries give Multiple whatever their individual types, so even two timer
                // definitions together report Multiple.
                if (this.Count == 0)
                {
                    return EventDefinitionType.None;
                }
                else
                {
                    if (this.Count == 1)
                    {
                        return this[0].EventDefinitionType;
                    }
                    else
                    {
                        return EventDefinitionType.Multiple;
                    }
                }
            }
        }
        #endregion
    }
}
