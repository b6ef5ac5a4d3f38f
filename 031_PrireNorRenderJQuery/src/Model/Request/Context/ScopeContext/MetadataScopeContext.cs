/*
 * Scope context for metadata requests: it carries an entity GUID and a scope object. The scope
 * exists only in memory, because its field is non-serialized and no id is kept to reload it. It
 * never has a work item: reading Workitem returns null and assigning it throws.
 */
using System;
using PrireNor.PAL;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.WFES;
using PrireNor.Render.JQuery.Facade;

namespace PrireNor.Render.JQuery.Model.Request.Context.ScopeContext
{
    /// <summary>
    /// Metadata Context
    /// </summary>
    [Serializable]
    public class MetadataScopeContext : ScopeContext
    {
        /// <summary>
		/// Gets or sets the guidEntity.
		/// </summary>
		/// <value>The guidEntity.</value>
		public Guid GuidEntity { get; set; }

        /// <summary>
        /// Gets or sets the currentScope
        /// </summary>
        /// <value>The currentScope.</value>
        [NonSerialized]
        private IScopeable _currentScope;
        public override IScopeable CurrentScope
        {
            get { return _currentScope; }

            set { _currentScope = value; }
        }

        /// <summary>
        ///  Gets or sets the workItem
        /// </summary>
        /// <value>The WorkItems.</value>
        public override CWorkItem Workitem
        {
            get { return null; }
            set { throw new IllegalArgumentException("Invalid Scope Context"); }
        }
    }
}
