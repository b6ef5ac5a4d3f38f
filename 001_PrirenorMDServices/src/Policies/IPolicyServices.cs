using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Policies;

namespace Prirenor.MD.Services.Policies
{
    /// <summary>
    /// Policies services contract
    /// </summary>
    public interface IPolicyServices : ICrudServices<Prirenor.MD.BusinessEntities.Policies.Policy>, IOverrideServices<Prirenor.MD.BusinessEntities.Policies.Policy>
    {
        /// <summary>
        /// Loads a list of policies given its parent id, including all existing old policies
        /// </summary>
        /// <param name="idParent">The policy parent id</param>
        /// <returns>A list of Policies</returns>
        List<Prirenor.MD.BusinessEntities.Policies.Policy> GetAllPoliciesAndVersions(Guid idParent);
    }
}
