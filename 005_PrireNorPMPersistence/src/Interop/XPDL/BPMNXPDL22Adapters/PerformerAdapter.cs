/*
 * Converts BPMN resources to XPDL participants and back. Persist writes the Id, display name,
 * documentation as a description, a participant type, and the BpmnId as the name of an extended
 * attribute. Load reads these fields back, taking the BpmnId from the first extended attribute or,
 * when there is none, deriving it from the display name. The list methods call these per-item
 * methods and return empty results when their input lists are null.
 */
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.XPDL22;

using Participant = PrireNor.PM.BusinessEntities.XPDL22.Participant;
using ParticipantType = PrireNor.PM.BusinessEntities.XPDL.ParticipantType;
using ParticipantTypeType = PrireNor.PM.BusinessEntities.XPDL.ParticipantTypeType;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
    public class PerformerAdapter
    {

        private readonly ElementIdAdapter _elementIdAdapter;


        public PerformerAdapter(ElementIdAdapter elementIdAdapter)
        {
            _elementIdAdapter = elementIdAdapter;
        }


        /// <summary>
        /// A null resource list still produces a Participants object, with an empty Participant
        /// list.
        /// </summary>
        public BusinessEntities.XPDL22.Participants PersistList(List<Resource> resources)
        {
            var xpdlParticipants = new List<Participant>();
            if (resources != null)
            {
                foreach (Resource resource in resources)
                {
                    xpdlParticipants.Add(this.Persist(resource));
                }
            }
            return new BusinessEntities.XPDL22.Participants
            {
                Participant = xpdlParticipants
            };
        }


        public Participant Persist(Resource bpmnResource)
        {
            var participant = new Participant();
            participant.Id = (bpmnResource.Id).ToString();
            participant.Name = bpmnResource.DisplayName;
            
            var description = new Description();
            description.Value = bpmnResource.Documentation;
            participant.Description = description;
            
            participant.ParticipantType = new ParticipantType();
            // Organizational maps to ORGANIZATIONAL_UNIT and every other type maps to ROLE. Load
            // maps ROLE back to QuantitativeRequired, so a round trip turns any other
            // non-organizational type into QuantitativeRequired.
            participant.ParticipantType.Type = bpmnResource.Type == ResourceRoleType.Organizational ? ParticipantTypeType.ORGANIZATIONAL_UNIT : ParticipantTypeType.ROLE;

            var bpmnId = new ExtendedAttribute();
            bpmnId.Name = bpmnResource.BpmnId;
            // Load reads the BpmnId from index 0 of ExtendedAttributes, so this must be the first
            // attribute on the participant.
            participant.ExtendedAttributes.Add(bpmnId);

            return participant;
        }

        public List<Resource> LoadList(PackageType packageType)
        {            
            // Both the Participants container and its list must be non-null; otherwise the method
            // returns an empty list.
            if (packageType.Participants != null && packageType.Participants.Participant != null)
            {
                return this.LoadList(packageType.Participants);
            }
            return new List<Resource>();
        }

        public List<Resource> LoadList(Participants xpdlParticipants)
        {
            var resources = new List<Resource>();
            if (xpdlParticipants.Participant != null)
            {
                foreach (Participant p in xpdlParticipants.Participant)
                {
                    resources.Add(this.Load(p));
                }
            }
            return resources;
        }

        public Resource Load(Participant participant)
        {
            var resource = new Resource();
            // The XPDL participant id string is converted back to a resource Id through the
            // element id adapter.
            resource.Id = _elementIdAdapter.GetId(participant.Id);
            resource.DisplayName = participant.Name;
            // Participant.Description may be null here; Persist always writes one, but other
            // XPDL sources may not.
            resource.Documentation = participant.Description != null ? participant.Description.Value : null;

            // When no participant type is present, resource.Type keeps its default value.
            if (participant.ParticipantType != null)
            {
                resource.Type = participant.ParticipantType.Type == ParticipantTypeType.ROLE ? ResourceRoleType.QuantitativeRequired : ResourceRoleType.Organizational;
            }
            
            if (participant.ExtendedAttributes != null && participant.ExtendedAttributes.Count > 0)
            {
                resource.BpmnId = participant.ExtendedAttributes[0].Name;
            }
            else
            {
                // Without an extended attribute, the BpmnId is derived from the display name. Its
                // value therefore depends on the name and may differ from the id the resource had
                // before it was persisted.
                resource.BpmnId = BPMN20ModelUtil.FormatResourceName(resource.DisplayName);
            }            
            return resource;
        }        
    }
}
