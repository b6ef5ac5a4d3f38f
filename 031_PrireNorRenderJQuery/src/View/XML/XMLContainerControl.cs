/*
 * Renders a container control as XML through XMLRenderContext. When the container is visible and
 * backed by a RenderControl, it opens an element named by GetNodeName, writes the control's
 * properties, and renders each inner control in insertion order. Grid containers differ: they wrap
 * the inner controls in a Columns element, add one element per form definition, and write a Values
 * element. When the grid has no data property, those values come from a PROCESSPROPERTYVALUE model
 * request.
 */
using System.Collections.Generic;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Response;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Render.JQuery.View;
using PrireNor.Render.JQuery.View.XML;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.Render.JQuery.Model;
using System;

namespace PrireNor.Render.JQuery.View.XML
{
	internal class XMLContainerControl : XMLControl, ViewContainerControl
	{
		#region Attributes		
		/// <summary>
		/// Child controls are rendered in insertion order by RenderInnerControlXMLCode; for a grid
		/// they are written as its columns.
		/// </summary>
		private List<XMLControl> _innerControls = new List<XMLControl>();
		private List<XMLControl> _buttons = new List<XMLControl>();		
		protected List<Transitions> _transitions = new List<Transitions>();
        #endregion
		private static RenderTrace _log = new RenderTrace(typeof(XMLContainerControl));
		#region Constructors       		
		public XMLContainerControl(BasicControl jsonConrol) : base(jsonConrol)
		{
		}
		#endregion
		#region Properties
		public List<XMLControl> InnerControls
		{
			get
			{
				return _innerControls;
			}
		}

		public List<XMLControl> Buttons
		{
			get { return _buttons; }
		}

		public List<Transitions> Transitions
		{
			get { return _transitions; }
		}

		#endregion
		#region Methods 
        public string ProcessPath { get; set; }
		#region RenderViewMethod
        /// <summary>
        /// Writes a Values element holding the grid's rows. An existing data property is rendered
        /// directly. Otherwise a PROCESSPROPERTYVALUE request is built from the data property,
        /// render id and xpaths, run synchronously through a model, and its response value is
        /// rendered. The parameter shadows the inherited _jsonControl field.
        /// </summary>
        private void RenderGridValues(XMLRenderContext xmlContext, RenderControl _jsonControl) 
		{
            _log.LogParameters("Rendering Grid values");

            xmlContext.StartElement("Values");

            if (_jsonControl.GetPropertyValue("data") != null)
            {
                RenderControlPropertiesAsItems(xmlContext, _jsonControl.GetPropertyValue("data"), true);
            }
            else
            {
				AbstractRequestInfoBuilder infoBuilder = RequestBuilderFactory.GetRequestInfoBuilder(
                    ContextType.PROCESS, Actions.PROCESSPROPERTYVALUE);

                var myParameters = new Dictionary<String, Object>();
                ResponseContext responseContext = xmlContext.Model.ResponseInfo.ResponseContext;

                ControlProperty gridValuesProperty = _jsonControl.GetControlProperty("data");

                myParameters.Add("h_propertyName", gridValuesProperty);
                myParameters.Add("h_idrender", _jsonControl.GuidRender);
				// containerxpath is the nearest ancestor's xpath, while h_xpath below is this
				// control's own xpath.
				myParameters.Add("containerxpath", GetContainerXpath(_jsonControl));

			    var xpathProperty = _jsonControl.GetPropertyValue("xpath") as XPathPropertyValue;
			    string containerxpath;
			    // The xpath property may be a typed XPathPropertyValue, converted through its
			    // explicit string cast, or a plain string; any other type yields null.
			    if(xpathProperty != null)
			    {
			        containerxpath = (string)xpathProperty;
			    }
			    else
			    {
			        containerxpath = _jsonControl.GetPropertyValue("xpath") as string;
			    }

				myParameters.Add("h_xpath", containerxpath);

                // Asks for page 1 with 200 rows sorted by id, with an empty value filter.
                myParameters.Add("sort", "id");
                myParameters.Add("rows", "200");
                myParameters.Add("page", "1");
                myParameters.Add("value", string.Empty);
                var credential = xmlContext.Model.RequestInfo.Credential;
                // The request reuses the current response context and the caller's credential.
                infoBuilder.Build(myParameters, responseContext, new List<IValueTO>(), credential);

                RequestInfo requestInfo = infoBuilder.RequestInfo;
                AbstractModel model = ModelFactory.getModel(
                    ContextType.PROCESS, Actions.PROCESSPROPERTYVALUE, requestInfo);

                // ProcessRequest runs before ResponseInfo is read; the cast below throws
                // InvalidCastException if this model returns anything other than a
                // ResponseValueInfo.
                model.ProcessRequest();

                //Get response
                ResponseValueInfo responseValueInfo = (ResponseValueInfo)model.ResponseInfo;

                RenderControlPropertiesAsItems(xmlContext, responseValueInfo.Value, true);
            }
            xmlContext.EndElement();
        }

		/// <summary>
		/// Walks up the parent chain, skipping the control itself, and returns the first ancestor
		/// xpath that is not null, or null if there is none. Example: grid → panel (no xpath) →
		/// form ("/Case") returns "/Case".
		/// </summary>
		private static String GetContainerXpath(BasicControl control)
		{
			var parentControl = control.ParentControl;
			String result = null;
			while (parentControl != null)
			{
				var xpathProperty = parentControl.GetPropertyValue("xpath") as XPathPropertyValue;
				if (xpathProperty != null)
				{
					result = (string)xpathProperty;
				}
				else
				{
					result = parentControl.GetPropertyValue("xpath") as string;
				}

				if (result != null)
				{
					break;
				}

				parentControl = parentControl.ParentControl;
			}

			return result;
		}

		private static void RenderGridProperties(XMLRenderContext xmlContext,BasicControl gridControl)
		{	
			_log.LogParameters("Rendering Grid specific properties");
			foreach (var searchFormDefinition in gridControl.XmlDefinition.Forms)
            {
                // Capitalizes the form name's first letter, so "searchForm" becomes "SearchForm";
                // an empty name throws IndexOutOfRangeException.
                var nodeName = char.ToUpper(searchFormDefinition.Name[0]) + searchFormDefinition.Name.Substring(1);
                xmlContext.StartElement(nodeName);
                // WriteAttribute trims the value and omits the attribute when it is empty.
                xmlContext.WriteAttribute("IdForm", searchFormDefinition.IdForm.ToString());
                xmlContext.EndElement();
            }
		}
		
		protected void RenderInnerControlXMLCode(XMLRenderContext context)
		{
			_log.LogParameters("RenderInnerControlXMLCode");
			foreach (XMLControl control in _innerControls)
			{					
				control.Render(context);
			}
		}
		#endregion
		#region Render
		/// <summary>
		/// Render method for inner controls
		/// </summary>
		public override void Render(RenderContext context)
		{
			_log.LogParameters("Render");
			// An invisible container writes nothing, including its children.
			if (IsVisible())
			{
				XMLRenderContext xmlContext = (XMLRenderContext)context;

				// Only RenderControl-backed containers produce output; other control types render
				// nothing.
				if (_jsonControl is RenderControl)
				{
					String nodeName = GetNodeName();

					xmlContext.StartElement(nodeName);

					RenderControlProperties(xmlContext);

					// The type value is compared case-sensitively, in its ToString form, against
					// "grid".
					if (_jsonControl.GetPropertyValue("type") != null &&
						string.Compare(_jsonControl.GetPropertyValue("type").ToString(), "grid") == 0)
					{
						_log.LogParameters("Rendering Grid");
						// Grid output order inside the node element is Columns, then the form
						// elements, then Values.
						xmlContext.StartElement("Columns");
						RenderInnerControlXMLCode(xmlContext);
						xmlContext.EndElement();

						RenderGridProperties(xmlContext, _jsonControl);
                            
                        RenderGridValues(xmlContext, _jsonControl as RenderControl);
					}
					else
					{                    
						RenderInnerControlXMLCode(xmlContext);
					}
					xmlContext.EndElement();					
				}
			}
		}

		public void AddInnerControl(ViewControl innerControl)
		{
			// The cast throws InvalidCastException for a ViewControl that is not an XMLControl, so
			// only XML-engine controls can be added.
			InnerControls.Add((XMLControl)innerControl);
		}

		public void AddButton(ViewControl button)
		{
			Buttons.Add((XMLControl)button);
		}

		public void AddTransition(Transitions transitions)
		{
			Transitions.Add(transitions);
		}
		#endregion
		#endregion
	}
}
