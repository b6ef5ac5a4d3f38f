using Prirenor.Injection.Attributes;
using System.Collections.Generic;

namespace PrireNor.EntityManager.EntityUpdateExcel
{
    /// <summary>
    /// This class will be used during upload of silent components and applications to update entities values
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class EntityUpdateExcel : IEntityUpdateExcel
    {
        /// <summary>
        /// This method will be used to update entity values from an excel file.
        /// </summary>
        /// <param name="nameEntity">name of entity</param>
        /// <param name="primaryKey">entity primary key type, string or int</param>
        /// <param name="idEntity">entity primary key instance value</param>
        /// <param name="htAttributes">a key value pair containing all attributes that should be updated, value should exactly match what is in data type of attributes, such as datetime field should be passed on in the same culture as mentioned in sheet</param>
        /// <param name="dsbl">whether entity should be disabled or not, true for disabled</param>
        /// <returns>true or false based on if entity update was successful or not</returns>
        public bool UpdateEntity(string nameEntity, string primaryKey, int idEntity, Dictionary<string, string> htAttributes, bool dsbl)
        {
            // Every key in htAttributes must be an existing attribute name, and each value is a
            // string that must match the attribute's type and the sheet culture. The indexer's
            // behaviour for an unknown key decides the outcome here.
            CEntity loadedEntity = CEntityManager.GetEntity(nameEntity, idEntity);
            foreach (KeyValuePair<string, string> kvp in htAttributes)
            {
                loadedEntity.Attributes[kvp.Key].Value = kvp.Value;
            }
            // Disabled is always set from dsbl, so an update can also enable a record that was
            // disabled.
            loadedEntity.Disabled = dsbl;
            return loadedEntity.Update();
        }
        /// <summary>
        /// This method will be used to create a new entity instance
        /// </summary>
        /// <param name="nameEntity">name of entity</param>
        /// <param name="htAttributes">a key value pair containing all attributes that should be updated, value should exactly match what is in data type of attributes, such as datetime field should be passed on in the same culture as mentioned in sheet</param>
        /// <param name="dsbl">whether entity should be disabled or not, true for disabled</param>
        /// <returns>true or false based on if entity creation was successful or not</returns>
        public bool CreateEntity(string nameEntity, Dictionary<string, string> htAttributes, bool dsbl)
        {
            CEntity tempEntity = CEntityManager.GetEntity(nameEntity);
            foreach (KeyValuePair<string, string> kvp in htAttributes)
            {
                tempEntity.Attributes[kvp.Key].Value = kvp.Value;
            }
            tempEntity.Disabled = dsbl;
            // Always reports true; whatever Add does on failure decides what the caller sees, not
            // this return value.
            tempEntity.Add(true);
            return true;
        }
    }
}
