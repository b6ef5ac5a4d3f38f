/*
 * A BPMN 1.x participant's entity with no data of its own; Clone makes a new Entity and lets
 * CopyFrom fill it.
 */
using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// BPMN 1.x participant's entity.
    /// </summary>
    [Serializable]
    public class Entity : SupportingElement
    {
        public override object Clone()
        {
            Entity result = new Entity();
            result.CopyFrom(this);
            return result;
        }
    }
}
