/*
 * Adapts rendering facade results into the REST layer's userfield value objects.
 * GetUserfieldDependencies turns the files of a userfield for a device into UserfieldDependency
 * objects. GetUserfieldResource loads an image resource, wraps its bytes in a typed image stream
 * and reports the detected type through an out parameter.
 */
using PrireNor.Web.Services.Rest.UserfieldsHandler.Model.ValueObject;
using Prirenor.Web.RestServices.Framework.ValueObjects;
using Prirenor.UtilCommon;
using static Prirenor.UtilCommon.UtilCommons;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Rendering;
using Prirenor.MD.Services.Rendering;
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.UserfieldsHandler.Facade
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class UserfieldHandlerFacade : IUserfieldHandlerFacade
    {
        private IRenderingFacade _renderingFacade;

        public UserfieldHandlerFacade(IRenderingFacade renderingFacade)
        {
            _renderingFacade = renderingFacade;
        }

        /// <summary>
        /// Makes one extra GetUserfieldFile call for each listed file and copies id, name and
        /// definition from that result. The output order follows the listed files.
        /// </summary>
        public List<Model.ValueObject.UserfieldDependency> GetUserfieldDependencies(Guid GuidUserfield, string device) 
        {
            List<Prirenor.MD.BusinessEntities.Rendering.UserfieldFile> files = _renderingFacade.GetUserfieldFiles(GuidUserfield,device);
            List<Model.ValueObject.UserfieldDependency> result = new List<Model.ValueObject.UserfieldDependency>();

            foreach (UserfieldFile file in files)
            {
                Model.ValueObject.UserfieldDependency depen = new Model.ValueObject.UserfieldDependency();
                UserfieldFile fileDepen = _renderingFacade.GetUserfieldFile(file.Id);
                depen.Definition = fileDepen.Definition;
                depen.Id = fileDepen.Id;
                depen.Name = fileDepen.Name;

                result.Add(depen);
            }
            return result;
        }

        public ImageStream GetUserfieldResource(Guid guidUserfield, string device, string resourcePath, out ImageType type)
        {
            // Resources are looked up under an images/ prefix, so "logo.png" becomes
            // "images/logo.png"; callers pass the path without it.
            resourcePath = "images/" + resourcePath;
            UserfieldImageFile image = _renderingFacade.GetUserfieldResource(guidUserfield, device, resourcePath);
            // The type comes from the image bytes, not from the file extension in the path.
            type = UtilCommons.GetImageType(image.Image);
            ImageStream streamImage = null;

            switch (type)
            {
                case ImageType.GIF:
                    streamImage = new ImageGif() { Content = image.Image };
                    break;
                case ImageType.JPEG:
                    streamImage = new ImageJpg() { Content = image.Image };
                    break;
                case ImageType.PNG:
                    streamImage = new ImagePng() { Content = image.Image };
                    break;
                // Any type other than GIF, JPEG or PNG ends in an ApplicationException, and type
                // has already been assigned by then.
                default:
                    throw new ApplicationException("Image format not supported");
            }
            return streamImage;
        }
    }
}
