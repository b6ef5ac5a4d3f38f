/*
 * Defines one check of whether a CEntity's attributes may be updated.
 */
using System;

namespace PrireNor.EntityManager.Entity
{
    public interface IEntityValidaor
    {
        Boolean CanUpdateEntityAttrib(CEntity cEntity);
    }
}
