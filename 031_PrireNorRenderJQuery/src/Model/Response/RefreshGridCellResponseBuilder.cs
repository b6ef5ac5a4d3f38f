/*
 * Answers a grid-cell refresh by taking the selected grid property from the request, placing it in
 * a ResponseValueInfo, and converting its value into something sendable. Entities and processes
 * are sent as text, null and DBNull become empty, and date and time types are wrapped in a typed
 * complex value.
 */
using System;
using PrireNor.Defs.Validations;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.WFES;
using PrireNor.Render.JQuery.Model.Response.Ajax;

namespace PrireNor.Render.JQuery.Model.Response
{
    /// <summary>
    /// Refreshes the value of a grid cell
    /// </summary>
    internal class RefreshGridCellResponseBuilder : AjaxResponseBuilder
    {
        /// <summary>
        /// Set by BuildContext and read by BuildValue, which dereferences it, so BuildContext must
        /// run first.
        /// </summary>
        private ControlProperty controlProperty;

        public RefreshGridCellResponseBuilder(Model.Request.RequestInfo requestInfo)
            : base(requestInfo)
        {
        }

        protected override void BuildResponseInfo()
        {
            // The casts in BuildContext and BuildValue depend on ResponseInfo being this
            // ResponseValueInfo.
            ResponseInfo = new ResponseValueInfo();
        }

        protected override void BuildContext()
        {
            //obtiene la propiedad seleccionada de la grilla
            controlProperty = ((RefreshGridRequestInfo)this.RequestInfo).GridDataProperty;

            //asigna la propiedad en la respuesta
            ((ResponseValueInfo)ResponseInfo).ControlProperty = controlProperty;
        }

        protected override void BuildValue()
        {
            object gridValue = controlProperty.Value;

            // Entity and process objects are sent as their ToString text.
            if (gridValue is BaseEntity || gridValue is CProcess)
            {
                gridValue = gridValue.ToString();
            }

            // Runs after the entity conversion, so both null and DBNull end up as an empty string.
            if (gridValue == null || gridValue is DBNull)
            {
                gridValue = string.Empty;
            }

            //envuelve los tipos datetime en un valor complejo
            if (this.controlProperty.Type == MetadataPropertyType.DateTime ||
                this.controlProperty.Type == MetadataPropertyType.DATE ||
                this.controlProperty.Type == MetadataPropertyType.Time ||
                this.controlProperty.Type == MetadataPropertyType.DateRange)
            {
                // DateTime, DATE, Time and DateRange cells are wrapped with the keys type
                // "success", property set to the type name, and value; for example, a DATE cell
                // sends property "DATE" together with its value.
                ComplexPropertyValue propertyValue = new ComplexPropertyValue();
                propertyValue.AddProperty("type", "success");
                propertyValue.AddProperty("property", this.controlProperty.Type.ToString());
                propertyValue.AddProperty("value", gridValue);
                gridValue = propertyValue;
            }

            //asigna el valor en la respuesta
            ((ResponseValueInfo)ResponseInfo).Value = gridValue;
        }
    }
}
