/*
 * Declares lookups for a user field identified by Guid and a device string: its list of
 * dependencies, and a named resource returned as an ImageStream.
 */
using PrireNor.Commons;
using PrireNor.Organization;
using PrireNor.Web.Services.Rest.UserfieldsHandler.Model.ValueObject;
using System;
using System.ServiceModel;
using PrireNor.Defs;
using PrireNor.Rules;
using PrireNor.Web.Services.Rest.UtilHandler.Model.ValueObject;
using System.Collections.Generic;
using Prirenor.Metadata.Authorization;
using Prirenor.Web.RestServices.Framework.ValueObjects;
using static Prirenor.UtilCommon.UtilCommons;

namespace PrireNor.Web.Services.Rest.UserfieldsHandler.Facade
{
    public interface IUserfieldHandlerFacade
    {
        List<UserfieldDependency> GetUserfieldDependencies(System.Guid userfieldId, string device);

        /// <summary>
        /// The type parameter is out, so callers receive the ImageType along with the stream, and
        /// an implementation must assign it before every normal return.
        /// </summary>
        ImageStream GetUserfieldResource(System.Guid guidUserfield, string device, string resourcePath, out ImageType type);
    }
}
