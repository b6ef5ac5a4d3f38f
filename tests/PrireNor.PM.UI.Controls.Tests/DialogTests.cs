using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.BusinessLogic.Licensing;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.UI.Controls.Collaboration.Notifications;
using PrireNor.PM.UI.Controls.ModelerActivation;
using PrireNor.PM.UI.Controls.Property.Controls;
using Xunit;

namespace PrireNor.PM.UI.Controls.Tests
{
    /// <summary>
    /// Modeler dialogs. Their windows (about, overview, share model, custom artifact types, find/replace)
    /// build themselves from designer resources that are not in the tree, so the find/replace test runs
    /// the dialog's search on the form object without its window parts, as its Find Next button does.
    /// </summary>
    public class DialogTests
    {
        [Fact]
        public void FindReplaceFindsTheElementWhoseNameHoldsTheText()
        {
            var model = new DiagramModel();
            var diagram = new PrireNor.PM.BusinessEntities.BPMN20.Collaboration { DisplayName = "Orders" };
            var sales = new Participant { DisplayName = "Sales Department" };
            diagram.Participants.Add(new Participant { DisplayName = "Warehouse" });
            diagram.Participants.Add(sales);
            model.Diagrams.Add(diagram);

            var form = (FindReplaceForm)FormatterServices.GetUninitializedObject(typeof(FindReplaceForm));
            form.DiagramModel = model;
            bool shown = false;
            form.ShowElement += (s, e) => shown = true;
            // Find Next: case-insensitive search over the model's elements, from the given match on.
            typeof(FindReplaceForm).GetMethod("FindText", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { "SALES", 0 });

            Assert.Equal(sales.Id, form.SelectedElement.Id);
            Assert.Equal("Sales Department", form.SelectedElement.DisplayName);
            Assert.True(shown);
        }

        [Fact]
        public void ActivationIsRefusedWithTheLicensingServiceError()
        {
            var manager = new LicenseManager();

            CResponse verify = manager.VerifyKey("ABCD-1234-EFGH");
            CResponse activate = manager.ActivateLicense("ABCD-1234-EFGH", "PC01", LicenseManager.GetMACAddress());
            string message;

            Assert.Equal(EResponseType.Error, verify.ResponseType);
            Assert.Equal("The licensing service is not available.", verify.Message);
            Assert.Equal(EResponseType.Error, activate.ResponseType);
            Assert.False(manager.AddLicense(out message, "ANY-KEY"));
        }

        [Fact]
        public void DiagramUpdateAlertShowsTheUserAndTheDiagram()
        {
            using (var owner = new Form())
            using (var alert = new Alert { FrmModeler = owner, BarStatus = new DevComponents.DotNetBar.Bar() })
            {
                // A user without a picture: the text is set, and the balloon is not shown.
                alert.Notification = new Notification
                {
                    User = new UserInfo { DisplayName = "Ann" },
                    Description = Messages.Notification_DiagramUpdated,
                    TargetName = "Orders",
                };

                string text = ((Control)typeof(Alert).GetField("lblDescription", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(alert)).Text;
                Assert.StartsWith(Alert.LinkTag + "Ann" + Alert.EndLinkTag, text);
                Assert.EndsWith(Alert.LinkTag + "Orders" + Alert.EndLinkTag, text);
            }
        }
    }
}
