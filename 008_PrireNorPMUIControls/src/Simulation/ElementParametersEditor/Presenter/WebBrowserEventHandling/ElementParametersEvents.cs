/*
 * Turns calls from a hosted page's script into .NET events for the element parameters editor.
 * ComVisible lets COM callers, such as script in a web browser control, reach its public methods.
 * Each of those methods raises one event on this object. ChangeParameterType first deserializes a
 * JSON list of parameter groups into a selector model, and ResizeWindow packs its two integers
 * into a Size. The singleton registration means every resolver shares one instance and its
 * subscribers.
 */
using System;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.PresentationModel;
using Newtonsoft.Json;
using System.Drawing;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.WebBrowserEventHandling
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ElementParametersEvents : IElementParametersEvents
	{

		#region Events

		public event System.EventHandler OpenResourcesEditorClicked;
		public event System.EventHandler CancelButtonClicked;
		public event System.EventHandler AcceptButtonClicked;
		/// <summary>
		/// Event raised when change parameter type click
		/// </summary>
		public event System.EventHandler<ItemEventArgs<ParameterTypeSelectorModel>> ChangeParameterTypeClicked;
		public event EventHandler<ItemEventArgs<Size>> ResizingWindow;

		#endregion Events

		#region Methods

		/// <summary>
		/// Change the parameter type.
		/// </summary>
		/// <param name="parameterName">The parameter name.</param>
		/// <param name="validDataTypes">The valid data types.</param>
		/// <param name="selectedDataType">The selected data type.</param>
		public void ChangeParameterType(string parameterName, string validDataTypes, string selectedDataType)
		{
			//Converter params
			ParameterTypeSelectorModel selectorModel = new ParameterTypeSelectorModel();
			// validDataTypes must be a JSON array of parameter group objects. Malformed JSON makes
			// Json.NET throw here, before any event is raised, and the JSON literal null leaves
			// ParameterTypes null.
			selectorModel.ParameterTypes = JsonConvert.DeserializeObject<System.Collections.Generic.List<ParameterGroupTexts>>(validDataTypes);
			selectorModel.ParameterName = parameterName;
			selectorModel.SelectedParameterType = selectedDataType;

			ItemEventArgs<ParameterTypeSelectorModel> eventArgs = new ItemEventArgs<ParameterTypeSelectorModel>();
			eventArgs.Item = selectorModel;
			// The sender passed on is this object, not the page that made the call.
			OnChangeParameterType(this, eventArgs);
		}

		/// <summary>
		/// Open the model resources editor.
		/// </summary>
		public void OpenResourcesEditor()
		{
			// Subscribers get no data beyond the sender; a new empty EventArgs is passed.
			this.OnOpenResourcesEditor(this, new EventArgs());
		}

		/// <summary>
		/// Cancel the parameter editors.
		/// </summary>
		public void CancelParametersEditor()
		{
			this.OnCancelParametersEditor(this, new EventArgs());
		}

		/// <summary>
		/// Accept the parameters editor.
		/// </summary>
		public void AcceptParametersEditor()
		{
			this.OnAcceptParametersEditor(this, new EventArgs());
		}

		/// <summary>
		/// Width and height arrive as separate integers; for example, 800 and 600 reach subscribers
		/// as Size(800, 600).
		/// </summary>
		public void ResizeWindow(int width, int height)
		{
			// Unlike the other events, this one is raised inline rather than through a protected
			// trigger method. With no subscriber, the resize request is dropped without error.
			if(this.ResizingWindow != null)
			{
				this.ResizingWindow(this, new ItemEventArgs<Size>(new Size(width, height)));
			}
		}

		#endregion

		#region Event Triggers

		/// <summary>
		/// Raises the change parameter type.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The <see cref="ItemEventArgs&lt;ParameterTypeSelectorModel&gt;"/> instance containing the event data.</param>
		protected void OnChangeParameterType(object sender, ItemEventArgs<ParameterTypeSelectorModel> args)
		{
			// The null check stops a NullReferenceException when nothing has subscribed; the call
			// then does nothing.
			if (ChangeParameterTypeClicked != null)
			{
				ChangeParameterTypeClicked(sender, args);
			}
		}

		/// <summary>
		/// Same pattern as the other triggers. It is protected, so a subclass can raise the event
		/// too.
		/// </summary>
		protected void OnOpenResourcesEditor(object sender, System.EventArgs args)
		{
			if (OpenResourcesEditorClicked != null)
			{
				OpenResourcesEditorClicked(sender, args);
			}
		}

		protected void OnCancelParametersEditor(object sender, System.EventArgs args)
		{
			if (CancelButtonClicked != null)
			{
				CancelButtonClicked(sender, args);
			}
		}

		protected void OnAcceptParametersEditor(object sender, System.EventArgs args)
		{
			if (AcceptButtonClicked != null)
			{
				AcceptButtonClicked(sender, args);
			}
		}

		#endregion Event Triggers
	}
}
