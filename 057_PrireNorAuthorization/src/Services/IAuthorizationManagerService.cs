/*
 * Declares the loading of authorization configuration, either as full Authorization objects or as
 * shallow AuthorizationData, and the selection of JSON items for one object.
 */
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.Defs;
using System;
using System.Collections.Generic;

namespace PrireNor.Authorization.Services
{
    public interface IAuthorizationManagerService : IDisposable
    {
        List<Prirenor.Metadata.Authorization.Authorization> GetAllAuthorizationConfiguration();

        List<AuthorizationData> GetAllShallowAuthorizationConfiguration();

        /// <summary>
        /// Takes a list of the type GetAllShallowAuthorizationConfiguration returns, plus the
        /// object's type, Guid and environment.
        /// </summary>
        List<AuthorizationJsonItem> GetAuthorizationConfiguration(List<AuthorizationData> allAuthorizations, AuthorizationObjectType oObjectType, Guid iObjectId, EnvironmentType environment);
    }
}
