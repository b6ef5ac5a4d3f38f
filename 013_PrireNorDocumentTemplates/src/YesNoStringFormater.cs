using System;
using System.Globalization;
using System.Linq;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.Injection.ServiceLocator;
using Prirenor.MD.BusinessLogic.DocumentTemplates;

namespace PrireNor.DocumentTemplates
{
    /// <summary>
    /// Automatic strings format.
    /// </summary>
    public class YesNoStringFormater : IValueFormater
    {
        #region IValueFormater Members

        /// <summary>
        /// Gets or sets the culture.
        /// </summary>
        /// <value>The culture.</value>
        public CultureInfo Culture { get; set; }

        /// <summary>
        /// Formats the specified original value.
        /// </summary>
        /// <param name="originalValue">The original value.</param>
        /// <returns></returns>
        public object Format(object originalValue)
        {
            // The culture name picks the localized resource, so a missing culture fails here
            // before any lookup.
            if (Culture == null)
            {
                throw new InvalidOperationException("Cannot format boolean value without the culture");
            }

            // Values that are not boolean-like are returned as this string, unchanged. A null
            // value throws when ToString is called.
            string strValue = originalValue.ToString();
            bool boolValue;

            // Try convert values into boolean type
            bool haveValue = Boolean.TryParse(originalValue.ToString(), out boolValue);

            // Boolean.TryParse accepts "true" and "false" in any letter case, with surrounding
            // whitespace. This fallback adds "yes" and "no", also in any letter case.
            if (!haveValue)
            {
                // Convert [Yes], [No] and [yes], [no] into boolean value
                if (String.Compare(strValue, "yes", true) == 0)
                {
                    boolValue = true;
                    haveValue = true;
                }
                else if (String.Compare(strValue, "no", true) == 0)
                {
                    boolValue = false;
                    haveValue = true;
                }
            }

            // Only recognized values are localized. The result is whatever the catalog returns for
            // render-boolean-yes or render-boolean-no in Culture.Name.
            if (haveValue)
            {
                // If the value could be converted, use the translated strings from the resource catalog
                if (boolValue)
                {
                    strValue = GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource(Culture.Name, "render-boolean-yes");
                }
                else
                {
                    strValue = GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource(Culture.Name, "render-boolean-no");
                }
            }

            return strValue;
        }

        #endregion
    }
}
