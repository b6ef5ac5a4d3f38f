/*
 * Turns one value posted by the client into an IValueTO chosen by its EDataType. GetValueTO first
 * runs the validator for that type and only then dispatches to a builder. There is a builder for
 * each relation type and one each for disabled-entity, user-auth and activity-items; every other
 * type becomes a plain ValueTO. Builders that carry an xpath join the context and the relative
 * xpath through XPathUtil.ConcatXPath. The relation builders cast the value directly to JSONObject
 * and JSONArray, so a value of another shape throws InvalidCastException.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon.JSON;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.View.DataValidation;
using PrireNor.Web.Interfaces.Plans.Model;
using Newtonsoft.Json;

namespace PrireNor.Render.JQuery.Model.Data
{
    /// <summary>
    /// Factory in charge of creating the IValueTO
    /// </summary>
    internal class ValueTOFactory
    {
        #region Constants

        public const string LEFT_XPATH_ATTRIBUTE_NAME = "leftXPath";

        #endregion

        #region Methods

        public IValueTO GetValueTO(EDataType dataType, string xpathContext, string xpath, object value)
        {
            IValueTO valueTO = null;

            // Validation comes before the switch, so each builder only receives a value that the
            // type's validator has already checked.
            ValidateClientData(dataType, value);

            switch (dataType)
            {
                case EDataType.MxMBidirectionalRelationship:
                    valueTO = GetMxMBidirectionalRelationValueTO(xpathContext, value);
                    break;
                case EDataType.MxMUnidirectionalRelationship:
                    valueTO = GetMxMUnidirectionalRelationValueTO(xpathContext, xpath, value);
                    break;
                case EDataType.EntityDisabled:
                    valueTO = GetEntityDisabledValueTO(value);
                    break;
                case EDataType.UserAuth:
                    valueTO = GetUserAuthValueTO(xpathContext, xpath, value);
                    break;
                case EDataType.MxMUnidirectionalRelationshipWithoutFilter:
                    valueTO = GetMxMUnidirectionalRelationshipWithoutFilter(xpathContext, xpath, value);
                    break;
                case EDataType.ActivityItems:
                    valueTO = GetActivityItems(value);
                    break;
                // Any type without its own case, ordinary field types included, keeps the raw
                // value unchanged under one combined xpath.
                default:
                    valueTO = GetSingleXPathValueTO(xpathContext, xpath, value);
                    break;
            }

            return valueTO;
        }

        private static IValueTO GetSingleXPathValueTO(string xpathContext, string xpath, object value)
        {
            return new ValueTO()
            {
                Xpath = XPathUtil.ConcatXPath(xpathContext, xpath),
                Value = value
            };
        }

        /// <summary>
        /// Reads leftFactName, leftXpath, rightFactName, rightXpath and a "value" array of {id,
        /// value} objects. Example: value [{id:3, value:[7,"8"]}, {id:4, value:5}] gives Value
        /// {3:[7,8]}. Id 4 is skipped because its value is not an array, and "8" is accepted
        /// because Convert.ToInt32 parses numeric strings.
        /// </summary>
        private IValueTO GetMxMBidirectionalRelationValueTO(string xpathContext, object value)
        {
            MxMBidirectionalRelationValueTO relation = new MxMBidirectionalRelationValueTO();
            JSONObject jsonValue = (JSONObject)value;

            relation.LeftRelationshipMetadata.FactName = jsonValue.getString("leftFactName");
            relation.LeftRelationshipMetadata.Xpath = XPathUtil.ConcatXPath(xpathContext, jsonValue.getString("leftXpath"));
            relation.RightRelationshipMetadata.FactName = jsonValue.getString("rightFactName");
            relation.RightRelationshipMetadata.Xpath = XPathUtil.ConcatXPath(xpathContext, jsonValue.getString("rightXpath"));

            JSONArray relationsArray = (JSONArray)jsonValue.get("value");

            for (int i = 0; i < relationsArray.length(); i++)
            {
                JSONObject relation_i = relationsArray.get(i) as JSONObject;
                int leftEntityId = relation_i.getInt("id");
                List<int> rightEntityIds = new List<int>();

                // An entry whose value is not a JSONArray is left out of the map entirely rather
                // than stored with an empty list.
                object value_i = relation_i.get("value");
                if (value_i is JSONArray)
                {
                    JSONArray rightEntities = (JSONArray)value_i;
                    for (int j = 0; j < rightEntities.length(); j++)
                    {
                        int rightEntityId;
                        object rightEntityIdObject = null;
                        // A failure while reading or converting an element is rethrown as
                        // ArgumentException naming that element, so the caller can see which right
                        // id was bad.
                        try
                        {
                            rightEntityIdObject = rightEntities.get(j);
                            rightEntityId = Convert.ToInt32(rightEntityIdObject);
                        }
                        catch (Exception)
                        {
                            throw new ArgumentException("Invalid right entity id:"+rightEntityIdObject);
                        }
                        rightEntityIds.Add(rightEntityId);
                    }
                    // This is indexer assignment, so a left id that appears twice keeps only the
                    // list from its later entry.
                    relation.Value[leftEntityId] = rightEntityIds;
                }
            }

            return relation;
        }

        /// <summary>
        /// Expects a JSONObject whose "value" array holds objects with an integer "id". Example:
        /// {value:[{id:5},{id:9},{id:5}]} gives Value [5,9,5]; duplicates are kept.
        /// </summary>
        private IValueTO GetMxMUnidirectionalRelationValueTO(string xpathContext, string xpath, object value)
        {
            MxMUnidirectionalRelationValueTO relation = new MxMUnidirectionalRelationValueTO();
            relation.Xpath = XPathUtil.ConcatXPath(xpathContext, xpath);

            JSONArray valueArray = (JSONArray)((JSONObject)value).get("value");
            List<int> idCollection = new List<int>();

            for (int i = 0; i < valueArray.length(); i++)
            {
                // The as-cast yields null for an element that is not a JSONObject, and getInt on
                // it then throws NullReferenceException.
                int id = (valueArray.get(i) as JSONObject).getInt("id");
                idCollection.Add(id);
            }

            relation.Value = idCollection;

            return relation;
        }

        /// <summary>
        /// Uses the same parsing as GetMxMUnidirectionalRelationValueTO; only the result type
        /// differs.
        /// </summary>
        private IValueTO GetMxMUnidirectionalRelationshipWithoutFilter(string xpathContext, string xpath, object value)
        {
            MxMUnidirectionalRelationWithoutFilterValueTO relation = new MxMUnidirectionalRelationWithoutFilterValueTO();
            relation.Xpath = XPathUtil.ConcatXPath(xpathContext, xpath);

            JSONArray valueArray = (JSONArray)((JSONObject)value).get("value");

            List<int> idCollection = new List<int>();

            for (int i = 0; i < valueArray.length(); i++)
            {
                int id = (valueArray.get(i) as JSONObject).getInt("id");
                idCollection.Add(id);
            }

            relation.Value = idCollection;

            return relation;
        }

        /// <summary>
        /// The disabled-entity value is passed through unchanged and carries no xpath.
        /// </summary>
        private IValueTO GetEntityDisabledValueTO(object value)
        {
            return new DisabledEntityTO() {Value = value};
        }

        private IValueTO GetUserAuthValueTO(string xpathContext, string xpath, object value)
        {
            return new UserAuthTO()
            {
                Value = value,
                Xpath = XPathUtil.ConcatXPath(xpathContext, xpath)
            };
        }

        /// <summary>
        /// Creates a new DataValidatorFactory on each call and wraps the validator it returns for
        /// the type in a DataValidator before running it on the value.
        /// </summary>
        private void ValidateClientData(EDataType dataType, object value)
        {
            DataValidatorFactory factory = new DataValidatorFactory();
            var dataValidator = new DataValidator(factory.GetDataValidator(dataType));
            dataValidator.Validate(value);
        }

        /// <summary>
        /// Re-parses value.ToString() as JSON, so the value can be any object whose string form is
        /// the activity JSON. idActivity must be a Guid string, otherwise Guid.Parse throws
        /// FormatException. When "items" is absent, ActivityItems stays null rather than becoming
        /// an empty list.
        /// </summary>
        private IValueTO GetActivityItems(object value)
        {
            ActivityItemsTO result = new ActivityItemsTO();

            var jsonObject = new JSONObject(value.ToString());
            result.ActivityId = Guid.Parse(jsonObject.getString("idActivity"));

            if (jsonObject.has("items"))
            {
                var resultList = JsonConvert.DeserializeObject<List<ActivityItem>>(jsonObject.getString("items"));
                result.ActivityItems = resultList;
            }

            return result;
        }

        #endregion
    }
}
