using System.Drawing;
using System.Drawing.Drawing2D;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Shapes20.Markers
{
	/// <summary>
	/// EventSubProcess Marker
	/// </summary>
	public class EventSubProcessMarker : BaseMarker
	{
		/// <summary>
		/// Child marker drawn inside this one; colour changes and disposal are passed on to it.
		/// </summary>
		private EventDefinitionMarker _eventDefinitionMarker;
		private SubProcess _bpmnElement;
		private GraphicsPath _markerPath;

		/// <summary>
		/// Gets / Sets Sub Process (Corresponds to EventSubProcess)
		/// </summary>
		public SubProcess SubProcess
		{
			get
			{
				return _bpmnElement;
			}

			// Setting the sub process copies its trigger settings into the child marker, so a null
			// value throws here.
			set
			{
				_bpmnElement = value;
				_eventDefinitionMarker.IsParallelMultiple = _bpmnElement.IsParallelTriggerEvent;
				_eventDefinitionMarker.EventDefinitionType = _bpmnElement.TriggerEventType;
			}
		}

		/// <summary>
		/// Return Marker Path
		/// </summary>
		protected GraphicsPath MarkerPath
		{
			get
			{
				if (_markerPath == null)
				{
					_markerPath = CreateEventSubProcessMarker();
				}

				return _markerPath;
			}
		}

		/// <summary>
		/// Initializes an instance of EventSubProcessMarker class
		/// </summary>
		public EventSubProcessMarker()
		{
			_eventDefinitionMarker = new EventDefinitionMarker();

			// Sets the marker size
			Size = new SizeF(16f, 16f);

			// Sets the event definition marker dimension
			_eventDefinitionMarker.Size = new SizeF(20F, 20F);
			// The child marker is larger than this marker and offset by 2, so it draws past the
			// outer outline.
			_eventDefinitionMarker.Location = new PointF(2F, 2F);
		}

		/// <summary>
		/// Renders the event sub process marker
		/// </summary>
		public override void Render(Graphics graphics)
		{
			// Outline first, then the event definition marker on top.
			graphics.DrawPath(DefaultPen, MarkerPath);
			_eventDefinitionMarker.Render(graphics);
		}

		/// <summary>
		/// Return / Sets Border Color
		/// </summary>
		public override Color BorderColor
		{
			get
			{
				return base.BorderColor;
			}

			// Colour is forwarded to the child marker so both parts draw in the same colour.
			set
			{
				_eventDefinitionMarker.BorderColor = value;
				base.BorderColor = value;
			}
		}

		/// <summary>
		/// Gets / Sets Back Color
		/// </summary>
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}

			// Back colour is forwarded to the child marker as well.
			set
			{
				_eventDefinitionMarker.BackColor = value;
				base.BackColor = value;
			}
		}

		/// <summary>
		/// Creates the subprocess event marker path
		/// </summary>
		private GraphicsPath CreateEventSubProcessMarker()
		{
			// Returns the cached path when one exists, so repeated calls do not allocate new
			// paths.
			if (_markerPath != null)
			{
				return _markerPath;
			}

			var eventSubProcessPath = new GraphicsPath();
			eventSubProcessPath.FillMode = FillMode.Winding;

			// The ellipse is the marker's full size but shifted by a quarter of it, so it sits
			// below and right of the origin.
			eventSubProcessPath.AddEllipse(Width * 0.25f, Height * 0.25f, Width, Height);

			eventSubProcessPath.CloseFigure();
			return eventSubProcessPath;
		}

		/// <summary>
		/// Releases the marker resources
		/// </summary>
		public override void Dispose()
		{
			// Releases the child marker and cached path; clearing the fields makes a second call
			// do nothing for them.
			base.Dispose();
			this._bpmnElement = null;
			if (_eventDefinitionMarker != null)
			{
				_eventDefinitionMarker.Dispose();
				_eventDefinitionMarker = null;
			}

			if (_markerPath != null)
			{
				_markerPath.Dispose();
				_markerPath = null;
			}
		}
	}
}
