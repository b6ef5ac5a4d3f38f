/*
 * Builds the AJAX response for a single property update. BuildContext takes the control property
 * from the request, which must be a PropertyRequestInfo. It stores the property both on the
 * response and in a field that BuildValue reads, so BuildContext must run before BuildValue.
 * BuildValue normalises the property value for the client, and for validation-related property
 * types it wraps the value in a structured object.
 */
using System;
using PrireNor.Defs;
using PrireNor.Defs.Validations;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.WFES;
using PrireNor.Render.JQuery.Model.Response.Ajax;

namespace PrireNor.Render.JQuery.Model.Response
{
    internal class ProcessPropertyResponseBuilder : AjaxResponseBuilder
    {
        #region Attributes - Properties

        private ControlProperty controlProperty = null;
        #endregion

        #region Constructor

        public ProcessPropertyResponseBuilder(RequestInfo requestInfo)
            : base(requestInfo)
        { }

        #endregion

        #region Implementation ResponseBuilder

        protected override void BuildResponseInfo()
        {
            ResponseInfo = new ResponseValueInfo();
        }

        protected override void BuildContext()
        {
            // The cast throws InvalidCastException for any request that is not a
            // PropertyRequestInfo.
            controlProperty = ((PropertyRequestInfo)RequestInfo).ControlProperty;
            ((ResponseValueInfo)ResponseInfo).ControlProperty = controlProperty;
        }

        protected override void BuildValue()
        {
            // Check value for entities
            object value;
            // Throws NullReferenceException if BuildContext has not yet set controlProperty.
            value = controlProperty.Value;

            // Asing value using ToStringValue for all entities
            if (value is BaseEntity || value is CProcess || value is CAPICase || value is CAPIWorkItem)
            {
                // Entity, process, case and work item objects are replaced by their ToString
                // result, so the response carries text instead of the object.
                value = value.ToString();
            }

            // Gets the value property. If value is null, setting string.Empty to value.
            if (value == null || value is System.DBNull)
            {
                // Null and DBNull both become an empty string, so the value handed on below is
                // never null.
                value = string.Empty;
            }

            // These five types mark values produced by rule actions. Every other property type
            // returns the plain normalised value.
            if (controlProperty.Type == MetadataPropertyType.Error || controlProperty.Type == MetadataPropertyType.Hint || controlProperty.Type == MetadataPropertyType.NamespacedErrors || controlProperty.Type == MetadataPropertyType.Valid || controlProperty.Type == MetadataPropertyType.Validation)
            {   // Comming from rules action
                // Building new ComplexPropertyValue to return a structured value
                ComplexPropertyValue complexValue = new ComplexPropertyValue();
                // The wrapper names the property type that produced the value. For example, a Hint
                // property with text abc yields type success, property Hint and value abc.
                complexValue.AddProperty("type", "success");
                complexValue.AddProperty("property", controlProperty.Type.ToString());
                complexValue.AddProperty("value", value);
                value = complexValue;
            }

            ((ResponseValueInfo)ResponseInfo).Value = value;
        }
        #endregion
    }
}
