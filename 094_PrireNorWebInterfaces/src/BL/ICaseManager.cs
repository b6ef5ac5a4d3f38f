using System.Collections;
using PrireNor.Defs;
using PrireNor.WFES.ProcessEngine.Entities;

namespace PrireNor.Web.Interfaces.BL
{
    /// <summary>
    /// Creates cases from a serialized entities context and resolves case ancestry.
    /// </summary>
    public interface ICaseManager
    {
        /// <summary>
        /// Creates the case.
        /// </summary>
        /// <param name="idWFClass">The id WF class.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="idOrganization">The id organization.</param>
        /// <param name="entitiesContext">Context of the entities.</param>
        /// <param name="idParentCase">The id parent case.</param>
        /// <returns></returns>
        Case CreateCase(int idWFClass, ICredential credential, int idOrganization, string entitiesContext, int idParentCase);

        /// <summary>
        /// Creates the case with its first data: attribute XPaths and their values (072's case facade).
        /// </summary>
        Case CreateCase(int idWFClass, ICredential credential, int idOrganization, string entitiesContext, int idParentCase, Hashtable caseInfo);

        /// <summary>
        /// Gets the parent of the parent case.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="radNumber">The radication number.</param>
        /// <returns></returns>        
        int GetParentParentCase(ICredential credential, int idCase, string radNumber);
    }
}
