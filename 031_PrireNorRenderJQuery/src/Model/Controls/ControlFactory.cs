/*
 * Builds control model objects from three sources: a business form, a render id plus type plus
 * XML, and a metadata RenderDefinition. XML input is deserialized into a ControlDefinition. A
 * RenderDefinition is mapped field by field into one. The render type decides through IsContainer
 * whether a ContainerControl or a plain RenderControl is made, and GetContainerControl walks
 * nested render definitions to build the whole tree.
 */
using PrireNor.Defs.Metadata;
using Prirenor.BusinessEntities.Forms;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Util;
using System;

namespace PrireNor.Render.JQuery.Model.Controls
{
    /// <summary>
    /// Gets the render controls
    /// </summary>
    public class ControlFactory
    {
        // Log
        static RenderTrace _log = new RenderTrace(typeof(ControlFactory));

        /// <summary>
        /// Gets the control based on an entity form
        /// </summary>
        /// <param name="form">Entity form</param>
        /// <returns>Page Control</returns>
        public static BasicControl GetControl(BAForm form)
        {
            _log.LogParameters("GetControl", form);
            // The form's XML is deserialized first, and the result is always a PageControl with
            // the WEBPAGE type, whatever the form holds.
            ControlDefinition definition = GetControlDefinition(form.XmlDefinition);

            ContainerControl xmlbkdFormC = new PageControl(form.Guid.ToString(), definition);
            _log.LogReturnValue("GetControl", xmlbkdFormC);
            return xmlbkdFormC;
        }

        /// <summary>
        /// Gets the control based on an render type
        /// </summary>
        /// <param name="idRender">the unique id of the render definition</param>
        /// <param name="renderType">Render type</param>
        /// <param name="xmlDefinition">definition that is serialized in xml</param>
        /// <returns>BasicControl</returns>
        public static BasicControl GetControl(string idRender, RenderType renderType, string xmlDefinition)
        {
            _log.LogParameters("GetControl", idRender, renderType, xmlDefinition);
            ControlDefinition definition = GetControlDefinition(xmlDefinition);

            BasicControl control = null;
            // Container types get a ContainerControl that can hold children; all other types get a
            // RenderControl with none.
            if (IsContainer(renderType))
            {
                control = new ContainerControl(idRender, renderType, definition);
            }
            else
            {
                control = new RenderControl(idRender, renderType, definition);
            }

            _log.LogReturnValue("GetControl", control);
            return control;
        }

        /// <summary>
        /// Gets the control based in a metadata definition
        /// </summary>
        /// <param name="render">Render definition</param>
        /// <returns>BasicControl</returns>
        public static BasicControl GetControl(RenderDefinition render)
        {
            _log.LogParameters("GetControl", render);
            BasicControl control = null;
            String renderString = render.RenderType;
            // The device words are removed before parsing. For example "fieldsettablet" becomes
            // "fieldset", which parses, ignoring case, to FIELDSET. string.Replace is
            // case-sensitive, so "Tablet" is not removed. A string that still matches no enum name
            // makes Enum.Parse throw ArgumentException.
            renderString=renderString.Replace("smartphone", "");
            renderString=renderString.Replace("tablet", "");
            RenderType renderType = (RenderType)Enum.Parse(typeof(RenderType), renderString, true);
            if (IsContainer(renderType))
            {
                control = new ContainerControl(render.Guid, renderType, GetControlDefinition(render));
            }
            else
            {
                control = new RenderControl(render.Guid, renderType, GetControlDefinition(render));
            }
            _log.LogReturnValue("GetControl", control);
            return control;
        }

        /// <summary>
        /// Unlike GetControl(RenderDefinition), this parses RenderType as given, without removing
        /// device words. It recurses into a ContainerDefinition's Renders, so the returned control
        /// is the root of a full tree with parents set by addControl.
        /// </summary>
        public static BasicControl GetContainerControl(RenderDefinition render)
        {
            _log.LogParameters("GetControl", render);
            BasicControl control = null;
            RenderType renderType = (RenderType)Enum.Parse(typeof(RenderType), render.RenderType, true);
            if (IsContainer(renderType))
            {
                control = new ContainerControl(render.Guid, renderType, GetControlDefinition(render));
                // A container render type whose definition is not a ContainerDefinition yields an
                // empty container.
                if (render is ContainerDefinition)
                {
                    foreach (var childrender in ((ContainerDefinition)render).Renders)
                    {
                        ((ContainerControl)control).addControl(GetContainerControl(childrender));
                    }
                }
            }
            else
            {
                control = new RenderControl(render.Guid, renderType, GetControlDefinition(render));
            }
            _log.LogReturnValue("GetControl", control);
            return control;
        }

        public static bool IsContainer(RenderDefinition render)
        {
            return IsContainer((RenderType)Enum.Parse(typeof(RenderType), render.RenderType, true));
        }
        /// <summary>
        /// Determines whether [a given control is a container].
        /// </summary>
        /// <param name="fieldType">Type of the field.</param>
        /// <returns>
        /// <c>true</c> if [the given control is a container] [the specified field type]; otherwise, <c>false</c>.
        /// </returns>
        static bool IsContainer(RenderType fieldType)
        {
            _log.LogParameters("IsContainer", fieldType);
            bool isContainer = false;
            // Only the types listed below are containers; any other value, including ones added to
            // RenderType later, falls through to false.
            switch (fieldType)
            {
                // New web-pages
                case RenderType.WEBPAGE:
                case RenderType.WEBPAGE_TABLET:
                case RenderType.FIELDSET:
                case RenderType.FIELDSET_TABLET:
                case RenderType.GRID:
                case RenderType.GRID_SMARTPHONE:
                case RenderType.GRID_TABLET:
                case RenderType.NAVIGATION_HOMEMENU:
                case RenderType.NAVIGATION_HOMEMENU_TABLET:
                case RenderType.SEARCH:
                case RenderType.GRIDPLACEHOLDER:
                case RenderType.TABS:
                case RenderType.RULEDESIGNER:
                case RenderType.ACCORDION:
                case RenderType.AUTOSUGGESTGRID:
                case RenderType.RADIATORLIST:
                case RenderType.LINKPARAMSCONTAINER:
                // The form controls' containers, which the jQuery view draws as containers
                case RenderType.GROUPBOX:
                case RenderType.Panel:
                case RenderType.HORIZONTAL:
                case RenderType.TAB:
                case RenderType.TABITEM:
                case RenderType.CollectionNavigator:
                case RenderType.Form:
                    isContainer = true;
                    break;
            }
            _log.LogReturnValue("IsContainer", isContainer);
            return isContainer;
        }

        /// <summary>
        /// Gets the control definition from a xml definition
        /// </summary>
        /// <param name="xml">Xml definition</param>
        /// <returns>Control definition</returns>
        public static ControlDefinition GetControlDefinition(String xml)
        {
            _log.LogParameters("GetControlDefinition", xml);
            // Deserializes the XML as a ControlDefinition and returns it as is.
            ControlDefinition definition = (ControlDefinition)SerializationUtil.DeserializeXML(typeof(ControlDefinition), xml);
            _log.LogReturnValue("GetControlDefinition", definition);
            return definition;
        }

        /// <summary>
        /// Gets the control definition.
        /// </summary>
        /// <param name="renderDef">The render def.</param>
        /// <returns>Control definition</returns>
        public static ControlDefinition GetControlDefinition(RenderDefinition renderDef)
        {
            ControlDefinition def = new ControlDefinition();

            // Copies the metadata definition into the render-side types, which is the shape
            // BasicControl's constructor reads.
            def.MetaValue = renderDef.MetaValue;

            // Properties
            foreach (PrireNor.Defs.Metadata.ControlPropertyDefinition propDef in renderDef.Properties.Values)
            {
                // New property
                var propertyDef = new JQuery.Metadata.ControlPropertyDefinition();
                propertyDef.Async = propDef.Async;
                propertyDef.OverrideContext = propDef.OverrideContext;
                propertyDef.MetaValue = propDef.MetaValue;
                propertyDef.Name = propDef.Name;
                propertyDef.Type = propDef.Type;

                // Set parameters
                foreach (ControlPropertyDefinitionParameter parameter in propDef.Parameters)
                {
                    // New parameter
                    PrireNor.Defs.Validations.Parameter newParameter = new PrireNor.Defs.Validations.Parameter();
                    newParameter.MetaValue = parameter.MetaValue;
                    newParameter.Name = parameter.Name;
                    newParameter.StringType = parameter.Type;
                    newParameter.SaveState = parameter.SaveState;
                    propertyDef.Parameters.Add(newParameter);
                }

                def.Properties.Add(propertyDef);
            }

            // Forms
            foreach (FormPropertyDefinition formDef in renderDef.FormProperties.Values)
            {
                // New Form
                var formDefinition = new JQuery.Metadata.ControlFormDefinition();
                formDefinition.IdForm = formDef.Form;
                formDefinition.Name = formDef.Name;
                formDefinition.ValidationRule = formDef.ValidationRule;

                def.Forms.Add(formDefinition);
            }

            // Without search forms in the metadata, def.SearchForms stays unset and
            // processSearchForms adds nothing.
            if (renderDef.SearchForms != null)
            {
                var searchDefinition = new SearchFormsDefinition();
                searchDefinition.Entity = renderDef.SearchForms.Entity;
                // AllEntitySearches goes through Convert.ToBoolean before storage; the flag
                // chooses between loading all of the entity's search forms and loading only the
                // listed ids.
                searchDefinition.AllEntitySearches = Convert.ToBoolean(renderDef.SearchForms.AllEntitySearches);
                searchDefinition.DefaultSearchForm = renderDef.SearchForms.DefaultSearchForm;

                def.SearchForms = searchDefinition;
                def.SearchForms.Forms = renderDef.SearchForms.SearchForm;
            }

            // Validate container
            ContainerDefinition container = renderDef as ContainerDefinition;
            // Only container definitions carry I18n strings and only form or search form
            // definitions carry an Entity; for other definitions these fields stay unset.
            if (container != null)
            {
                def.I18n = container.I18n;
            }

            // Validate form
            FormDefinition form = renderDef as FormDefinition;
            if (form != null)
            {
                def.Entity = form.Entity;
            }

            PrireNor.Defs.Metadata.SearchFormDefinition searchForm = renderDef as PrireNor.Defs.Metadata.SearchFormDefinition;
            if (searchForm != null)
            {
                def.Entity = searchForm.Entity;
            }

            return def;
        }
    }
}
