/*
 * Routes the upgrade message manager's output to a progress adapter that keeps its message
 * history. It then sends one message each at the default, warning and error level, and checks that
 * only the error reaches the adapter.
 */
using Prirenor.MD.Upgrade;
using PrireNor.Commons.ProgressStatus;
using Xunit;

namespace Prirenor.MD.Tests
{
    public class UpgradeMessagesTests
    {
        [Fact]
        public void OnlyUpgradeErrorsReachTheProgressWindow()
        {
            var window = new ProgressStatusAdapter { KeepCurrentMessageHistory = true };
            // This assigns state on a shared singleton instance, so it outlasts the test.
            OutputMessagesManager.OutputMessagesManagerInstance.LightProgressStatus =
                OutputMessagesManager.BuildLightProgressStatusWithAdapterObserver(window);

            OutputMessagesManager.OutputMessagesManagerInstance.SetMessage("copying tables");
            OutputMessagesManager.OutputMessagesManagerInstance.SetMessage("slow disk", UpgraderLogLevel.Warning);
            OutputMessagesManager.OutputMessagesManagerInstance.SetMessage("table BACATALOG is locked", UpgraderLogLevel.Error);

            Assert.Equal(new[] { "table BACATALOG is locked" }, window.CurrentMessagesHistory);
        }
    }
}
