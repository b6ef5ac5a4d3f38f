/*
 * Answers deployment questions by reading and writing packages through the persistence manager,
 * and by scanning application deployment states fetched through the parent data context's
 * Processes facade. A package read is done in two queries: the package record first, then its
 * content rows, which are checked for repeated content types before being attached. Both existence
 * checks walk the same application list and stop at the first match; they differ only in which
 * state flags count.
 */
using System;
using System.Collections.Generic;

using Prirenor.BusinessEntities.Deployment;
using Prirenor.Persistence;
using Prirenor.Persistence.Parameter;
using Prirenor.DA.Defs;

namespace Prirenor.DataServices.Deployment
{
    public sealed class DeploymentDataFacade : BaseDataFacade
    {
        #region Constructors

        /// <summary>
        /// Initialized a new instance of the <see cref="DeploymentDataFacade"/> class.
        /// </summary>
        internal DeploymentDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        #endregion
        #region Methods

        #region DeploymentPackage

        /// <summary>
        /// Gets DeploymentPackage
        /// </summary>
        /// <param name="idDeploymentPackage">Id of Deployment Process Package</param>
        /// <returns>DeploymentPackage object</returns>
        public DeploymentPackage GetDeploymentPackage(int idDeploymentPackage)
        {
            // The package header is loaded by id, and its content rows are fetched separately by
            // IdDeploymentPackage and attached further down.
            DeploymentPackage p = _persistenceManager.Load<DeploymentPackage>(idDeploymentPackage);

            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idParent", EDataType.Int, 0, idDeploymentPackage));

            // types holds each ContentType seen so far. A second row with the same type throws
            // before ContentItems is assigned, so a package is returned only when each content
            // type appears at most once. Example: rows of types A, B, A throw on the third row.
            List<DeployContentType> types = new List<DeployContentType>();
            List<DeploymentPackageData> items = _persistenceManager.Query<DeploymentPackageData>("IdDeploymentPackage = @idParent", parameters);
            foreach (var d in items)
            {
                if (types.Contains(d.ContentType))
                {
                    throw new Exception(string.Format("DeploymentPackage Id: {0} has multiple DeploymentPackageData of type {1}.", idDeploymentPackage, d.ContentType));
                }
                else
                {
                    types.Add(d.ContentType);
                }
            }

            // The queried rows are copied into a new list. No content rows gives an empty
            // ContentItems list, not null.
            p.ContentItems = new List<DeploymentPackageData>(items);

            return p;
        }

        /// <summary>
        /// Get multiple DeploymentPackage
        /// </summary>
        /// <returns>list of DeploymentPackage</returns>
        public List<DeploymentPackage> GetDeploymentPackages()
        {
            List<DeploymentPackage> result = _persistenceManager.Query<DeploymentPackage>(string.Empty);

            return result;
        }

        /// <summary>
        /// Checks if exits apps that have packages applied
        /// </summary>
        /// <returns></returns>
        public bool ExistsAnyAppliedPackage()
        {
            bool result = false;
            // Reads every application through the parent context's Processes facade. An empty list
            // leaves result false.
            List<BusinessEntities.Processes.Application> apps = this._parentDataContext.Processes.GetAllApplications();
            foreach (var app in apps)
            {
                // Each test masks a single flag, so a state that combines Applied with other bits
                // still matches. The loop breaks at the first application that has Applied,
                // AppliedWithErrors or Downgraded set.
                if (((AppDeploymentState)app.DeploymentState & AppDeploymentState.Applied) == AppDeploymentState.Applied ||
                    ((AppDeploymentState)app.DeploymentState & AppDeploymentState.AppliedWithErrors) == AppDeploymentState.AppliedWithErrors ||
                    ((AppDeploymentState)app.DeploymentState & AppDeploymentState.Downgraded) == AppDeploymentState.Downgraded)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Updates or creates a new package deployment
        /// </summary>
        /// <param name="package">Package instance</param>
        /// <returns>Id</returns>
        public int SavePackage(DeploymentPackage package)
        {
            return _persistenceManager.CreateOrUpdate(package);
        }

        /// <summary>
        /// Create a new package deployment data item
        /// </summary>
        /// <param name="packageData">DeploymentPackageData instance</param>
        /// <returns>Id</returns>
        public long CreatePackageData(DeploymentPackageData packageData)
        {
            // Create hands back a long id, unlike SavePackage, which passes on the int from
            // CreateOrUpdate.
            return _persistenceManager.Create(packageData);
        }



        /// <summary>
        /// Checks if exits apps that have packages applied
        /// </summary>
        /// <returns></returns>
        public bool ExistsDeploymentInProd()
        {
            bool result = false;
            List<BusinessEntities.Processes.Application> apps = this._parentDataContext.Processes.GetAllApplications();
            foreach (var app in apps)
            {
                // Only the Applied flag counts here. An application that is only AppliedWithErrors
                // or Downgraded gives false, which separates this check from
                // ExistsAnyAppliedPackage.
                if (((AppDeploymentState)app.DeploymentState & AppDeploymentState.Applied) == AppDeploymentState.Applied)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        #endregion        

        #endregion
    }
}
