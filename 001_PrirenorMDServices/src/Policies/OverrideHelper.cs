/*
 * Holds shared override-reset logic for one metadata type. The logic is driven through a service
 * passed in on each call, so the helper itself holds no state. ResetOverrideObject deletes one
 * overridden object, while the children methods scan GetByParentId results and use the service's
 * own HasOverride and ResetOverride.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.Services.Policies
{
    public class OverrideHelper<MDObject, MDServices> : IOverrideHelper<MDObject, MDServices>
        where MDObject : IMetadataObject
        where MDServices : ICrudServices<MDObject>, IOverrideServices<MDObject>
    {        
       /// <summary>
       /// Returns true only when the object exists and its own HasOverride flag is set, after
       /// deleting it. A missing id returns false without calling GetById. The method reads the
       /// flag directly rather than calling manager.HasOverride.
       /// </summary>
       public bool ResetOverrideObject(MDServices manager, Guid idObject)
        {
            if (manager.ExistsById(idObject))
            {
                if (manager.GetById(idObject).HasOverride)
                {
                    manager.Delete(idObject);
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Resets every overridden child of the parent. Returns false for no children or none
        /// overridden.
        /// </summary>
        public bool ResetOverrideChildrenByParentId(MDServices manager, Guid idParentObject)
        {
            bool result = false;
            List<MDObject> children = manager.GetByParentId(idParentObject);
            foreach (MDObject mdObject in children)
            {
                // The result becomes true once any overridden child is found, whatever that
                // child's ResetOverride returns.
                if (manager.HasOverride(mdObject))
                {
                    manager.ResetOverride(mdObject.Id);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Stops at the first overridden child; an empty child list returns false.
        /// </summary>
        public bool HaveChildrenOverrideMode(MDServices manager, Guid idParent)
        {
            List<MDObject> children = manager.GetByParentId(idParent);
            foreach (MDObject mdObject in children)
            {
                if (manager.HasOverride(mdObject))
                {
                    return true;
                }
            }
            return false;

        }
    }
}
