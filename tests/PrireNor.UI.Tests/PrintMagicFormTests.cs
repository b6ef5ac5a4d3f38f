/*
 * Checks that the printable case form HTML-encodes an aborted case's creator and abort reason. The
 * test makes a GET of PrintMagicForm.aspx the current request and sends its response body into a
 * MemoryStream. It resets the shared fake database and gives the form an aborted process whose
 * creator has a name with tags. Any exception from CaseInformation is recorded and ignored. The
 * flushed body is then decoded as UTF-8 and searched for the two encoded cells.
 */
using System.IO;
using System.Text;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.UI.WFBiz;
using PrireNor.WFES;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// The printer-friendly case form: an aborted case's information shows who created it and why it was aborted, as written.
    /// </summary>
    [Collection("ServiceLocator")]
    public class PrintMagicFormTests : Portal
    {
        [Fact]
        public void AnAbortedCaseShowsItsCreatorAndAbortReasonAsWritten()
        {
            var body = new MemoryStream();
            var context = Request("App/ListaDetalle/PrintMagicForm.aspx", "", body);
            var db = FakeDatabase.Instance;
            // The fake database is shared by every test, so it is reset before this test sets its
            // answers.
            db.Reset();
            db.Locate();
            // Resource texts answer with their bare key here, not with the portal's
            // key-and-placeholder text.
            db.Services[typeof(IResourceCatalog)] = new Fake<IResourceCatalog>().On("GetResource", a => a[0]).On("GetStringMetadata", a => a[a.Length - 1]).Object;
            // Only a query that mentions WFCASEABORTREASON gets the reason; every other scalar
            // query answers null.
            db.Scalar = s => s.Sql.Contains("WFCASEABORTREASON") ? "Customer <Acme> & partner withdrew" : null;
            var process = new CProcess { ProcessState = EProcessState.Aborted };
            process.Creator = new PrireNor.Organization.CUser(3, "Ann <Sales>", "ann", "corp", "", 0, 0, true, 0, true, false);

            // the rest of the case information (its process definition) is not on this test's path
            Record.Exception(() => new Form(new Page(), process).CaseInformation());
            // Flush moves the buffered output into body; without it the stream may still be empty
            // when it is read.
            context.Response.Flush();

            string html = Encoding.UTF8.GetString(body.ToArray());
            Assert.Contains("<td>Ann &lt;Sales&gt;</td>", html);
            Assert.Contains("<td>Customer &lt;Acme&gt; &amp; partner withdrew</td>", html);
        }

        public override void Dispose()
        {
            base.Dispose();
            // base.Dispose cleans the settings, and this also returns the settings source to None,
            // so the next test does not inherit it.
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
        }

        private sealed class Form : CPrintMagicForm
        {
            public Form(CSite page, CProcess process) : base(page)
            {
                // m_pInfo is set directly, so the form renders this process and loads none of its
                // own.
                m_pInfo = process;
            }

            public void CaseInformation() => dCaseInformation();
        }

        private sealed class Page : CSite
        {
            /// <summary>
            /// The page answers null for its user, authorization and content manager.
            /// </summary>
            public override PrireNor.BL.User.CUser oUser => null;
            public override IBLAuthorization oBLAuthorization => null;
            public override IBLContentManager oBLContentManager => null;
        }
    }
}
