/*
 * Stores the single e-mail definition attached to an ad hoc task, using the task id as the parent
 * key. Save either loads the existing definition through GetByParentId or builds a new one. It
 * then overwrites the subject, recipients and content and writes the result inside a live-process
 * change set. Deletion looks the definition up by the same parent id and removes it only when one
 * exists.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.Web.Interfaces.ProcessEngine;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Service
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class LiveProcessEmailService : ILiveProcessEmailService
    {
        /// <summary>
        /// Format of the catalog name given to a new definition; {0} is filled with the parent task
        /// id.
        /// </summary>
        private const string BASE_CATALOG_NAME_EMAIL_DEFINITION = "EmailDefinition_{0}";

        private readonly ILiveProcessSingleChildrenRepository<AdhocEmailDefinition> emailRepository;
        private readonly ILiveProcessEngineClient liveProcessEngineClient;

        public LiveProcessEmailService(ILiveProcessSingleChildrenRepository<AdhocEmailDefinition> emailRepository, ILiveProcessEngineClient liveProcessEngineClient)
        {
            this.emailRepository = emailRepository;
            this.liveProcessEngineClient = liveProcessEngineClient;
        }

        public LanguageExt.Option<AdhocEmailDefinition> GetByParentId(Guid parentId)
        {
            return emailRepository.Get(parentId);
        }

        public void Save(AdhocEmailDefinitionVO emailVO)
        {
            // The task id is the parent key, so a task has at most one definition reachable
            // through GetByParentId.
            var parentId = emailVO.TaskId;
            // A new definition gets a fresh Id and is not deployed on the parent; an existing one
            // keeps its Id and catalog name, so Save works as an upsert.
            var emailDefinition = this.GetByParentId(parentId).Match(
            Some: e => e,
            None: () => new AdhocEmailDefinition
            {
                Id = Guid.NewGuid(),
                ParentId = parentId,
                DeployOnParent = false,
                CatalogName = string.Format(BASE_CATALOG_NAME_EMAIL_DEFINITION, parentId.ToString())
            });

            emailDefinition.Subject = emailVO.Subject;
            emailDefinition.To = emailVO.To;
            emailDefinition.Cc = emailVO.Cc;
            emailDefinition.Bcc = emailVO.Bcc;
            emailDefinition.Content = emailVO.Content;

            // If the change set fails, its fail callback purges the whole e-mail repository rather
            // than only this definition.
            liveProcessEngineClient.ExecuteChangeSet(
                action: () => emailRepository.Save(emailDefinition), 
                fail: () => emailRepository.PurgeAll()
            );
        }

        public void DeleteByParentWithOperationalChangeSet(Guid parentId)
        {
            // Nothing happens when the parent has no definition; the nullable Id is read with
            // Value.
            this.GetByParentId(parentId).IfSome(e => this.emailRepository.Delete(e.Id.Value));
        }
    }
}
