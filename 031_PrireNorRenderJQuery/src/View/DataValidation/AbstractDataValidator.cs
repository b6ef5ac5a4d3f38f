/*
 * Checks the shape of JSON values for the two MxM relationship data types. DataValidatorFactory
 * maps an EDataType to a validator and returns null for every other type. DataValidator wraps that
 * result, so a null validator means no check at all. Both relation validators need a JSONObject
 * whose "value" key holds a JSONArray of JSONObject elements, each with an "id". The bidirectional
 * one also needs leftXpath, rightXpath, leftFactName and rightFactName on the root, plus a "value"
 * on each element. Every failed check throws ArgumentException.
 */
using Prirenor.DA.Defs;
using Prirenor.UtilCommon.JSON;
using System;

namespace PrireNor.Render.JQuery.View.DataValidation
{
    public abstract class AbstractDataValidator
    {
        public abstract void Validate(Object value);
    }

    internal class DataValidator
    {
        AbstractDataValidator _validator;

        public DataValidator(AbstractDataValidator validator)
        {
            this._validator = validator;
        }

        public void Validate(Object value)
        {
            // A null validator, which the factory returns for any type other than the two MxM
            // kinds, accepts the value without checks.
            if (_validator != null) _validator.Validate(value);
        }
    }

    internal class DataValidatorFactory
    {
        public AbstractDataValidator GetDataValidator(EDataType dataType)
        {
            // Stays null for any data type not listed in the switch.
            AbstractDataValidator _validator = null;
            switch (dataType)
            {
                case EDataType.MxMBidirectionalRelationship:
                    _validator = new MxMBidirectionalRelationValidator();
                    break;
                case EDataType.MxMUnidirectionalRelationship:
                    _validator = new MxMUnidirectionalRelationValidator();
                    break;
            }

            return _validator;
        }
    }

    public class MxMBidirectionalRelationValidator : AbstractDataValidator
    {
        public override void Validate(Object value)
        {
            JSONObject valueObject = value as JSONObject;
            if (valueObject == null)
                throw new ArgumentException("MxM bidirectional relations requires a valid json objects");

            var baseValidator = new ValidationUtil();
            baseValidator.ValidateSingleJsonAttrib(valueObject, "leftXpath");
            baseValidator.ValidateSingleJsonAttrib(valueObject, "rightXpath");
            baseValidator.ValidateSingleJsonAttrib(valueObject, "leftFactName");
            baseValidator.ValidateSingleJsonAttrib(valueObject, "rightFactName");
            // Checking that "value" is present first gives a missing-attribute error. The type
            // check below then separately rejects a "value" that is not an array.
            baseValidator.ValidateSingleJsonAttrib(valueObject, "value");

            JSONArray valueArray = valueObject.get("value") as JSONArray;
            if (valueArray == null)
                throw new ArgumentException("MxM bidirectional relations requires a valid value element as an array");

            // An empty array passes. Each element must be a JSONObject with both id and value: for
            // example [{"id":1,"value":"x"}] passes, while [{"id":1}] throws for the missing
            // value.
            for (var i = 0; i < valueArray.length(); i++)
            {
                JSONObject current = valueArray.get(i) as JSONObject;
                if (current == null)
                    throw new ArgumentException("MxM bidirectional relations requires value elements as json objects");

                baseValidator.ValidateSingleJsonAttrib(current, "id");
                baseValidator.ValidateSingleJsonAttrib(current, "value");
            }
        }
    }

    class MxMUnidirectionalRelationValidator : AbstractDataValidator
    {
        public override void Validate(Object value)
        {
            JSONObject valueObject = value as JSONObject;
            if (valueObject == null)
                throw new ArgumentException("MxM unidirectional relations requires a valid json objects");

            var baseValidator = new ValidationUtil();            
            // Only "value" is required on the root here; the xpath and fact-name keys are not
            // checked.
            baseValidator.ValidateSingleJsonAttrib(valueObject, "value");

            JSONArray valueArray = valueObject.get("value") as JSONArray;
            if (valueArray == null)
                throw new ArgumentException("MxM unidirectional relations requires a valid value element as an array");

            // An empty array passes; each element must be a JSONObject that has an id key.
            for (var i = 0; i < valueArray.length(); i++)
            {
                JSONObject current = valueArray.get(i) as JSONObject;
                if (current == null)
                    throw new ArgumentException("MxM bidirectional relations requires value elements as json objects");
                baseValidator.ValidateSingleJsonAttrib(current, "id");
            }
        }
    }

    class ValidationUtil
    {
        public void ValidateSingleJsonAttrib(JSONObject jsonValue, string attributeName)
        {
            // Checks only that the key is present, not the type or content of the value it holds.
            if (!jsonValue.has(attributeName))
            {
                throw new System.ArgumentException("Invalid json object. Required attribute:" + attributeName);
            }
        }
    }
}
