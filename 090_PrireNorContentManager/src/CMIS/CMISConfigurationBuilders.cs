/*
 * Builds a CECMConfiguration for the content repository and chooses which builder's result to use
 * by test-connecting with it. CECMConfigurationBuilder.build creates a fresh configuration that
 * holds the builder's parameters, then calls three abstract steps that subclasses fill in: service
 * addresses, security type and repository type. CECMConfigurationFactory runs four builders in a
 * fixed order and probes each result by listing repositories. It keeps the first one that answers;
 * if none does, it logs all collected errors and throws.
 */
using Prirenor.Metadata.ECM;
using System;
using System.Text;
using Prirenor.UtilCommon;
using PrireNor.Defs;
using Prirenor.Trace;
using PrireNor.ContentManager.ExceptionManagement;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Commons.Logger;
using PrireNor.Commons.Logger.EventLogCore;

namespace PrireNor.ContentManager.CMIS
{
    /// <summary>
    /// Subclasses supply only the three steps and reach the result through the Configuration
    /// property. That property stays null until build has created it, so the steps must not be
    /// called on their own.
    /// </summary>
    public abstract class CECMConfigurationBuilder
    {
        #region Class attributes
        CECMConfiguration configuration;
        ECMConfigurationParameters parameters;
        #endregion

        #region Abstract methods
        protected abstract void buildServicesAddress();
        protected abstract void buildSecurityInfo();
        protected abstract void buildRepositoryType();
        #endregion

        #region Class properties
        /// <summary>
        /// The public setter lets callers replace the result, but each build run overwrites it with
        /// a new object.
        /// </summary>
        public CECMConfiguration Configuration { get { return configuration; } set { configuration = value; } }

        public ECMConfigurationParameters Parameters { get { return parameters; } set { parameters = value; } }
        #endregion

        #region Class constructors
        public CECMConfigurationBuilder(ECMConfigurationParameters parameters)
        {
            this.parameters = parameters;
        }
        #endregion

        #region Class methods
        /// <summary>
        /// The configuration must be created first because every abstract step writes into
        /// Configuration; in any other order a step would dereference null. Each call makes a new
        /// CECMConfiguration and replaces the field, so an object returned by an earlier build is
        /// not touched by a later one.
        /// </summary>
        public CECMConfiguration build()
        {
            this.buildECMConfiguration();
            buildServicesAddress();
            buildSecurityInfo();
            buildRepositoryType();

            return configuration;
        }

        /// <summary>
        /// Builds the configuration  ecm
        /// </summary>
        void buildECMConfiguration()
        {
            configuration = new CECMConfiguration();
            // Stores the builder's parameters in the result so consumers can read them from the
            // configuration alone.
            configuration.Parameters = parameters;
        }
        #endregion
    }

    public class CECMConfigurationBuilderCMIS : CECMConfigurationBuilder
    {
        #region Class constructors
        public CECMConfigurationBuilderCMIS(ECMConfigurationParameters parameters) : base(parameters) { }
        #endregion

        #region Class methods
        protected override void buildServicesAddress()
        {
            // The five names are passed by position, so their order must match the
            // CMISServicesAddress constructor: object, repository, versioning, navigation,
            // discovery.
            CMISServicesAddress servicesAddress = new CMISServicesAddress(
                            "ObjectService",
                            "RepositoryService",
                            "VersioningService",
                            "NavigationService",
                            "DiscoveryService"
                        );
            Configuration.ServicesAddress = servicesAddress;
        }

        protected override void buildSecurityInfo()
        {
            // Only the security mode is set at this step; no credentials are added here.
            Configuration.SecurityType = SecurityType.HEADER;
        }

        protected override void buildRepositoryType()
        {
            Configuration.ContentManagerType = ContentManagerType.CMIS;
        }
        #endregion
    }

    public class CECMConfigurationFactory
    {
        /// <summary>
        /// Gets the ECM configuration builder.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public static CECMConfiguration getECMConfigurationBuilder(ECMConfigurationParameters parameters)
        {
            // Tries four builders in a fixed order and keeps the first configuration whose probe
            // succeeds; each later attempt runs only while connected is false. Example: if the
            // first probe throws and the second returns, errors holds one line, the third and
            // fourth builders are never created, and the second configuration is returned.
            CECMConfiguration configuration = null;
            bool connected = false;

            StringBuilder errors = new StringBuilder();

            //First try using SharePoint
            try
            {
                CCECMConfigurationBuilderSharePoint configurationBuilder = new CCECMConfigurationBuilderSharePoint(parameters);
                configuration = configurationBuilder.build();

                //We try to connect to see if we can use that configuration
                CCMISFactory.GetCMISService(configuration).GetRepositories();
                // Reached only when GetRepositories returned without throwing; the repository list
                // is discarded because the call serves purely as a connection test.
                connected = true;
            }
            catch (Exception ex)
            {
                // Any exception, from building or from the probe, counts as a failure and is
                // recorded under its attempt label before the next candidate is tried.
                errors.AppendLine("First try: Sharepoint implementation. " + UtilServer.ExtractException(ex));
                connected = false;
            }

            //If sharepoint not connected then try with generic cmis implementation
            if (!connected)
            {
                try
                {
                    // The second candidate is the generic builder defined in this file.
                    CECMConfigurationBuilderCMIS configurationBuilder = new CECMConfigurationBuilderCMIS(parameters);
                    configuration = configurationBuilder.build();

                    //We try to connect to see if we can use that configuration
                    CCMISFactory.GetCMISService(configuration).GetRepositories();
                    connected = true;
                }
                catch (Exception ex)
                {
                    errors.AppendLine("Second try: Standard implementation. " + UtilServer.ExtractException(ex));
                    connected = false;
                }
            }

            //If generic cmis not connected then try with Sharepoint 2013
            if (!connected)
            {
                try
                {
                    //Sharepoint 2013 source
                    CCECMConfigurationBuilderSharePoint2013 configurationBuilder = new CCECMConfigurationBuilderSharePoint2013(parameters);
                    configuration = configurationBuilder.build();

                    //We try to connect to see if we can use that configuration
                    CCMISFactory.GetCMISService(configuration).GetRepositories();
                    connected = true;
                }
                catch (Exception ex)
                {
                    errors.AppendLine("Third try: Sharepoint2013 implementation. " + UtilServer.ExtractException(ex));
                    connected = false;
                }
            }

            //If No sharepoint, then try with FileNet implementation
            if (!connected)
            {
                try
                {
                    CECMConfigurationBuilderFileNet configurationBuilder = new CECMConfigurationBuilderFileNet(parameters);
                    configuration = configurationBuilder.build();

                    //We try to connect to see if we can use that configuration
                    CCMISFactory.GetCMISService(configuration).GetRepositories();
                    connected = true;
                }
                catch (Exception ex)
                {
                    errors.AppendLine("Fourth try: FileNet implementation. " + UtilServer.ExtractException(ex));
                    connected = false;
                }
            }


            if (!connected)
            {
                // Logs the lines from all four failed attempts, since the thrown exception carries
                // only a generic message.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(errors.ToString());
                throw new InvalidConfigurationException(PrireNor.Defs.BaseApplicationException.ENumberError.eDbException, "Unable to connect to ECM repository.");
            }

            return configuration;
        }
    }
}
