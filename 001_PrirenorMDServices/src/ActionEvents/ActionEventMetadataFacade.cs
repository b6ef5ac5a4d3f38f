/*
 * Exposes reading and saving of action events through IActionEventMetadataFacade. Each call is
 * passed straight to an ActionEventMetadataCatalog built from the injected catalog client. Because
 * the class is registered as a transient default implementation, each resolution gets its own
 * catalog wrapper.
 */
using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.ActionEvents;
using System;
using System.Diagnostics.CodeAnalysis;
namespace Prirenor.MD.Services.ActionEvents
{
    [ExcludeFromCodeCoverage]
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ActionEventMetadataFacade : IActionEventMetadataFacade
    {
        private ActionEventMetadataCatalog _actionEventCatalog;

        public ActionEventMetadataFacade(ICatalogQLClientServices catalogService)
        {
            _actionEventCatalog = new ActionEventMetadataCatalog(catalogService);
        }
        public EventTask Get(Guid guidActivity, EventType eventType)
        {
            return _actionEventCatalog.ReadActionEventsCatalog(guidActivity, eventType);
        }
        public void Save(EventTask eventTask)
        {
            _actionEventCatalog.Save(eventTask);
        }
    }
}
