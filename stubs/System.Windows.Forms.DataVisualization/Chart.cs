// Stand-in for System.Windows.Forms.DataVisualization.Charting's chart control (Mono's build throws in
// BeginInit, ChartAreas.Add and Series.Add, and lacks TitleCollection.Add(string)): only what 007's
// SimulationView and its designer call. A WinForms control that draws its chart plainly: the titles at
// the top, the legend (the series' names by their colours) on the right, and in the chart area two axes
// with a bar for each point of each Bar series (the X values down the left axis, the Y values along the
// bottom one, from 0 to the largest).
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class Chart : Control, ISupportInitialize
    {
        private static readonly Color[] Palette = { Color.SteelBlue, Color.DarkOrange, Color.SeaGreen, Color.IndianRed, Color.MediumPurple, Color.Goldenrod, Color.Teal, Color.SlateGray };

        public Chart()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
            ChartAreas = new ChartAreaCollection(this);
            Legends = new LegendCollection(this);
            Titles = new TitleCollection(this);
            Series = new SeriesCollection(this);
        }

        public ChartAreaCollection ChartAreas { get; }
        public LegendCollection Legends { get; }
        public TitleCollection Titles { get; }
        public SeriesCollection Series { get; }

        public void BeginInit() { }
        public void EndInit() { Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle area = ClientRectangle;
            area.Inflate(-4, -4);
            if (area.Width <= 0 || area.Height <= 0) return;

            // Titles, one under the other.
            using (var titleFont = new Font(Font, FontStyle.Bold))
            {
                foreach (Title title in Titles)
                {
                    SizeF size = g.MeasureString(title.Text ?? string.Empty, titleFont, area.Width);
                    g.DrawString(title.Text ?? string.Empty, titleFont, Brushes.Black, new RectangleF(area.X, area.Y, area.Width, size.Height), new StringFormat { Alignment = StringAlignment.Center });
                    area = Rectangle.FromLTRB(area.Left, area.Top + (int)Math.Ceiling(size.Height) + 2, area.Right, area.Bottom);
                }
            }

            // Legend: a swatch and the name of each series.
            if (Legends.Count > 0 && Series.Count > 0)
            {
                int width = (int)Math.Ceiling(Series.Max(s => g.MeasureString(s.Name ?? string.Empty, Font).Width)) + 20;
                width = Math.Min(width, area.Width / 2);
                int y = area.Top;
                for (int i = 0; i < Series.Count; i++)
                {
                    using (var brush = new SolidBrush(ColorOf(i)))
                        g.FillRectangle(brush, area.Right - width, y + 3, 10, 10);
                    g.DrawString(Series[i].Name ?? string.Empty, Font, Brushes.Black, new RectangleF(area.Right - width + 14, y, width - 14, Font.Height));
                    y += Font.Height + 4;
                }
                area = Rectangle.FromLTRB(area.Left, area.Top, area.Right - width - 6, area.Bottom);
            }
            if (ChartAreas.Count == 0 || area.Width < 20 || area.Height < 20) return;

            // Axes: the X values on the left one, the Y values on the bottom one.
            var points = Series.SelectMany((s, i) => s.Points.Select(p => new { p, i })).ToArray();
            double max = points.Length == 0 ? 0 : points.Max(x => x.p.YValues[0]);
            if (max <= 0) max = 1;
            double minX = points.Length == 0 ? 0 : points.Min(x => x.p.XValue) - 1;
            double maxX = points.Length == 0 ? 1 : points.Max(x => x.p.XValue) + 1;
            string maxText = max.ToString("0.##");
            int left = area.Left + (int)Math.Ceiling(g.MeasureString(maxX.ToString("0.##"), Font).Width) + 4;
            int bottom = area.Bottom - Font.Height - 4;
            var plot = Rectangle.FromLTRB(left, area.Top + 2, area.Right - (int)Math.Ceiling(g.MeasureString(maxText, Font).Width / 2) - 2, bottom);
            if (plot.Width <= 0 || plot.Height <= 0) return;
            g.DrawLine(Pens.Black, plot.Left, plot.Top, plot.Left, plot.Bottom);
            g.DrawLine(Pens.Black, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
            g.DrawString("0", Font, Brushes.Black, plot.Left - 3, plot.Bottom + 2);
            g.DrawString(maxText, Font, Brushes.Black, plot.Right - g.MeasureString(maxText, Font).Width / 2, plot.Bottom + 2);

            // Bars: each point a bar from the left axis as long as its Y value, centred on its X value.
            float step = (float)(plot.Height / (maxX - minX));
            float thickness = Math.Max(2f, step * 0.6f);
            foreach (var x in points)
            {
                float centre = plot.Bottom - (float)((x.p.XValue - minX) * step);
                float length = (float)(Math.Max(0, x.p.YValues[0]) / max * plot.Width);
                using (var brush = new SolidBrush(ColorOf(x.i)))
                    g.FillRectangle(brush, plot.Left + 1, centre - thickness / 2, length, thickness);
                string label = x.p.XValue.ToString("0.##");
                g.DrawString(label, Font, Brushes.Black, plot.Left - g.MeasureString(label, Font).Width - 2, centre - Font.Height / 2f);
            }
        }

        private static Color ColorOf(int index) => Palette[index % Palette.Length];
    }

    public enum SeriesChartType
    {
        Bar
    }

    public class ChartArea
    {
        public string Name { get; set; }
    }

    public class Legend
    {
        public string Name { get; set; }
    }

    public class Title
    {
        public Title() { }
        public Title(string text) { Text = text; }
        public string Text { get; set; }
    }

    public class Series
    {
        public Series() { Points = new DataPointCollection(); }
        public Series(string name) : this() { Name = name; }
        public string Name { get; set; }
        public string ToolTip { get; set; }
        public SeriesChartType ChartType { get; set; }
        public DataPointCollection Points { get; }
    }

    public class DataPoint
    {
        public double XValue { get; set; }
        public double[] YValues { get; set; }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        /// <summary>Adds a point and gives its index.</summary>
        public int AddXY(double xValue, double yValue)
        {
            Add(new DataPoint { XValue = xValue, YValues = new[] { yValue } });
            return Count - 1;
        }
    }

    /// <summary>A chart's list of items: a change redraws the chart.</summary>
    public abstract class ChartElementCollection<T> : Collection<T>
    {
        private readonly Chart _chart;
        internal ChartElementCollection(Chart chart) { _chart = chart; }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); _chart.Invalidate(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); _chart.Invalidate(); }
        protected override void ClearItems() { base.ClearItems(); _chart.Invalidate(); }
        protected override void SetItem(int index, T item) { base.SetItem(index, item); _chart.Invalidate(); }
    }

    public class ChartAreaCollection : ChartElementCollection<ChartArea> { internal ChartAreaCollection(Chart chart) : base(chart) { } }

    public class LegendCollection : ChartElementCollection<Legend> { internal LegendCollection(Chart chart) : base(chart) { } }

    public class TitleCollection : ChartElementCollection<Title>
    {
        internal TitleCollection(Chart chart) : base(chart) { }

        /// <summary>Adds a title of the given text.</summary>
        public Title Add(string text)
        {
            var title = new Title(text);
            Add(title);
            return title;
        }
    }

    public class SeriesCollection : ChartElementCollection<Series>
    {
        internal SeriesCollection(Chart chart) : base(chart) { }

        /// <summary>Adds a series of the given name; names are unique.</summary>
        public Series Add(string name)
        {
            if (this.Any(s => s.Name == name)) throw new ArgumentException("A series named '" + name + "' is already in the chart.", nameof(name));
            var series = new Series(name);
            Add(series);
            return series;
        }
    }
}
