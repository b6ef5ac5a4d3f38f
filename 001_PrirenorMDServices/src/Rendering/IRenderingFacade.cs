/*
 * Declares one front for rendering data, with members matching those of ILayoutDefinitionServices,
 * IPropertiesDefinitionServices, IRenderServices and IXpathNodeService. Layouts, render and test
 * definitions, properties and root attributes come back as strings. Userfields come back as typed
 * descriptors, files and images.
 */
#region

using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Rendering;

#endregion

namespace Prirenor.MD.Services.Rendering
{
    public interface IRenderingFacade
    {
        string GetLayouts();
        string GetRenderDefinition();
        string GetRenderTestDefinition();
        string GetUserfieldsDefinition();
        List<RenderDefinition> GetAllRenderDefinition();
        string GetPropertiesDefinition();
        /// <summary>
        /// Unlike IRenderServices.UploadUserfield, which returns void, this upload returns a bool.
        /// </summary>
        bool UploadUserfieldDefinition(byte[] zipFile);
        bool ExistsUserfieldDescriptor(byte[] zipFile);
        bool ExistsUserfieldDescriptor(Guid descriptorId);
        Guid GetUserFieldDescriptorId(byte[] zipFile);
        List<UserfieldFile> GetUserfieldFiles(Guid userfield, string device);
        List<UserfieldImageFile> GetUserfieldImageFiles(Guid userfield);
        UserfieldImageFile GetUserfieldImage(Guid userfield);
        UserfieldDescriptor GetUserfieldDescriptor(Guid userfield);
        UserfieldFile GetUserfieldFile(Guid userfieldFile);
        /// <summary>
        /// IRenderServices declares no matching call to list every descriptor.
        /// </summary>
        List<UserfieldDescriptor> GetAllUserfieldDescriptors();
        UserfieldRenderDefinition GetUserfieldRenderDefinition(Guid userfield);
        UserfieldImageFile GetUserfieldIcon(Guid userfield, string density, string size);
        UserfieldImageFile GetUserfieldResource(Guid userfield, string device, string resource);
        string GetRootAttributes();
    }
}
