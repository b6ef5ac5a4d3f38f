/*
 * Fills a new MetadataScopeContext for a request. Build first carries the scope, entity GUID and
 * data context over from the previous scope context, but only when that context is also a
 * MetadataScopeContext. It then lets the request values set the entity GUID: an explicit
 * h_guidentity wins, and otherwise the GUID comes from the entity of the render control's search
 * forms.
 */
using System;
using System.Collections.Generic;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;

namespace PrireNor.Render.JQuery.Model.Request.Context.ScopeContext
{
    /// <summary>
    /// Build scope context with metadata
    /// </summary>
    public class MetadataScopeContextBuilder : AbstractScopeContextBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataScopeContextBuilder" />
        /// class.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="previousContext">The previous context.</param>
        /// <param name="contextValues">The context values.</param>
        public MetadataScopeContextBuilder(Actions action, ScopeContext previousContext, Dictionary<string, object> contextValues) :
            base(action, previousContext, contextValues)
        {
            ScopeContext = new MetadataScopeContext();
        }

        /// <summary>
        /// Builds Scope Context.
        /// </summary>
        public override void Build()
        {
            MetadataScopeContext metadataScopeContext = (MetadataScopeContext) ScopeContext;
            if (PreviousScopeContext != null)
            {
                // The as cast lets any other kind of previous context through without an error; in
                // that case nothing is carried over.
                var previousMetadataScopeContext = PreviousScopeContext as MetadataScopeContext;
                if (previousMetadataScopeContext != null)
                {
                    metadataScopeContext.CurrentScope = previousMetadataScopeContext.CurrentScope;
                    metadataScopeContext.GuidEntity = previousMetadataScopeContext.GuidEntity;
                    metadataScopeContext.DataContext = previousMetadataScopeContext.DataContext;
                }
            }
            // Runs after the carry-over so that a GUID sent with the request replaces the
            // inherited one.
            if (_contextValues.ContainsKey("h_guidentity"))
            {
                metadataScopeContext.GuidEntity = new Guid(Convert.ToString(_contextValues["h_guidentity"]));
            }
            else if (_contextValues.ContainsKey("h_renderControl"))
            {
                BasicControl ctrl = (BasicControl) _contextValues["h_renderControl"];
                if (ctrl.XmlDefinition.SearchForms != null && ctrl.XmlDefinition.SearchForms.Entity != null)
                {
                    // The key is known to be absent in this branch, so Add cannot hit a duplicate.
                    // Storing it lets later readers of the same dictionary find the GUID as if the
                    // client had sent it.
                    _contextValues.Add("h_guidentity", ctrl.XmlDefinition.SearchForms.Entity);
                    metadataScopeContext.GuidEntity = new Guid(ctrl.XmlDefinition.SearchForms.Entity);
                }
            }
        }
    }
}
