/*
 * Reads and writes deployment records through the persistence manager this facade was built with.
 * The detail getters follow one pattern: load a parent record by id, query child data rows whose
 * parent-id column matches an @idParent parameter, then attach them or reject duplicates by
 * throwing. The applied-package checks use a separate path: they read applications from the shared
 * static DataContext rather than from the parent context passed to the constructor, so they always
 * see the default database. Nothing here opens or commits a transaction; callers that combine
 * SavePackage and CreatePackageData must do that through the owning context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.BusinessEntities.Deployment;
using Vision.Defs;
using Vision.Persistence;
using Vision.Persistence.Parameter;

namespace PrireNor.DataServices.Deployment
{
    /// <summary>
    /// DeploymentDataFacade
    /// </summary>
    public sealed class DeploymentDataFacade : BaseDataFacade
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeploymentDataFacade"/> class.
        /// </summary>
        /// <param name="persistenceManager">The Persistence Manager.</param>
        /// <param name="parentDataContext">The parent data context.</param>
        internal DeploymentDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        /// <summary>
        /// Gets the deployment package with all the concerned		
        /// data. insted of lazy load all from server 		
        /// </summary>		
        /// <param name="idDeploymentPackage">The deployment package identifier.</param>		
        /// <returns>the package with data fully loaded.</returns>		
        public DeploymentPackage GetDeploymentPackage(int idDeploymentPackage)
        {
            // The parent is loaded before its children are queried, so the child rows are attached
            // to this instance and the same object is returned.
            DeploymentPackage package = _persistenceManager.Load<DeploymentPackage>(idDeploymentPackage);

            List<VisionParameter> parameters = new List<VisionParameter>();
            // The parameter name must match the @idParent placeholder in the filter string below;
            // every getter in this facade repeats this pairing with its own parent-id column.
            parameters.Add(new VisionParameter("@idParent", EDataType.Int, 0, idDeploymentPackage));

            // Holds the content types seen so far so that a repeated type can be detected while
            // scanning the rows.
            List<DeployContentType> contentTypeList = new List<DeployContentType>();
            List<DeploymentPackageData> packageDataToReturn = _persistenceManager.Query<DeploymentPackageData>("IdDeploymentPackage = @idParent", parameters);

            // Each row's type is checked against the ones before it. For example, rows of types A,
            // B, A pass the first two and throw on the third, so the package is never returned
            // with duplicate types.
            foreach (DeploymentPackageData packageData in packageDataToReturn)
            {
                if (contentTypeList.Contains(packageData.ContentType))
                {
                    // A duplicate aborts the whole call; ContentItems has not been assigned yet,
                    // so the loaded package is left without children.
                    throw new Exception(string.Format("DeploymentPackage Id: {0} has multiple DeploymentPackageData of type {1}.", idDeploymentPackage, packageData.ContentType));
                }

                // A type is recorded only after its check passes, so the first occurrence of each
                // type is always accepted.
                contentTypeList.Add(packageData.ContentType);
            }

            package.ContentItems = new List<DeploymentPackageData>(packageDataToReturn);

            // With zero matching rows the package still comes back, with an empty ContentItems
            // list rather than an exception.
            return package;
        }

        /// <summary>
        /// Gets the deployment packages.
        /// </summary>
        public List<DeploymentPackage> GetDeploymentPackages()
        {
            return _persistenceManager.Query<DeploymentPackage>(string.Empty);
        }

        /// <summary>
        /// Determines whether any application has a package installed or rebased.
        /// </summary>
        /// <returns>True Or False.</returns>
        public bool ExistsAnyAppliedPackage()
        {
            // Starts false so that an empty application list yields false.
            bool exists = false;
            // Applications come from the static DataContext, not from the context this facade
            // belongs to, so a facade created for a custom configuration still checks the default
            // database here.
            List<Prirenor.BusinessEntities.Processes.Application> apps = DataContext.Processes.GetAllApplications();
            foreach (var app in apps)
            {
                // DeploymentState is a flags enum, so HasFlag is true when the state contains the
                // flag among others. A state combining InstalledForDesign with another flag
                // therefore counts, and any one of the three flags is enough.
                if (((DeploymentState)app.DeploymentState).HasFlag(DeploymentState.InstalledForProduction) ||
                    ((DeploymentState)app.DeploymentState).HasFlag(DeploymentState.InstalledForDesign) ||
                    ((DeploymentState)app.DeploymentState).HasFlag(DeploymentState.Rebased))
                {
                    exists = true;
                    // The first matching application settles the answer, so the remaining ones are
                    // not examined.
                    break;
                }
            }
            return exists;
        }

        /// <summary>
        /// Saves the package.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <returns>Package Id.</returns>
        public int SavePackage(DeploymentPackage package)
        {
            // Delegates the choice between insert and update to the persistence manager; the
            // returned int is the package id it reports.
            return _persistenceManager.CreateOrUpdate(package);
        }

        /// <summary>
        /// Creates the package data.
        /// </summary>
        /// <param name="packageData">The package data.</param>
        /// <returns>DeploymentPackageData Id.</returns>
        public int CreatePackageData(DeploymentPackageData packageData)
        {
            // Always inserts, unlike SavePackage, so calling this twice for the same data produces
            // two rows. GetDeploymentPackage would then throw if both rows share a content type.
            return _persistenceManager.Create(packageData);
        }

        /// <summary>
        /// Gets the production baseline.
        /// </summary>
        /// <param name="idProductionBaseline">The id production baseline.</param>
        /// <returns>The production baseline</returns>
        public ProductionBaseline GetProductionBaseline(int idProductionBaseline)
        {
            // The baseline is loaded first so its Content can be filled from the single data row
            // queried below.
            ProductionBaseline prodBaseline = _persistenceManager.Load<ProductionBaseline>(idProductionBaseline);
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idParent", EDataType.Int, 0, idProductionBaseline));

            // Zero, one or more rows decide the outcome: with none, Content keeps whatever the
            // load left; with one, it is attached; with two or more, the call throws.
            List<ProductionBaselineData> prodBaselineDataToReturn = _persistenceManager.Query<ProductionBaselineData>("IdProductionBaseline = @idParent", parameters);
            if (prodBaselineDataToReturn.Count == 1)
            {
                prodBaseline.Content = prodBaselineDataToReturn[0];
            }
            else if (prodBaselineDataToReturn.Count > 1)
            {
                // Only one data row per baseline is allowed; more than one is treated as an error
                // rather than silently choosing one.
                throw new Exception(string.Format("There are multiple ProductionBaselineData for ProductionBaseline Id {0}", idProductionBaseline));
            }

            return prodBaseline;
        }

        /// <summary>
        /// Gets the production baselines.
        /// </summary>
        /// <returns>a collection of ProductionBaseline.</returns>
        public List<ProductionBaseline> GetProductionBaselines()
        {
            return _persistenceManager.Query<ProductionBaseline>(string.Empty);
        }

        /// <summary>
        /// Gets the development baseline.
        /// </summary>
        /// <param name="idDevelopmentBaseline">The id development baseline.</param>
        /// <returns>The DevelopmentBaseline</returns>
        public DevelopmentBaseline GetDevelopmentBaseline(int idDevelopmentBaseline)
        {
            // Same load-then-attach pattern as GetProductionBaseline, keyed on
            // IdDevelopmentBaseline.
            DevelopmentBaseline developmentBaseline = _persistenceManager.Load<DevelopmentBaseline>(idDevelopmentBaseline);
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idParent", EDataType.Int, 0, idDevelopmentBaseline));

            // For example, a single matching row becomes Content, while two matching rows make the
            // call throw instead of returning.
            List<DevelopmentBaselineData> developmentBaselineDataData = _persistenceManager.Query<DevelopmentBaselineData>("IdDevelopmentBaseline = @idParent", parameters);
            if (developmentBaselineDataData.Count == 1)
            {
                developmentBaseline.Content = developmentBaselineDataData[0];
            }
            else if (developmentBaselineDataData.Count > 1)
            {
                throw new Exception(string.Format("There are multiple DevelopmentBaselineData for DevelopmentBaseline Id {0}", idDevelopmentBaseline));
            }

            return developmentBaseline;
        }

        /// <summary>
        /// Gets the development to production deliver.
        /// </summary>
        /// <param name="idDevelopmentToProductionDeliver">The id of the development to prod deliver.</param>
        /// <returns>a DevelopmentToProductionDeliver.</returns>
        public DevelopmentToProductionDeliver GetDevelopmentToProductionDeliver(int idDevelopmentToProductionDeliver)
        {
            // Same single-child pattern, keyed on IdDevelopmentToProductionDeliver; Content is
            // only set when exactly one row matches.
            DevelopmentToProductionDeliver developmentToProductionDeliver = _persistenceManager.Load<DevelopmentToProductionDeliver>(idDevelopmentToProductionDeliver);
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idParent", EDataType.Int, 0, idDevelopmentToProductionDeliver));

            List<DevelopmentToProductionDeliverData> devToProdData = _persistenceManager.Query<DevelopmentToProductionDeliverData>("IdDevelopmentToProductionDeliver = @idParent", parameters);
            if (devToProdData.Count == 1)
            {
                developmentToProductionDeliver.Content = devToProdData[0];
            }
            else if (devToProdData.Count > 1)
            {
                throw new Exception(string.Format("There are multiple DevelopmentToProductionDeliverData for DevelopmentToProductionDeliver Id {0}", idDevelopmentToProductionDeliver));
            }

            return developmentToProductionDeliver;
        }

        /// <summary>
        /// Gets the prod to dev rebase.
        /// </summary>
        /// <param name="idProductionToDevelopmentRebase">The id production to development rebase.</param>
        /// <returns>a ProductionToDevelopmentRebase.</returns>
        public ProductionToDevelopmentRebase GetProductionToDevelopmentRebase(int idProductionToDevelopmentRebase)
        {
            // Same single-child pattern, keyed on IdProductionToDevelopmentRebase; more than one
            // data row throws.
            ProductionToDevelopmentRebase productionToDevelopmentRebase = _persistenceManager.Load<ProductionToDevelopmentRebase>(idProductionToDevelopmentRebase);
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idParent", EDataType.Int, 0, idProductionToDevelopmentRebase));

            List<ProductionToDevelopmentRebaseData> prodToDevData = _persistenceManager.Query<ProductionToDevelopmentRebaseData>("IdProductionToDevelopmentRebase = @idParent", parameters);
            if (prodToDevData.Count == 1)
            {
                productionToDevelopmentRebase.Content = prodToDevData[0];
            }
            else if (prodToDevData.Count > 1)
            {
                throw new Exception(string.Format("There are multiple ProductionToDevelopmentRebaseData for ProductionToDevelopmentRebase Id {0}", idProductionToDevelopmentRebase));
            }

            return productionToDevelopmentRebase;
        }

        /// <summary>
        /// Gets the prod to dev merge.
        /// </summary>
        /// <param name="idProductionToDevelopmentMerge">The id production to dev merge.</param>
        /// <returns>a ProductionToDevelopmentMerge.</returns>
        public ProductionToDevelopmentMerge GetProductionToDevelopmentMerge(int idProductionToDevelopmentMerge)
        {
            // Same single-child pattern, keyed on IdProductionToDevelopmentMerge; with no data
            // rows the merge is returned without Content being assigned.
            ProductionToDevelopmentMerge productionToDevelopmentMerge = _persistenceManager.Load<ProductionToDevelopmentMerge>(idProductionToDevelopmentMerge);
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idParent", EDataType.Int, 0, idProductionToDevelopmentMerge));

            List<ProductionToDevelopmentMergeData> prodToDevMergeData = _persistenceManager.Query<ProductionToDevelopmentMergeData>("IdProductionToDevelopmentMerge = @idParent", parameters);
            if (prodToDevMergeData.Count == 1)
            {
                productionToDevelopmentMerge.Content = prodToDevMergeData[0];
            }
            else if (prodToDevMergeData.Count > 1)
            {
                throw new Exception(string.Format("There are multiple ProductionToDevelopmentMergeData for ProductionToDevelopmentMerge Id {0}", idProductionToDevelopmentMerge));
            }

            return productionToDevelopmentMerge;
        }

        /// <summary>
        /// Gets the deployment map configuration.
        /// </summary>
        /// <returns>The DeploymentMapConfiguration instance.</returns>
        public DeploymentMapConfiguration GetDeploymentMapConfiguration()
        {
            // Stays null when no configuration row exists, so callers must handle a null result.
            DeploymentMapConfiguration deploymentMapConfiguration = null;

            List<DeploymentMapConfiguration> deploymentMapConfigurationList = _persistenceManager.Query<DeploymentMapConfiguration>(string.Empty);
            // At most one configuration row is expected: one is returned, and more than one
            // throws.
            if (deploymentMapConfigurationList.Count == 1)
            {
                deploymentMapConfiguration = deploymentMapConfigurationList[0];
            }
            else if (deploymentMapConfigurationList.Count > 1)
            {
                throw new Exception("There are multiple DeploymentMapConfiguration");
            }

            return deploymentMapConfiguration;
        }

        /// <summary>
        /// Gets the environment options.
        /// </summary>
        /// <returns>Dictionary of EnvironmentOption With Key Name.</returns>
        public Dictionary<string, EnvironmentOption> GetEnvironmentOptions()
        {
            List<EnvironmentOption> environmentOptions = _persistenceManager.Query<EnvironmentOption>(string.Empty);

            // Keys compare with invariant-culture, case-sensitive rules, so names differing only
            // in case are kept as separate entries.
            Dictionary<string, EnvironmentOption> environmentOptionsDictionary = new Dictionary<string, EnvironmentOption>(StringComparer.InvariantCulture);
            foreach (EnvironmentOption environmentOption in environmentOptions)
            {
                // Add throws when two options share a Name, so duplicate names stop the whole call
                // instead of letting a later option overwrite an earlier one.
                environmentOptionsDictionary.Add(environmentOption.Name, environmentOption);
            }

            return environmentOptionsDictionary;
        }

        /// <summary>
        /// Gets the deployment data blob.
        /// </summary>
        /// <param name="idDeploymentDataBlob">deployment identifier to be searched for.</param>
        /// <returns>DeploymentDataBlob</returns>
        public DeploymentDataBlob GetDeploymentDataBlob(int idDeploymentDataBlob)
        {
            // A plain load by id with no child query; the result is whatever the persistence
            // manager returns for that id.
            DeploymentDataBlob deploymentDataBlob = _persistenceManager.Load<DeploymentDataBlob>(idDeploymentDataBlob);
            return deploymentDataBlob;
        }

        /// <summary>
        /// Determines whether [is deployment in prod].
        /// </summary>
        /// <returns>
        ///   True Or False.
        /// </returns>
        public bool ExistsDeploymentInProd()
        {
            bool exists = false;
            // Uses the shared static DataContext just as ExistsAnyAppliedPackage does, so it reads
            // the default database whatever context owns this facade.
            List<Prirenor.BusinessEntities.Processes.Application> apps = DataContext.Processes.GetAllApplications();
            foreach (var app in apps)
            {
                // Narrower than ExistsAnyAppliedPackage: only InstalledForProduction counts, so an
                // application that is only installed for design or only rebased yields false here.
                if (((DeploymentState)app.DeploymentState).HasFlag(DeploymentState.InstalledForProduction))
                {
                    exists = true;
                    break;
                }
            }
            return exists;
        }

    }
}
