using System;

namespace PrireNor.Commons.Clients.SMTP.Util
{
    public class ConvertUrl
    {

        public static Tuple<string, int> ProcessServerNameSMTP(string server)
        {
            // Scheme prefixes are removed wherever they appear in the string, before splitting on
            // ':'.
            server = server.Replace("http://","");
            server = server.Replace("https://","");

            var parts = server.Split(':');
            var serv = parts[0];
            var prt = (parts.Length == 2) ? Convert.ToInt32(parts[1]) : 25;

            return Tuple.Create(serv,prt);
        }
    }
}
