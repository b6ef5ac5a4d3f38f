/*
 * Evaluates control property values against a workitem scope. process walks containers recursively
 * and evaluates each property not marked asynchronous. processPropertyValue chooses the value
 * source by property type, and processList turns an entity listing into ListItemData rows.
 */
using System.Collections;
using System.Collections.Generic;

using Prirenor.UtilCommon.JSON;

using PrireNor.PAL;
using PrireNor.WFES;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Persistence;
using System;

using Prirenor.DA;

namespace PrireNor.Render.Old.Metadata
{
    class RenderProcessor
    {
        private IScopeable _scope;

        public RenderProcessor(IScopeable scope) {

            _scope = scope;
        }
        private object processList(ControlProperty property) {

            // The definition is JSON that names the entity id (idEnt) and an array of xpath
            // columns, for example {idEnt: 12, columns: ["name","code"]}.
            JSONObject definition = new JSONObject(property.Definition);            
            int entityId = Convert.ToInt32(definition.get("idEnt"));
            JSONArray columns = (JSONArray)definition.get("columns");
            
            // All entities of that type are fetched, with an empty second argument. Each entity
            // becomes one item whose id is the entity id as text and whose values follow the
            // column order. With the example above, each item holds two values: name, then code.
            ArrayList entities = ((PersistenceManager)PersistenceManagerFactory.getDefaultPersistenceManager()).getEntities(entityId, "");            
            List<ListItemData> data = new List<ListItemData>();
            
            foreach (BaseEntity entity in entities)
            {                
                ListItemData item = new ListItemData();
                item.Id = entity.getId().ToString();
                for (int a = 0; a < columns.length(); a++)
                {                    
                    string column = (string)columns.get(a);                   
                    item.Add(entity.getXPath(column));
                }
                data.Add(item);
            }

            return data;
        }

        public void processPropertyValue(ControlProperty property)
        {
            //
            // Calculates the property's value
            // depending on the type
            object value;
            switch (property.Type)
            {
                case ControlPropertyType.CONST:
                    // Constants use the metaValue text itself as the value.
                    value = property.Definition;
                    break;

                case ControlPropertyType.RULE:
                    value = "resultado";
                    break;

                case ControlPropertyType.XPATH:
                    // XPATH properties read their value from the scope, using the definition as
                    // the path.
                    value = _scope.getXPath(property.Definition.ToString());
                    break;

                case ControlPropertyType.LIST: 
                    value = processList(property);                     
                    break;

                default:
                    // Reached only by an enum value outside the four handled types.
                    throw new System.ApplicationException();
            }
            property.Value = value;
        }

        /// <summary>
        /// Process a control's property
        /// </summary>
        /// <param name="control"></param>
        public void process(Control control)
        {
            if (control is Container) {
                foreach (Control c in ((Container)control).Controls)
                {
                    process(c);
                }
            }
            else {
                foreach (ControlProperty property in control.Properties)
                {
                    // Asynchronous properties are not evaluated here; they are evaluated later,
                    // one at a time, through the cached control.
                    if (!property.Asynch)
                    {
                        processPropertyValue(property);
                    }
                }
            }
        }

    }
}
