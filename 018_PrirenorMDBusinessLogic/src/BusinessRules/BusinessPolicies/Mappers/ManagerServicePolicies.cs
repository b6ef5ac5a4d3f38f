/*
 * Declares save, update and load operations for policies and policy versions. As written, the save
 * and update calls leave their arguments untouched, and loading a version returns null for any
 * Guid, including a null one.
 */
using System;
using Prirenor.MD.BusinessEntities.Policies;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    public class ManagerServicePolicies
    {

        public void Save(Policy policy)
        {            
        }

        public void Save(PolicyVersion policyVersion)
        {            

        }

        public void Update(PolicyVersion policyVersion)
        {            
        }

        public PolicyVersion LoadPolicyVersion(Guid? guidPolicy)
        {
            return null;
        }
    }
}
