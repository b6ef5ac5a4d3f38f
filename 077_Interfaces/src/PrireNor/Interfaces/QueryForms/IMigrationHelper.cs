using System.Collections.Generic;

namespace Prirenor.Interfaces.QueryForms
{    
    /// <summary>
    /// Declares two operations: evaluating an xpath against a global context entity and a related
    /// entity id, and returning action validations as a JSON string for one query form and a list
    /// of xpaths.
    /// </summary>
    public interface IMigrationHelper
    {
        /// <summary>
        /// Evaluates the xpath.
        /// </summary>
        /// <param name="xpathToCheck">The xpath to check.</param>
        /// <param name="elementTocheckName">Name of the element toCheck.</param>
        /// <param name="IdGlobalContextEntity">The id global context entity.</param>
        /// <param name="idRelatedEntity">The id related entity.</param>
        /// <param name="isData">if set to <c>true</c> [is data].</param>
        void EvalXpath(string xpathToCheck, string elementTocheckName, int IdGlobalContextEntity, int idRelatedEntity, bool isData);

        /// <summary>
        /// Gets the actions validations as json.
        /// </summary>
        /// <param name="idForm"></param>
        /// <param name="lstXpaths">The LST xpaths.</param>
        /// <returns></returns>
        string GetActionsValidationsAsJsonForQueryForm(int idForm, List<string> lstXpaths);
    }
}
