using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.MD.BusinessEntities.Forms;
using Prirenor.MD.Services.Persistence.Relational;
using PrireNor.DataServices;
using Prirenor.MD.Catalog;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Services.Forms
{
    using QueryForm = Prirenor.MD.BusinessEntities.Forms.QueryForm;
    /// <summary>
    /// class for services related to query forms
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class QueryFormSource : RelationalSourceBase<QueryForm>, IQueryFormSource
    {
        /// <summary>
        /// Overrides the load of entity lists.
        /// </summary>
        /// <returns>
        /// Processed list of query forms from original code. 
        /// </returns>
        protected override List<QueryForm> OverrideLoad()
        {
            // Every form returned by the data context is mapped one to one, so the result has the
            // same count and order as the source list, and an empty source gives an empty list.
            var oldQueryForm = DataContext.Forms.GetAllQueryForms();
            var values = new List<QueryForm>();

            foreach (var qf in oldQueryForm)
            {
                values.Add(this.GetQueryForm(qf));
            }

            return values;
        }

        /// <summary>
        /// Overrides the load of query form using an Id.
        /// </summary>
        /// <param name="id">Query form identifier.</param>
        /// <returns>
        /// Processed query form from original code. 
        /// </returns>
        /// <exception cref="System.ArgumentException">id</exception>
        protected override QueryForm OverrideLoad(Guid id)
        {
            // An empty identifier is rejected before any database call is made.
            if (id == Guid.Empty)
            {
                throw new ArgumentException("id");
            }

            // The form is read through the data context by its Guid and then converted to the new
            // entity type.
            var oldQueryForm = DataContext.Forms.GetObjectByGuid<Prirenor.BusinessEntities.Forms.QueryForm>(id);
            if (oldQueryForm == null)
            {
                return null;
            }
            var queryForm = this.GetQueryForm(oldQueryForm);

            return queryForm;
        }

        /// <summary>
        /// Parse the old object to the new one.
        /// </summary>
        /// <param name="oldQueryForm">The old query form.</param>
        /// <returns>New query form processed.</returns>
        private QueryForm GetQueryForm(Prirenor.BusinessEntities.Forms.QueryForm oldQueryForm)
        {
            // Only the Guid, Name and DisplayName are carried over; any other data on the source
            // form is not copied.
            var queryForm = new QueryForm(oldQueryForm.Guid, oldQueryForm.Name, oldQueryForm.DisplayName);
            return queryForm;
        }
    }
}
