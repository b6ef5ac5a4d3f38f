/*
 * Builds the user handler facade with the program's ExcelResources, whose resource catalog echoes
 * each requested key in brackets, so the header cells show which keys were used. It then reads
 * back the DownloadXlsUsers workbook and checks the sheet name, the first and last header keys,
 * one row per user in list order, and that nothing follows the last user.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Web.Interfaces.Rest.Multilanguage;
using PrireNor.Web.Interfaces.User.Model;
using PrireNor.Web.Services.Rest.UserHandler.Facade;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// The users report downloaded as a workbook: one "Users" sheet with the column titles
    /// of the user's language and a row per user (domain, user name, full name, e-mail).
    /// </summary>
    [Collection("ServiceLocator")]
    public class FacadeUserTests
    {
        [Fact]
        public void The_users_report_is_a_sheet_of_users_under_the_localised_titles()
        {
            FacadeSeams.Unlicensed();
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            // GetResource answers "[" + key + "]", so a key K appears in its cell as "[K]".
            db.Services[typeof(IResourceCatalog)] = new Fake<IResourceCatalog>().On("GetResource", a => "[" + a[0] + "]").Object;
            var excel = WebServices.Create<IExcelResources>("PrireNor.Web.Services.Rest.MultilanguageHandler.Util.ExcelResources");
            var facade = FacadeSeams.Create<IUserHandlerFacade>("PrireNor.Web.Services.Rest.UserHandler.Facade.UserHandlerFacade", excel);
            var users = new List<UserProfileReportVO>
            {
                new UserProfileReportVO { Domain = "corp", UserName = "ann", FullName = "Ann Lee", Email = "ann@example.com" },
                new UserProfileReportVO { Domain = "corp", UserName = "bob", FullName = "Bob Roe", Email = "bob@example.com" }
            };

            var sheet = new Aspose.Cells.Workbook(new MemoryStream(facade.DownloadXlsUsers(users).Content)).Worksheets[0];

            Assert.Equal("Users", sheet.Name);
            Assert.Equal("[workportal-widget-admin-users-requests-table-titles-domain]", sheet.Cells["A1"].StringValue);
            Assert.Equal("[workportal-widget-admin-users-requests-titles-email-text]", sheet.Cells["D1"].StringValue);
            // Each data row joins columns 0 to 3 with spaces, giving domain, user name, full name
            // and e-mail; rows 1 and 2 follow the list's order.
            Assert.Equal(new[] { "corp ann Ann Lee ann@example.com", "corp bob Bob Roe bob@example.com" },
                new[] { 1, 2 }.Select(r => string.Join(" ", Enumerable.Range(0, 4).Select(c => sheet.Cells[r, c].StringValue))));
            // Row 3 is empty: no totals or trailing row follow the last user.
            Assert.Equal("", sheet.Cells[3, 0].StringValue);
        }
    }
}
