/*
 * Serializable base for all scope contexts; subclasses differ in how they keep and restore the
 * current scope and the work item. DataContext is shared by all subclasses but excluded from
 * serialization, so after a context is restored it is null until set again.
 */
using System;
using PrireNor.PAL;
using PrireNor.WFES;

namespace PrireNor.Render.JQuery.Model.Request.Context.ScopeContext
{
    /// <summary>
    /// Represent the context save by the process
    /// </summary>
    [Serializable]
    public abstract class ScopeContext
    {
        

        /// <summary>
        /// Gets or sets the current scope
        /// </summary>
        /// <value>The current scope.</value>
        public abstract IScopeable CurrentScope
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the workItem
        /// </summary>
        /// <value>The worItem.</value>
        public abstract CWorkItem Workitem
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the property DataContext
        /// </summary>
        /// <value>The DataContext.</value>
        [NonSerialized]
        private IXPathable _dataContext;
        public IXPathable DataContext
        {
            get
            {
                return _dataContext;
            }

            set
            {
                _dataContext = value;
            }
        }
    }
}
