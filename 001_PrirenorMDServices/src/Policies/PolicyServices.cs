/*
 * Manages policies together with their versions. Loads pair each policy with fully loaded
 * versions. Override checks and resets reach down through IPolicyVersionServices, which in turn
 * covers each version's children. Add sets DeployOnParent from the process service before storing.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.Services.Policies
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class PolicyServices : ServiceBase<Policy>, IPolicyServices
    {
        IPolicyVersionServices _versionServices;
        IProcessById _processManager;

        #region IPolicyServices Members

        public PolicyServices(ICatalogServices catalogService, IPolicyVersionServices versionServices, IProcessById processServices)
            : base(catalogService)
        {
            _versionServices = versionServices;
            _processManager = processServices;
        }

        /// <summary>
        /// Loads each child policy again by id and each of its versions by id. A parent with 3
        /// policies of 2 versions each therefore costs 1 + 3 + 3 + 6 = 13 service calls.
        /// </summary>
        public List<Policy> GetAllPoliciesAndVersions(Guid idParent)
        {
            List<Policy> PolicyList = GetByParentId(idParent);
            List<Policy> result = new List<Policy>();
            foreach (Policy item in PolicyList)
            {
                Policy policy = GetById(item.Id);
                policy.Versions = _versionServices.GetByParentId(item.Id).ConvertAll(version => _versionServices.GetById(version.Id));
                result.Add(policy);
            }
            return result;

        }

        /// <summary>
        /// The policy's own flag is checked first. Otherwise, any version whose HasOverride is
        /// true, including through that version's children, makes the policy count as overridden.
        /// </summary>
        public bool HasOverride(Policy policy)
        {
            if (policy.HasOverride)
                return true;

            List<PolicyVersion> versions = _versionServices.GetByParentId(policy.Id);
            foreach (PolicyVersion version in versions)
            {
                if (_versionServices.HasOverride(version))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The version list is looked up by the id of the policy loaded before Delete. result
        /// starts true and is combined with AND, so it turns false only if some version reset
        /// reports false; a policy with no overridden versions returns true.
        /// </summary>
        public bool ResetOverride(Guid idPolicy)
        {
            bool result = true;
            Policy policy = GetById(idPolicy);
            if (policy.HasOverride)
            {
                Delete(policy.Id);
            }
            List<PolicyVersion> versions = _versionServices.GetByParentId(policy.Id);
            foreach (PolicyVersion version in versions)
            {
                if (_versionServices.HasOverride(version))
                {
                    result &= _versionServices.ResetOverride(version.Id);
                }
            }
            return result;
        }
                
        /// <summary>
        /// Hides rather than overrides the base Add, so a call through a ServiceBase&lt;Policy&gt;
        /// reference skips setting DeployOnParent. A null ParentId leaves DeployOnParent as it was.
        /// </summary>
        public new void Add(Policy obj)
        {
            if(obj == null)
                throw new ArgumentNullException("policy");

            // DeployOnParent becomes true when the parent id belongs to an existing process.
            if (obj.ParentId != null)
                obj.DeployOnParent = _processManager.ExistsById(obj.ParentId.Value);
               
            base.Add(obj);
        }

        #endregion

    }
}
