/*
 * Holds a property-definition JSON and answers decision-table lookups from it; the JSON is either
 * passed in or fetched from IRenderingFacade through the ServiceLocator. Tables for a bas-type are
 * found on demand by scanning the "properties" array. The named global tables in "decision-tables"
 * are built once, at construction, into a dictionary that the global getters read.
 */
using Prirenor.Injection;
using System;
using Prirenor.UtilCommon.JSON;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Rendering;
using Prirenor.MD.BusinessEntities.Rendering;
using System.Collections.Generic;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.RuntimeGenerator
{
    /// <summary>
    ///  This class loads the Bas Type definition from the BASTypes.json file
    /// </summary>
    public class BASTypeManager
    {
        /// <summary>
        /// Created lazily by DefaultInstance on first access and then reused.
        /// </summary>
        private static BASTypeManager defaultinstance;
        private JSONObject basejson;
        /// <summary>
        /// Keyed by table name with the default case-sensitive comparison and filled only by
        /// LoadGlobalDecisionTables, so "Status" and "status" are different tables here.
        /// </summary>
        private Dictionary<string, DecisionTableDefinition> globaldecisiontables = new Dictionary<string, DecisionTableDefinition>();
        public Dictionary<string, DecisionTableDefinition> GlobalDecisionTables
        {
            get
            {
                return globaldecisiontables;
            }
        }

        public static BASTypeManager DefaultInstance
        {
            get
            {
                if (defaultinstance == null)
                {
                    defaultinstance = new BASTypeManager();
                }
                return defaultinstance;
            }
        }

        public BASTypeManager(JSONObject propertyDefsJson)
        {
            basejson = propertyDefsJson;
            // The global tables are built here, so the dictionary is complete before any getter
            // can run.
            LoadGlobalDecisionTables();
        }

        public BASTypeManager() : this(new JSONObject(ServiceLocator.GlobalLazyComponentForLegacyCode<IRenderingFacade>.Service.GetPropertiesDefinition()))
        {
            
        }

        /// <summary>
        /// Compares names ignoring case and stops at the first match, even if a later entry with
        /// the same name has a table. Builds a new DecisionTableDefinition on every call. Returns
        /// null both when the type is absent and when it has no "decision-table" entry.
        /// </summary>
        public DecisionTableDefinition GetDecisionTableForBASType(string basTypeName)
        {
            JSONArray properties = basejson.getJSONArray("properties");
            for (int i = 0; i < properties.length(); i++)
            {
                JSONObject property = properties.getJSONObject(i);

                if (string.Compare(property.getString("name"), basTypeName, true) == 0)
                {
                    //Get the decision table definition
                    if (property.has("decision-table"))
                    {
                        return new DecisionTableDefinition(property.getJSONObject("decision-table"));
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Each entry needs a "name" and a "decision-table" object. When two entries share a name,
        /// the later one replaces the earlier rather than throwing.
        /// </summary>
        private void LoadGlobalDecisionTables()
        {
            JSONArray tablesJson = basejson.getJSONArray("decision-tables");
            for (int i = 0; i < tablesJson.length(); i++)
            {
                JSONObject tableJson = tablesJson.getJSONObject(i);
                string name = tableJson.getString("name");
                DecisionTableDefinition tableDef = new DecisionTableDefinition(tableJson.getJSONObject("decision-table"));

                if (!globaldecisiontables.ContainsKey(name))
                {
                    globaldecisiontables.Add(name, tableDef);
                }
                else
                {
                    globaldecisiontables[name] = tableDef;
                }
            }
        }

        /// <summary>
        /// Throws when the name is missing; TryGetGlobalDecisionTable below does the same lookup
        /// but returns null instead.
        /// </summary>
        public DecisionTableDefinition GetGlobalDecisionTable(string decisionTableName)
        {
            if (globaldecisiontables.ContainsKey(decisionTableName))
            {
                return globaldecisiontables[decisionTableName];
            }
            else
            {
                throw new Exception(string.Format("The decision table name '{0}' was not found in any prirenor definition", decisionTableName));
            }
        }

        public DecisionTableDefinition TryGetGlobalDecisionTable(string globalTableName)
        {
            if (globaldecisiontables.ContainsKey(globalTableName))
            {
                return globaldecisiontables[globalTableName];
            }
            else
            {
                return null;
            }
        }
    }
}
