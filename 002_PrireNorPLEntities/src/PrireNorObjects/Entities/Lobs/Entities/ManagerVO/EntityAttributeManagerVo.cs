/*
 * Turns a stored attribute name into an EntityAttributeVo for an entity, and turns the VO back
 * into that name. Deserialize looks up the Attribute rows that carry the name for the entity's id
 * and accepts exactly one match. A lookup that fails records a Warning or an Error in the caller's
 * errorList and returns null.
 */
#region Using

using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities.Constant;
using PrireNor.PL.Entities.PrireNorObjects.Entities.Lobs.Entities.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;

#endregion

namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Lobs.Entities.ManagerVO
{
    public class EntityAttributeManagerVo : IValueObjectManager<Entity, EntityAttributeVo, String>
    {
        #region IValueObjectManager<Entity,EntityAttributeVo,String> Members

        public EntityAttributeVo Deserialize(Entity businessEntity, String valueLob, IPersistenceManager persistenceManager,
            AdviseDictionary errorList)
        {
            var attributeName = valueLob;
            // The cast maps Type onto the private enum's implicit values: 0 is Application, 1 is
            // Master, 2 is Parameter and 3 is System.
            var isSystemEntity = (EntityType) businessEntity.Type;

            // Only Application and Master entities turn a null name straight into null; for
            // Parameter and System entities a null name still goes on to the query.
            if (isSystemEntity == EntityType.Application || isSystemEntity == EntityType.Master)
            {
                if(attributeName == null) return null;
            }

            // The filter has the form attribName='Name' and idEnt=7. EscapeLiteral doubles single
            // quotes, so O'Hara becomes O''Hara and stays inside the quoted literal.
            var list = persistenceManager.Query<Attribute>(
                string.Format("attribName='{0}' and idEnt={1}", EscapeLiteral(attributeName), businessEntity.Id));

            switch (list.Count)
            {
                case 1:
                    return new EntityAttributeVo(list[0]);


                // A missing attribute is only a Warning, while duplicates are an Error; both cases
                // break out of the switch and end at the final return null.
                case 0:
                    var error = new Warning();
                    error.Name = string.Format(PrirenorObjectsErrorMessages.EntityAttributeManager_ErrorEntityAttributeNotFound,
                                                attributeName, businessEntity.Name, businessEntity.Id);
                    errorList.Add(error);
                    break;

                default:
                    errorList.Add(
                        new Error(string.Format(
                                      PrirenorObjectsErrorMessages.EntityAttributeManager_ErrorEntityMoreThan1Attribute,
                                      attributeName, businessEntity.Name, businessEntity.Id)));
                    break;
            }

            return null;
        }

        public String Serialize(EntityAttributeVo valueObject)
        {
            // Maps a null valueObject to null, like the fact manager.
            return valueObject == null ? null : valueObject.Attribute.Name;
        }

        #endregion

        /// <summary>
        /// Escapes the single quotes of a value placed inside a quoted filter literal
        /// </summary>
        /// <param name="value">Value to escape</param>
        /// <returns>Escaped text</returns>
        private static string EscapeLiteral(object value)
        {
            // Each single quote becomes two, which is how a quote is written inside a quoted
            // filter literal.
            return Convert.ToString(value).Replace("'", "''");
        }

        private enum EntityType
        {
            Application,
            Master,
            Parameter,
            System
        }
    }
}
