/*
 * Wraps one attribute that belongs to an entity's business key.
 */
using System;

namespace PrireNor.EntityManager.ClassGenerator.DA
{
    class BusinessKeyTO
    {
        public AttribTO Attribute { get; set; }
    }
}
