using System;
using System.Collections;
using System.Data;
using PrireNor.Defs;
using PrireNor.UI.Util;
using PrireNor.UI.Util.ContentManagement;
using Prirenor.UtilCommon.JSON;
using Xunit;

namespace PrireNor.UI.Util.Tests
{
    /// <summary>
    /// The form helpers the renderers call: the ECM buttons of an uploaded file, the
    /// JSON of the upload control, the ids and grids they write into the page, and the field cells.
    /// </summary>
    public class UIUtilTests
    {
        // ECM buttons of a file: a checkout with no recorded work item, or by the current one,
        // gives every right and cancel-checkout; a checkout by another work item turns the file
        // read-only (the status is changed for the caller) with view only.
        [Theory]
        [InlineData(null, 9L, true)]
        [InlineData(9L, 9L, true)]
        [InlineData(4L, 9L, false)]
        public void GetActionResponse_CheckedOutFile_GivesRightsOnlyToTheCheckoutWorkItem(long? checkOutWorkItem, long? currentWorkItem, bool owner)
        {
            var status = CECMStatus.ECMStatus.CHECKEDOUT;

            var actions = RenderUtil.getActionResponse(ref status, checkOutWorkItem, currentWorkItem);

            Assert.Equal(owner ? CECMStatus.ECMStatus.CHECKEDOUT : CECMStatus.ECMStatus.READONLY, status);
            Assert.True(actions.isVisible());
            Assert.True(actions.isAllowView());
            Assert.Equal(owner, actions.isAllowEdit());
            Assert.Equal(owner, actions.isAllowDelete());
            Assert.Equal(owner, actions.isAllowUpdateData());
            Assert.Equal(owner, actions.isAllowUpdateMetadata());
            Assert.Equal(owner, actions.isAllowCancelCheckOut());
            Assert.False(actions.isAllowCheckout());
        }

        // Only a released file can be checked out; a busy one shows nothing; a status the
        // buttons do not know is refused.
        [Fact]
        public void GetActionResponse_OtherStatuses()
        {
            var released = CECMStatus.ECMStatus.Released;
            Assert.True(RenderUtil.getActionResponse(ref released, null, 1).isAllowCheckout());
            var available = CECMStatus.ECMStatus.Available;
            Assert.False(RenderUtil.getActionResponse(ref available, null, 1).isAllowCheckout());
            var busy = CECMStatus.ECMStatus.Busy;
            Assert.False(RenderUtil.getActionResponse(ref busy, null, 1).isVisible());

            var local = CECMStatus.ECMStatus.LOCAL;
            var error = Assert.Throws<Exception>(() => RenderUtil.getActionResponse(ref local, null, 1));
            Assert.Contains("Not a Valid ECM Status", error.Message);
        }

        // The upload control's JSON: a missing xpath context and work item go out as empty text;
        // without visibility options there is no JSON at all.
        [Fact]
        public void GetJSONResponse_WritesTheUploadConfiguration()
        {
            var configuration = new FileUploadConfiguration();
            configuration.setIdFileUpload(31);
            configuration.setIdAttrib(7);
            configuration.setXpath("Case.Files");
            configuration.setFileName("a.pdf");
            configuration.setRenderName("upl");
            configuration.setCurrentAction(CECMOperations.ECMOperations.ViewFile);

            Assert.Null(RenderUtil.getJSONResponse(configuration));

            var released = CECMStatus.ECMStatus.Released;
            configuration.setVisibilityOptions(RenderUtil.getActionResponse(ref released, null, null));
            var json = RenderUtil.getJSONResponse(configuration);

            Assert.Equal("", json.getString("xpathContext"));
            Assert.Equal("", json.getString("idWorkItem"));
            Assert.Equal("a.pdf", json.getString("fileName"));
            Assert.Equal((int)CECMOperations.ECMOperations.ViewFile, Convert.ToInt32(json.get("currentAction")));
            Assert.True((bool)json.get("allowCheckOut"));
        }

        [Fact]
        public void XpathToHTMLID_ReplacesDotsAndFilters()
        {
            Assert.Equal("Case__Items__12__Name", RenderUtil.xpathToHTMLID("Case.Items[idItem=12].Name"));
        }

        // Grid JSON: column names take the COLUMNHEADER of the matching case-table column (exact,
        // inside parentheses, or "name_" prefix); parentheses of the header are dropped unless the
        // name had its own; quotes are stripped; cell text loses quotes and angle brackets. The
        // case table applies to that call only.
        [Fact]
        public void DataTableToJSONObject_NamesColumnsFromTheCaseTable()
        {
            var grid = new DataTable();
            foreach (var name in new[] { "SUM(Amount)", "Amount_2", "Owner", "Region" })
                grid.Columns.Add(name);
            grid.Rows.Add("5", "6", "O'Neil <b>", DBNull.Value);
            var caseTable = new DataTable();
            caseTable.Columns.Add("Amount").ExtendedProperties["COLUMNHEADER"] = "Total (USD)";
            caseTable.Columns.Add("Owner").ExtendedProperties["COLUMNHEADER"] = "Owner's name";
            caseTable.Columns.Add("Region");

            var json = CUtil.DataTableToJSONObject(grid, caseTable);

            Assert.Equal(new[] { "SUM(Total (USD))", "Total USD_2", "Owners name", "Region" }, ColumnNames(json));
            var row = json.getJSONArray("Rows").getJSONArray(0);
            Assert.Equal("O Neil b", row.getString(2));
            Assert.Equal("", row.getString(3));
            Assert.Equal(new[] { "SUM(Amount)", "Amount_2", "Owner", "Region" }, ColumnNames(CUtil.DataTableToJSONObject(grid)));
        }

        // "a=1;b=2" parameters: escaped '=' and ';' come back, pairs without exactly one '=' are
        // skipped, a repeated key is refused.
        [Fact]
        public void GetHashTableFromString_ParsesPairs()
        {
            Hashtable parameters = CUtil.GetHashTableFromString("a=1;b=x[EQUAL]y[SEMICOLON]z;bad;c=1=2");

            Assert.Equal(2, parameters.Count);
            Assert.Equal("1", parameters["a"]);
            Assert.Equal("x=y;z", parameters["b"]);
            Assert.Throws<ArgumentException>(() => CUtil.GetHashTableFromString("a=1;a=2"));
        }

        [Fact]
        public void FilterDataTable_KeepsMatchingRowsInOrder_AndWrapsBadFilters()
        {
            var table = new DataTable();
            table.Columns.Add("n", typeof(int));
            foreach (var n in new[] { 3, 8, 5, 1 })
                table.Rows.Add(n);

            var result = CUtil.FilterDataTable(table, "n > 2", "n DESC");

            Assert.Equal(new object[] { 8, 5, 3 }, new[] { result.Rows[0][0], result.Rows[1][0], result.Rows[2][0] });
            Assert.Equal(3, result.Rows.Count);
            var error = Assert.Throws<Exception>(() => CUtil.FilterDataTable(table, "n >", null));
            Assert.NotNull(error.InnerException);
        }

        // A field renders as a label cell and a value cell, aligned by its codes; once HTML is
        // set it renders as one cell that spans both columns unless a colspan is configured.
        [Fact]
        public void GetHTMLData_RendersLabelAndValueOrOneHtmlCell()
        {
            var form = new SPropertyForm { iLabelAlign = 4, iValueAlign = 2, oRenderEx = new Hashtable() };
            var field = new CUserField { Label = "Name", Text = "Ann" };

            Assert.Equal("<td  align=\"right\">Name</td><td  align=\"left\" >Ann</td>", field.GetHTMLData(form));

            field.HTML = "<b>x</b>";
            Assert.Equal("<td  align=\"left\" colspan='2'><b>x</b></td>", field.GetHTMLData(form));
            form.RenderEx["Colspan"] = 3;
            Assert.Equal("<td  align=\"left\" colspan=3><b>x</b></td>", field.GetHTMLData(form));
        }

        private static string[] ColumnNames(JSONObject json)
        {
            var columns = json.getJSONArray("Columns");
            var names = new string[columns.length()];
            for (int i = 0; i < names.Length; i++)
                names[i] = columns.getJSONObject(i).getString("ColumnName");
            return names;
        }
    }
}
