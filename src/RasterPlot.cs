/*
 * Partial WinForms form whose helpers draw spike-train data onto Chart controls and switch a
 * progress bar's style, and each helper may be called from any thread. Each one checks
 * InvokeRequired and, off the UI thread, calls itself again through Invoke with the same
 * arguments, so all control changes happen on the UI thread. The point helpers add scatter points:
 * one channel's spikes per upChartprocess call on a row k+1, or paired x/y arrays into chart2. The
 * "final" helpers set axis ranges, label fonts, colour and marker style and size. The histogram
 * helpers clear a chart, rebuild one column series, choose a tick interval from the bin width and
 * add the bins.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;

namespace ToolConnect
{
    public partial class RasterPlot : Form
    {

        /// <summary>
        /// Jagged arrays, so each inner array can have its own length.
        /// </summary>
        int[][] electrodes_bursts;
        double[][] electrodes_ibi;
        double[][] bursts_times;
        double[][] bursts_durations;

        /// <summary>
        /// Designer-created controls; the helpers below change chart1, chart2 and whatever Chart or
        /// ProgressBar is passed to them.
        /// </summary>
        private Label label8;
        private TextBox textBox6;
        private Label label9;
        private TextBox textBox7;
        private Chart chart1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem openToolStripMenuItem;
        private TextBox textBox1;
        private Button button1;
        private TextBox textBox2;
        private Label label2;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripMenuItem colorToolStripMenuItem;
        private ToolStripMenuItem markerStyleToolStripMenuItem;
        private ToolStripMenuItem markerSizeToolStripMenuItem;
        private ToolStripMenuItem blackToolStripMenuItem;
        private ToolStripMenuItem redToolStripMenuItem;
        private ToolStripMenuItem blueToolStripMenuItem;
        private ToolStripMenuItem circleToolStripMenuItem;
        private ToolStripMenuItem triangleToolStripMenuItem;
        private ToolStripMenuItem starToolStripMenuItem;
        private ToolStripMenuItem squareToolStripMenuItem;
        private ToolStripMenuItem size1ToolStripMenuItem;
        private ToolStripMenuItem size2ToolStripMenuItem;
        private ToolStripMenuItem size3ToolStripMenuItem;
        private TextBox textBox3;
        private ToolStripMenuItem saveToolStripMenuItem;
        private SaveFileDialog saveFileDialog1;
        private ToolStripMenuItem exportSetupToolStripMenuItem;
        private ToolStripMenuItem autoToolStripMenuItem;
        private ToolStripMenuItem manualToolStripMenuItem;
        private Label label3;
        private TextBox textBox4;
        private Label label4;
        private TextBox textBox5;
        private BackgroundWorker backgroundWorker1;
        private ProgressBar progressBar1;
        private TextBox textBox10;
        private Label label7;
        private TextBox textBox11;
        private Label label10;
        private Label label11;
        private TextBox textBox12;
        private TextBox textBox13;
        private Label label12;
        private TextBox textBox14;
        private Label label13;
        private TextBox textBox15;
        private ToolStripMenuItem bursAnalysisToolStripMenuItem;
        private Button button8;
        private TextBox textBox20;
        private Label label22;
        private TextBox textBox19;
        private Label label21;
        private TextBox textBox18;
        private TextBox textBox17;
        private TextBox textBox16;
        private TextBox textBox21;
        private Label label19;
        private Label label18;
        private Label label17;
        private Label label16;
        private Label label25;
        private Label label24;
        private TextBox textBox22;
        private TextBox textBox23;
        private Label label23;
        private TextBox textBox24;
        private Label label15;
        private TextBox textBox25;
        private Button button9;
        private Chart bursts;
        private Chart ibi;
        private BackgroundWorker backgroundWorker2;
        private Label label14;
        private ToolStripMenuItem toolStripMenuRaster;
        private ToolStripMenuItem analysisToolStripMenuItem;
        private Label label5;
        private Label label6;
        private Label label20;
        private ToolStripMenuItem cyanToolStripMenuItem;
        private Label label26;
        private TextBox textBox8;
        private ToolStripMenuItem openToolStripMenuItem1;
        private Label label1;
        private Chart chart_isi;
        private Button button2;
        private Label label27;
        private TextBox textBox9;
        private Label label28;
        private TextBox textBox26;
        private Label label29;
        private TextBox textBox27;
        private Label label30;
        private TextBox textBox28;
        private Button button4;
        private Label label31;
        private Label label32;
        private TextBox textBox29;
        private Label label33;
        private TextBox textBox30;
        private Label label34;
        private Label label35;
        private TextBox textBox31;
        private Label label36;
        private TextBox textBox32;
        private Label label37;
        private Button button3;
        private ToolStripMenuItem splitPhasesToolStripMenuItem;
        private TextBox textBox33;
        private Label label38;
        private Button button5;
        private ProgressBar progressBar2;
        private BackgroundWorker backgroundWorker3;
        private CheckBox checkBox1;
        private TextBox textBox34;
        private Label label39;
        private Chart chart2;



        /// <summary>
        /// Adds the spikes of channel k that fall in the sample window (beginning, standing] to the
        /// chart's first series, at x in seconds (sample / fs) and y = k + 1. For example, x = {10,
        /// 50, 200, 900}, beginning = 20, standing = 500 and fs = 1000 skips 10, plots 0.05 s and
        /// 0.2 s on row k + 1, and stops at 900.
        /// </summary>
        private void upChartprocess(Chart CHART, int[] x, int k, int beginning, int standing, double fs, int number_electrodes, int dim)
        {
            if(InvokeRequired)
            {
                // Invoke blocks until the UI thread has run the call, so the caller continues only
                // after the points exist.
                Invoke(new processCHART(upChartprocess), new object[]{CHART,x,k,beginning,standing,fs,number_electrodes,dim});
            }
            else
            {
                // A channel with no spike after beginning adds no point.
                int c = 0;
                // x is read as sorted ascending; this skips every spike at or before beginning.
                while (c < x.Length && x[c] <= beginning)
                {
                    c++;
                }
                // Empty x, or every spike at or before beginning, gives no point.
                if (c == x.Length)
                    return;

                // The scan ends at the first spike past standing, so any later entry is not looked
                // at.
                while (x[c] <= standing)
                {
                    CHART.Series[0].Points.AddXY(x[c] / fs, k + 1);

                    // Without this check, a last spike still inside the window would step c past
                    // the end of x and the while test would read out of range.
                    if (c == x.Length - 1)
                        return;
                    c++;
                }

            }
        }

        /// <summary>
        /// Adds one point per element of x to chart2's first series, whatever chart is passed, with
        /// x divided by 1000 and y taken from k at the same index, so k must be at least as long as
        /// x. For example x = 2500 and k = 3 plots at (2.5, 3).
        /// </summary>
        private void upChartprocess2(Chart CHART, double[] x, double[] k, double beginning, double standing, double fs, int number_electrodes, int dim)
        {
            if (InvokeRequired)
            {
                Invoke(new processCHART2(upChartprocess2), new object[] { CHART, x, k, beginning, standing, fs, number_electrodes, dim });
            }
            else
            {
                for (int e = 0; e < x.Length; e++)
                    chart2.Series[0].Points.AddXY(x[e] / 1000, k[e]);
            }
        }


        /// <summary>
        /// Sets up a chart's axes and markers: y runs from 0 to y_max, and x runs from beginning /
        /// fs to standing / fs seconds.
        /// </summary>
        private void upChartprocessfinal2(Chart CHART, Color colorss, double y_max, double beginning, double standing, double fs,
                                        string markerstyle, int sizepointer)
        {
            if (InvokeRequired)
            {
                Invoke(new processCHARTfinal2(upChartprocessfinal2), new object[] { CHART, colorss, y_max, beginning, standing, fs,
                                                                                        markerstyle, sizepointer});
            }
            else
            {
                CHART.ChartAreas[0].AxisY.Minimum = 0;
                CHART.ChartAreas[0].AxisY.Maximum = y_max;
                // This format is replaced by "0" a few lines below, so y labels show as whole
                // numbers.
                CHART.ChartAreas[0].AxisY.LabelStyle.Format = "#,##";
                // Both branches use five y steps; only the label font differs, 6 pt for up to 60
                // channels and 14 pt above that.
                if (nr_channels <= 60)
                {
                    CHART.ChartAreas[0].AxisY.Interval = y_max / 5;
                    CHART.ChartAreas[0].AxisY.LabelStyle.Font = new Font("Microsoft Sans Serif", 6, System.Drawing.FontStyle.Regular);
                }
                else
                {
                    CHART.ChartAreas[0].AxisY.Interval = y_max / 5;
                    CHART.ChartAreas[0].AxisY.LabelStyle.Font = new Font("Microsoft Sans Serif", 14, System.Drawing.FontStyle.Regular);
                }

                CHART.ChartAreas[0].AxisY.LabelStyle.Format = "0";
                CHART.ChartAreas[0].AxisX.LabelStyle.Font = new Font("Microsoft Sans Serif", 14, System.Drawing.FontStyle.Regular);

                CHART.Series[0].Color = colorss;

                // Size 1 for choice 1 or for more than 100 channels, whatever size was chosen;
                // size 2 for choice 2; size 3 for anything else.
                if (sizepointer == 1 || nr_channels > 100)
                    CHART.Series[0].MarkerSize = 1;
                else
                    if (sizepointer == 2)
                    CHART.Series[0].MarkerSize = 2;
                else
                    CHART.Series[0].MarkerSize = 3;

                CHART.ChartAreas[0].AxisX.MajorGrid.Enabled = false;
                // Crossing at 0 places each axis line at the other axis's zero.
                CHART.ChartAreas[0].AxisX.Crossing = 0;
                CHART.ChartAreas[0].AxisY.Crossing = 0;
                CHART.ChartAreas[0].AxisY.MajorGrid.Enabled = false;

                CHART.ChartAreas[0].AxisX.Minimum = beginning / fs;
                // The cast makes this integer division. For example standing = 12000 and fs = 1000
                // gives 12 / 5 = 2 seconds between labels.
                CHART.ChartAreas[0].AxisX.Interval = (int)(standing / fs)/5;
                // Only standing is cast to int before dividing by the double fs. For example
                // standing = 12345.6 and fs = 1000 gives a maximum of 12.345.
                CHART.ChartAreas[0].AxisX.Maximum = ((int)standing / fs);

                // Windows longer than 5 seconds get whole-number x labels; shorter ones get up to
                // two decimals.
                if ((standing / fs) > 5)
                {
                    CHART.ChartAreas[0].AxisX.LabelStyle.Format = "0";
                }

                else
                {
                    CHART.ChartAreas[0].AxisX.LabelStyle.Format = "0.##";
                }   
            }
        }
        

        /// <summary>
        /// true switches the bar to the Marquee style, the endless animation for work of unknown
        /// length; false returns it to the Blocks style that shows Value.
        /// </summary>
        private void Upprogressbar_marquee(ProgressBar progressbar, bool state)
        {
            if (InvokeRequired)
            {
                Invoke(new upprogressbar_marquee(Upprogressbar_marquee), new object[] { progressbar, state });
            }
            else
            {
                if(state)
                    progressbar.Style = ProgressBarStyle.Marquee;

                else
                    progressbar.Style = ProgressBarStyle.Blocks;
            }
        }

        /// <summary>
        /// Styles chart1, whatever chart is passed, as a raster with one row per electrode. Rows
        /// run from 1 to number_electrodes, matching the k + 1 rows that upChartprocess plots.
        /// </summary>
        private void upChartprocessfinal(Chart CHART, Color colorss, int beginning, int standing, 
                                        double fs, int number_electrodes, string markerstyle, int sizepointer)
        {
            if (InvokeRequired)
            {
                Invoke(new processCHARTfinal(upChartprocessfinal), new object[] { CHART, colorss, beginning, standing, fs, number_electrodes,
                                                                                        markerstyle, sizepointer});
            }
            else
            {
                chart1.ChartAreas[0].AxisY.Minimum = 1;
                chart1.ChartAreas[0].AxisY.Maximum = number_electrodes;

                // Up to 60 channels every row is labelled. Above that the interval is
                // number_electrodes - 1, so only the first and last rows get labels; for example
                // 120 electrodes gives labels at 1 and 120.
                if (nr_channels <= 60)
                {
                    chart1.ChartAreas[0].AxisY.Interval =1;
                    chart1.ChartAreas[0].AxisY.LabelStyle.Font = new Font("Microsoft Sans Serif", 6, System.Drawing.FontStyle.Regular);
                }
                else
                {
                    chart1.ChartAreas[0].AxisY.LabelStyle.Font = new Font("Microsoft Sans Serif", 14, System.Drawing.FontStyle.Regular);
                    chart1.ChartAreas[0].AxisY.Interval = number_electrodes - 1;
                }

                chart1.ChartAreas[0].AxisY.LabelStyle.Format = "0";
                chart1.ChartAreas[0].AxisX.LabelStyle.Font = new Font("Microsoft Sans Serif", 14, System.Drawing.FontStyle.Regular);
                chart1.Series[0].Color = colorss;

                
                // Any string other than "Circle", "Square" or "Triangle" falls through to Star4.
                if (markerstyle == "Circle")
                    chart1.Series[0].MarkerStyle=MarkerStyle.Circle;
                else
                    if(markerstyle== "Square")
                        chart1.Series[0].MarkerStyle = MarkerStyle.Square;
                    else
                        if(markerstyle=="Triangle")
                            chart1.Series[0].MarkerStyle = MarkerStyle.Triangle;
                        else
                            chart1.Series[0].MarkerStyle = MarkerStyle.Star4;


                // Size 1 is used for choice 1 or for more than 100 channels; 2 for choice 2; 3 for
                // anything else.
                if (sizepointer == 1 || nr_channels > 100)
                    chart1.Series[0].MarkerSize = 1;
                else
                    if (sizepointer == 2)
                        chart1.Series[0].MarkerSize = 2;
                    else
                        chart1.Series[0].MarkerSize = 3;

                chart1.ChartAreas[0].AxisX.MajorGrid.Enabled = false;
                chart1.ChartAreas[0].AxisX.Crossing = 0;
                chart1.ChartAreas[0].AxisY.Crossing = 0;
                chart1.ChartAreas[0].AxisY.MajorGrid.Enabled = false;
                

                // Axis limits are in seconds, so sample indices are divided by fs.
                chart1.ChartAreas[0].AxisX.Minimum = beginning / fs;
                chart1.ChartAreas[0].AxisX.Interval = (standing / fs)/5;
                // Adds a thousandth of the span so that a spike exactly at standing is not drawn
                // on the edge. For example standing = 60000 and fs = 10000 gives 6 s, an interval
                // of 1.2 and a maximum of 6.006.
                chart1.ChartAreas[0].AxisX.Maximum = (standing / fs)+(standing / fs)/1000;

                // Windows longer than 5 seconds get whole-number x labels; shorter ones get up to
                // two decimals.
                if ((standing / fs) > 5)
                {
                    chart1.ChartAreas[0].AxisX.LabelStyle.Format = "0";
                }

                else
                {
                    chart1.ChartAreas[0].AxisX.LabelStyle.Format = "0.##";
                }
            }
        }

        /// <summary>
        /// Clears the chart's legends and series, then draws the IBI histogram as one column series
        /// with x from 0 to max and an automatic y maximum. x holds bin positions and y the bar
        /// heights at the same index, so y must be at least as long as x.
        /// </summary>
        private void Manage_ibi_histCHART(Chart CHART, double[] x, double[] y, double min, double max)
        {
            if (InvokeRequired)
            {
                 Invoke(new chart_ibi_hist(Manage_ibi_histCHART), new object[] { CHART,x,y, min,max});
            }
            else
            {
                CHART.Visible = true;

                CHART.ChartAreas[0].AxisX.MajorGrid.Enabled = false;
                CHART.ChartAreas[0].AxisX.Crossing = 0;
                CHART.ChartAreas[0].AxisY.Crossing = 0;
                CHART.ChartAreas[0].AxisY.MajorGrid.Enabled = false;
                // Clearing before adding means each call replaces the last histogram instead of
                // stacking a second series and legend.
                CHART.Legends.Clear();

                CHART.Legends.Add("IBI Histogram");

                CHART.Legends[0].Font = new Font("Arial", 8, System.Drawing.FontStyle.Bold);
                CHART.Legends[0].Docking = Docking.Top;
                CHART.Series.Clear();
                CHART.Series.Add("IBI Histogram");
                CHART.Series[0].ChartType = SeriesChartType.Column;

                CHART.ChartAreas[0].AxisX.Maximum = max;
                CHART.ChartAreas[0].AxisX.Minimum = 0;
                CHART.ChartAreas[0].AxisY.Minimum = 0;
                // NaN lets the chart work out the y maximum from the data.
                CHART.ChartAreas[0].AxisY.Maximum = double.NaN;
                CHART.ChartAreas[0].AxisX.LabelStyle.Format = "0";

                // Picks the widest of 3, 2 or 1 bin widths that gives at most 10 steps up to max.
                // For example ibi_bin = 100 and max = 2500 gives 2500 / 300 ≈ 8.3, so labels fall
                // every 300. max = 0 passes the first test. Past the bin-based tests, max / (max /
                // n) works out to n, up to rounding, so those tests compare 50, 40, 30, 20, 10 and
                // 5 against 10.
                if ((max / (3 * ibi_bin)) <= 10)
                    CHART.ChartAreas[0].AxisX.Interval = 3 * ibi_bin;
                else
                    if ((max / (2 * ibi_bin)) <= 10)
                        CHART.ChartAreas[0].AxisX.Interval = 2 * ibi_bin;
                    else
                        if ((max / (ibi_bin)) <=10)
                            CHART.ChartAreas[0].AxisX.Interval = ibi_bin;
                        else
                                if((max/(max/50)) <= 10)
                                    CHART.ChartAreas[0].AxisX.Interval = max/50;
                            else
                                    if((max / (max / 40)) <= 10)
                                    CHART.ChartAreas[0].AxisX.Interval = max / 40;
                                else
                                        if((max / (max / 30 )) <= 10)
                                        CHART.ChartAreas[0].AxisX.Interval = max / 30;
                                    else
                                            if((max / (max / 20)) <= 10)
                                            CHART.ChartAreas[0].AxisX.Interval = max / 20;
                                        else
                                                if((max / (max / 10)) <= 10)
                                                CHART.ChartAreas[0].AxisX.Interval = max / 10;
                                            else
                                                        if((max / (max / 5)) <= 10)
                                                        CHART.ChartAreas[0].AxisX.Interval = max / 5;
                                                    else
                                                        CHART.ChartAreas[0].AxisX.Interval = double.NaN;


                // Bars are added only after the series is re-created, since Series[0] did not
                // exist after the clear.
                for (int w = 0; w < x.Length; w++)
                    CHART.Series[0].Points.AddXY(x[w], y[w]);
            }
        }

        /// <summary>
        /// Same layout as the IBI histogram but for ISI data: x runs from min to max, the y axis is
        /// fixed to 0..1, and the legend reads "ISI Histogram". It reuses the chart_ibi_hist
        /// delegate, which fits because the parameters are the same.
        /// </summary>
        private void Manage_isi_histCHART(Chart CHART, double[] x, double[] y, double min, double max)
        {
            if (InvokeRequired)
            {
                Invoke(new chart_ibi_hist(Manage_isi_histCHART), new object[] { CHART, x, y, min, max});
            }
            else
            {
                // Tick choice follows the IBI version but uses isi_bin: the widest of 3, 2 or 1
                // bins giving at most 10 steps up to max. The interval is set on the chart area,
                // so clearing series and legends below leaves it in place.
                if ((max / (3 * isi_bin)) <= 10)
                    CHART.ChartAreas[0].AxisX.Interval = 3 * isi_bin;
                else
                    if ((max / (2 * isi_bin)) <= 10)
                        CHART.ChartAreas[0].AxisX.Interval = 2 * isi_bin;
                    else
                        if ((max / (isi_bin)) <= 10)
                            CHART.ChartAreas[0].AxisX.Interval = isi_bin;
                        else
                            if ((max / (max / 50)) <= 10)
                            CHART.ChartAreas[0].AxisX.Interval = max / 50;
                        else
                            if ((max / (max / 40)) <= 10)
                            CHART.ChartAreas[0].AxisX.Interval = max / 40;
                        else
                            if ((max / (max / 30)) <= 10)
                            CHART.ChartAreas[0].AxisX.Interval = max / 30;
                        else
                            if ((max / (max / 20)) <= 10)
                            CHART.ChartAreas[0].AxisX.Interval = max / 20;
                        else
                            if ((max / (max / 10)) <= 10)
                            CHART.ChartAreas[0].AxisX.Interval = max / 10;
                        else
                            if ((max / (max / 5)) <= 10)
                            CHART.ChartAreas[0].AxisX.Interval = max / 5;
                        else
                            CHART.ChartAreas[0].AxisX.Interval = double.NaN;

                


                CHART.Visible = true;
                CHART.Legends.Clear();
                CHART.Series.Clear();
                CHART.ChartAreas[0].AxisX.MajorGrid.Enabled = false;
                CHART.ChartAreas[0].AxisX.Crossing = 0;
                CHART.ChartAreas[0].AxisY.Crossing = 0;
                CHART.ChartAreas[0].AxisY.MajorGrid.Enabled = false;
                CHART.Legends.Add("ISI Histogram");

                CHART.Legends[0].Font = new Font("Arial", 8, System.Drawing.FontStyle.Bold);
                CHART.Legends[0].Docking = Docking.Top;
                // Setting IntervalOffset to min starts the ticks at min rather than at a multiple
                // of the interval from zero.
                CHART.ChartAreas[0].AxisX.Minimum = min;
                CHART.ChartAreas[0].AxisX.IntervalOffset = min;
                CHART.Series.Add("ISI Histogram");
                CHART.Series[0].ChartType = SeriesChartType.Column;


                CHART.ChartAreas[0].AxisX.Maximum = max;
                CHART.ChartAreas[0].AxisY.Minimum = 0;
                CHART.ChartAreas[0].AxisX.LabelStyle.Format = "0";
                // The y maximum is fixed at 1, so any bar higher than 1 is cut off at the top of
                // the plot.
                CHART.ChartAreas[0].AxisY.Maximum = 1;


                // Pairs x[w] with y[w]; y must have at least as many entries as x.
                for (int w = 0; w < x.Length; w++)
                    CHART.Series[0].Points.AddXY(x[w], y[w]);
            }
        }
    }


}
