/*
 * Calls VisioManager's export and import on a machine without Visio and checks which
 * VisioException type each raises. Export fails with VisioNotInstalled. Import checks the stencil
 * first, so an unknown stencil gives VisioStencilFileNotLoaded, with the stencil name carried in
 * AditionalInformation.
 */
using System.IO;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessLogic.Visio;
using Xunit;

namespace PrireNor.PM.BusinessLogic.Tests
{
    /// <summary>
    /// Visio import/export with no Visio installed stops at the right point with a VisioException.
    /// </summary>
    public class VisioTests
    {
        [Fact]
        public void Export_WithoutVisio_ReportsVisioNotInstalled()
        {
            var error = Assert.Throws<VisioException>(() =>
                new VisioManager().ExportModel(new DiagramModel(), Path.Combine(Path.GetTempPath(), "pm-export.vsd")));
            Assert.Equal(VisioExceptionType.VisioNotInstalled, error.ExceptionType);
        }

        [Fact]
        public void Import_WithAnUnknownStencil_FailsBeforeVisioIsLooked_For()
        {
            var error = Assert.Throws<VisioException>(() =>
                new VisioManager().ImportFile(Path.Combine(Path.GetTempPath(), "pm-import.vsd"), "No such stencil"));
            Assert.Equal(VisioExceptionType.VisioStencilFileNotLoaded, error.ExceptionType);
            // The property returns the stencil name passed to ImportFile.
            Assert.Equal("No such stencil", error.AditionalInformation);
        }
    }
}
