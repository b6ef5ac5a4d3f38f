/*
 * Holds one row for a list property: an id plus one value per displayed column. toJSONObject
 * serialises it for the client.
 */
using System.Collections.Generic;

using Prirenor.UtilCommon.JSON;

namespace PrireNor.Render.Old.Metadata
{
    /// <summary>
    /// Represents typical element into a list
    /// </summary>
    /// 
    public class ListItemData
    {

        private object id;
        private List<object> values;

        /// <summary>
        /// Constructor
        /// </summary>
        public ListItemData()
        {
            values = new List<object>();
        }

        /// <summary>
        /// Gets or sets the values
        /// </summary>
        public List<object> Values
        {
            get { return values; }
            set { values = value; }
        }

        /// <summary>
        /// Gets or sets the id
        /// </summary>
        public object Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Adds a new object to the list
        /// </summary>
        /// <param name="value">new object</param>
        public void Add(object value)
        {
            values.Add(value);                        
        }

        /// <summary>
        /// Transform this object to a JSON Object
        /// </summary>
        /// <returns>The JSONobjct instance</returns>
        public JSONObject toJSONObject()
        {
            JSONObject object1 = new JSONObject();
            
            // long and string ids are written as text. Any other id goes through Convert.ToInt32,
            // so a null id becomes 0 and a non-numeric object throws.
            if (id is long || id is long || id is string) {
                object1.put("id", id.ToString());
            }
            else {
                object1.put("id", System.Convert.ToInt32(id));
            }

            // The shape depends on the value count. Two or more values become an array, a single
            // value is written bare, and with none the value key is left out. For example,
            // ["A","B"] gives value:["A","B"] and ["A"] gives value:"A".
            if (values.Count > 1)
            {
                JSONArray arrayTemp = new JSONArray();

                foreach (object obj in values)
                {
                    arrayTemp.put(obj);
                }
                object1.put("value", arrayTemp);
            } else if (values.Count == 1)
            {
                object1.put("value", values[0]);
            }

            return object1;
        }        
    }
}
