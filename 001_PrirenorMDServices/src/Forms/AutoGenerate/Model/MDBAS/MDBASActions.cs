/*
 * Builds the JSON fragments that describe form actions: command entries, dependency xpath objects
 * and grouped conditions. Each command entry carries the command name, the fixed argument type, a
 * fresh GUID, either an xpath object or a target container, and the argument. It is returned
 * wrapped in a one-element array. Xpath and condition objects come from helpers of the base class,
 * which also receives the context entity.
 */
using System.Collections.Generic;
using Prirenor.UtilCommon.JSON;
using System;
using System.Collections;
using Newtonsoft.Json;
using Prirenor.MD.BusinessEntities;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.Services.Forms.AutoGenerate.Model.MDBAS
{
    public class MDBASActions: MDBASActionsValidationsBase
    {
        /// <summary>
        /// Argument type written into every command entry; GetConditions takes its own argumentType
        /// parameter instead.
        /// </summary>
        const string ArgumentType = "const";

        string Contextentity { get; set; }
        public MDBASActions(string contextentity) : base(contextentity) 
        {
             this.Contextentity = contextentity;
        }

        /// <summary>
        /// Used to assign commands that applies to xpath or container
        /// </summary>
        /// <param name="xpath">xpath to change attribute</param>
        /// <param name="command">Command to update  values over attributes</param>
        /// <param name="container">container to update  values over attributes</param>
        /// <param name="argument">argument to assign a values to attributes, can be only constant values or DEFVARS for the attributes over other containers</param>
        /// <returns></returns>
        public JSONArray GetJSONArrayCommands(string xpath, string command, string container = null, string argument = null)
        {
            JSONObject _obj = new JSONObject();
            _obj.put("command", command);
            _obj.put("argumentType", ArgumentType);
            // A new GUID is made on each call, so two commands built from the same inputs still
            // get distinct guid values.
            _obj.put("guid", Guid.NewGuid().ToString());
            
            // With no container the entry targets an xpath. A non-empty container switches to
            // container mode, and the xpath argument is then not used.
            if (string.IsNullOrEmpty(container))
            {
                JSONObject _xpathCondition = GetJSONObjectSubXpath(xpath, null);
                _obj.put("xpath", _xpathCondition);
            }
            else
            {
                _obj.put("container", container);
                _obj.put("propertyToUpdate", "container");
            }

            // Written in both branches, including when argument is null.
            _obj.put("argument", argument);

            JSONArray jsonActionSet = new JSONArray();
            jsonActionSet.Add(_obj);


            return jsonActionSet;
        }

        /// <summary>
        /// Returns the xpath object itself, not an array, and passes guidRelatedEntity on to the
        /// base helper.
        /// </summary>
        public JSONObject GetJSONArrayDependencies(string xpath, string guidRelatedEntity = null)
        {
            JSONObject _controlProperty = GetJSONObjectSubXpath(xpath, guidRelatedEntity);

            return _controlProperty;
        }


        /// <summary>
        /// Produces the same entry shape as GetJSONArrayCommands, with its own new GUID.
        /// </summary>
        public JSONArray GetJSONArrayElseCommands(string xpath, string command, string container = null, string argument = null)
        {
            JSONObject _obj = new JSONObject();
            _obj.put("command", command);
            _obj.put("argumentType", ArgumentType);
            _obj.put("guid", Guid.NewGuid().ToString());

            if (string.IsNullOrEmpty(container))
            {
                JSONObject _xpathCondition = GetJSONObjectSubXpath(xpath, null);
                _obj.put("xpath", _xpathCondition);
            }
            else
            {
                _obj.put("container", container);
                _obj.put("propertyToUpdate", "container");
            }

            _obj.put("argument", argument);

            JSONArray jsonActionSet = new JSONArray();
            jsonActionSet.Add((JSONObject)_obj);

            return jsonActionSet;
        }

    

        /// <summary>
        /// Each tuple supplies the two values for one expression, and all expressions share
        /// guidRelatedEntity, argumentType and argument. For two tuples and the defaults the result
        /// is {"operator":"and","expressions":[e1,e2]}. An empty sequence yields an empty
        /// expressions array.
        /// </summary>
        public JSONObject GetConditions(IEnumerable<Tuple<string, string>> Params, string guidRelatedEntity = null, string argumentType = "const", object argument = null, string operatorCondition= "and")
        {
            JSONArray array = new JSONArray();

            foreach (Tuple<string, string> param in Params)
                array.Add(GetJSONObjectCondition(param.Item1, param.Item2, guidRelatedEntity, argumentType, argument));

            JSONObject root = new JSONObject();
            root.put("operator", operatorCondition);
            root.put("expressions", array);
            
            return root;
        }

    }
}
