using PrireNor.Render.JQuery.Model.Request.Context;

namespace PrireNor.Render.JQuery.Model.Request
{
    /// <summary>
    /// Default builder for non-process contexts whose action has no dedicated builder.
    /// </summary>
    public class EntityRequestInfoBuilder : AbstractRequestInfoBuilder
    {
        
        /// <summary>
        /// Initializes a new instance of the <see cref="EntityRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">The type of context.</param>
        public EntityRequestInfoBuilder(ContextType type, Actions action) :
            base(type, action) { }

        /// <summary>
        /// Builds the request information.
        /// </summary>
        protected override void BuildRequestInfo()
        {
            //Initialize current context values
            if ( _contextValues.ContainsKey( "h_idform" ) )
            {
                // Stays null when the client sent no "h_idform"; a present null value would throw
                // on ToString().
                this.RequestInfo.IdFormRequested = _contextValues[ "h_idform" ].ToString();
            }
        }
    }
}
