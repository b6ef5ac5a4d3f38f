using System;
using System.Collections.Generic;
using System.Xml;
using PrireNor.Commons;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements
{
    /// <summary>
    /// Provide mapping for resource roles
    /// </summary>
    [DefaultInterfaceImplementation]
    internal class ResourceRolesMapper : IResourceRolesMapper
    {
        /// <summary>
        /// Transforms a bpmn20 list of reources roles to a bpmn12 list of performers.
        /// </summary>
        /// <param name="bpmn20ResourceRoles">Resource role list to convert</param>
        /// <returns>a BPMN 1.2 performers list</returns>
        /// <exception cref="ArgumentNullException">If bpmn20ResourceRoles is null</exception>
        public List<string> ToBpmn12(ElementCollection<ResourceRole> bpmn20ResourceRoles)
        {
            if (bpmn20ResourceRoles == null)
            {
                throw new ArgumentNullException("bpmn20ResourceRoles");
            }

            // Each performer is the role's Guid rendered as text, so the result keeps the input
            // order and count, and an empty collection yields an empty list.
            return bpmn20ResourceRoles.ConvertAll((resourceRole) => resourceRole.Id.ToString());
        }

        /// <summary>
        /// Transform a bpmn12 list of performers to a bpmn20 list of ResourceRoles.
        /// </summary>
        /// <param name="bpmn12Performers">List of perfomers to convert</param>
        /// <returns>A bpmn20 list of resource roles</returns>
        /// <exception cref="ArgumentNullException">if bpmn12Performers is null</exception>
        public ElementCollection<ResourceRole> ToBpmn20(List<string> bpmn12Performers)
        {
            if (bpmn12Performers == null)
            {
                throw new ArgumentNullException("bpmn12Performers");
            }

            // Every performer string must parse as a Guid; a null or malformed entry throws from
            // the Guid constructor and the whole conversion fails.
            return new ElementCollection<ResourceRole>(
                    bpmn12Performers.ConvertAll((performerId) => new ResourceRole
                    {
                        Id = new Guid(performerId)
                    }
                ));
        }

        /// <summary>
        /// Associate a Bpmn20 list of ResourceRoles with a Bpmn20 list of resource.
        /// </summary>
        /// <param name="resourceRolesToAssociate">Resource roles to associate.  The items of this list are modified and added to the list accordingly</param>
        /// <param name="allResourceRoles">List to search in.</param>
        /// <exception cref="ArgumentNullException">if any param is null.</exception>
        public void AssociateBpmn20Elements(ElementCollection<ResourceRole> resourceRolesToAssociate, ElementCollection<Resource> allResourceRoles)
        {
            if (resourceRolesToAssociate == null)
            {
                throw new ArgumentNullException("resourceRolesToAssociate");
            }

            if (allResourceRoles == null)
            {
                throw new ArgumentNullException("allResourceRoles");
            }

            var associated = new ElementCollection<ResourceRole>();

            foreach (ResourceRole resourceRole in resourceRolesToAssociate)
            {
                // The role's Id at this point is the performer Guid from ToBpmn20, used as the
                // lookup key into the resources.
                Resource role = allResourceRoles[resourceRole.Id];
                if (role != null)
                {
                    // Once matched, the role is referenced through Items by the resource's BpmnId,
                    // so its own Id is reset to the empty Guid.
                    resourceRole.Id = default(Guid);
                    resourceRole.Items = new object[] { new XmlQualifiedName(role.BpmnId.ToString()) };
                    associated.Add(resourceRole);
                }
            }

            // Swap list
            resourceRolesToAssociate.Clear();
            // Roles with no matching resource are dropped here, so after the swap the caller's
            // collection holds only resolved roles, in their original order.
            resourceRolesToAssociate.AddRange(associated);
        }
    }
}
