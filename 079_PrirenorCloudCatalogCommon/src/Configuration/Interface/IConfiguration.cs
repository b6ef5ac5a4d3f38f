using Prirenor.Cloud.Catalog.Common.Configuration;

namespace Prirenor.Cloud.Catalog.Common.Configuration.Interface
{
    /// <summary>
    /// Contract of all configurations settings.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Gets the database server.
        /// </summary>
        string Server { get; }

        /// <summary>
        /// Gets the database secondary server.
        /// </summary>
        string SecondaryServer { get; }

        /// <summary>
        /// Gets the database name.
        /// </summary>
        string Database { get; }

        /// <summary>
        /// Gets the user for authentication.
        /// </summary>
        string User { get; }

        /// <summary>
        /// Gets the password for authentication.
        /// </summary>
        string Password { get; }

        /// <summary>
        /// Gets a boolean that indicates wheter to use integrated security.
        /// </summary>
        bool IntegratedSecurity { get; }

        /// <summary>
        /// Gets a boolean that indicates whether the application must encrypt the connection with the database engine.
        /// </summary>
        bool Encrypt { get; }

        /// <summary>
        /// Gets the batch timeout in seconds.
        /// </summary>
        string SqlBatchTimeout { get; }

        /// <summary>
        /// Gets the batch size for importation purpose.
        /// </summary>
        string SqlBatchSize { get; }

        /// <summary>
        /// Gets the connection timeout.
        /// </summary>
        int ConnectTimeout { get; }

        /// <summary>
        /// Gets the max pool size.
        /// </summary>
        int MaxPoolSize { get; }

        /// <summary>
        /// Both Provider and IsOnPremises are settable so the host can override them after loading.
        /// </summary>
        DatabaseProvider Provider { get; set; }
        bool IsOnPremises { get; set; }
    }
}
