/*
 * Wraps ASP.NET's HttpServerUtility behind the IHttpServerUtility interface. Each member forwards
 * directly to the instance given to the constructor and adds no checks or state of its own.
 */
using System.Web;
using PrireNor.Defs;
using Prirenor.UtilCommon.Security;
using Prirenor.Injection;
using Prirenor.UtilCommon.Logger.EventLogCore;

namespace PrireNor.UI
{
    public class CHttpServerUtility : IHttpServerUtility
    {
        public System.Web.HttpServerUtility m_Server;

        public CHttpServerUtility(System.Web.HttpServerUtility Server)
        {
            this.m_Server = Server;
        }

       	public int ScriptTimeout
        {
            get { return m_Server.ScriptTimeout; }
			// Value is in seconds, as in HttpServerUtility.
			set { m_Server.ScriptTimeout = value; }
        }

        public string MapPath(string path)
        {
            return m_Server.MapPath(path);
        }
        public void Execute(string path)
        {
            // Runs the page at path within the current request, writing its output into the
            // current response before control returns.
            m_Server.Execute(path);
  		}

        public string HtmlEncode(string s)
        {
            return m_Server.HtmlEncode(s);
        }
        public string HtmlDecode(string s)
        {
            return m_Server.HtmlDecode(s);
        }

        public string UrlEncode(string s)
        {
            return m_Server.UrlEncode(s);
        }


    }
}
