using System.Globalization;

using PrireNor.Defs.AppDomains.Interfaces;

namespace PrireNor.Defs.Validations.Runtime
{
    /// <summary>
    /// Resolves the user-facing text of a validation for a given culture.
    /// </summary>
    public class RuntimeValidationUtil
    {
        /// <summary>
        /// Gets the localized message from the internal <see cref="RuntimeValidation"/>.
        /// </summary>
        /// <param name="validation">The validation.</param>
        /// <param name="catalogService">The catalog service.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>The localized message</returns>
        public static string GetLocalizedMessage(IRuntimeValidation validation, IResourceCatalog catalogService, CultureInfo culture)
        {
            // MessageUri takes precedence over Messages; a missing resource yields an empty string
            // rather than falling back to Messages.
            if (validation != null && validation.MessageUri != null)
                return catalogService.GetFormResourceOrDefault(validation.MessageUri, culture, string.Empty);

            if (validation?.Messages != null)
                return validation.Messages.GetMessage(culture);

            // A null validation, or one with neither a URI nor messages, yields an empty string.
            return string.Empty;
        }
    }
}
