/*
 * Builds a two-row category table, runs the script-built category menu over it on a fake site, and
 * checks the script text the menu writes. The site's response appends every written string to one
 * buffer, and its server encodes with the real HttpUtility encoder. The row with no parent
 * category comes out as AddFolder and its child as AddLeaf with the child's id. Both names appear
 * HTML-encoded inside double-quoted script strings, and the child's help text keeps its line break
 * as the escaped \r\n.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using PrireNor.Defs;
using PrireNor.UI.Menu;
using Xunit;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// The script-built category menu: each category's name and help text reach the menu script as whole strings
    /// holding the text as written.
    /// </summary>
    [Collection("ServiceLocator")]
    public class CategoryMenuTests : Portal
    {
        [Fact]
        public void TheMenuScriptHoldsTheCategoryNamesAndHelpsAsWritten()
        {
            var page = new StringBuilder();
            // Every Write call appends its first argument, so page ends up holding the whole
            // script in the order it was written.
            var response = new Fake<IHttpResponse>().On("Write", a => { page.Append(a[0]); return null; }).Object;
            // HtmlEncode is answered by HttpUtility.HtmlEncode, so the entities the asserts expect
            // (&quot;, &#39;, &lt;, &gt;) are the ones that encoder produces.
            var server = new Fake<IHttpServerUtility>().On("HtmlEncode", a => HttpUtility.HtmlEncode((string)a[0])).Object;
            var site = Fake<ISite>.Create((method, a) => method == "get_Response" ? response : method == "get_Server" ? (object)server : null, out _);
            var categories = new DataTable();
            categories.Columns.Add("idCategory", typeof(int));
            categories.Columns.Add("idParentCategory", typeof(int));
            categories.Columns.Add("iswfClass", typeof(int));
            foreach (var column in new[] { "catName", "catDescription", "catHelpText" })
                categories.Columns.Add(column);
            categories.Rows.Add(1, DBNull.Value, 0, "Sales \"EU\"", "", "");
            // The apostrophe, the markup and the CRLF in this row check that none of them can end
            // the script string early or split it across lines.
            categories.Rows.Add(2, 1, 1, "Tom's <b>orders</b>", "Orders", "Line one\r\nline two");

            new CCatMenu(new DataView(categories, "idCategory > 0", "", DataViewRowState.CurrentRows), "selected", new Util.CHTML(site), site).ShowMenu();

            Assert.Contains("AddFolder(\"Sales &quot;EU&quot;\"); AddLeaf(\"Tom&#39;s &lt;b&gt;orders&lt;/b&gt;\", 2 ); ", page.ToString());
            Assert.Contains("bm_Help[2]  = \"Line one\\r\\nline two\";", page.ToString());
        }
    }
}
