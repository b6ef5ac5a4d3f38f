/*
 * Converts resources between the two BPMN entity models in both directions: ToBpmn12 builds a
 * Participant whose entity or role reference carries the resource's display name, and ToBpmn20
 * rebuilds a Resource from whichever reference is present. Both methods copy Id, Name/BAName and
 * Documentation field for field and throw on a null argument. The class carries the
 * DefaultInterfaceImplementation attribute and implements IResourceRoleMapper.
 */
namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements
{
    using System;

    using Participant = PrireNor.PM.BusinessEntities.BPMN.Participant;
    using BpmnResourceRoleType = PrireNor.PM.BusinessEntities.BPMN.ParticipantType;
    using Bpmn20ResourceRoleType = PrireNor.PM.BusinessEntities.BPMN20.ResourceRoleType;

    using PrireNor.Commons.DependencyInjection;
    using Prirenor.Injection.Attributes;
    using PrireNor.PM.BusinessEntities.BPMN;
    using PrireNor.PM.BusinessEntities.BPMN20;
    using PrireNor.PM.BusinessEntities.Util;
    using PrireNor.Commons;

    /// <summary>
    /// Maps between BPMN 2.0 and BPMN 1.2 Resource Roles/Participants.
    /// </summary>
    [DefaultInterfaceImplementation]
    internal class ResourceRoleMapper : IResourceRoleMapper
    {
        /// <summary>
        /// Converts an BPMN 2.0 Resource/ResourceRole into a BPMN 1.2 Participant.
        /// </summary>
        /// <param name="bpmn20Resource">The BPMN 2.0 Resource</param>
        /// <returns>A BPMN 1.2 Participant</returns>
        public Participant ToBpmn12(Resource bpmn20Resource)
        {
            if (bpmn20Resource == null)
            {
                throw new ArgumentNullException("bpmn20ResourceRole");
            }

            var bpmn12Participant = new Participant();

            // Only the Person type becomes an entity reference; any other resource type goes to
            // the role branch.
            if (bpmn20Resource.Type == Bpmn20ResourceRoleType.Person)
            {
                bpmn12Participant.EntityRef = new Entity();
                bpmn12Participant.EntityRef.Name = bpmn20Resource.DisplayName;
            }
            else
            {
                bpmn12Participant.RoleRef = new Role();
                bpmn12Participant.RoleRef.Name = bpmn20Resource.DisplayName;
            }

            bpmn12Participant.Id = bpmn20Resource.Id;
            // The 2.0 Name goes to BAName while the display name went into the reference above, so
            // both names survive the conversion.
            bpmn12Participant.BAName = bpmn20Resource.Name;
            bpmn12Participant.Documentation = bpmn20Resource.Documentation;

            return bpmn12Participant;
        }

        /// <summary>
        /// Converts an BPMN 1.2 Participant into a BPMN 2.0 Resource/ResourceRole.
        /// </summary>
        /// <param name="bpmn12Participant">The BPMN 1.2 Participant</param>
        /// <returns>A BPMN 2.0 Resource/ResourceRole</returns>
        public Resource ToBpmn20(Participant bpmn12Participant)
        {
            if (bpmn12Participant == null)
            {
                throw new ArgumentNullException("bpmn12Participant");
            }

            var bpmn20Resource = new Resource();

            // Common params
            bpmn20Resource.Id = bpmn12Participant.Id;

            // RoleRef is checked first, so a participant carrying both references takes the role's
            // name; with neither, DisplayName keeps whatever default the new Resource has.
            if (bpmn12Participant.RoleRef != null)
            {
                bpmn20Resource.DisplayName = bpmn12Participant.RoleRef.Name;
            }
            else if (bpmn12Participant.EntityRef != null)
            {
                bpmn20Resource.DisplayName = bpmn12Participant.EntityRef.Name;
            }

            bpmn20Resource.Name = bpmn12Participant.BAName;
            bpmn20Resource.Documentation = bpmn12Participant.Documentation;

            // Converting type
            bpmn20Resource.Type = bpmn12Participant.ParticipantType.ToString().ParseEnum<Bpmn20ResourceRoleType>();

            //-> BpmnId
            bpmn20Resource.BpmnId = BPMN20ModelUtil.FormatResourceName(bpmn20Resource.DisplayName);

            // Before this return the type has been carried across as the 1.2 member's name text,
            // so it relies on the two enums sharing member names. BpmnId comes from the
            // DisplayName chosen above, so it follows the role name when both references exist.
            return bpmn20Resource;
        }
    }
}
