/*
 * Exposes string-based methods to COM callers and turns each call into a .NET event for the
 * resources editor. Each public method builds the event data from its arguments and raises one
 * event through a matching protected helper. ChangeParameterType deserializes a JSON list of
 * parameter groups and sends it, with the parameter name and selected type, as a
 * ParameterTypeSelectorModel. SelectCalendar forwards only non-empty ids, while
 * OpenCalendarsEditor and UpdateModelResources raise events that carry no data.
 */
using System;
using System.Runtime.InteropServices;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.PresentationModel;
using Newtonsoft.Json;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.Presenter.WebBrowserEventHandling
{
    /// <summary>
    /// ComVisible(true) makes this class's public members visible to COM, so they can be called
    /// from outside .NET code with plain string arguments.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    [ComVisible(true)]
    public class ResourcesEvents : IResourcesEvents
    {
        #region Events

        #region Calendars Elements Events

        /// <summary>
        /// Occurs when [open calendars editor event].
        /// </summary>
        public event EventHandler OpenCalendarsEditorEvent;

        /// <summary>
        /// Occurs when [calendar selected].
        /// </summary>
        public event EventHandler<ItemEventArgs<string>> CalendarSelected;

        #endregion

        #region Type Selector Events

        /// <summary>
        /// Occurs when [change parameter type].
        /// </summary>
        public event EventHandler<ItemEventArgs<ParameterTypeSelectorModel>> ChangeParameterTypeEvent;

        /// <summary>
        /// Occurs when [update model resources event].
        /// </summary>
        public event EventHandler UpdateModelResourcesEvent;

        #endregion

        #endregion

        #region Public Methods

        #region Type Selectors Events Methods

        /// <summary>
        /// Changes the type of the parameter.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="validDataTypes">The valid data types.</param>
        /// <param name="selectedDataType">Type of the selected data.</param>
        public void ChangeParameterType(string parameterName, string validDataTypes, string selectedDataType)
        {
            // validDataTypes must be a JSON array of ParameterGroupTexts. Malformed JSON makes
            // JsonConvert throw before any event is raised, and the JSON literal null gives a null
            // list.
            var parameterTypes = JsonConvert.DeserializeObject<System.Collections.Generic.List<ParameterGroupTexts>>(validDataTypes);
            var typeSelectorPresentationModel = new ParameterTypeSelectorModel
                                                    {
                                                        ParameterTypes = parameterTypes,
                                                        ParameterName = parameterName,
                                                        SelectedParameterType = selectedDataType
                                                    };
            var itemEventArgs = new ItemEventArgs<ParameterTypeSelectorModel>
                                    {
                                        Item = typeSelectorPresentationModel
                                    };
            // Subscribers receive the assembled model in ItemEventArgs.Item, with this object as
            // the sender.
            OnChangeParameterType(this, itemEventArgs);
        }

        #endregion

        #region Calendar Selector Events Methods

        /// <summary>
        /// Selects the calendar.
        /// </summary>
        /// <param name="calendarId">The calendar id.</param>
        public void SelectCalendar(string calendarId)
        {
            // Null or empty ids are dropped silently, so CalendarSelected subscribers never see an
            // empty id.
            if (!string.IsNullOrEmpty(calendarId))
            {
                OnCalendarSelected(this, new ItemEventArgs<string>(calendarId));
            }
        }

        /// <summary>
        /// Opens the calendars editor.
        /// </summary>
        public void OpenCalendarsEditor()
        {
            // A fresh EventArgs is passed because this event carries no data beyond the
            // notification itself.
            OnOpenCalendarsEditor(this, new System.EventArgs());
        }

        #endregion

        /// <summary>
        /// Updates the model resources.
        /// </summary>
        public void UpdateModelResources()
        {
            OnUpdateModelResources(this, new System.EventArgs());
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Each On helper raises its event only when at least one handler is attached, so a call
        /// with no subscribers does nothing instead of throwing.
        /// </summary>
        protected void OnCalendarSelected(object sender, ItemEventArgs<string> itemEventArgs)
        {
            if (CalendarSelected != null)
            {
                CalendarSelected(sender, itemEventArgs);
            }
        }

        protected void OnChangeParameterType(object sender, ItemEventArgs<ParameterTypeSelectorModel> args)
        {
            if (ChangeParameterTypeEvent != null)
            {
                ChangeParameterTypeEvent(sender, args);
            }
        }

        protected void OnOpenCalendarsEditor(object sender, System.EventArgs args)
        {
            if (OpenCalendarsEditorEvent != null)
            {
                OpenCalendarsEditorEvent(sender, args);
            }
        }

        /// <summary>
        /// The sender is passed through unchanged; every public method in this class passes this.
        /// </summary>
        protected void OnUpdateModelResources(object sender, System.EventArgs args)
        {
            if (UpdateModelResourcesEvent != null)
            {
                UpdateModelResourcesEvent(sender, args);
            }
        }

        #endregion
    }
}
