#region Using directives
using System;
using System.Linq;

using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;

using Crainiate.ERM4;

using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Shapes20.Markers;
#endregion

namespace PrireNor.PM.UI.Shapes20 
{
	[Serializable]
	public class DataObjectShape : FlowObjectShape, ISerializable, ICloneable, PrireNor.PM.UI.Routing.IRoutingGroup
	{
		#region Properties

		private PrireNor.PM.BusinessEntities.BPMN20.DataObject _bpmnElement = null;

		// Marker shown when the data object is a collection
		private PrireNor.PM.UI.Shapes20.Markers.CollectionMarker _collectionMarker;
		#endregion

		/// <summary>
		/// Create a data object shape with a specified element
		/// </summary>
		/// <param name="bpmnElement">Element to use for this inbstance</param>
		/// <seealso cref="DataObject"/>
		public DataObjectShape(PrireNor.PM.BusinessEntities.BPMN20.DataObject bpmnElement) 
			: base(bpmnElement)
		{
		}

		/// <summary>
		/// Create an object shape with a specified element type
		/// </summary>
		/// <param name="bpmnElementType">Type of the element for this instance</param>
		/// <seealso cref="ElementType"/>
		public DataObjectShape(ElementDescriptor bpmnElementType) : base (bpmnElementType) { }

		/// <summary>
		/// Serialization constructor
		/// </summary>
		protected DataObjectShape(SerializationInfo info, StreamingContext context) : base(info, context) { }

		/// <summary>
		/// Create an data object shape from another data object shape instance
		/// </summary>
		/// <param name="prototype">Graphical element to clone</param>
		/// <seealso cref="DataObjectShape"/>
		public DataObjectShape(DataObjectShape prototype) : base(prototype) { }
		#region FlowObjectShape Members

		/// <summary>
		/// Gets or Sets the BPMN element for the current instance
		/// </summary>
		/// <value>
		/// PrireNor.PM.BusinessEntities.BPMN20.DataObject objects or derivates
		/// </value>
		/// <seealso cref="GraphicalElementBase"/>
		public override PrireNor.PM.BusinessEntities.BPMN20.GraphicalElementBase BpmnElement
		{
			get { return _bpmnElement; }
			set
			{
				// A value that is not a DataObject, including null, leaves the field null and then
				// throws, so the previous element is not kept.
				_bpmnElement = value as PrireNor.PM.BusinessEntities.BPMN20.DataObject;
				if (_bpmnElement == null)
				{
					throw new System.ArgumentException("The value for DataObjectShape.BpmnElement must be a valid BPMN.DataObject element.", "value");
				}
			}
		}

		/// <summary>
		/// Init additional markers for the shape
		/// </summary>
		public override void SetUpMarkers()
		{
			base.SetUpMarkers();

			// The marker is created only in OnConfigureElement, so before that only the base
			// markers are laid out.
			if(_collectionMarker != null)
			{
				// Centres the marker on the bottom edge: width 40 and marker width 10 give x = 20
				// - 5 = 15; height 50 and marker height 8 give y = 42.
				this._collectionMarker.Location = new PointF(this.Width * 0.5f - _collectionMarker.Width * 0.5f, this.Height - this._collectionMarker.Height);
				this._collectionMarker.Visible = this._bpmnElement.IsCollection;
			}
		}
		#endregion

		#region IElement Members

		/// <summary>
		/// Create and initialize the shape context information
		/// </summary>
		protected override void OnConfigureElement()
		{
			//Ensure that there is a label present
			if (this.Label == null)
				this.Label = new TextLabel(String.Empty);
			
			//Off by default
			this.Label.Visible = false;

			// The marker is in Markers before base configuration runs.
			_collectionMarker = new CollectionMarker();
			this.Markers.Add(_collectionMarker);


			base.OnConfigureElement();

			// With only an element type there may be no element yet, so the size limits stay as
			// they are.
			if (_bpmnElement != null)
			{				
				//Set the min and max size
				MinimumSize = _bpmnElement.MinimumSize;
				MaximumSize = _bpmnElement.MaximumSize;
			}

			// Can scale
			AllowScale = true;
			// Width and height can be scaled independently.
			KeepAspect = false;
			Opacity = 150;

			PrireNor.PM.BusinessEntities.BPMN20.DataObject _dataObject = this.BpmnElement as PrireNor.PM.BusinessEntities.BPMN20.DataObject;
			if (_dataObject != null)
			{
				// With no display name, Text keeps its current value.
				if (_dataObject.DisplayName != null)
				{
					string _display = _dataObject.DisplayName;
					// Example: "Order" with state "Approved" gives "Order [Approved]"; a null or
					// empty state name adds no brackets.
					if (_dataObject.DataState != null && !String.IsNullOrEmpty(_dataObject.DataState.DisplayName))
						_display += String.Format(" [{0}]", _dataObject.DataState.DisplayName);

					Text = _display;
				}
			}
		}

		#region Paths

		//Handles the path update event for changes in the size of the shape including exports
		protected override void UpdatePath()
		{
			GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

			int foldLength = 10;

			// Each AddLine joins the previous end point, so the outline runs top edge, left side,
			// bottom, right side up to the cut corner, then the fold's inner edges; CloseFigure
			// returns to the cut corner.
			path.AddLine(base.Width - foldLength, 0, 0, 0);
			path.AddLine(0, base.Height, base.Width, base.Height);
			path.AddLine(base.Width, foldLength, base.Width - foldLength, 0);
			path.AddLine(base.Width - foldLength, foldLength, base.Width , foldLength );
			path.CloseFigure();

			SetPath(path);
		}

		#endregion
		#endregion

		#region BpmnShape Members

		/// <summary>
		/// Checks to see if the passed in ElementType is valid for this particular class
		/// </summary>
		/// <param name="bpnmElementType">Element to use for this instance</param>
		/// <seealso cref="ElementType"/>
		/// <returns>
		/// Returns a boolean indicating if the element can be used with this shape type
		/// </returns>
		protected override bool ValidateBpmnElementType(PrireNor.PM.BusinessEntities.BPMN20.ElementDescriptor bpnmElementType)
		{
			//Check it
			if (bpnmElementType.Type == PrireNor.PM.BusinessEntities.BPMN20.ElementType.DataObject)
			{
				//valid
				return true;
			}

			return false;
		}
		#endregion

		#region ISerializable Members

		/// <summary>
		/// Populates the serialization data for the shape
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// This class writes no fields of its own; the marker is rebuilt on configuration.
			base.GetObjectData(info, context);
		}
		#endregion

		#region ICloneable Members

		/// <summary>
		/// Creates a copy of the instance
		/// </summary>
		/// <returns>
		/// An instance of the DataObjectShape class
		/// </returns>
		public override object Clone()
		{
			return new DataObjectShape(this);
		}
		#endregion

		#region IDisposable Members

		public override void Dispose()
		{
			base.Dispose();

			_bpmnElement = null;

			if(_collectionMarker != null)
			{
				_collectionMarker.Dispose();
				_collectionMarker = null;
			}
		}
		#endregion
	}
}
