/*
 * Wraps a policy and, during construction, loads every version that the policy manager returns for
 * the policy's Guid, each as a CPolicyVersion. Versions can then be found by Guid, by version
 * number, or as the highest version number. The constructor's flag is passed unchanged to each
 * CPolicyVersion.
 */
namespace PrireNor.Rules.BusinessPolicies
{
    using Prirenor.BusinessEntities.Rules.Policies;
    using Prirenor.BusinessEntities.Rules.Policies.Exceptions;
    using PrireNor.Globalization;
    using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies;
    using System;
    using System.Collections;

    public class CPolicy
    {
        private PolicyVO policy;
        private ArrayList policyVersions;
        private IPolicyManager _policyManager;

        public PolicyVO VO
        {
            get { return policy; }
        }

        public ArrayList PolicyVersions
        {
            get { return policyVersions; }
        }

        public CPolicy(PolicyVO policy, IPolicyManager policyManager, bool isNeccesaryLoadAllPolicies = true)
        {
            _policyManager = policyManager;
            this.policy = policy;
            this.policyVersions = new ArrayList();
            // Loading runs inside the constructor, so _policyManager has to be assigned before
            // this call.
            this.loadPolicyVersions(isNeccesaryLoadAllPolicies);
        }

        public CPolicyVersion getVersion(Guid idPolicyVersion)
        {
            foreach (CPolicyVersion policyVersion in policyVersions)
            {
                if (policyVersion.VO.Guid == idPolicyVersion)
                {
                    return policyVersion;
                }
            }
            // An unknown Guid returns null, whereas an unknown version number throws.
            return null;
        }

        public CPolicyVersion getVersionByNumber(int versionNumber)
        {
            foreach (CPolicyVersion policyVersion in policyVersions)
            {
                if (policyVersion.VO.Version == versionNumber)
                {
                    return policyVersion;
                }
            }

            // This is reached only after no loaded version matches versionNumber.
            throw new BusinessPolicyVersionDoesNotExistException(policy.Id, versionNumber);
        }

        public CPolicyVersion getLastVersion()
        {
            CPolicyVersion lastVersion;
            // Indexing element 0 throws ArgumentOutOfRangeException when the manager returned no
            // versions. The strict comparison keeps the first of several equal highest numbers;
            // for versions 1, 3, 2 the result is 3.
            lastVersion = ((CPolicyVersion)policyVersions[0]);

            foreach (CPolicyVersion policyVersion in policyVersions)
            {
                if (lastVersion.VO.Version < policyVersion.VO.Version)
                {
                    lastVersion = policyVersion;
                }
            }

            return lastVersion;
        }

        private void loadPolicyVersions(bool isNeccesaryLoadAllPolicies = true)
        {
            foreach (PolicyVersionVO policyVersionVO in _policyManager.GetPolicyVersions(policy.Guid))
            {
                CPolicyVersion policyVersion = new CPolicyVersion(policy, policyVersionVO, _policyManager, isNeccesaryLoadAllPolicies);
                policyVersions.Add(policyVersion);
            }
        }
    }
}
