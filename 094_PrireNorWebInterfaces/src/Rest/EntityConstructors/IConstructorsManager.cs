/*
 * Lists an entity's constructors for a case, and runs one constructor by Guid with action
 * parameters in a scope.
 */
using Prirenor.Metadata.Entities.Constructors;
using PrireNor.Defs;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.Entities.Model;
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.Rest.EntityConstructors
{
    public interface IConstructorsManager
    {
        /// <summary>
        /// The tags and additionalXpath parameters default to null, so callers may omit them.
        /// </summary>
        List<EntityConstructor> GetConstructors(ICredential credential, Guid entityGuid, int idCase, List<string> tags = null, List<string> additionalXpath = null);
        void Execute(Guid constructorGuid, Dictionary<string, string> actionParameters, ICredential credential, IScopeable scope);
    }
}
