using System;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.UI.WFBiz;
using Xunit;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// The error page still opens when the portal's start-up checks report that the
    /// database version does not match, while any other failure of those checks stops it as on other pages.
    /// </summary>
    [Collection("ServiceLocator")]
    public class ErrorPageTests : Portal
    {
        [Fact]
        public void TheErrorPageOpensDespiteADatabaseVersionMismatchButNotDespiteOtherFailures()
        {
            Exception failure = null;
            Injector.RegisterInstance<IAuthenticationService>(new Fake<IAuthenticationService>()
                .On("WriteRedirectIfUserSessionIsInvalid", a => throw failure).Object);
            Request("ErrorMessage.aspx", "idError=5");

            failure = new CDatabaseVersionException();
            new ErrorPage().Init();

            failure = new InvalidOperationException("session store down");
            Assert.Same(failure, Assert.Throws<InvalidOperationException>(() => new ErrorPage().Init()));
        }

        private sealed class ErrorPage : CErrorMessage
        {
            public void Init() => OnInit(EventArgs.Empty);
        }
    }
}
