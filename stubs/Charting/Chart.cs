// Stand-in for System.Windows.Forms.DataVisualization.Charting, whose Mono build is an empty shell
// that throws. A plain renderer: it keeps the chart areas, series and points that the program gives
// it and paints them (axes with limits and titles, points, lines, columns, areas, legend entries),
// on screen, into a Graphics (Printing.PrintPaint) or into a picture file (SaveImage).
// Only the types and members that the program calls are here.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType { Point, Line, Column, Area }
    public enum MarkerStyle { None, Square, Circle, Diamond, Triangle, Cross, Star4, Star5, Star6, Star10 }
    public enum ChartDashStyle { NotSet, Dash, DashDot, DashDotDot, Dot, Solid }
    public enum Docking { Top, Right, Bottom, Left }
    public enum ChartImageFormat { Jpeg, Png, Bmp, Tiff, Gif, Emf }

    public class NamedCollection<T> : List<T> where T : class
    {
        private readonly Func<string, T> create;
        private readonly Func<T, string> name;
        /// <summary>Called when elements are added or cleared, so that the chart repaints.</summary>
        internal Action changed = () => { };
        internal NamedCollection(Func<string, T> create, Func<T, string> name) { this.create = create; this.name = name; }
        /// <summary>Refuses a second element of the same name, as the chart library does.</summary>
        public new T Add(T item)
        {
            if (name(item) != "" && this.Any(i => name(i) == name(item)))
                throw new ArgumentException("A chart element with the name '" + name(item) + "' already exists in the '" + GetType().Name + "'.");
            base.Add(item);
            changed();
            return item;
        }
        public new void Clear() { base.Clear(); changed(); }
        public T Add(string itemName) { return Add(create(itemName)); }
        /// <summary>
        /// A name that is not present throws InvalidOperationException from First in this stub,
        /// whereas the library's collection throws ArgumentException.
        /// </summary>
        public T this[string itemName] { get { return this.First(i => name(i) == itemName); } }
        public new T this[int index] { get { return base[index]; } set { base[index] = value; } }
    }

    public class Grid { public bool Enabled = true; }
    public class LabelStyle { public Font Font = new Font("Microsoft Sans Serif", 8F); public string Format = ""; }

    public class AxisScaleView
    {
        public bool Zoomable;
        public double ViewMinimum = double.NaN, ViewMaximum = double.NaN;
        internal bool zoomed;
        public void Zoom(double from, double to) { ViewMinimum = from; ViewMaximum = to; zoomed = true; }
        public void ZoomReset() { zoomed = false; }
    }

    public class Axis
    {
        /// <summary>
        /// Crossing is kept but never read here, so the axis always sits at the plot's left or
        /// bottom edge, unlike the library, which moves it to the crossing value.
        /// </summary>
        public double Minimum = double.NaN, Maximum = double.NaN, Interval, IntervalOffset, Crossing = double.NaN;
        public string Title = "";
        public Font TitleFont = new Font("Microsoft Sans Serif", 8F);
        public StringAlignment TitleAlignment = StringAlignment.Center;
        public Grid MajorGrid = new Grid();
        public LabelStyle LabelStyle = new LabelStyle();
        public bool IsLabelAutoFit = true;
        public AxisScaleView ScaleView = new AxisScaleView();
        internal double low = 0, high = 1;
        internal float pixelLow, pixelHigh;

        /// <summary>The value under a pixel position of the last painting.</summary>
        public double PixelPositionToValue(double position)
        {
            return low + (position - pixelLow) * (high - low) / (pixelHigh - pixelLow);
        }

        internal float ToPixel(double value)
        {
            return (float)(pixelLow + (value - low) * (pixelHigh - pixelLow) / (high - low));
        }

        internal void SetRange(IEnumerable<double> values)
        {
            List<double> list = values.Where(v => !double.IsNaN(v) && !double.IsInfinity(v)).ToList();
            // Automatic limits here are the raw data minimum (capped at 0) and maximum, whereas
            // the library rounds them out to whole intervals.
            low = !double.IsNaN(Minimum) ? Minimum : list.Count > 0 ? Math.Min(0, list.Min()) : 0;
            high = !double.IsNaN(Maximum) ? Maximum : list.Count > 0 ? list.Max() : 1;
            if (ScaleView.zoomed) { low = ScaleView.ViewMinimum; high = ScaleView.ViewMaximum; }
            if (high <= low) high = low + 1;
            ScaleView.ViewMinimum = low;
            ScaleView.ViewMaximum = high;
        }

        internal string Label(double value)
        {
            try { return value.ToString(LabelStyle.Format); } catch (FormatException) { return value.ToString("G4"); }
        }
    }

    /// <summary>
    /// These fields and ScaleView.Zoomable are never read in this stub, so the user cannot select
    /// or zoom a range with the mouse as the library allows.
    /// </summary>
    public class Cursor { public Color SelectionColor, LineColor; public bool IsUserSelectionEnabled; }

    public class ChartArea
    {
        public string Name = "";
        public Axis AxisX = new Axis(), AxisY = new Axis();
        public Cursor CursorX = new Cursor();
        public Color BorderColor = Color.Black;
        public ChartArea() { }
        public ChartArea(string name) { Name = name; }
    }

    public class DataPoint
    {
        public double XValue;
        public double[] YValues;
    }

    public class DataPointCollection : List<DataPoint>
    {
        /// <summary>Called when points are added or cleared, so that the chart repaints.</summary>
        internal Action changed = () => { };
        public DataPoint AddXY(double x, double y)
        {
            DataPoint point = new DataPoint { XValue = x, YValues = new[] { y } };
            Add(point);
            changed();
            return point;
        }
        public new void Clear() { base.Clear(); changed(); }
    }

    public class Series
    {
        public string Name = "", ChartArea = "", Legend = "", LegendText = "";
        public SeriesChartType ChartType = SeriesChartType.Column;
        public Color Color = Color.SteelBlue, MarkerBorderColor = Color.Empty;
        public MarkerStyle MarkerStyle = MarkerStyle.None;
        public int MarkerSize = 5, BorderWidth = 1;
        public ChartDashStyle BorderDashStyle = ChartDashStyle.Solid;
        public bool IsVisibleInLegend = true;
        public DataPointCollection Points = new DataPointCollection();
        public Series() { }
        public Series(string name) { Name = name; }
    }

    public class ElementPosition { public bool Auto = true; public float X, Y, Width, Height; }

    public class Legend
    {
        public string Name = "";
        public Font Font = new Font("Microsoft Sans Serif", 8F);
        public Docking Docking = Docking.Right;
        public Color BackColor = Color.White;
        public bool IsTextAutoFit = true;
        public ElementPosition Position = new ElementPosition();
        public Legend() { }
        public Legend(string name) { Name = name; }
    }

    public class PrintingManager
    {
        private readonly Chart chart;
        internal PrintingManager(Chart chart) { this.chart = chart; }
        public void PrintPaint(Graphics graphics, Rectangle position) { chart.Draw(graphics, position); }
    }

    public class Chart : Control, ISupportInitialize
    {
        public NamedCollection<ChartArea> ChartAreas = new NamedCollection<ChartArea>(n => new ChartArea(n), a => a.Name);
        public NamedCollection<Series> Series = new NamedCollection<Series>(n => new Series(n), s => s.Name);
        public NamedCollection<Legend> Legends = new NamedCollection<Legend>(n => new Legend(n), l => l.Name);
        public PrintingManager Printing;

        public Chart()
        {
            Printing = new PrintingManager(this);
            BackColor = Color.White;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            // Like the library, the chart repaints when its series or their points change.
            Series.changed = () => {
                foreach (Series series in Series)
                    series.Points.changed = Changed;
                Changed();
            };
        }

        private bool repaint_pending;

        /// <summary>One repaint on the chart's thread for a run of changes, from any thread.</summary>
        private void Changed()
        {
            if (repaint_pending || !IsHandleCreated)
                return;
            repaint_pending = true;
            BeginInvoke((Action)(() => { repaint_pending = false; Invalidate(); }));
        }

        public void BeginInit() { }
        public void EndInit() { }

        public void SaveImage(string imageFileName, ChartImageFormat format)
        {
            ImageFormat[] formats = { ImageFormat.Jpeg, ImageFormat.Png, ImageFormat.Bmp, ImageFormat.Tiff, ImageFormat.Gif, ImageFormat.Emf };
            SaveImage(imageFileName, formats[(int)format]);
        }

        public void SaveImage(string imageFileName, ImageFormat format)
        {
            using (Bitmap bitmap = new Bitmap(Math.Max(1, Width), Math.Max(1, Height))) {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    Draw(graphics, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                bitmap.Save(imageFileName, format);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e.Graphics, ClientRectangle);
        }

        internal void Draw(Graphics g, Rectangle bounds)
        {
            g.FillRectangle(new SolidBrush(BackColor), bounds);
            if (ChartAreas.Count == 0)
                return;
            // Only the first chart area is painted here; the library paints every area in the
            // collection.
            ChartArea area = ChartAreas[0];
            List<Series> shown = Series.Where(s => s.ChartArea == "" || s.ChartArea == area.Name).ToList();
            List<Series> inLegend = shown.Where(s => s.IsVisibleInLegend && Legends.Count > 0).ToList();
            Legend legend = Legends.Count > 0 ? Legends[0] : null;
            int legendHeight = legend == null ? 0 : (int)(inLegend.Count * legend.Font.GetHeight(g)) + 4;
            Font labelFontX = area.AxisX.LabelStyle.Font, labelFontY = area.AxisY.LabelStyle.Font;
            RectangleF plot = RectangleF.FromLTRB(bounds.Left + 60 + area.AxisY.TitleFont.Height, bounds.Top + 10 + legendHeight,
                bounds.Right - 20, bounds.Bottom - 20 - labelFontX.Height - area.AxisX.TitleFont.Height);
            if (plot.Width <= 1 || plot.Height <= 1)
                return;

            area.AxisX.SetRange(shown.SelectMany(s => s.Points.Select(p => p.XValue)));
            area.AxisY.SetRange(shown.SelectMany(s => s.Points.Select(p => p.YValues[0])));
            area.AxisX.pixelLow = plot.Left; area.AxisX.pixelHigh = plot.Right;
            area.AxisY.pixelLow = plot.Bottom; area.AxisY.pixelHigh = plot.Top;

            DrawAxes(g, area, plot, labelFontX, labelFontY);
            Region clip = g.Clip;
            g.SetClip(plot);
            foreach (Series series in shown)
                DrawSeries(g, area, series, plot);
            g.Clip = clip;

            if (legend != null) {
                // The legend is always a strip above the plot in this stub, whatever Docking and
                // Position say, while the library places it by those settings.
                float y = bounds.Top + 2;
                using (Brush back = new SolidBrush(legend.BackColor))
                    g.FillRectangle(back, plot.Left, y, plot.Width, legendHeight - 2);
                foreach (Series series in inLegend) {
                    using (Brush brush = new SolidBrush(series.Color))
                        g.FillRectangle(brush, plot.Left + 4, y + 3, 14, legend.Font.GetHeight(g) - 6);
                    g.DrawString(series.LegendText != "" ? series.LegendText : series.Name, legend.Font, Brushes.Black, plot.Left + 22, y);
                    y += legend.Font.GetHeight(g);
                }
            }
        }

        private static void DrawAxes(Graphics g, ChartArea area, RectangleF plot, Font labelFontX, Font labelFontY)
        {
            Axis x = area.AxisX, y = area.AxisY;
            using (Pen grid = new Pen(Color.LightGray), border = new Pen(area.BorderColor)) {
                foreach (double value in Ticks(x)) {
                    float px = x.ToPixel(value);
                    if (x.MajorGrid.Enabled) g.DrawLine(grid, px, plot.Top, px, plot.Bottom);
                    string text = x.Label(value);
                    g.DrawString(text, labelFontX, Brushes.Black, px - g.MeasureString(text, labelFontX).Width / 2, plot.Bottom + 2);
                }
                foreach (double value in Ticks(y)) {
                    float py = y.ToPixel(value);
                    if (y.MajorGrid.Enabled) g.DrawLine(grid, plot.Left, py, plot.Right, py);
                    string text = y.Label(value);
                    SizeF size = g.MeasureString(text, labelFontY);
                    g.DrawString(text, labelFontY, Brushes.Black, plot.Left - size.Width - 2, py - size.Height / 2);
                }
                g.DrawRectangle(border, plot.X, plot.Y, plot.Width, plot.Height);
            }
            StringFormat alongX = new StringFormat { Alignment = x.TitleAlignment };
            g.DrawString(x.Title, x.TitleFont, Brushes.Black,
                new RectangleF(plot.Left, plot.Bottom + labelFontX.Height + 4, plot.Width, x.TitleFont.Height + 4), alongX);
            GraphicsState state = g.Save();
            g.TranslateTransform(plot.Left - 60 - y.TitleFont.Height, plot.Bottom);
            g.RotateTransform(-90);
            g.DrawString(y.Title.Trim(), y.TitleFont, Brushes.Black, new RectangleF(0, 0, plot.Height, y.TitleFont.Height + 4),
                new StringFormat { Alignment = y.TitleAlignment });
            g.Restore(state);
        }

        private static IEnumerable<double> Ticks(Axis axis)
        {
            // Ticks are five equal steps of the range unless Interval is set, rather than the
            // rounded intervals the library picks.
            double step = axis.Interval > 0 ? axis.Interval : (axis.high - axis.low) / 5;
            if ((axis.high - axis.low) / step > 50)
                step = (axis.high - axis.low) / 50;
            for (double v = axis.low + axis.IntervalOffset; v <= axis.high + step * 1e-9; v += step)
                yield return v;
        }

        private static void DrawSeries(Graphics g, ChartArea area, Series series, RectangleF plot)
        {
            PointF[] points = series.Points.Select(p => new PointF(area.AxisX.ToPixel(p.XValue), area.AxisY.ToPixel(p.YValues[0]))).ToArray();
            if (points.Length == 0)
                return;
            using (Pen pen = new Pen(series.Color, Math.Max(1, series.BorderWidth)))
            using (Brush brush = new SolidBrush(series.Color)) {
                // Only Dash is honoured; Dot, DashDot and DashDotDot are drawn solid, unlike the
                // library.
                if (series.BorderDashStyle == ChartDashStyle.Dash) pen.DashStyle = DashStyle.Dash;
                float zero = area.AxisY.ToPixel(Math.Max(area.AxisY.low, Math.Min(area.AxisY.high, 0)));
                switch (series.ChartType) {
                    case SeriesChartType.Line:
                        if (points.Length > 1) g.DrawLines(pen, points);
                        break;
                    case SeriesChartType.Area:
                        List<PointF> outline = new List<PointF>(points);
                        outline.Add(new PointF(points.Last().X, zero));
                        outline.Add(new PointF(points.First().X, zero));
                        g.FillPolygon(brush, outline.ToArray());
                        break;
                    case SeriesChartType.Column:
                        float width = Math.Max(1, points.Length > 1 ? (points.Last().X - points.First().X) / (points.Length - 1) * 0.8f : 10);
                        foreach (PointF p in points)
                            g.FillRectangle(brush, p.X - width / 2, Math.Min(p.Y, zero), width, Math.Abs(zero - p.Y));
                        break;
                }
                if (series.ChartType == SeriesChartType.Point || series.MarkerStyle != MarkerStyle.None)
                    foreach (PointF p in points)
                        DrawMarker(g, series, p, brush);
            }
        }

        private static void DrawMarker(Graphics g, Series series, PointF p, Brush brush)
        {
            float r = Math.Max(1, series.MarkerSize) / 2f;
            // Only Square, Triangle and Star4 get their own shape; Diamond, Cross and the other
            // stars are drawn as circles here, unlike the library, and the marker border is always
            // a circle.
            switch (series.MarkerStyle) {
                case MarkerStyle.Square:
                    g.FillRectangle(brush, p.X - r, p.Y - r, 2 * r, 2 * r);
                    break;
                case MarkerStyle.Triangle:
                    g.FillPolygon(brush, new[] { new PointF(p.X, p.Y - r), new PointF(p.X - r, p.Y + r), new PointF(p.X + r, p.Y + r) });
                    break;
                case MarkerStyle.Star4:
                    g.FillPolygon(brush, new[] { new PointF(p.X, p.Y - r), new PointF(p.X + r / 3, p.Y - r / 3), new PointF(p.X + r, p.Y),
                        new PointF(p.X + r / 3, p.Y + r / 3), new PointF(p.X, p.Y + r), new PointF(p.X - r / 3, p.Y + r / 3),
                        new PointF(p.X - r, p.Y), new PointF(p.X - r / 3, p.Y - r / 3) });
                    break;
                default:
                    g.FillEllipse(brush, p.X - r, p.Y - r, 2 * r, 2 * r);
                    break;
            }
            if (series.MarkerBorderColor != Color.Empty)
                using (Pen border = new Pen(series.MarkerBorderColor))
                    g.DrawEllipse(border, p.X - r, p.Y - r, 2 * r, 2 * r);
        }
    }
}
