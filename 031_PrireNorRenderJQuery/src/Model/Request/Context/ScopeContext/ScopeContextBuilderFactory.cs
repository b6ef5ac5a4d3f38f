/*
 * Picks the scope context builder for a request's context type and returns it unbuilt; the caller
 * runs Build and then reads ScopeContext. Process contexts get the case builder, entity management
 * and entity template share one entity builder, and metadata and start each have their own. Any
 * other type throws IllegalArgumentException.
 */
using System.Collections.Generic;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.Model.Request.Context.ScopeContext
{
    /// <summary>
    /// Scope Context factory. Select the apropiate Scope Context
    /// </summary>
    class ScopeContextBuilderFactory
    {
        private static RenderTrace _log = new RenderTrace(typeof(ScopeContextBuilderFactory));


        /// <summary>
        /// Gets the builder.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="action">The action.</param>
        /// <param name="previousContext">The previous context.</param>
        /// <param name="contextValues">The context values.</param>
        /// <returns></returns>
        public static AbstractScopeContextBuilder GetContext(ContextType type, Actions action, ScopeContext previousContext,
                                                    Dictionary<string, object> contextValues)
        {
            // Logging is for tracing only; the choice of builder depends on type alone, while
            // action, previous context and values are just passed on.
            _log.LogParameters("GetContext", new object[] { type, action, previousContext, contextValues });
            AbstractScopeContextBuilder context;
            switch (type)
            {
                case ContextType.PROCESS:
                    context = new CaseScopeContextBuilder(action, previousContext, contextValues);
                    break;

                // Both entity context types fall through to the same builder, so they produce the
                // same kind of context.
                case ContextType.ENTITYMANAGEMENT:
                case ContextType.ENTITYTEMPLATE:
                    context = new EntityScopeContextBuilder(action, previousContext, contextValues);
                    break;

                case ContextType.METADATA:
                    context = new MetadataScopeContextBuilder(action, previousContext, contextValues);
                    break;

                case ContextType.START:
                    context = new StartScopeContextBuilder(action, previousContext, contextValues);
                    break;


                // Unlisted enum values are rejected here, so the method never returns a null
                // builder.
                default:
                    throw new IllegalArgumentException("Invalid context type");
            }

            _log.LogReturnValue("getContext", context);

            return context;
        }
    }
}
