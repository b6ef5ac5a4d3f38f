// Stand-in for Crainiate ERM4's overview (Crainiate.ERM4.Navigation; not served by any registry): a
// WinForms control that draws its diagram's shapes and lines scaled to its own Zoom, lets its render
// add a frame afterwards, and scrolls the diagram to the clicked point.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Crainiate.ERM4.Navigation
{
    public class OverviewRender
    {
        /// <summary>Draws the diagram's elements at the zoom given (percent) and then the post-render step.</summary>
        public virtual void Render(Graphics graphics, Diagram diagram, float zoom)
        {
            if (diagram != null)
            {
                GraphicsState state = graphics.Save();
                graphics.ScaleTransform(zoom / 100f, zoom / 100f);
                diagram.RenderElements(graphics);
                graphics.Restore(state);
            }
            GraphicsState post = graphics.Save();
            graphics.ScaleTransform(zoom / 100f, zoom / 100f);
            OnPostRender(graphics);
            graphics.Restore(post);
        }

        /// <summary>Custom painting after the overview and its shapes are drawn, in diagram units.</summary>
        protected virtual void OnPostRender(Graphics graphics) { }
    }

    public class Overview : Control
    {
        private Diagram _diagram;
        private OverviewRender _render = new OverviewRender();
        private float _zoom = 10f;

        public Overview()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            BackColor = Color.White;
        }

        public virtual Diagram Diagram
        {
            get { return _diagram; }
            set { _diagram = value; Invalidate(); }
        }

        /// <summary>Zoom in percent at which the diagram is drawn here.</summary>
        public float Zoom
        {
            get { return _zoom; }
            set { if (value > 0) { _zoom = value; Invalidate(); } }
        }

        public Size DiagramSize { get; set; }

        /// <summary>The colour around the diagram's page.</summary>
        public Color WorkspaceColor { get { return BackColor; } set { BackColor = value; } }

        public void SetRender(OverviewRender render) { _render = render ?? new OverviewRender(); Invalidate(); }

        /// <summary>The clicked point in diagram units.</summary>
        public PointF PointToDiagram(MouseEventArgs e) { return new PointF(e.X * 100f / _zoom, e.Y * 100f / _zoom); }

        /// <summary>Scrolls the diagram so the clicked point is at its top left.</summary>
        public virtual void PositionDiagram(MouseEventArgs e)
        {
            if (_diagram == null) return;
            PointF p = PointToDiagram(e);
            _diagram.AutoScrollPosition = new Point((int)(p.X * _diagram.Zoom / 100f), (int)(p.Y * _diagram.Zoom / 100f));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            _render.Render(e.Graphics, _diagram, _zoom);
        }
    }
}
