/*
 * Checks email addresses, usernames and domain names against fixed regular expressions. A null or
 * empty input returns false before any regex runs, and each call builds a new Regex.
 */
using System.Text.RegularExpressions;

namespace PrireNor.Defs.Authentication
{
    public class ValidatorFormat
    {
        /// <summary>
        /// Only lowercase letters appear here because IsValidEmail lower-cases the address before
        /// matching.
        /// </summary>
        readonly static string PATTERN_EMAIL_RFC5322 = @"^[a-z0-9!#$%&'*+/=?^_{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?$";
        /// <summary>
        /// 1 to 100 characters, with at most one @ part, then an optional final dot part made of
        /// letters and symbols only, no digits.
        /// </summary>
        readonly static string PATTERN_USERNAME = @"^(?=.{1,100}$)^[a-zA-Z0-9!$*+.='_~#-]+(@([a-zA-Z0-9!$*+.=_~-])+){0,1}(?:\.[a-zA-Z!$*+.=_~-]+)?$";
        /// <summary>
        /// 1 to 50 characters from the listed set, so a backslash or @ makes the domain invalid.
        /// </summary>
        readonly static string PATTERN_DOMAIN = @"^(?=.{1,50}$)^[a-zA-Z0-9!$*+.=_~-]+$";

        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrEmpty(email))
            {
                return false;
            }
            Regex regex = new Regex(PATTERN_EMAIL_RFC5322);
            Match match = regex.Match(email.ToLower());
            
            return match.Success;
        }

        public static bool IsValidUserName(string userName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return false;
            }

            Regex regex = new Regex(PATTERN_USERNAME);
            Match match = regex.Match(userName);
            return match.Success;
        }

        public static bool IsValidDomain(string domain)
        {
            if (string.IsNullOrEmpty(domain))
            {
                return false;
            }

            Regex regex = new Regex(PATTERN_DOMAIN);
            Match match = regex.Match(domain);
            return match.Success;
        }
    }
}
