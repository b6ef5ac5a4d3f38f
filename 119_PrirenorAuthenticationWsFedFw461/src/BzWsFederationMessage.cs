using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace Prirenor.Authentication.WsFed.Fw461
{
    /// <summary>
    /// A WS-Federation passive protocol message (wa, wtrealm, wreply, wctx, wct, wresult): read from
    /// a posted form or query string, or built and written out as a sign-in/sign-out address.
    /// </summary>
    public class BzWsFederationMessage
    {
        public const string SignInAction = "wsignin1.0";
        public const string SignOutAction = "wsignout1.0";

        private readonly Dictionary<string, string> _parameters = new Dictionary<string, string>(StringComparer.Ordinal);

        public BzWsFederationMessage()
        {
        }

        /// <summary>
        /// Takes the first value of each parameter.
        /// </summary>
        public BzWsFederationMessage(IEnumerable<KeyValuePair<string, string[]>> parameters)
        {
            foreach (var parameter in parameters)
            {
                if (!string.IsNullOrEmpty(parameter.Key) && parameter.Value != null && parameter.Value.Length > 0)
                {
                    _parameters[parameter.Key] = parameter.Value[0];
                }
            }
        }

        /// <summary>
        /// Splits a urlencoded form body or query string ("a=1&amp;b=2", a leading '?' allowed) into
        /// decoded parameters.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string[]>> FromQueryString(string queryString)
        {
            var values = new Dictionary<string, List<string>>(StringComparer.Ordinal);
            foreach (var pair in (queryString ?? string.Empty).TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int separator = pair.IndexOf('=');
                string key = HttpUtility.UrlDecode(separator < 0 ? pair : pair.Substring(0, separator));
                string value = separator < 0 ? string.Empty : HttpUtility.UrlDecode(pair.Substring(separator + 1));
                List<string> list;
                if (!values.TryGetValue(key, out list))
                {
                    values[key] = list = new List<string>();
                }
                list.Add(value);
            }
            return values.Select(v => new KeyValuePair<string, string[]>(v.Key, v.Value.ToArray())).ToList();
        }

        public IDictionary<string, string> Parameters => _parameters;

        /// <summary>The identity provider's address the message is sent to.</summary>
        public string IssuerAddress { get; set; }

        public string Wa { get => Get("wa"); set => Set("wa", value); }
        public string Wtrealm { get => Get("wtrealm"); set => Set("wtrealm", value); }
        public string Wreply { get => Get("wreply"); set => Set("wreply", value); }
        public string Wctx { get => Get("wctx"); set => Set("wctx", value); }
        public string Wct { get => Get("wct"); set => Set("wct", value); }
        public string Wresult { get => Get("wresult"); set => Set("wresult", value); }

        public bool IsSignInMessage => string.Equals(Wa, SignInAction, StringComparison.Ordinal);

        /// <summary>
        /// The issuer address with the message's parameters appended as a query string.
        /// </summary>
        public string CreateUrl()
        {
            var url = new StringBuilder(IssuerAddress ?? string.Empty);
            bool first = !url.ToString().Contains("?");
            foreach (var parameter in _parameters)
            {
                url.Append(first ? '?' : '&').Append(Uri.EscapeDataString(parameter.Key)).Append('=').Append(Uri.EscapeDataString(parameter.Value));
                first = false;
            }
            return url.ToString();
        }

        private string Get(string name)
        {
            string value;
            return _parameters.TryGetValue(name, out value) ? value : null;
        }

        private void Set(string name, string value)
        {
            if (value == null)
            {
                _parameters.Remove(name);
            }
            else
            {
                _parameters[name] = value;
            }
        }
    }
}
