using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.MD.Persistence;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    /// <summary>
    /// SP builder based on builders
    /// </summary>
    class UpdateRelationalByScriptBuilders : IUpdateRelational
    {
        /// <summary>
        /// Instance of dataProviderFactory
        /// </summary>
        private readonly IDataProviderFactory _dataProviderFactory;
        /// <summary>
        /// Constructor method
        /// </summary>
        /// <param name="dataProviderFactory">
        /// Dataprovider factory
        /// </param>
        public UpdateRelationalByScriptBuilders(IDataProviderFactory dataProviderFactory, IScriptBuilderFactory scriptBuilderFactory)
        {
            _dataProviderFactory = dataProviderFactory;
            _scriptBuilderFactory = scriptBuilderFactory;
        }
        private readonly IScriptBuilderFactory _scriptBuilderFactory;

        public string GetScript(AdapterAction adapterAction)
        {

            //** Build create sql

            //1. Get the provider
            var providerType = _dataProviderFactory.GetDataProvider().ProviderType;
            // Stored on the action so the builder chosen next can pick the SQL Server or Oracle
            // variant.
            adapterAction.ProviderType = providerType;
            //2 Create stringbuilder instance
            StringBuilder sb = new StringBuilder();

            //3 Build and add to script the document producer script 
            IScriptBuilderStudio scriptBld = _scriptBuilderFactory.GetInstance(adapterAction);
            // AppendLine adds a line break after the builder's output, which itself may already
            // end with one.
            sb.AppendLine(scriptBld.GetScript(adapterAction));

            // 5 return the script
            return sb.ToString();
        }
    }
}
