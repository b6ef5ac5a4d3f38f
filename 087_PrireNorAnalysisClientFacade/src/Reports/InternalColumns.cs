/*
 * Defines the SQL fragments for internal report columns and the factory that picks them by
 * EInternalColumns value. Each part returns a select expression from GetPart and a join clause
 * from GetJoinPart; CustomColumnService stores the first as the column name and adds the second to
 * the join list. The fragments use the fixed aliases c, wi and t, which the surrounding query must
 * define, plus w and wf, which the parts join themselves.
 */
using System.Collections.Generic;

using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    #region Internal column parts

    /// <summary>
    /// Used for internal columns that contribute nothing to the query; both fragments are empty.
    /// </summary>
    class EmptyDatePart : IInternalColumnPathElement
    {
        public string GetPart()
        {
            return string.Empty;
        }

        public string GetJoinPart()
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Both WORKFLOW as w and WFCLASS as wf are joined, because the class is reached through the
    /// workflow row.
    /// </summary>
    class WfClassPart : IInternalColumnPathElement
    {
        public string GetPart()
        {
            return "wf.wfclsdisplayname AS wfclsdisplayname";
        }

        public string GetJoinPart()
        {
            return " INNER JOIN WORKFLOW w ON w.idworkflow = c.idworkflow " +
                   " INNER JOIN WFCLASS wf ON wf.idwfclass = w.idwfclass ";
        }
    }

    /// <summary>
    /// Joins WORKFLOW under the same alias w that WfClassPart uses.
    /// </summary>
    class CategoryPart : IInternalColumnPathElement
    {
        public string GetPart()
        {
            return "w.idwfclass AS baworkflowpath";
        }

        public string GetJoinPart()
        {
            return " INNER JOIN WORKFLOW w ON w.idworkflow = c.idworkflow ";
        }
    }

    /// <summary>
    /// Reads directly from alias c, so no join is needed.
    /// </summary>
    class RadNumberPart : IInternalColumnPathElement
    {
        public string GetPart()
        {
            return "c.RadNumber AS radnumber";
        }

        public string GetJoinPart()
        {
            return string.Empty;
        }
    }

    class CreationDatePart : IInternalColumnPathElement
    {
        public string GetPart()
        {
            return "c.cascreationdate AS cascreationdate";
        }

        public string GetJoinPart()
        {
            return string.Empty;
        }
    }

    class SolutionDatePart : IInternalColumnPathElement
    {
        public string GetPart()
        {
            return "c.cassolutiondate AS cassolutiondate";
        }

        public string GetJoinPart()
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Reads from alias wi, which the surrounding query must provide.
    /// </summary>
    class ExpiryDatePart : IInternalColumnPathElement
    {
        public string GetPart()
        {
            return "wi.wiEstimatedSolutionDate AS wiEstimatedSolutionDate";
        }

        public string GetJoinPart()
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Relies on alias t, which the workitem clause in CustomColumnService joins from TASK.
    /// </summary>
    class TaskPart : IInternalColumnPathElement
    {
        public string GetPart()
        {
            return "t.tskDisplayName AS CurrentTask";
        }

        public string GetJoinPart()
        {
            return string.Empty;
        }
    }

    class TaskStatePart : IInternalColumnPathElement
    {
        public string GetPart()
        {
            return "wi.wiEstimatedSolutionDate AS TaskState";
        }

        public string GetJoinPart()
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// The select expression comes entirely from CustomizedColumnService; this part adds no join of
    /// its own.
    /// </summary>
    class CurrentUserNamePart : IInternalColumnPathElement
    {
        public string GetPart()
        {
            return CustomizedColumnService.GetCurrentUserAssigneeQuery();
        }

        public string GetJoinPart()
        {
            return string.Empty;
        }
    }

    class CurrentUserFullNamePart : IInternalColumnPathElement
    {
        public string GetPart()
        {
            return CustomizedColumnService.GetFullNameAssigneeQuery();
        }

        public string GetJoinPart()
        {
            return string.Empty;
        }
    }

    #endregion

    #region Internal column factory
    /// <summary>
    /// Maps each EInternalColumns value to the part type the injector creates. CaseIdStep and
    /// OrganizationId both map to EmptyDatePart, so they add nothing to select or join.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.InstancePerDependency)]
    class InternalColumnFactory : Prirenor.Injection.Factories.FactoryBase<EInternalColumns, IInternalColumnPathElement>, IInternalColumnFactory
    {

         public InternalColumnFactory(Prirenor.Injection.IDependencyInjector injector) : base(injector)
        { }
       
        /// <summary>
        /// The only place where key-to-type bindings are defined; a new dictionary is built on
        /// every access.
        /// </summary>
        protected override Dictionary<EInternalColumns, Prirenor.Injection.Factories.Bind.TypeBinding<IInternalColumnPathElement>> Types
        {
            get
            {
                Dictionary<EInternalColumns, Prirenor.Injection.Factories.Bind.TypeBinding<IInternalColumnPathElement>> dictionary = new Dictionary<EInternalColumns, Prirenor.Injection.Factories.Bind.TypeBinding<IInternalColumnPathElement>>()
                {
                    { EInternalColumns.CaseBAWorkflowClass, Prirenor.Injection.Factories.Bind.To<WfClassPart>() },
                    { EInternalColumns.CaseCategory, Prirenor.Injection.Factories.Bind.To<CategoryPart>() },
                    { EInternalColumns.CaseRadNumber, Prirenor.Injection.Factories.Bind.To<RadNumberPart>() },
                    { EInternalColumns.CaseCreationDate, Prirenor.Injection.Factories.Bind.To<CreationDatePart>() },
                    { EInternalColumns.CaseSolutionDate, Prirenor.Injection.Factories.Bind.To<SolutionDatePart>() },
                    { EInternalColumns.WiEstimatedSolutionDate, Prirenor.Injection.Factories.Bind.To<ExpiryDatePart>() },
                    { EInternalColumns.CurrentTask, Prirenor.Injection.Factories.Bind.To<TaskPart>() },
                    { EInternalColumns.TaskState, Prirenor.Injection.Factories.Bind.To<TaskStatePart>() },
                    { EInternalColumns.CurrentUserName, Prirenor.Injection.Factories.Bind.To<CurrentUserNamePart>() },
                    { EInternalColumns.CurrentUserFullName, Prirenor.Injection.Factories.Bind.To<CurrentUserFullNamePart>() },
                    { EInternalColumns.CaseIdStep, Prirenor.Injection.Factories.Bind.To<EmptyDatePart>() },
                    { EInternalColumns.OrganizationId, Prirenor.Injection.Factories.Bind.To<EmptyDatePart>() },
                };

                return dictionary;
            }
        }

        #region Explicit Members

        /// <summary>
        /// These explicit interface members just forward to FactoryBase, exposing its lookups
        /// through IInternalColumnFactory.
        /// </summary>
        IInternalColumnPathElement IFactory<EInternalColumns, IInternalColumnPathElement>.GetInstance(EInternalColumns key)
        {
            return base.GetInstance(key);
        }

        bool IFactory<EInternalColumns, IInternalColumnPathElement>.TryGetInstance(EInternalColumns key, out IInternalColumnPathElement instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<EInternalColumns, IInternalColumnPathElement> IFactory<EInternalColumns, IInternalColumnPathElement>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        IInternalColumnPathElement IFactory<EInternalColumns, IInternalColumnPathElement>.GetInstance(EInternalColumns key, params System.Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }

        #endregion
    }

    #endregion
}
