using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.UI.Controls.Collaboration.Notifications;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    /// <summary>The notifications of a shared model: what the collaboration manager tells the window of other users' diagrams.</summary>
    public partial class ModelerWindowTests
    {
        /// <summary>
        /// A diagram created by another user who is not yet among the model's users: the window lists a
        /// notification of it.
        /// </summary>
        [Fact]
        public void ADiagramCreatedByAUserNotYetInTheModelIsNotified()
        {
            using (FrmModeler form = Open())
            {
                Click(form, "btnNew");
                Collaboration diagram = form.DiagramModel.Diagrams[0];
                diagram.Modifications.Add(new Modification { Date = System.DateTime.Now, UserName = "colleague" });
                Assert.Null(form.DiagramModel.Users["colleague"]);

                form.OnDiagramFileEvent(diagram, FileEventType.Create);

                Assert.Contains(Field<NotificationManager>(form, "_notificationManager").Notifications, n => n.Diagram == diagram);
            }
        }
    }
}
