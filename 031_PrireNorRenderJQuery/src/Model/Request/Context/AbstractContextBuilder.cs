using System.Collections.Generic;

namespace PrireNor.Render.JQuery.Model.Request.Context
{
    /// <summary>
    /// Subclasses create their typed RequestContext in the constructor and fill it in Build(), so
    /// Build() relies on that context already existing.
    /// </summary>
    public abstract class AbstractContextBuilder
    {
        private RequestContext _context;
        /// <summary>
        /// The caller's dictionary itself, not a copy, so changes made here are seen by the caller.
        /// </summary>
        protected Dictionary<string, object> _contextValues;

        /// <summary>
        /// Builds this instance.
        /// </summary>
        public abstract void Build();

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractContextBuilder"/> class.
        /// </summary>
        /// <param name="contextValues">The context values.</param>
        public AbstractContextBuilder(Dictionary<string, object> contextValues)
        {
            // Stored without a null check; builders that index it will throw on null.
            this._contextValues = contextValues;
        }

        /// <summary>
        /// Gets or sets the resquest context.
        /// </summary>
        /// <value>The resquest context.</value>
        public RequestContext RequestContext
        {
            get { return _context; }
            protected set { _context = value; }
        }
    }
}
