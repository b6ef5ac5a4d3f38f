using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.Render.JQuery.Model.Data;
using System;

namespace PrireNor.Render.JQuery.Model.Data {
    public abstract class AbstractDataStorer {
        public abstract void SaveData(IXPathable xpathable, IValueTO valueTO);

        /// <summary>
        /// Method which check the new value is diferent of the old value
        /// </summary>
        /// <param name="xpath">xpath where is sets the value</param>
        /// <param name="oValue">Value to set</param>
        protected bool ValueHasChanged(IXPathable xpathable, string xpath, object oValue) {
            // Return value has changed when value is array -> file
            if (oValue != null && oValue is sbyte[])
                return true;

            // Read the stored value only after the file case, since uploaded bytes always count as
            // a change.
            object oldValue = xpathable.getXPath(xpath);

            // Validation for null values
            if (oldValue == null && oValue == null)
                return false;

            // Validation for string empty values
            if (oldValue == null && oValue is string && ((string)oValue).Length == 0)
                return false;

            // Validation only with old value
            if (oldValue != null && oldValue.Equals(oValue))
                return false;

            // Validate integer values
            if (oValue != null) {
                int intValue;
                bool isInteger = int.TryParse(oValue.ToString(), out intValue);
                // An entity is compared by id, e.g. submitted "42" against an entity whose getId()
                // is 42 gives no change.
                if (oldValue is BaseEntity && isInteger) {
                    BaseEntity entityValue = (BaseEntity)oldValue;
                    if (intValue == entityValue.getId())
                        return false;
                }
            }

            // We assume the value has changed
            return true;
        }
    }
}
