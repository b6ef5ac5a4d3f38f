using System;
using System.Collections;
using PrireNor.Defs;
using PrireNor.WorkPortal.ExceptionManagement;

namespace PrireNor.WorkPortal.ValueObject
{
    /// <summary>
    /// Summary description for WPGenericQueryTO.
    /// </summary>
    public class WPGenericValueObject
    {
        #region Variables

        protected Hashtable Values;

        #endregion

        #region Constructors

        public WPGenericValueObject()
        {
            Values = new Hashtable();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Set a value in the buffer
        /// </summary>
        /// <param name="sProperty">Property to set</param>
        public void setValue(string sProperty, object oValue)
        {
            // Hashtable.Add throws ArgumentException when the property is already set, so every
            // property can be set only once.
            Values.Add(sProperty, oValue);
        }

        /// <summary>
        /// Get a property
        /// This method will raise a work portal exception (825)
        /// if you try to read one property that does not exist 
        /// </summary>
        /// <param name="sProperty">property name</param>
        /// <returns></returns>
        public object getValue(string sProperty)
        {
            // A missing property raises WorkPortalException with eCWPPropertyDoesNotExist, not a
            // null result.
            if (!Values.ContainsKey(sProperty))
            {
                // Raise the error
                throw new WorkPortalException(BaseApplicationException.ENumberError.eCWPPropertyDoesNotExist,
                    String.Format("Property {0} does not exist", sProperty));
            }

            return Values[sProperty];
        }
        #endregion
    }
}
