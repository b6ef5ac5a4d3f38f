/*
 * A participant role that adds only cloning to SupportingElement: a new Role is filled through the
 * base CopyFrom.
 */
using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// BPMN 1.x participant's role.
    /// </summary>
    [Serializable]
    public class Role : SupportingElement
    {
        public override object Clone()
        {
            Role result = new Role();
            // CopyFrom overwrites the fresh Guid from the constructor, so the clone keeps the
            // source's id, name and documentation.
            result.CopyFrom(this);
            return result;
        }
    }
}
