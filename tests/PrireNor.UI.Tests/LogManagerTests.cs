/*
 * Checks that the user administration log shows a related value by the HTML-encoded display text
 * of the row it points to. The test wraps the shared fake database so the user and country queries
 * return rows. It collects every write made through the response or the site into one buffer. It
 * then passes a one-row change table to renderDetails and compares the buffer with the encoded
 * country name.
 */
using System.Collections.Specialized;
using System.Data;
using System.Text;
using System.Web;
using PrireNor.Defs;
using PrireNor.UI.Log;
using PrireNor.UI.Util;
using Xunit;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// The user administration log (CUserAdminLog): a changed value that points at another entity's row is shown by
    /// that row's display value, here the country (EntityPortal's Country, id 2) set on user 7's Country attribute (id 11).
    /// </summary>
    [Collection("ServiceLocator")]
    public class LogManagerTests : EntityPortal
    {
        [Fact]
        public void ARelatedValueIsShownByItsDisplayTextAsWritten()
        {
            // The earlier answer is kept, so any query other than the user and country ones still
            // gets its usual result.
            var answer = Db.Answer;
            // User 7's Country is 3, and country 3's name holds an ampersand and tags, so the
            // expected text shows each of them encoded.
            Db.Answer = s => s.Sql.Contains(" FROM WFUSER") ? Selected(s, new object[] { "idUser", 7, "fullName", "Ann Lee", "Country", 3 })
                : s.Sql.Contains(" FROM Country") ? Selected(s, new object[] { "idCountry", 3, "countryName", "Trinidad & <b>Tobago</b>" }) : answer(s);
            var page = new StringBuilder();
            var response = new Fake<IHttpResponse>().On("Write", a =>
            {
                page.Append(a[0]);
                return null;
            });
            // HtmlEncode uses the real encoder: "&" becomes "&amp;" and "<b>" becomes "&lt;b&gt;".
            var server = new Fake<IHttpServerUtility>().On("HtmlEncode", a => HttpUtility.HtmlEncode((string)a[0]));
            // The response's Write and the site's RespWrite both append to page, so the text
            // counts whichever path the renderer takes.
            var site = Fake<ISite>.Create((method, a) =>
            {
                if (method == "RespWrite")
                    page.Append(a[0]);
                return method == "get_Response" ? response.Object : method == "get_Server" ? (object)server.Object : null;
            }, out _);
            var log = (CUserAdminLog)CPrireNorLogManager.getPrireNorLogManager().getLogRender(CPrireNorLogManager.ADMINUSERID);
            log.setParameters(new NameValueCollection { { "idUser", "7" } });
            var changes = new DataTable();
            changes.Columns.Add("itemValue");
            changes.Columns.Add("idType");
            changes.Columns.Add("idKey");
            // itemValue "3" is the stored country id that the log has to turn into its name.
            changes.Rows.Add("3", "1", "11");
            var cell = new CFieldRenderHookArgs { GridColumn = new CGridColumn(1, "itemValue", "Value", changes.Columns[0]), drData = changes.DefaultView[0] };

            log.renderDetails(cell, new CHTML(site));

            // bFieldRendered shows that renderDetails wrote the cell itself.
            Assert.True(cell.bFieldRendered);
            Assert.Equal("Trinidad &amp; &lt;b&gt;Tobago&lt;/b&gt;", page.ToString());
        }
    }
}
