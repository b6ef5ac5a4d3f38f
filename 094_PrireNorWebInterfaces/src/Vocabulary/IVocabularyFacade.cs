using PrireNor.Defs;
using PrireNor.Web.Interfaces.Vocabulary.Model;
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.Vocabulary
{
    /// <summary>
    /// Vocabulary facade
    /// </summary>
    public interface IVocabularyFacade
    {
        /// <summary>
        /// Gets the list of applications structures
        /// </summary>
        /// <returns></returns>
        VocabularyApplicationsVO GetAllApplicationsNode(ICredential credentials);

        /// <summary>
        /// Gets the list of the processes asociated to the application
        /// </summary>
        /// <returns></returns>
        List<VocabularyProcessesVO> GetProcessesByApplications(Guid application, ICredential credentials);

        /// <summary>
        /// Gets the list of the definitions asociated to a Vocabulary
        /// </summary>
        List<DefinitionInfo> GetDefinitionsByVocabulary(Guid vocabulary, ICredential credential);

        /// <summary>
        /// Method that saves the speficied action in the database.
        /// </summary>
        /// <param name="vocabulary">Vocabulary guid</param>
        /// <param name="definition">Definition guid</param>
        /// <param name="value">Action value action</param>
        /// <param name="credential">Credentials</param>
        /// <returns></returns>
        bool UpdateDefinitionAction(Guid vocabulary, Guid definition, string value, ICredential credential);
    }
}
