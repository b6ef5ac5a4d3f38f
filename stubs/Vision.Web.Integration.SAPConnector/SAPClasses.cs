// Stand-in for the SAP connector library (namespace Vision.Web.Integration.SAPConnector.SAPClasses),
// which is not in the tree and runs over SAP's .NET Connector (not served). Only the members 017's
// connectors use: the connection settings, the open session, the facade contract and the ABAP error.
// The facade is a contract only; no SAP server is reached from here.
using System;
using System.Collections.Generic;
using Vision.Web.Integration.SAPConnector.SAPClasses.VOs;

namespace Vision.Web.Integration.SAPConnector.SAPClasses
{
    /// <summary>Settings of one SAP destination (the values are kept as the text they were configured with).</summary>
    [Serializable]
    public class ConfigurationConector
    {
        public string ConfigurationName { get; set; }
        public string AppServerHost { get; set; }
        public string Client { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string SystemNumber { get; set; }
        public string Language { get; set; }
        public string ConnectionIdleTimeout { get; set; }
        public string SncMode { get; set; }
        public string SncLibraryPath { get; set; }
        public string SncMyName { get; set; }
        public string SncPartnerName { get; set; }
        public string SncQOP { get; set; }
        public string PoolSize { get; set; }
        public string PeakConnectionsLimit { get; set; }
    }

    /// <summary>An open session against one SAP destination.</summary>
    public class SapConnection
    {
        public SapConnection(ConfigurationConector configuration)
        {
            Configuration = configuration;
        }

        public ConfigurationConector Configuration { get; private set; }
    }

    /// <summary>Calls remote-enabled functions of a SAP system.</summary>
    public interface ISAPConnectorFacade
    {
        SapConnection InitSAPSession(ConfigurationConector configuration);

        void EndSAPSession(SapConnection connection);

        List<SAPParameterValue> ExecuteFunction(SapConnection connection, string functionName, Dictionary<string, object> parameters);

        List<SAPParameterValue> ExecuteAndCommitFunction(ConfigurationConector configuration, string functionName, Dictionary<string, object> parameters);
    }
}

namespace Vision.Web.Integration.SAPConnector.SAPClasses.VOs
{
    using System;

    /// <summary>Direction of a function parameter.</summary>
    public enum Direction
    {
        In,
        Out,
        Both
    }

    /// <summary>A parameter of a SAP function.</summary>
    [Serializable]
    public class FunctionElement
    {
        public string Name { get; set; }

        public Direction Direction { get; set; }
    }

    /// <summary>An exception raised by the called ABAP function; Key is the exception name it raised.</summary>
    public class ABAPException : Exception
    {
        public ABAPException(string key, string message)
            : base(message)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }

    /// <summary>A parameter of a SAP function with its value (a plain value or a DataTable for tables/structures).</summary>
    [Serializable]
    public class SAPParameterValue
    {
        public FunctionElement FunctionElement { get; set; }

        public object Value { get; set; }
    }
}
