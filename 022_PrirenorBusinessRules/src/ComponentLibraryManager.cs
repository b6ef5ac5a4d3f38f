/*
 * Loads every component library from the metadata manager with full loading and attaches to each
 * the file bytes of its first catalog file, so callers receive libraries together with their
 * content.
 */
using Prirenor.Metadata;
using Prirenor.Metadata.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Web.Interfaces.BusinessRules;

namespace Prirenor.BusinessRules
{
    internal class ComponentLibraryManager : IComponentLibraryManager
    {
        private IMetadataManager manager;

        public ComponentLibraryManager(IMetadataManager manager)
        {
            this.manager = manager;
        }

        public override List<Metadata.ComponentLibrary.ComponentLibrary> getComponentLibraries()
        {
            var componentMetadata = new List<Metadata.ComponentLibrary.ComponentLibrary>();
            componentMetadata = manager.GetAll<Metadata.ComponentLibrary.ComponentLibrary>(LoadType.FullLoad);
            foreach (var comp in componentMetadata)
            {
                // The catalog lookup sits outside the try, so a failure here propagates to the
                // caller instead of yielding an empty file.
                var compl = manager.GetByParentId<CatalogFile>(comp.Id, LoadType.FullLoad);
                try
                {
                    // ElementAt(0) throws when a library has no catalog file, and the catch then
                    // sets an empty byte array. Any other exception in this block, such as a null
                    // first entry, also ends in an empty file.
                    CatalogFile firstOrDefault = compl.ElementAt(0);
                    comp.File = firstOrDefault.File;
                }
                catch (Exception)
                {
                    comp.File = new Byte[0];
                }
            }
            return componentMetadata;
        }
    }
}
