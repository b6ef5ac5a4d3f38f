using System;

namespace PrireNor.DocumentTemplates.Tests
{
    internal static class Licensing
    {
        /// <summary>
        /// The document factories apply the document components' licence once per process. The
        /// licence resource is not in the tree and the stand-ins accept none, so that first attempt
        /// fails (and is not retried); the components then run unlicensed. It is made here, so that
        /// no test is the first caller.
        /// </summary>
        public static void FirstAttempt()
        {
            try
            {
                Prirenor.UtilCommon.Licenses.LicenseManager.Instance.LicenseDocumentGeneratorComponent();
            }
            catch (AggregateException)
            {
            }
        }
    }
}
