using System.Text.RegularExpressions;
using Xunit;

namespace PrireNor.Web.Site.Tests
{
    /// <summary>
    /// The portal under xsp4 with no database server on this machine. Global.asax's
    /// application class (CGlobalAsax with the BuildInjector override) compiles and its start runs on the
    /// first request: it builds the application and stops at the database build-version check, the
    /// first step that needs the server; the answer is the error page of that start.
    /// </summary>
    public class WorkPortalStartTests
    {
        [Fact]
        public void Start_WithoutDatabase_AnswersEveryRequestWithTheStartError()
        {
            using (var site = new WorkPortalSite())
            {
                var first = site.Send("GET", "/");

                Assert.True(first.Status == 500, "status " + first.Status + ":\n" + first.Body + "\n" + site.Log);
                Assert.Contains("PrireNor.UI.WFBiz.CGlobalAsax.ApplicationStartAsync", first.Body);
                Assert.Contains("PrireNor.UI.WFBiz.CGlobalAsax.Application_Start", first.Body);
                Assert.Contains("CIntegrityServiceValidator.ValidateDBBuildVersion", first.Body);
                var error = ExceptionOf(first.Body);
                Assert.Equal("PrireNor.Defs.CDatabaseVersionException", error);

                // No page is served past a failed start: a page that does not exist gets the same error, not a 404.
                var page = site.Send("GET", "/index.html");

                Assert.Equal(500, page.Status);
                Assert.Equal(error, ExceptionOf(page.Body));
            }
        }

        /// <summary>The exception type the error page names first (Mono's "Application Exception" page).</summary>
        private static string ExceptionOf(string body)
        {
            var match = Regex.Match(body, @"<div id=""main"">\s*<h1>([\w.`]+)</h1>");
            Assert.True(match.Success, body);
            return match.Groups[1].Value;
        }
    }
}
