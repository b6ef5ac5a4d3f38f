/*
 * Loads a single ProcessClass by Guid from the legacy workflow class records, looking up the
 * WorkflowClass through the processes data context and mapping it with a private helper.
 */
using System;
using System.Collections.Generic;

using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Processes;
using PrireNor.BusinessEntities.Processes;
using PrireNor.DataServices;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Persistence.Relational;

namespace Prirenor.MD.Services.Processes
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ProcessClassSource : RelationalSourceBase<ProcessClass>, IProcessClassSource
    {
        #region RelationalSourceBase implementation

        /// <see cref="ISource"/>
        protected override List<ProcessClass> OverrideLoad()
        {
            throw new NotImplementedException();
        }

        /// <see cref="ISource"/>
        protected override ProcessClass OverrideLoad(Guid id)
        {
            // Guid.Empty throws before the data context is touched.
            if (id == Guid.Empty)
            {
                throw new ArgumentException("id");
            }

            var oldWorkflowClass = DataContext.Processes.GetObjectByGuid<WorkflowClass>(id);
            // An unknown Guid returns null rather than throwing.
            if (oldWorkflowClass == null)
            {
                return null;
            }
            var response = GetProcess(oldWorkflowClass);

            return response;
        }

        /// <see cref="ISource"/>
        protected override List<ProcessClass> OverrideQuery(string defName, Operator oper, object value)
        {
            throw new NotImplementedException();
        }

        /// <see cref="ISource"/>
        public override bool ExistsById(Guid id)
        {
            throw new NotImplementedException();
        }

        /// <see cref="ISource"/>
        public override bool ExistsByName(string name)
        {
            throw new NotImplementedException();
        }

        /// <see cref="ISource"/>
        public override bool ExistsByName(string name, Guid? parentId)
        {
            throw new NotImplementedException();
        }
        #endregion

        /// <summary>
        /// Copies Guid, name and display name; unlike the mapper in ProcessClassServices, IdProcess
        /// is not set, so ProcessClass objects from this source carry no integer workflow class id.
        /// </summary>
        private ProcessClass GetProcess(WorkflowClass workflowClass)
        {
            return new ProcessClass(workflowClass.Guid, workflowClass.Name)
                   {
                       DisplayName = workflowClass.DisplayName
                   };
        }
    }
}
