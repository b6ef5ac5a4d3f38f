/*
 * Serves layout, render, properties, userfield and xpath definitions to callers by forwarding each
 * call to one of five services injected through the constructor. Most methods return the callee's
 * result unchanged. UploadUserfieldDefinition instead returns a fixed true, and GetUserfieldFiles
 * narrows a list of metadata objects to userfield files. The facade holds no state beyond those
 * five references, so its methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Prirenor.MD.BusinessEntities;
using Prirenor.MD.BusinessEntities.Rendering;
using Prirenor.Injection.Attributes;


namespace Prirenor.MD.Services.Rendering
{
    #region Interface

    /// <summary>
    /// Fachada que proporciona todos los servicios principales de renderizacion
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public sealed class RenderingFacade : IRenderingFacade
    {
        #region Members
      
        /// <summary>
        /// Each of these five references is assigned only in the constructor and only read
        /// afterwards.
        /// </summary>
        ILayoutDefinitionServices _layout;
        IRenderServices _rendering;
        IPropertiesDefinitionServices _definition;
        IUserfieldDescriptorService _userfieldDescriptorService;
        IXpathNodeService _xpathNodeService;

        #endregion

         #region Constructor

        /// <summary>
        ///     Create instance for object RenderingFacade
        /// </summary>
        public RenderingFacade(ILayoutDefinitionServices layout, IRenderServices rendering, IPropertiesDefinitionServices definition, IUserfieldDescriptorService userfieldDescriptorService, IXpathNodeService xpathNodeService)
            : base()
        {
              // The arguments are stored as given, with no null check, so a missing dependency
              // surfaces only as a NullReferenceException when a method that uses it is called.
              _layout = layout;
              _rendering = rendering;
              _definition = definition;
              _userfieldDescriptorService = userfieldDescriptorService;
              _xpathNodeService = xpathNodeService;
        }
        #endregion

        #region Contract Implementation

        /// <summary>
        /// Gets the layout definition.
        /// </summary>
        /// <returns></returns>
        public String GetLayouts()
        {
            return _layout.GetLayouts();
            
        }

          /// <summary>
        /// Gets the render definition content.
        /// </summary>
        /// <returns></returns>
        public string GetRenderDefinition()
        {
            return _rendering.GetRenders();

        }

          /// <summary>
        /// Gets the render test content.
        /// </summary>
        /// <returns></returns>
        public string GetRenderTestDefinition()
        {
            return _rendering.GetRendersTestDefinitions();

        }

          /// <summary>
        /// Gets the userfields content.
        /// </summary>
        /// <returns></returns>
        public string GetUserfieldsDefinition()
        {
            return _rendering.GetUserfileds();

        }

        /// <summary>
        /// Gets all render definition.
        /// </summary>
        /// <returns></returns>
        public List<RenderDefinition> GetAllRenderDefinition()
        {
            return _rendering.GetAllRenderDefinitions();

        }

        /// <summary>
        /// Gets the properties definition.
        /// </summary>
        /// <returns></returns>
        public string GetPropertiesDefinition()
        {
            return _definition.GetPropertiesDefinition();

        }

        /// <summary>
        /// Uploads the userfield definition.
        /// </summary>
        /// <returns></returns>
        public bool UploadUserfieldDefinition(byte[] zipFile)
        {
            // True is returned once UploadUserfield returns; a failed upload reaches the caller
            // only as an exception thrown by that call.
            _rendering.UploadUserfield(zipFile);
            return true;

        }

        /// <summary>
        /// Gets the userfield icon
        /// </summary>
        public UserfieldImageFile GetUserfieldIcon(Guid userfield, string density, string size)
        {
            return _rendering.GetUserfieldIcon(userfield, density, size);

        }

        /// <summary>
        /// Looks for an existing descriptor from the uploaded package bytes, while the overload
        /// below looks it up by id; both pass the rendering service's answer through.
        /// </summary>
        public bool ExistsUserfieldDescriptor(byte[] zipFile)
        {
            return _rendering.ExistsUserfieldDescriptor(zipFile);
        }

        public bool ExistsUserfieldDescriptor(Guid descriptorId)
        {
            return _rendering.ExistsUserfieldDescriptor(descriptorId);
        }

        /// <summary>
        /// The descriptor id is read from the package bytes by the rendering service, so callers
        /// can get the id before uploading.
        /// </summary>
        public Guid GetUserFieldDescriptorId(byte[] zipFile)
        {
            return _rendering.GetUserFieldDescriptorId(zipFile);
        }

        public List<UserfieldFile> GetUserfieldFiles(Guid userfield, string device)
        {
            // The rendering service returns general metadata objects, which are narrowed to
            // userfield files below.
            List<MetadataObject> objects = _rendering.GetUserfieldFiles(userfield, device);
            // A new list is built on every call, so callers can change the result without touching
            // the list returned by the rendering service.
            List<UserfieldFile> result = new List<UserfieldFile>();
            foreach (MetadataObject mo in objects)
            {
                // The "as" cast gives null both for entries of another metadata type and for null
                // entries, so both are skipped. For [file A, other object B, file C] the result is
                // [A, C], in the original order.
                UserfieldFile cast = mo as UserfieldFile;
                if (cast != null)
                {
                    result.Add(cast);
                }
            }

            // An empty source list, or one with no userfield files, yields an empty list rather
            // than null.
            return result;
        }

        public UserfieldImageFile GetUserfieldResource(Guid userfield, string device, string resource)
        {
            return _rendering.GetUserfieldResource(userfield, device, resource);
        }

        public UserfieldDescriptor GetUserfieldDescriptor(Guid userfield)
        {
            return _rendering.GetUserfieldDescriptor(userfield);
        }

        public UserfieldFile GetUserfieldFile(Guid userfieldFile)
        {
            return _rendering.GetUserfieldFile(userfieldFile);
        }

        /// <summary>
        /// The full descriptor list comes from the userfield descriptor service, whereas single
        /// descriptors come from the rendering service.
        /// </summary>
        public List<UserfieldDescriptor> GetAllUserfieldDescriptors()
        {
            return _userfieldDescriptorService.GetAll();
        }

        /// <summary>
        /// This is the only method that uses the xpath node service.
        /// </summary>
        public String GetRootAttributes()
        {
            return _xpathNodeService.GetRootAttributes();
        }
        /// <summary>
        /// Returns the whole list of image files for the userfield, whereas GetUserfieldImage below
        /// returns a single image file.
        /// </summary>
        public List<UserfieldImageFile> GetUserfieldImageFiles(Guid userfield)
        {
            return _rendering.GetUserfieldImageFiles(userfield);
        }

        public UserfieldImageFile GetUserfieldImage(Guid userfield)
        {
            return _rendering.GetUserfieldImage(userfield);
        }

        public UserfieldRenderDefinition GetUserfieldRenderDefinition(Guid userfield)
        {
            return _rendering.GetUserfieldRenderDefinition(userfield);
        }
        #endregion

    }
    #endregion
}
