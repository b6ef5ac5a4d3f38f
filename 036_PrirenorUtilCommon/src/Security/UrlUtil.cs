using System;

namespace Prirenor.UtilCommon.Security
{
    public class UrlUtil
    {
        /// <summary>
        /// Returns true for relative targets and for absolute URLs whose host (compared ignoring
        /// case) and port match. For example, "/home" passes.
        /// </summary>
        public static bool IsValidUrl(string hostBase, int portBase, string urlDest)
        {
            Uri result;
            // Targets starting with "//" or "\" are rejected.
            if (!(Uri.TryCreate(urlDest, UriKind.Absolute, out result) && Uri.IsWellFormedUriString(urlDest, UriKind.Absolute)) && urlDest != null)
            {
                if (urlDest.StartsWith("//") || urlDest.StartsWith("\\"))
                {
                    return false;
                }
            }
            // Relative input skips the host check (Mono's TryCreate takes "/home" as a file URI, which is not well formed).
            if (result != null && Uri.IsWellFormedUriString(urlDest, UriKind.Absolute))
            {
                if (!String.Equals(result.Host, hostBase, StringComparison.OrdinalIgnoreCase)
                    || !result.Port.Equals(portBase))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
