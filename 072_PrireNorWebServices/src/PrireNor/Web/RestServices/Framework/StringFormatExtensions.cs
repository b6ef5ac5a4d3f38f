namespace Prirenor.Web.RestServices.Framework
{
    using System.Globalization;

    /// <summary>
    /// string.Format as an extension of the format string (the framework's messages and paths).
    /// </summary>
    public static class StringFormatExtensions
    {
        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }
}
