/*
 * Defines small JSON payload types for form elements: a localized help text, a delete permission,
 * and a base class that assembles condition objects for actions and validations. The base class
 * stores a context entity from its constructor and writes it into every xpath it builds; the
 * parameterless constructor leaves it null. GetJSONObjectCondition returns one wrapped condition,
 * and GetJSONObjectConditions puts that same shape inside an operator group. Both use
 * GetJSONObjectSubXpath for the xpath part.
 */
using System;
using Prirenor.MD.Services.Forms.AutoGenerate.Model.MDBAS;
using Prirenor.UtilCommon.JSON;

namespace Prirenor.MD.Services.Forms.AutoGenerate.Model.MDBAS
{
    /// <summary>
    /// MDBAS help text class
    /// </summary>
	public class MDBASHelpText
	{
        /// <summary>
        /// Internazionalization
        /// </summary>
		[Newtonsoft.Json.JsonProperty("i18n")]
        public I18N I18N { get; set; }
	}

}

namespace Prirenor.MD.Services.Forms.AutoGenerate.Model.MDBAS
{
    /// <summary>
    /// MDBAS class delete
    /// </summary>
    public class MDBASDelete
    {
        /// <summary>
        /// Set by the constructor; the JsonProperty attribute on AllowDelete lets Newtonsoft.Json
        /// write this internal value as "allowdelete".
        /// </summary>
        private bool _allowDelete;

        /// <summary>
        /// set allow delete
        /// </summary>
        [Newtonsoft.Json.JsonProperty("allowdelete")]
        internal bool AllowDelete
        {
            get { return _allowDelete; }
            set { _allowDelete = value; }
        }

        public MDBASDelete(bool allowDelete)
        {
            _allowDelete = allowDelete;
        }
    }
}

namespace Prirenor.MD.Services.Forms.AutoGenerate.Model.MDBAS
{
    /// <summary>
    /// Base class respect to actions and validations.
    /// </summary>
    public class MDBASActionsValidationsBase
    {
        /// <summary>
        /// Context entity
        /// </summary>
        private string Contextentity { get; set; }

        /// <summary>
        /// Leaves the context entity null, so every xpath built by this instance carries a null
        /// contextentity.
        /// </summary>
        protected MDBASActionsValidationsBase(){}

        /// <summary>
        /// Initialize the class with parameter.
        /// </summary>
        /// <param name="contextentity">contextentity</param>
        protected MDBASActionsValidationsBase(string contextentity)
        {
            Contextentity = contextentity;
        }

        /// <summary>
        /// Get JSONObjectRelatedentity
        /// </summary>
        /// <param name="guidRelatedEntity">guidRelatedEntity</param>
        /// <returns>JSONObject</returns>
        private JSONObject GetJSONObjectRelatedentity(string guidRelatedEntity)
        {
            // Produces {"baref":{"ref":<guid>}}, the related-entity reference shape.
            var jsonRef = new JSONObject();
            jsonRef.put("ref", guidRelatedEntity);

            var jsonRelatedEntity = new JSONObject();
            jsonRelatedEntity.put("baref", jsonRef);
            return jsonRelatedEntity;
        }

        /// <summary>
        /// Get JSON Object with xpath.
        /// </summary>
        /// <param name="xpath">xpath</param>
        /// <param name="guidRelatedEntity">guidRelatedEntity</param>
        /// <returns>JSONObject</returns>
        public JSONObject GetJSONObjectSubXpath(string xpath, string guidRelatedEntity = null)
        {
            // Example: xpath "name" with related guid g gives
            // {"xpath":{"baxpath":{"xpath":"name","contextentity":<context>}},"relatedentity":{"baref":{"ref":g}}};
            // an empty or null guid leaves out relatedentity.
            var subxpath = new JSONObject();

            var bAXpath = new JSONObject();
            bAXpath.put("xpath", xpath);
            bAXpath.put("contextentity", Contextentity);

            subxpath.put("baxpath", bAXpath);

            var xpathjson = new JSONObject();
            xpathjson.put("xpath", subxpath);

            if (!string.IsNullOrEmpty(guidRelatedEntity))
            {
                xpathjson.put("relatedentity", GetJSONObjectRelatedentity(guidRelatedEntity));
            }

            return xpathjson;
        }

        /// <summary>
        /// Get JSON Object Conditions, when there are more than one condition. default operator: and
        /// </summary>
        /// <param name="xpath">xpath</param>
        /// <param name="Operator">operator</param>
        /// <param name="guidRelatedEntity">guidRelatedEntity</param>
        /// <param name="argumentType">argumentType</param>
        /// <param name="argument">argument</param>
        /// <param name="OperatorCondition">OperatorCondition</param>
        /// <returns>JSONObject</returns>
        public JSONObject GetJSONObjectConditions(string xpath, string Operator, string guidRelatedEntity = null, string argumentType = "const", object argument = null, string OperatorCondition = "and")
        {
            var subxpath = GetJSONObjectSubXpath(xpath, guidRelatedEntity);

            var condition = new JSONObject();
            // The condition's xpath key holds the whole object from GetJSONObjectSubXpath, so the
            // xpath string sits nested under xpath, xpath and baxpath.
            condition.put("xpath", subxpath);
            condition.put("argumentType", argumentType);
            // Each call draws new guids for the condition and its wrapper, so repeated calls never
            // yield identical JSON.
            condition.put("guid", Guid.NewGuid().ToString());
            condition.put("xpathContainer", null);
            condition.put("operator", Operator);
            // A null argument leaves out the key; a boxed bool is cast back so it is passed as
            // bool rather than as object.
            if (argument != null)
            {
                if (argument is bool)
                    condition.put("argument", (bool)argument);
                else
                    condition.put("argument", argument);
            }

            var simple = new JSONObject();
            simple.put("simple", condition);
            simple.put("guid", Guid.NewGuid().ToString());

            // Only one expression is added, under the given group operator, which is "and" by
            // default.
            var expressions = new JSONArray();
            expressions.Add(simple);

            var jsonConditions = new JSONObject();
            jsonConditions.put("operator", OperatorCondition);
            jsonConditions.put("expressions", expressions);

            return jsonConditions;
        }

        /// <summary>
        /// Get JSON Object Condition.
        /// </summary>
        /// <param name="xpath">xpath</param>
        /// <param name="Operator">operator</param>
        /// <param name="guidRelatedEntity">guidRelatedEntity</param>
        /// <param name="argumentType">argumentType</param>
        /// <param name="argument">argument</param>
        /// <returns>JSONObject</returns>
        public JSONObject GetJSONObjectCondition(string xpath, string Operator, string guidRelatedEntity = null, string argumentType = "const", object argument = null)
        {
            var subxpath = GetJSONObjectSubXpath(xpath, guidRelatedEntity);

            var condition = new JSONObject();
            condition.put("xpath", subxpath);
            condition.put("argumentType", argumentType);
            condition.put("guid", Guid.NewGuid().ToString());
            condition.put("xpathContainer", null);
            condition.put("operator", Operator);

            if (argument != null)
            {
                if (argument is bool)
                    condition.put("argument", (bool)argument);
                else
                    condition.put("argument", argument);
            }

            var simple = new JSONObject();
            simple.put("simple", condition);
            simple.put("guid", Guid.NewGuid().ToString());

            // Returns the bare wrapper holding "simple" and "guid", with no operator group around
            // it.
            return simple;
        }
    }
}
