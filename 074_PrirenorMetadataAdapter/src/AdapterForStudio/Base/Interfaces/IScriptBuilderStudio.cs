using Prirenor.Metadata.Adapter.Interfaces.Model.Base;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces
{
    /// <summary>
    /// Contract for script builder
    /// </summary>
    internal interface IScriptBuilderStudio
    {
        /// <summary>
        /// Given a query relational type creates the script for this relational object
        /// </summary>
        /// <param name="relationalObject">Relational object</param>
        /// <returns>Script for create the relational object on database</returns>
        string GetScript(AdapterAction relationalObject);       
    }
}
