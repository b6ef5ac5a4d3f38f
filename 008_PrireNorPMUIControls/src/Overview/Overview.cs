/*
 * Provides a navigation thumbnail for a Crainiate ERM4 diagram. The Overview control fits its own
 * zoom so the whole diagram shows, and recomputes it on each invalidate, scroll, resize or zoom of
 * the diagram. A left-button click or drag scrolls the diagram to centre on that spot.
 * OverviewRender then paints a dash-dot frame marking the diagram's visible area, reading the
 * diagram through the control reference set in the constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PrireNor.PM.UI.Controls.Overview {
	/// <summary>
	/// Summary description for Overview.
	/// </summary>
	public class Overview : Crainiate.ERM4.Navigation.Overview {
		#region Constructor 

		public Overview() {
			OverviewRender overviewRender = new OverviewRender();
			// Without this back reference OnPostRender has no diagram to read and draws no frame.
			overviewRender.OverviewControl = this;
			this.SetRender(overviewRender);
		}

		#endregion

		#region Inherited ens

		public override Crainiate.ERM4.Diagram Diagram {
			set {
				// Handlers are removed from the old diagram so its events stop resizing and
				// repainting this control once it is replaced.
				if (base.Diagram != null) {
					base.Diagram.Invalidated -= this.onDiagramInvalidated;
					base.Diagram.Scroll -= onDiagramInvalidated;
					base.Diagram.SizeChanged -= onDiagramInvalidated;
					base.Diagram.ZoomChanged -= onDiagramInvalidated;
				}

				base.Diagram = value;

				if (value != null) {
					base.Diagram.Invalidated += onDiagramInvalidated;
					base.Diagram.Scroll += onDiagramInvalidated;
					base.Diagram.SizeChanged += onDiagramInvalidated;
					base.Diagram.ZoomChanged += onDiagramInvalidated;
				}
			}
		}

		public override void PositionDiagram(System.Windows.Forms.MouseEventArgs e) {
			if (this.Diagram == null)
				return;

			Crainiate.ERM4.Diagram diagram = this.Diagram;
			PointF ptPoint = this.PointToDiagram(e);

			int nXPos = 0;
			int nYPos = 0;

			// Zoom is a percentage, so the clicked point is scaled to display units and half the
			// view is subtracted to centre it. For example, Zoom 200, point (300, 200) and a
			// 400x300 diagram give scroll (400, 250); negative results clamp to 0.
			float fZoomFactor = diagram.Zoom / 100f;
			nXPos = Convert.ToInt32((ptPoint.X * fZoomFactor) - (diagram.Width / 2f));
			nYPos = Convert.ToInt32((ptPoint.Y * fZoomFactor) - (diagram.Height / 2f));

			if (nXPos < 0)
				nXPos = 0;
			if (nYPos < 0)
				nYPos = 0;

			diagram.AutoScrollPosition = new Point(nXPos, nYPos);
		}

		#endregion

		#region Event Handlers

		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e) {
			base.OnMouseDown(e);

			if (Diagram != null) {
				if (e.Button == MouseButtons.Left) {
					this.PositionDiagram(e);
				}
			}
		}

		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e) {
			base.OnMouseMove(e);

			if (Diagram != null) {
				if (e.Button == MouseButtons.Left) {
					this.PositionDiagram(e);
				}
			}
		}

		void onDiagramInvalidated(object sender, EventArgs e) {
			if (!IsDisposed) {
				if (Diagram != null) {
					if (Diagram.IsDisposed == false) {
						// Sizes are scaled by 100 because Zoom is a percentage. The smaller ratio
						// fits both axes: a 200x100 control and a 1000x200 diagram give 20 and 50,
						// so Zoom becomes 20.
						float fWidth = this.Width * 100f;
						float fHeight = this.Height * 100f;

						float fZoomWidth = fWidth / Diagram.DiagramSize.Width;
						float fZoomHeigth = fHeight / Diagram.DiagramSize.Height;

						this.Zoom = (fZoomWidth < fZoomHeigth) ? fZoomWidth : fZoomHeigth;

						this.Invalidate();
					}
				}
			}
		}
		#endregion
	}

	public class OverviewRender : Crainiate.ERM4.Navigation.OverviewRender {
		#region Properties

		private Overview overviewControl = null;
		private System.Drawing.Pen pen;

		#endregion

		#region Constructor
		
		/// <summary>
		/// Default Constructor
		/// </summary>
		public OverviewRender() {
			//Create a pen for internal use
			pen = new Pen(Color.Black);
			pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets the Overview Control
		/// </summary>
		public Overview OverviewControl {
			get {
				return overviewControl;
			}
			set {
				overviewControl = value;
			}
		}
		#endregion

		#region virtual members

		/// <summary>
		/// Performs any custom painting on the overview control,
		/// after the overview and any visible shapes have been drawn. 
		/// </summary>
		protected override void OnPostRender(System.Drawing.Graphics graphics) {
			base.OnPostRender(graphics);

			if (overviewControl != null) {
				if (overviewControl.Diagram != null) {
					Rectangle r = (overviewControl.Diagram.DisplayRectangle);
					Size s = (overviewControl.Diagram.Size);

					// The inverse of the diagram's zoom turns its display offset and size back
					// into diagram units, and the negated origin gives a positive offset.
					float fZoomFactor = 100f / overviewControl.Diagram.Zoom;

					Rectangle rc = new Rectangle(
						(int)(-r.X * fZoomFactor),
						(int)(-r.Y * fZoomFactor),
						(int)(s.Width * fZoomFactor),
						(int)(s.Height * fZoomFactor)
						);
					graphics.DrawRectangle(this.pen, rc);
				}
			}
		}
		#endregion
	}
}
