/*
 * Reads every process application from the shared data context and returns only their ids in an
 * untyped ArrayList. The disposal members only record a flag and hold no resources.
 */
using System;
using System.Collections;

namespace PrireNor.Authorization.Services
{
    public class ApplicationAuthorizationManagerService
    {
        private bool _disposed;

        /// <summary>
        /// Gets the applications.
        /// </summary>
        /// <returns></returns>
        public ArrayList GetApplications()
        {
            var applicationBusiness = Prirenor.DataServices.DataContext.Processes.GetAllApplications();

            var result = new ArrayList();

            // A null result from the data context gives an empty list rather than null.
            if (applicationBusiness != null)
            {

                foreach (Prirenor.BusinessEntities.Processes.Application application in applicationBusiness)
                {
                    result.Add(application.Id);
                }
            }

            return result;
        }

        /// <summary>
        /// Dispose service
        /// </summary>
        public void Dispose()
        {
            if (!this._disposed)
            {
                this._disposed = true;
                // After the first call the finalizer is suppressed, so it does not run the method
                // again.
                GC.SuppressFinalize(this);
            }
        }

        ~ApplicationAuthorizationManagerService()
        {
            this.Dispose();
        }
    }
}
