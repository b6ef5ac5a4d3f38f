/*
 * Checks which controller class ControllerFactory.GetController returns for each form action,
 * comparing simple class names only. It also checks that an action with no mapping throws
 * ApplicationException. LOADFORM, NEXT and SAVE share the class named Controller, while each other
 * action maps to its own type; the first argument is null throughout.
 */
using System;
using PrireNor.Render.JQuery.Controllers;
using PrireNor.Render.JQuery.Model;
using Xunit;

namespace PrireNor.Render.JQuery.Tests
{
    /// <summary>
    /// Rendering and submitting forms (/Handlers/Render): the controller RenderAshxHandler gets for the posted h_action;
    /// Form file upload and letters go through the same factory.
    /// </summary>
    public class ControllerFactoryTests
    {
        [Theory]
        [InlineData(Actions.LOADFORM, "Controller")]
        [InlineData(Actions.NEXT, "Controller")]
        [InlineData(Actions.SAVE, "Controller")]
        [InlineData(Actions.REFRESH, "RefreshControlController")]
        [InlineData(Actions.EXECUTERULE, "ExecuteRuleController")]
        [InlineData(Actions.PROCESSPROPERTYVALUE, "ProcessPropertyController")]
        [InlineData(Actions.REFRESHGRIDCELL, "RefreshGridControlController")]
        [InlineData(Actions.INVALIDATEPAGECACHE, "InvalidatePageCacheController")]
        [InlineData(Actions.ADDFILE, "UploadFileController")]
        [InlineData(Actions.SAVEFILE, "SaveFileController")]
        [InlineData(Actions.UPDATELETTER, "UpdateLetterController")]
        public void EachFormActionGetsItsController(Actions action, string controllerType)
        {
            BaseController controller = ControllerFactory.GetController(null, action);

            // Only the runtime type's simple name is compared, so the namespace of the controller
            // plays no part.
            Assert.Equal(controllerType, controller.GetType().Name);
        }

        [Fact]
        public void AnActionWithoutAControllerIsRejected()
        {
            var error = Assert.Throws<ApplicationException>(() => ControllerFactory.GetController(null, Actions.NEWCASE));

            // The message is its prefix followed directly by the action's enum name, with no space
            // between them.
            Assert.Equal("Invalid controller actionNEWCASE", error.Message);
        }
    }
}
