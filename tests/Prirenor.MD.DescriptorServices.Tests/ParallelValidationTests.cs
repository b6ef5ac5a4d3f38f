/*
 * Runs 400 Policy validations over eight threads on one shared manager, even indexes with a valid
 * document and odd ones with an invalid document, and counts results that disagree with their own
 * document.
 */
using System.Linq;
using Prirenor.Catalog;
using Xunit;

namespace Prirenor.MD.DescriptorServices.Tests
{
    /// <summary>
    /// The catalog service validates descriptors of parallel requests at the same time.
    /// </summary>
    public partial class DescriptorValidatorManagerTests
    {
        [Fact]
        public void XsdValidation_InParallel_GivesEachDocumentItsOwnResult()
        {
            var manager = Manager();

            var wrong = Enumerable.Range(0, 400).AsParallel().WithDegreeOfParallelism(8).Count(i =>
            {
                bool valid = i % 2 == 0;
                string message;
                bool result = manager.IsValid(valid ? "<Policy><Name>p</Name></Policy>" : "<Policy><Other/></Policy>", Objects.Policy, out message);
                // A result is wrong if its validity or its empty message mismatches, e.g. i = 3
                // needs false with a non-empty message.
                return result != valid || (message.Length == 0) != valid;
            });

            Assert.Equal(0, wrong);
        }
    }
}
