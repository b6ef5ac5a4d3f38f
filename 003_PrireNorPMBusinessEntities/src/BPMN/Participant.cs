/*
 * Describes a participant bound to either a Role or an Entity. The reported ParticipantType is
 * derived from which reference is set. Copying and cloning share both references with the source
 * rather than duplicating them.
 */
using System;
using PrireNor.PM.BusinessEntities.Common;
using Newtonsoft.Json;
using System.Xml.Serialization;
using PrireNor.Commons;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class Participant : SupportingElement
    {
        public Participant() : base()
        {

        }

        public ParticipantType ParticipantType
        {
            get
            {
                // A non-null role wins: Role is reported whenever roleRef is set, whatever
                // entityRef holds, and Entity is the fallback even when entityRef is null.
                if (this.roleRef != null)
                {
                    return ParticipantType.Role;
                }
                else
                {
                    return ParticipantType.Entity;
                }
            }
        }

        Role roleRef;
        public Role RoleRef
        {
            get { return roleRef; }
            set { roleRef = value; }
        }

        Entity entityRef;
        public Entity EntityRef
        {
            get { return entityRef; }
            set { entityRef = value; }
        }

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);

            if (obj is Participant)
            {
                Participant participant = obj as Participant;
                // Both references are copied as references, so the copy and the source share the
                // same Role and Entity objects.
                this.roleRef = participant.roleRef;
                this.entityRef = participant.entityRef;
            }
        }

        public override object Clone()
        {
            Participant participant = new Participant();
            participant.CopyFrom(this);
            return participant;
        }

    }
}
