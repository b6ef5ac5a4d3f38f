using System.Reflection;
using System.Web.Http;
using Prirenor.oData.Core.Metadata;
using System;

namespace Prirenor.oData.Controllers
{
    public abstract class oDataDynamicController : oDataBaseController
    {
        public oDataDynamicController() : base() { }

        #region Abstract Methods

        /// <summary>
        /// Returns the metadata descriptor for the model selected by the first URL segment.
        /// </summary>
        public abstract string GetModelByKey(string key);

        #endregion

        /* get the metadata model */
        internal override MetadataModel GetModel(string url = null)
        {
            // The first path segment selects the model. For example, "Sales/Orders" uses the key
            // "Sales".
            string key = string.IsNullOrEmpty(url) ? url : url.Split('/')[0];
            return _metadataManager.ProcessModel(GetPrefix(url), GetModelByKey(key));
        }

        /* gets the odata prefix from the attribute specified at the controller */
        internal override string GetPrefix(string url = null)
        {
            // All dynamic models share the controller's RoutePrefix.
            var prefixAtt = GetType().GetCustomAttribute(typeof(RoutePrefixAttribute)) as RoutePrefixAttribute;
            
            if (prefixAtt == null)
            {
                throw new Exception("Attribute node defined for the dynamic controller");
            }

            /* Different models shares same prefix, so extract Entityset from url and adds it to prefix */
            if (!string.IsNullOrEmpty(url))
            {
                var token = url.Split('/')[0];
                // For example, prefix "api/odata" and URL "Sales/Orders" give "api/odata/Sales".
                return prefixAtt.Prefix + "/" + token;
            }
            else
                return prefixAtt.Prefix;
        }




    }
}
