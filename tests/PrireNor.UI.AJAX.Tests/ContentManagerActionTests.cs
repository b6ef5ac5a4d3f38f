using System.Collections;
using PrireNor.Defs;
using Xunit;

// The tests share FakeDatabase.Instance, so they must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrireNor.UI.AJAX.Tests
{
    public class ContentManagerActionTests
    {
        // ContentManagerBaseAction: a request without a render id (optional) still gets its status JSON, and a
        // status the response cannot be built for gets the error, not null.
        [Theory]
        [InlineData(CECMStatus.ECMStatus.Available, false)]
        [InlineData(CECMStatus.ECMStatus.DELETED, true)]
        public void ContentManagerDelete_WithoutRenderId_SendsTheStatusOrTheError(CECMStatus.ECMStatus status, bool error)
        {
            var site = TestSite.Start();
            site.ContentManager = new Fake<IBLContentManager>()
                .On("deleteFile", a => status)
                .On("isWebDavEnabled", a => false).Object;
            var values = new Hashtable { { "h_idWorkItem", "5" }, { "h_idattrib", "3" }, { "h_idScope", "11" }, { "h_idFileUpload", "21" }, { "h_fileName", "report.pdf" }, { "action", "4000" } };

            var json = AJAXActionManager.GetInstance(site).ExecuteAction(AJAXActionFactory.CM_DeleteFile, values);

            Assert.NotNull(json);
            Assert.Equal(error, json.has("ERROR"));
        }
    }
}
