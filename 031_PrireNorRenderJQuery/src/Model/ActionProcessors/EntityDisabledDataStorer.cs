/*
 * Casts the incoming value to a DisabledEntityTO, converts its Value to bool and writes it onto
 * the Disabled flag of the base entity behind the given scope, so the change lands on the entity
 * itself.
 */
using System;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.PAL;
using PrireNor.EntityManager.Entities;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// EntityDisabledDataStorer Class
    /// </summary>
    public class EntityDisabledDataStorer :
     AbstractDataStorer
    {
        public override void SaveData(IXPathable xpathable, IValueTO valueTO)
        {
            DisabledEntityTO valueProperty = (DisabledEntityTO)valueTO;
            IBaseEntity be = ((IScopeable)xpathable).getBaseEntity(true);
            bool value = Convert.ToBoolean(valueProperty.Value);
            be.Disabled = value;
        }
    }
}
