using System;
using System.Threading.Tasks;
using Prirenor.UtilCommon.Licenses;
using Xunit;

namespace Prirenor.UtilCommon.Tests
{
    public class LicenseManagerTests
    {
        // Licensing the document components (web start-up, Excel export, e-mail integration).
        // No licence is served here (no licence resource, Aspose stand-ins accept none), so the
        // run fails, the components stay unlicensed, and a second call does not mark them licensed.
        [Fact]
        public async Task LicensingWithoutALicenceLeavesTheComponentsUnlicensed()
        {
            var manager = LicenseManager.Instance;

            await Assert.ThrowsAnyAsync<Exception>(() => manager.LicenseDocumentGeneratorComponentAsync());
            Assert.False(manager.IsLicensed);

            await manager.LicenseDocumentGeneratorComponentAsync();
            Assert.False(manager.IsLicensed);
        }
    }
}
