/*
 * A partial WinForms form that holds burst-analysis settings and result arrays, and draws burst
 * histograms and per-electrode burst rasters on charts. Drawing and control helpers check
 * InvokeRequired and, when called off the UI thread, re-enter themselves through Invoke with the
 * same arguments, so charts, labels, text boxes and progress bars are only touched on the thread
 * that owns them. Menu handlers recolor or restyle the first series of the charts, keep their
 * check marks mutually exclusive, and store the choice in colorss, sizepointer and markerstyle. On
 * load the form asks its Form_main to arrange windows, then derives a drawing width and height
 * from it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using HDF5DotNet;
using System.Windows.Forms.DataVisualization.Charting;

namespace ToolConnect
{
    public partial class RasterPlot : Form
    {
        Panel check_array = new Panel();
        TextBox temp = new TextBox();
        string address_files = "";
        string spike_files_format = "bin";

        // Burst parameters

        double[] cumulative_ibi = new double[0];
        double[] perc_spikes_intra_bursts = new double[0];
        double[] MBR = new double[0];
        double[] MBD = new double[0];
        double[] MeanIBI = new double[0];
        double MBDuration = 0;
        double[] ISI_all = new double[0];
        /// <summary>
        /// Sized 60, the same as nr_channels, so one slot per channel.
        /// </summary>
        double[] ISI_mean = new double[60];
        int[] nonsilent = new int[60];

        /// <summary>
        /// Bin widths for the histograms; BD_bin also sets the candidate X-axis tick spacing in
        /// Manage_bursts_histCHART.
        /// </summary>
        double ibi_bin = 5;
        double isi_bin = 5;
        double BD_bin = 5;
       
        float mfr = 0.1f;
        double[] mfr_all = new double[60];

        double distance = 4;
        int min_nr_spikes = 3;
        double max_ibi = 100;
        double max_isi = 100;

        /// <summary>
        /// fc is used as samples per second: the raster divides sample indices by it to get seconds
        /// and multiplies seconds by it to get sample indices.
        /// </summary>
        double fc = 10000;
        double fs = 10000;
        double samples= 60 * 100000;       // typical signal length
        int n_samples = 0;

        int nr_channels = 60;

        int[] inverse_mea_electrodes = new int[88];

        /// <summary>
        /// A fresh Form_main is created with each RasterPlot; it is public, so a caller can replace
        /// it before load, and raster_load reads its flag, size and layout methods.
        /// </summary>
        public Form_main form = new Form_main();

        /// <summary>
        /// Defaults match the initial marker choices: blue, size 2, circle.
        /// </summary>
        Color colorss = Color.Blue;
        int sizepointer = 2;
        string markerstyle = "Circle";

        int flag = 0;

        public int resolution = 300;

        /// <summary>
        /// Filled in raster_load from the Form_main size; both stay 0 until the form has loaded.
        /// </summary>
        int wid = 0;
        int heig = 0;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent creates the designer controls (chart1, chart2, menu items) that the
        /// handlers below rely on.
        /// </summary>
        public RasterPlot()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Form_main.flag picks the layout: 0 or 3 full window, 1 tiled vertically, 2 tiled
        /// horizontally; any other value skips layout but still sets wid and heig.
        /// </summary>
        private void raster_load(object sender, EventArgs e)
        {
            if (form.flag == 0 || form.flag == 3)
            {
                form.fullWindowToolStripMenuItem_CheckedChanged(form, e);
            }
            else if(form.flag == 1)
            {
                form.tileVerticallyToolStripMenuItem_Click(form, e);
            }
            else if(form.flag == 2)
            {
                form.tileHorizzontallyToolStripMenuItem_Click(form, e);
            }

            // Four fifths of the Form_main width minus 25, rounded: a width of 1000 gives 800 - 25
            // = 775; a height of 800 gives heig 728.
            wid = (int)Math.Round((4 * form.Width / 5.0) - 25);
            heig = form.Height - 72;
        }

        /// <summary>
        /// Draws a burst-duration histogram as a column series, x holding bin positions and y the
        /// counts paired by index, so y must be at least as long as x; the X axis runs from 0 to
        /// max and the Y axis tops out at y.Max(), which throws on an empty y.
        /// </summary>
        private void Manage_bursts_histCHART(Chart CHART, double[] x, double[] y, double min, double max)
        {

            if (InvokeRequired)
                Invoke(new chart_spikes_bursts_hist(Manage_bursts_histCHART), new object[] { CHART, x, y, min, max });
            else  
            {
                CHART.Visible = true;

                CHART.ChartAreas[0].AxisX.MajorGrid.Enabled = false;
                CHART.ChartAreas[0].AxisX.Crossing = 0;
                CHART.ChartAreas[0].AxisY.Crossing = 0;
                CHART.ChartAreas[0].AxisY.MajorGrid.Enabled = false;
                CHART.ChartAreas[0].AxisX.Title = "duration (ms)";
                CHART.ChartAreas[0].AxisY.Title = "# occurences";

                CHART.Legends.Clear();
                CHART.Legends.Add("Bursts Duration Histogram");
                CHART.Legends[0].Font = new System.Drawing.Font("Arial", 8, FontStyle.Bold);
                CHART.Legends[0].Docking = Docking.Top;
                CHART.Legends[0].BackColor = Color.Transparent;
       
                CHART.Series.Clear();
                CHART.Series.Add("Bursts Duration Histogram");

                CHART.Series[0].ChartType = SeriesChartType.Column;
                CHART.Series[0].MarkerSize = 8;   
      
                // NaN hands the Y minimum and interval back to the chart's automatic scaling.
                CHART.ChartAreas[0].AxisY.Minimum = Double.NaN;
                CHART.ChartAreas[0].AxisY.Interval = Double.NaN;
                CHART.ChartAreas[0].AxisY.LabelStyle.Format = "0";
                CHART.ChartAreas[0].AxisX.LabelStyle.Format = "0";
               
                CHART.ChartAreas[0].AxisX.Maximum = max;
                CHART.ChartAreas[0].AxisX.Minimum = 0;
                CHART.ChartAreas[0].AxisY.Maximum = y.Max();

                // Picks the first tick spacing that yields at most ten intervals across 0..max.
                // With BD_bin 5 and max 120, 120 / 15 = 8 so ticks fall every 15; with max 250 the
                // BD_bin multiples give 16.7, 25 and 50, and the chain falls through to max / 10 =
                // 25.
                if ((max / (3 * BD_bin)) <= 10.0)
                    CHART.ChartAreas[0].AxisX.Interval = 3 * BD_bin;
                else if ((max / (2 * BD_bin)) <= 10.0)
                    CHART.ChartAreas[0].AxisX.Interval = 2 * BD_bin;
                else if ((max / BD_bin) <= 10.0)
                    CHART.ChartAreas[0].AxisX.Interval = BD_bin;
                else if ((max / (max / 50)) <= 10.0)
                    CHART.ChartAreas[0].AxisX.Interval = max / 50;
                else if ((max / (max / 40)) <= 10.0)
                    CHART.ChartAreas[0].AxisX.Interval = max / 40;
                else if ((max / (max / 30)) <= 10.0)
                    CHART.ChartAreas[0].AxisX.Interval = max / 30;
                else if ((max / (max / 20)) <= 10.0)
                    CHART.ChartAreas[0].AxisX.Interval = max / 20;
                else if ((max / (max / 10)) <= 10.0)
                    CHART.ChartAreas[0].AxisX.Interval = max / 10;
                else if ((max / (max / 5)) <= 10.0)
                    CHART.ChartAreas[0].AxisX.Interval = max / 5;
                else
                    CHART.ChartAreas[0].AxisX.Interval = Double.NaN;

                for (int w = 0; w < x.Length; w++) 
                    CHART.Series[0].Points.AddXY(x[w], y[w]);
             
            }
        }

        /// <summary>
        /// Draws one electrode's bursts between min and max seconds: y holds burst start samples, z
        /// burst lengths in samples, spike_data spike sample indices, all expected in ascending
        /// order. Short bursts go to a column series, longer ones to an area series, and spikes
        /// inside bursts become red points at height 1.
        /// </summary>
        private void Manage_electrode_burstCHART(Chart CHART, double[] y, double[] z, int[] spike_data, double min, double max)
        {
            if (InvokeRequired)
                Invoke(new chart_electrode_burst(Manage_electrode_burstCHART), 
                    new object[] { CHART, y, z, spike_data, min, max });
            else
            {
                CHART.Visible = true;

                CHART.ChartAreas[0].AxisX.MajorGrid.Enabled = false;
                CHART.ChartAreas[0].AxisX.Crossing = 0;
                CHART.ChartAreas[0].AxisY.Crossing = 0;
                CHART.ChartAreas[0].AxisY.MajorGrid.Enabled = false;

                CHART.Legends.Clear();
                CHART.Legends.Add("Bursts Raster");
                CHART.Legends[0].Font = new System.Drawing.Font("Arial", 8, FontStyle.Bold);
                CHART.Legends[0].Docking = Docking.Top;
                CHART.Legends[0].BackColor = Color.Transparent;

                CHART.Series.Clear();
                CHART.Series.Add("Bursts Duration");
                CHART.Series[0].ChartType = SeriesChartType.Column;
                CHART.Series[0].IsVisibleInLegend = true;

                // Series 1 has an empty name and is hidden from the legend; it receives the longer
                // bursts drawn as filled areas.
                CHART.Series.Add("");
                CHART.Series[1].ChartType = SeriesChartType.Area;
                CHART.Series[1].IsVisibleInLegend = false;

                CHART.ChartAreas[0].AxisX.Title = "time [s]";
                CHART.ChartAreas[0].AxisY.Title = "";

                // The Y axis is fixed to 0..1 because every burst and spike is drawn at height 0
                // or 1.
                CHART.ChartAreas[0].AxisY.Minimum = 0;
                CHART.ChartAreas[0].AxisY.Interval = 1;
                CHART.ChartAreas[0].AxisY.Maximum = 1;
                CHART.ChartAreas[0].AxisX.Interval = max / 10;

                CHART.ChartAreas[0].AxisX.LabelStyle.Format = "0.#";

                //
                // Series[2] for spikes contained in bursts
                //
            
                CHART.Series.Add("Spikes Contained in Bursts");
                CHART.Series[2].ChartType = SeriesChartType.Point;
                CHART.Series[2].IsVisibleInLegend = true;
                CHART.Series[2].MarkerSize = 1;
                CHART.Series[2].Color = Color.Red;           
                CHART.Series[2].IsVisibleInLegend = true;
              
                // Bounds that are not multiples of 5 are moved up to the next even number: min 3
                // gives 3 + 2 - 1 = 4, min 4 gives 6, max 13 gives 14; a bound of 10 is kept as
                // is.
                if (!(min % 5 == 0))
                    CHART.ChartAreas[0].AxisX.Minimum = (int)(min + 2 - (min % 2));
                else
                    CHART.ChartAreas[0].AxisX.Minimum = (int)(min);
                if (!(max % 5 == 0))
                    CHART.ChartAreas[0].AxisX.Maximum = (int)(max + 2 - (max % 2));
                else
                    CHART.ChartAreas[0].AxisX.Maximum = (int)(max);

                
                int BURST_id = 0;
                int SPIKE_id = 0;

                // Converts the window to sample indices: min 2 s at fc 10000 gives 20000.
                int start_cut = (int)(min * fc);
                int end_cut = (int)(max * fc);
                int SPIKE_threshold = (int)(fc/1000.0f);      

                // Finds the first burst that starts inside or after the window; if none does,
                // BURST_id stays 0.
                int initial_burst = 0;
                while (initial_burst < y.Length)
                {
                    if (y[initial_burst] >= start_cut)
                    {
                        BURST_id = initial_burst;
                        break;
                    }
                    initial_burst++;
                }
                SPIKE_id = 0;

                // Walks bursts while their start lies within the window; a start of 0 also ends
                // the walk.
                while ((y[BURST_id] >= start_cut) && (y[BURST_id] <= end_cut) && (y[BURST_id] != 0))
                {
                    int BURST_initial = (int)(y[BURST_id]);
                    int BURST_final = (int)(y[BURST_id] + z[BURST_id]);
                    // SPIKE_id is not reset between bursts, so the spike pointer only moves
                    // forward and each spike is read at most once across the whole window.
                    while (spike_data[SPIKE_id] < BURST_initial) { SPIKE_id++; }
                    // Plots every spike from the burst start to its end inclusive, stopping when
                    // spike_data is used up.
                    while (spike_data[SPIKE_id] <= BURST_final)
                    {
                        CHART.Series[2].Points.AddXY(spike_data[SPIKE_id] / fc, 1.0);
                        SPIKE_id++;
                        if (SPIKE_id == spike_data.Length) { break; }
                    }
                    // Bursts shorter than a thousandth of the window (integer division) go to the
                    // column series: a 0..60 s window at 10 kHz spans 600000 samples, so bursts
                    // under 600 samples (60 ms) are drawn as columns.
                    int init = 1;
                    if (((BURST_final - BURST_initial) < (end_cut - start_cut)/1000))
                        init = 0;

                    // Four points trace 0 to 1 at the start, across, then back to 0 at the end,
                    // outlining the burst as a box.
                    CHART.Series[init].Points.AddXY(BURST_initial / fc, 0.0);
                    CHART.Series[init].Points.AddXY(BURST_initial / fc, 1.0);
                    CHART.Series[init].Points.AddXY(BURST_final / fc, 1.0);
                    CHART.Series[init].Points.AddXY(BURST_final / fc, 0.0);
       
                    BURST_id++;
                }
            }
        }

        /// <summary>
        /// Sets visibility before text; this overload differs from the two-argument one by also
        /// changing Visible.
        /// </summary>
        private void updatetextbox(string newText, TextBox textbox, bool state)
        {
            if (InvokeRequired)
                Invoke(new updateTextboxstate(updatetextbox), new object[] { newText, textbox, state });
            else
            {
                textbox.Visible = state;
                textbox.Text = newText;
                
            }
        }

        /// <summary>
        /// Overload of upLabel that sets text and visibility together; the two-argument form below
        /// only changes Visible.
        /// </summary>
        private void upLabel(Label lab, bool state, string text)
        {
            if (InvokeRequired)
                Invoke(new uplabel2(upLabel), new object[] { lab, state, text });
            else
            {
                lab.Text = text;
                lab.Visible = state;

            }
        }

        private void updatetextbox2(TextBox textbox, bool state)
        {
            if (InvokeRequired)
                Invoke(new update_textbox(updatetextbox2), new object[] { textbox, state });
            else
                textbox.Visible = state;
        }

        private void upChart(Chart CHART, bool state)
        {
            if (InvokeRequired)
                Invoke(new updateCHART(upChart), new object[] { CHART, state });
            else
                CHART.Visible = state;
        }

        private void upLabel(Label lab, bool state)
        {
            if (InvokeRequired)
                Invoke(new uplabel(upLabel), new object[] { lab, state });
            else
                lab.Visible = state;
        }

 

        /// <summary>
        /// Text-only variant that leaves Visible unchanged.
        /// </summary>
        private void updatetextbox(string newText, TextBox textbox)
        {
            if (InvokeRequired)
                Invoke(new updateTextbox(updatetextbox), new object[] { newText, textbox });
            else
                textbox.Text = newText;
        }

        /// <summary>
        /// ProgressBar.Value throws ArgumentOutOfRangeException if step lies outside the bar's
        /// Minimum..Maximum.
        /// </summary>
        private void updateProgressbar(int step, ProgressBar progressbar)
        {
            if (InvokeRequired)
                Invoke(new updateprogressbar(updateProgressbar), new object[] { step, progressbar });
            else
                progressbar.Value = step;
        }

        /// <summary>
        /// Each color handler recolors only Series[0] of chart1 and chart2, skipping a chart with
        /// no series, and stores the color in colorss; the four color items are unchecked except
        /// the chosen one.
        /// </summary>
        private void blackToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(chart1.Series.Count > 0)
                chart1.Series[0].Color = Color.Black;
            if(chart2.Series.Count > 0)
                chart2.Series[0].Color = Color.Black;
            colorss = Color.Black;

            redToolStripMenuItem.Checked = false;
            blackToolStripMenuItem.Checked = true;
            blueToolStripMenuItem.Checked = false;
            cyanToolStripMenuItem.Checked = false;
        }

        private void redToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(chart1.Series.Count > 0)
                chart1.Series[0].Color = Color.Red;
            if(chart2.Series.Count > 0)
                chart2.Series[0].Color = Color.Red;
            colorss = Color.Red;

            redToolStripMenuItem.Checked = true;
            blackToolStripMenuItem.Checked = false;
            blueToolStripMenuItem.Checked = false;
            cyanToolStripMenuItem.Checked = false;
        }

        private void blueToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(chart1.Series.Count > 0)
                chart1.Series[0].Color = Color.Blue;
            if(chart2.Series.Count > 0)
                chart2.Series[0].Color = Color.Blue;
            colorss = Color.Blue;
            redToolStripMenuItem.Checked = false;
            blackToolStripMenuItem.Checked = false;
            blueToolStripMenuItem.Checked = true;
            cyanToolStripMenuItem.Checked = false;
        }

        private void cyanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(chart1.Series.Count > 0)
                chart1.Series[0].Color = Color.DarkCyan;
            if(chart2.Series.Count > 0)
                chart2.Series[0].Color = Color.DarkCyan;
            colorss = Color.DarkCyan;
            redToolStripMenuItem.Checked = false;
            blackToolStripMenuItem.Checked = false;
            blueToolStripMenuItem.Checked = false;
            cyanToolStripMenuItem.Checked = true;
        }

        /// <summary>
        /// The size handlers change only chart1's first series, not chart2, and record the size in
        /// sizepointer.
        /// </summary>
        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            size1ToolStripMenuItem.Checked = true;
            size2ToolStripMenuItem.Checked = false;
            size3ToolStripMenuItem.Checked = false;
            if(chart1.Series.Count > 0)
                chart1.Series[0].MarkerSize = 1;
            sizepointer = 1;
        }

        private void toolStripMenuItem3_Click(object sender, EventArgs e)
        {
            size1ToolStripMenuItem.Checked = false;
            size2ToolStripMenuItem.Checked = true;
            size3ToolStripMenuItem.Checked = false;
            if(chart1.Series.Count > 0)
                chart1.Series[0].MarkerSize = 2;
            sizepointer = 2;
        }

        private void toolStripMenuItem4_Click(object sender, EventArgs e)
        {
            size1ToolStripMenuItem.Checked = false;
            size2ToolStripMenuItem.Checked = false;
            size3ToolStripMenuItem.Checked = true;
            if(chart1.Series.Count > 0)
                chart1.Series[0].MarkerSize = 3;
            sizepointer = 3;
        }

        private void circleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            circleToolStripMenuItem.Checked = true;
            triangleToolStripMenuItem.Checked = false;
            starToolStripMenuItem.Checked = false;
            squareToolStripMenuItem.Checked = false;
            if(chart1.Series.Count > 0)
                chart1.Series[0].MarkerStyle = MarkerStyle.Circle;
            markerstyle = "Circle";
        }

        private void triangleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            circleToolStripMenuItem.Checked = false;
            triangleToolStripMenuItem.Checked = true;
            starToolStripMenuItem.Checked = false;
            squareToolStripMenuItem.Checked = false;
            if(chart1.Series.Count > 0)
                chart1.Series[0].MarkerStyle = MarkerStyle.Triangle;
            markerstyle = "Triangle";
        }

        /// <summary>
        /// The star choice uses the four-pointed Star4 marker but is stored as "Star" in
        /// markerstyle.
        /// </summary>
        private void starToolStripMenuItem_Click(object sender, EventArgs e)
        {
            circleToolStripMenuItem.Checked = false;
            triangleToolStripMenuItem.Checked = false;
            starToolStripMenuItem.Checked = true;
            squareToolStripMenuItem.Checked = false;
            if(chart1.Series.Count > 0)
                chart1.Series[0].MarkerStyle = MarkerStyle.Star4;
            markerstyle = "Star";
        }

        /// <summary>
        /// Each shape handler checks its own item, unchecks the other three, and stores the shape
        /// name in markerstyle.
        /// </summary>
        private void squareToolStripMenuItem_Click(object sender, EventArgs e)
        {
            circleToolStripMenuItem.Checked = false;
            triangleToolStripMenuItem.Checked = false;
            starToolStripMenuItem.Checked = false;
            squareToolStripMenuItem.Checked = true;
            if(chart1.Series.Count > 0)
                chart1.Series[0].MarkerStyle = MarkerStyle.Square;
            markerstyle = "Square";
        }
    }
}
