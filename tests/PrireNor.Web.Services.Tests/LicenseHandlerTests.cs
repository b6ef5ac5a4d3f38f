using System;
using Prirenor.Interfaces.Licensing;
using PrireNor.Commons;
using PrireNor.Defs.Licensing.ExceptionManagement;
using PrireNor.Web.Interfaces.Rest.Licenses;
using PrireNor.Web.Services.Rest.LicenseHandler.Facade;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// Licence status: the facade asks the licensing runtime of this build (123), which holds no
    /// licence and refuses everything; the facade must report that as the generic licence error and
    /// must not hand out any licence data, user count or status file.
    /// </summary>
    public class LicenseHandlerTests
    {
        private readonly Fake<ICommonUtilities> _utilities = new Fake<ICommonUtilities>();
        private readonly Fake<IPgpEncryptDecrypt> _pgp = new Fake<IPgpEncryptDecrypt>();
        private readonly Fake<IUserLicensingHelper> _users = new Fake<IUserLicensingHelper>();

        private ILicenseHandlerFacade Facade()
        {
            var runtime = (ILicensingRuntime)Activator.CreateInstance(
                typeof(Prirenor.Licensing.LicensingModule).Assembly.GetType("Prirenor.Licensing.LicensingRuntime", true), true);
            return WebServices.Create<ILicenseHandlerFacade>("PrireNor.Web.Services.Rest.LicenseHandler.Facade.LicenseHandlerFacade",
                runtime, _pgp.Object, _utilities.Object, _users.Object);
        }

        [Fact]
        public void GetLicenseReportsTheRefusedLicence()
        {
            var error = Assert.Throws<CLicenseException>(() => Facade().GetLicense());

            Assert.Equal(908, error.codError);
        }

        // Outside a debug build, adding a user asks the runtime too and is refused the same way; the
        // status file is never encrypted.
        [Fact]
        public void CanAddNewUserAndTheStatusFileAreRefusedWithoutALicence()
        {
            _utilities.On("IsDebugConfiguration", a => false);
            var facade = Facade();

            Assert.Equal(908, Assert.Throws<CLicenseException>(() => facade.CanAddNewUser()).codError);
            Assert.Equal(908, Assert.Throws<CLicenseException>(() => facade.DownloadLicenseStatus()).codError);
            Assert.Empty(_pgp.Calls);
            Assert.Empty(_users.Calls);
        }
    }
}
