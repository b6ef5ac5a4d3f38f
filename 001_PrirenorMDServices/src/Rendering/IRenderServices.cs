/*
 * Declares render and userfield storage. Render definitions come back as strings or as a typed
 * list. A userfield is kept as a descriptor, a render definition and files or images, each read by
 * userfield GUID. Icons are narrowed by density and size, and resources by device and resource
 * name. A userfield zip arrives as a byte array that can be checked for an existing descriptor, or
 * have its descriptor id read, before upload.
 */
#region

using System;
using System.Collections.Generic;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.MD.BusinessEntities;
using Prirenor.MD.BusinessEntities.Rendering;

#endregion

namespace Prirenor.MD.Services.Rendering
{
    public interface IRenderServices
    {
        string GetRenders();
        string GetUserfileds();
        string GetRendersTestDefinitions();
        List<RenderDefinition> GetAllRenderDefinitions();
        void SaveUserfieldDefinition(UserfieldRenderDefinition def);
        void SaveUserfieldDescriptor(UserfieldDescriptor descriptor);
        void SaveUserfieldFile<T>(T ufile) where T : IMetadataObject;
        /// <summary>
        /// Returns plain MetadataObject items, whereas IRenderingFacade.GetUserfieldFiles declares
        /// a list of UserfieldFile for the same arguments.
        /// </summary>
        List<MetadataObject> GetUserfieldFiles(Guid userfield, string device);
        List<UserfieldImageFile> GetUserfieldImageFiles(Guid userfield);
        UserfieldDescriptor GetUserfieldDescriptor(Guid userfield);
        UserfieldRenderDefinition GetUserfieldRenderDefinition(Guid userfield);
        UserfieldImageFile GetUserfieldImage(Guid userfield);
        UserfieldFile GetUserfieldFile(Guid userfieldFile);
        UserfieldImageFile GetUserfieldIcon(Guid userfield, string density, string size);
        UserfieldImageFile GetUserfieldResource(Guid userfield, string device, string resource);
        void DeleteUserfieldDefinition(Guid guid);
        void DeleteUserfieldFile(BusinessEntities.MetadataObject o);
        void UploadUserfield(byte[] zipFile);
        bool ExistsUserfieldDescriptor(byte[] zipFile);
        bool ExistsUserfieldDescriptor(Guid descriptorId);
        Guid GetUserFieldDescriptorId(byte[] zipFile);
    }
}
