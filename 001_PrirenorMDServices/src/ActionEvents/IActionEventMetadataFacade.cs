/*
 * Declares how to read an EventTask by activity guid and event type, and how to save one.
 */
using System;
using Prirenor.MD.BusinessEntities.ActionEvents;

namespace Prirenor.MD.Services.ActionEvents
{
    public interface IActionEventMetadataFacade
    {
        EventTask Get(Guid guidActivity, EventType eventType);
        void Save(EventTask eventTask);
    }
}
