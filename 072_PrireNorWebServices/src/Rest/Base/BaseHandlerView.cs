/*
 * Base for views that write a handler model back to the caller. Subclasses implement Render
 * against the HttpContext fixed at construction. They can use the static helpers to build a JSON
 * list of id and display-name pairs, or to flatten line breaks in a JSON string.
 */
using System;
using System.Web;
using System.Collections.Generic;
using Prirenor.UtilCommon.JSON;
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;

namespace PrireNor.Web.Services.Rest.Base
{
    /// <summary>
    /// Represents the base view to render the result to the caller
    /// </summary>
    public abstract class BaseHandlerView
    {
        private HttpContext _context;
        /// <summary>
        /// Renders the actual view
        /// </summary>
        /// <param name="model"></param>
        public abstract void Render(BaseHandlerModel model);

        /// <summary>
        /// http context
        /// </summary>
        public HttpContext Context
        {
            get
            {
                return _context;
            }
        }
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="context"></param>
        public BaseHandlerView(HttpContext context)
        {
            this._context = context;
        }

        /// <summary>
        /// Produces an object with the single key title mapped to an array of {"id", "displayName"}
        /// objects, in list order. An empty list yields an empty array.
        /// </summary>
        public static string SerializeObject(string title, List<KeyValueVO> lstGroups)
        {
            var json = new JSONObject();

            var array = new JSONArray();

            foreach (KeyValueVO group in lstGroups)
            {
                var item = new JSONObject();
                item.put("id", group.Id);
                item.put("displayName", group.DisplayName);
                array.put(item);
            }
            json.put(title, array);

            return json.ToString();

        }

        public static string RemoveNewLineCharacter(string jsonString)
        {
            // Each \r\n, lone \r, lone \n or tab becomes one space, so "a\r\nb" becomes "a b" and
            // not "a  b".
            return System.Text.RegularExpressions.Regex.Replace(jsonString, @"\r\n?|\n|\t", " ");
        }
    }
}
