using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Cloud.Catalog.Common.Configuration;
using Prirenor.Cloud.Catalog.Common.Enum;

namespace Prirenor.Cloud.Catalog.Proxy
{
    /// <summary>
    /// Class for configure at the catalog proxy.
    /// </summary>
    public class CatalogProxyConfiguration
    {
        /// <summary>
        /// The delegate backing InstancePerRootCreated is a public field, so code that assigns or
        /// combines it directly bypasses the duplicate check in the event accessor below.
        /// </summary>
        public InstancePerRootCreatedHandler InstancePerRootCreatedHandler;
        
        /// <summary>
        /// Subscribing the same delegate twice has no effect, so each distinct handler runs at most
        /// once per raise and a single remove detaches it completely.
        /// </summary>
        public event InstancePerRootCreatedHandler InstancePerRootCreated
        {
            add
            {
                // The null check is needed because GetInvocationList cannot be called on a null
                // delegate; the first subscriber is always added.
                if (InstancePerRootCreatedHandler == null || !InstancePerRootCreatedHandler.GetInvocationList().Contains(value))
                {
                    InstancePerRootCreatedHandler += value;
                }
            }
            // Removing a handler that was never added leaves the list unchanged, and removing the
            // last one sets the field back to null.
            remove { InstancePerRootCreatedHandler -= value; }
        }

        /// <summary>
        /// Starts as an empty list rather than null, so callers can add to it without creating it
        /// first.
        /// </summary>
        public List<Guid> Instances { get; set; } = new List<Guid>();

        /// <summary>
        /// Gets or sets the BaseUrl from Catalog API: Example: http://127.0.0.1:8080/CatalogAPI or http://localhost:8737.....
        /// </summary>
        /// <value>
        /// The base url.
        /// </value>
        public string BaseUrl { get; set; }

        /// <summary>
        /// Gets or sets the server timeout.
        /// </summary>
        /// <value>
        /// The server timeout.
        /// </value>
        public int? ServerTimeout { get; set; }

        /// <summary>
        /// Gets or sets the authorization token.
        /// </summary>
        /// <value>
        /// The authorization token.
        /// </value>
        public string AuthorizationToken { get; set; }

        /// <summary>
        /// Gets or sets the synchronize tree end point.
        /// </summary>
        /// <value>
        /// The synchronize tree end point.
        /// </value>
        public string SynchronizeTreeEndPoint { get; set; }

        /// <summary>
        /// Gets or sets the synchronize objects end point.
        /// </summary>
        /// <value>
        /// The synchronize objects end point.
        /// </value>
        public string SynchronizeObjectsEndPoint { get; set; }

        /// <summary>
        /// Gets or sets the resolve content end point.
        /// </summary>
        /// <value>
        /// The resolve content end point.
        /// </value>
        public string ResolveContentEndPoint { get; set; }

        /// <summary>
        /// Gets or sets the execute changeset end point.
        /// </summary>
        /// <value>
        /// The execute changeset end point.
        /// </value>
        public string ExecuteChangesetEndPoint { get; set; }

        /// <summary>
        /// Gets or sets the register shardlet end point.
        /// </summary>
        /// <value>
        /// The register shardlet end point.
        /// </value>
        public string RegisterShardletEndPoint { get; set; }

        /// <summary>
        /// Gets or sets the query end point.
        /// </summary>
        /// <value>
        /// The query end point.
        /// </value>
        public string QueryEndPoint { get; set; }

        /// <summary>
        /// Gets or sets the query as string end point.
        /// </summary>
        /// <value>
        /// The query as string end point.
        /// </value>
        public string QueryAsStringEndPoint { get; set; }

        /// <summary>
        /// Gets or sets the get children tree end point.
        /// </summary>
        /// <value>
        /// The get children tree end point.
        /// </value>
        public string GetChildrenTreeEndPoint { get; set; }

        /// <summary>
        /// Gets or sets the get parents list end point.
        /// </summary>
        /// <value>
        /// The get parents list end point.
        /// </value>
        public string GetParentsListEndPoint { get; set; }

        /// <summary>
        /// Gets or sets the get parents list end point.
        /// </summary>
        /// <value>
        /// The get parents list end point.
        /// </value>
        public string GetParentsListV2EndPoint { get; set; }

        /// <summary>
        /// Gets or sets the get objects by type end point.
        /// </summary>
        /// <value>
        /// The get objects by types end point.
        /// </value>
        public string GetObjectsByTypesEndPoint { get; set; }

        /// <summary>
        /// The endpoints of the objects that reference the given objects (source) and of the
        /// objects they reference (target), as the catalog client (014) names them.
        /// </summary>
        public string SourceObjectReferencesEndPoint { get; set; }

        public string TargetObjectReferencesEndPoint { get; set; }

        /// <summary>
        /// Gets or sets the object definition endpoint.
        /// </summary>
        /// <value>
        /// The object definition endpoint.
        /// </value>
        public string ObjectDefinitionEndpoint { get; set; }

        /// <summary>
        /// Gets or sets the system metadata.
        /// </summary>
        /// <value>
        /// The system metadata.
        /// </value>
        public string SystemMetadata { get; set; }

        /// <summary>
        /// Gets or sets the object definition.
        /// </summary>
        /// <value>
        /// The object definition.
        /// </value>
        public string ObjectDefinition { get; set; }

        /// <summary>
        /// Gets or sets the object definition data version.
        /// </summary>
        /// <value>
        /// The object definition data version.
        /// </value>
        public DateTime ObjectDefinitionDataVersion { get; set; }

        /// <summary>
        /// Gets or sets the reindexation endpoint.
        /// </summary>
        /// <value>The reindexation endpoint.</value>
        public string SynchronizeIndexesAndTagsEndpoint { get; set; }

        /// <summary>
        /// Gets or sets the clone object end point.
        /// </summary>
        /// <value>
        /// The clone object end point.
        /// </value>
        public string CloneObjectEndPoint { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [process tags for execute changeset].
        /// </summary>
        /// <value>
        /// <c>true</c> if [process tags for execute changeset]; otherwise, <c>false</c>.
        /// </value>
        public bool ProcessTagsForExecuteChangeset { get; set; }

        /// <summary>
        /// Must disable the schema cache when 
        /// the type schema change between versions 
        /// and is the same ID, if it is disabled 
        /// at serialization and deserialization 
        /// time the schema is updated.
        /// </summary>
        public bool SystemMetadataEnabled => SystemMetadata != null;

        /// <summary>
        /// Gets or sets whether it is on premises options.
        /// </summary>
        public bool IsOnPremises { get; set; }

        /// <summary>
        /// Gets or sets the database connection string.
        /// </summary>
        /// <value>
        /// The database connection string.
        /// </value>
        public string DatabaseConnectionString { get; set; }
        /// <summary>
        /// Gets or sets the provider.
        /// </summary>
        /// <value>
        /// The provider.
        /// </value>
        public DatabaseProvider Provider { get; set; }
        /// <summary>
        /// Gets or sets the environment.
        /// </summary>
        /// <value>
        /// The environment.
        /// </value>
        public EnvironmentType Environment { get; set; }

        /// <summary>
        /// Gets or sets the get package end point.
        /// </summary>
        /// <value>
        /// The get package end point.
        /// </value>
        public string GetPackageEndPoint { get; set; }
 
        /// <summary>
        /// Gets or sets the execute deployment export end point.
        /// </summary>
        /// <value>
        /// The execute deployment export end point.
        /// </value>
        public string ExecuteDeploymentExportEndPoint { get; set; }
        /// <summary>
        /// Gets or sets the check deployment export end point.
        /// </summary>
        /// <value>
        /// The check deployment export end point.
        /// </value>
        public string CheckDeploymentExportEndPoint { get; set; }
        /// <summary>
        /// Gets or sets the query deployment export end point.
        /// </summary>
        /// <value>
        /// The query deployment export end point.
        /// </value>
        public string QueryDeploymentExportEndPoint { get; set; }
        /// <summary>
        /// Gets or sets the query deployment export by stream end point.
        /// </summary>
        /// <value>
        /// The query deployment export by stream end point.
        /// </value>
        public string QueryDeploymentExportByStreamEndPoint { get; set; }

        /// <summary>
        /// Gets or sets the deployment import by stream end point.
        /// </summary>
        /// <value>
        /// The deployment import by stream end point.
        /// </value>
        public string ExecuteDeploymentImportByStreamEndPoint { get; set; }
        
        /// <summary>
        /// Gets or sets the deployment import package end point.
        /// </summary>
        /// <value>
        /// The deployment import pacjage end point.
        /// </value>
        public string UploadDeploymentImportPackageEndPoint { get; set; }
        
        /// <summary>
        /// Gets or sets the deployment import export end point.
        /// </summary>
        /// <value>
        /// The deployment import export end point.
        /// </value>
        public string ExecuteDeploymentImportEndPoint { get; set; }

        /// <summary>
        /// Gets or sets the check deployment import end point.
        /// </summary>
        /// <value>
        /// The check deployment import end point.
        /// </value>
        public string CheckDeploymentImportEndPoint { get; set; }
        
        /// <summary>
        /// Gets or sets the flag that indicates if the references will be processed in the cataop.
        /// </summary>
        /// <value>
        /// <c>true</c> if [process references]; otherwise, <c>false</c>.
        /// </value>
        public bool ProcessReferences { get; set; }

        /// <summary>
        /// Gets or sets the flag that indicates if the cascade delete will be enabled in the cataop
        /// </summary>
        public bool EnableCascadeDelete { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether compatibility with versions below 11.3.1 is enabled.
        /// </summary>
        /// <value><c>true</c> if [use types from version 11.2]; otherwise, <c>false</c>.</value>
        public bool UseTypesFromVersion_11_2 { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether stop the reindexation.
        /// </summary>
        /// <value><c>true</c> StopReindexation; otherwise, <c>false</c>.</value>
        public bool DisableReIndexation { get; set; }

        /// <summary>
        /// Gets or sets a value for the number of rows to split the package.
        /// </summary>
        /// <value><c>0</c> no split package; <c>N</c> numner of rows; <c>-1</c> unlimited rows.</value>
        public int NumOfRowsToSplitPackage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether traces will be enabled.
        /// </summary>
        /// <value><c>true</c> [traces enabled]; otherwise, <c>false</c>.</value>
        public bool EnableTraces { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether server traces will be enabled.
        /// </summary>
        /// <value><c>true</c> [traces enabled]; otherwise, <c>false</c>.</value>
        public bool EnableServerTraces { get; set; }
    }
}
