using Prirenor.UtilCommon.JSON;
using System;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Class for managing attribute change history
    /// </summary>
    public class AttributeAction : ScopeAction
    {
        /// <summary>
        /// Lowercased, this name becomes the ActionHash key for plain attribute actions.
        /// </summary>
        private string attributeName;
        private object oldValue;
        private object newValue;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public AttributeAction()
        {
        }

        /// <summary>
        /// Contructor with parameters
        /// </summary>
        /// <param name="attributeName">Attribute to change</param>
        /// <param name="newValue">New attribute value</param>
        /// <param name="oldValue">Old attribute value</param>
        public AttributeAction(string attributeName, object newValue, Object oldValue) : base()
        {
            this.attributeName = attributeName;
            this.newValue = newValue;
            this.oldValue = oldValue;
        }

        /// <summary>
        /// Gets attribute name
        /// </summary>
        public string getAttributeName()
        {
            return this.attributeName;
        }

        /// <summary>
        /// Sets attribute name
        /// </summary>
        public void setAttributeName(string attributeName)
        {
            this.attributeName = attributeName;
        }

        /// <summary>
        /// Gets the old atribute value
        /// </summary> 
        public object getOldValue()
        {
            return this.oldValue;
        }

        /// <summary>
        /// Sets the old atribute value
        /// </summary> 
        public void setOldValue(object oldValue)
        {
            this.oldValue = oldValue;
        }

        /// <summary>
        /// Gets the new atribute value
        /// </summary>
        public object getNewValue()
        {
            return this.newValue;
        }

        /// <summary>
        /// Sets the new atribute value
        /// </summary>
        public void setNewValue(object newValue)
        {
            this.newValue = newValue;
        }

        /// <summary>
        /// Overrides the attribute history properties to be serialized
        /// </summary>
        /// <param name="valuesobject">JSON object to be serialized</param>
        public override void AddJSONValues(ref JSONObject valuesobject)
        {
            base.AddJSONValues(ref valuesobject);

            valuesobject.put("attributeName", attributeName);

            object oValue = oldValue;
            object nValue = newValue;
            // Entity values are written as their ids, not as nested objects. Any other value is
            // written as it stands, including null.
            if (oldValue is IBaseEntity)
            {
                oValue = ((IBaseEntity)oldValue).getId();
            }
            if (newValue is IBaseEntity)
            {
                nValue = ((IBaseEntity)newValue).getId();
            }

            // Both keys are always written, even when the values are null, as they are for
            // relation actions.
            valuesobject.put("oldValue", oValue);
            valuesobject.put("newValue", nValue);
        }
    }
}
