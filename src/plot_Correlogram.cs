using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace ToolConnect
{
    public partial class plot_Correlogram : Form
    {
        /// <summary>
        /// Set by the Electrodes Format menu to 60, 120, 240, 4096 or 0 (Others).
        /// textBox3_TextChanged maps it to a grid size of 64, 144, 256 or 4096 cells, and forces
        /// 4096 when the folder holds more than 1100 files. With 0 the grid size is the file count
        /// itself, which only draws a layout when that count is 64 or 144.
        /// </summary>
        private Int32 format_electrodes = 60;
        /// <summary>
        /// Lag step parsed from textBox4 in DoWork. It scales the lag array and, in ManageChart,
        /// the default X range, so a bin of 0.5 with 101 samples gives lags from -25 to 25.
        /// </summary>
        private double bin_size;
        /// <summary>
        /// Set to 1 when the box that filled textBox1 is unchecked while another stays checked, so
        /// that the next checked box goes to textBox1 instead of textBox2; it is cleared as soon as
        /// it is used.
        /// </summary>
        private int control_for_check = 0;
        /// <summary>
        /// Holds the checkbox grid and the hover box temp. textBox3_TextChanged clears and refills
        /// it, and the selection handlers walk its CheckBox children to mark and unmark electrodes.
        /// </summary>
        private System.Windows.Forms.Panel check_array = new System.Windows.Forms.Panel();
        /// <summary>
        /// Electrode number of the box that last filled textBox1 by a click; on uncheck a box's
        /// Name is compared with it to decide which text box to empty.
        /// </summary>
        private int first = 0;
        /// <summary>
        /// Small text box that check_array_MouseMove moves near the cursor to show the Name of the
        /// checkbox under it.
        /// </summary>
        private System.Windows.Forms.TextBox temp = new System.Windows.Forms.TextBox();
        /// <summary>
        /// Copy of blank_map painted with one 3x3 square per electrode for the 4096 layout; picture
        /// shows it and picture_MouseClick recolours squares as electrodes are picked and dropped.
        /// </summary>
        private Bitmap electrode_map;
        /// <summary>
        /// Derived from the main form in plot_Correlogram_Load; ManageChart uses it to right-align
        /// the chart and textBox3_TextChanged uses it to size check_array.
        /// </summary>
        private int width;
        private int height;
        /// <summary>
        /// Pixel size of the last exported picture. The mouse wheel sets both to 0 on zoom in and
        /// restores old_wid and old_heig on zoom out; they are public and the resolution dialog
        /// receives this form as plot.
        /// </summary>
        public int wid = 0;
        public int heig = 0;
        /// <summary>
        /// Axis limits as text, read by ManageChart only when flag_for_axis_limits is 1. An empty
        /// string leaves that bound as computed; any other text goes through double.Parse with the
        /// current culture. They are public and AxisLimitSet receives this form as plot.
        /// </summary>
        public string x_lim_min = "";
        public string x_lim_max = "";
        public string y_lim_min = "";
        public string y_lim_max = "";
        /// <summary>
        /// Becomes 1 when ManageChart has drawn; Plot sets it to 0 before each run and Save refuses
        /// while it is 0, so a run that stops on bad input keeps Save refused even while an older
        /// chart is still on screen.
        /// </summary>
        private int flag = 0;
        /// <summary>
        /// Number of boxes picked by left click, normally 0 to 2; a pick while it is 2 clears the
        /// other boxes and counts from 1 again.
        /// </summary>
        private int flag_for_graphic_Selection = 0;
        /// <summary>
        /// 1 after the Manual axis item, 0 after Auto; chooses whether ManageChart applies the
        /// x_lim and y_lim texts.
        /// </summary>
        private int flag_for_axis_limits = 0;
        /// <summary>
        /// 1 while Hold is enabled; ManageChart then keeps earlier series instead of clearing the
        /// chart.
        /// </summary>
        private int hold_on = 0;
        /// <summary>
        /// Set by a right click and consumed by the next checkBox1_CheckedChanged that reaches the
        /// handler, which then treats that change as the start of a new pair.
        /// </summary>
        private int correlation_right_click = 0;
        /// <summary>
        /// Index of the last series present before ManageChart adds its own, so the new ones are
        /// addressed as number_Series + 1, + 2 and so on; -1 stands for an empty chart.
        /// </summary>
        private int number_Series = -1;
        /// <summary>
        /// Colour given to the series ManageChart adds; each colour menu item replaces it and
        /// recolours every existing series.
        /// </summary>
        private System.Drawing.Color coll = System.Drawing.Color.DarkCyan;
        /// <summary>
        /// Dots per inch used by save_chart; public, like wid and heig, and the resolution dialog
        /// receives this form.
        /// </summary>
        public int resolution = 300;
        /// <summary>
        /// Width picked in the Line Width menu; ManageChart draws the tail window series with line
        /// + 1.
        /// </summary>
        private int line = 1;
        private string address = "";
        /// <summary>
        /// Copy of wid and heig taken just before the manual resolution dialog opens; a zoom out
        /// with the mouse wheel puts them back.
        /// </summary>
        private int old_wid = 0;
        private int old_heig = 0;
        /// <summary>
        /// Base of the 4096 map: 256 pixels per side give a 4-pixel pitch for 64 electrodes per row
        /// and column.
        /// </summary>
        private Bitmap blank_map = new Bitmap(256, 256);
        /// <summary>
        /// Electrode numbers picked on the 4096 map for textBox1 and textBox2, computed as column +
        /// 64 * row + 1; 0 means nothing picked.
        /// </summary>
        private int aps_el1_selected = 0;
        private int aps_el2_selected = 0;
        /// <summary>
        /// Main form whose flag picks the layout call made on load and on close, and which is
        /// activated on close. It starts as a new instance and is public, so a caller can replace
        /// it before the form is shown.
        /// </summary>
        public Form_main form = new Form_main();
        /// <summary>
        /// Last text seen in textBox1 and textBox2; the TextChanged handlers use it to unmark the
        /// box that the previous text had marked.
        /// </summary>
        private string prec_el1 = "";
        private string prec_el2 = "";

        public plot_Correlogram()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each delegate has the signature of one helper below, so the helper can hand itself to
        /// Invoke and run again on the UI thread.
        /// </summary>
        public delegate void upbutton(System.Windows.Forms.Button button, bool state);
        public delegate void updateTextbox(string str, System.Windows.Forms.TextBox textbox);
        public delegate void updateprogressbar(int step, System.Windows.Forms.ProgressBar progressbar);
        public delegate void uplabel(System.Windows.Forms.Label lab, bool state);
        public delegate void upprogressbar_marquee(System.Windows.Forms.ProgressBar progressbar, bool state);

        /// <summary>
        /// Called off the UI thread, it calls itself through Invoke, which blocks until the UI
        /// thread has set the text; on the UI thread it sets it at once. The three helpers below
        /// follow the same pattern.
        /// </summary>
        private void updatetextbox(string newText, TextBox textbox)
        {
            if (InvokeRequired)
            {
                Invoke(new updateTextbox(updatetextbox), new object[] { newText, textbox });
            }
            else
            {

                textbox.Text = newText;
            }

        }

        /// <summary>
        /// On the UI thread the value is assigned directly, so a step outside the bar's
        /// Minimum..Maximum raises the ProgressBar's range exception there.
        /// </summary>
        private void updateProgressbar(int step, ProgressBar progressbar)
        {
            if (InvokeRequired)
            {
                Invoke(new updateprogressbar(updateProgressbar), new object[] { step, progressbar });
            }
            else
            {
                progressbar.Value = step;
            }

        }

        private void upLabel(Label lab, bool state)
        {
            if (InvokeRequired)
            {
                Invoke(new uplabel(upLabel), new object[] { lab, state });
            }
            else
            {
                lab.Visible = state;
            }

        }

        private void upButton(Button button, bool state)
        {
            if (InvokeRequired)
            {
                Invoke(new upbutton(upButton), new object[] { button, state });
            }
            else
            {

                button.Visible = state;
            }

        }

        public delegate void chart(System.Windows.Forms.DataVisualization.Charting.Chart CHART, double[] x, double[] y, int el1, int el2);
        /// <summary>
        /// Called by DoWork on the worker thread. Invoke re-runs it on the UI thread with the same
        /// five arguments and waits, so every chart change happens on the UI thread. t holds the
        /// lags and x the values, both of the same length; el1 and el2 only appear in the legend.
        /// </summary>
        private void ManageChart(System.Windows.Forms.DataVisualization.Charting.Chart CHART, double[] t, double[] x, int el1, int el2)
        {
            if (InvokeRequired)
            {
                Invoke(new chart(ManageChart), new object[] { CHART, t, x, el1, el2 });
            }
            else
            {
                // Marks the chart as drawn, which is what Save checks.
                flag = 1;
                // Right-aligns the chart inside the width taken from the main form, just below the
                // menu; with width 1511 and a 1500-wide chart it lands at x = 11.
                CHART.Location = new Point(width - CHART.Width, menuStrip1.Height);
                chart1.Visible = true;
                if (hold_on == 0)
                {
                    CHART.Series.Clear();
                }
                // With Hold on and three series already shown, number_Series is 2 and the new
                // series land at indices 3, 4 and so on.
                number_Series = CHART.Series.Count - 1;
                // Half the span in samples: 101 samples give 50.0 and center 50. With an odd
                // count, 2 * center + 1 equals x.Length, and the tail loops below use it as their
                // end index.
                double y = (x.Length - 1) / 2.0;
                int center = (int)Math.Round(y);

                CHART.ChartAreas[0].AxisX.MajorGrid.Enabled = false;
                // Both axes cross at zero, so the axis lines pass through lag 0 and value 0.
                CHART.ChartAreas[0].AxisX.Crossing = 0;
                CHART.ChartAreas[0].AxisY.Crossing = 0;
                CHART.ChartAreas[0].AxisY.MajorGrid.Enabled = false;
                // The cast truncates toward zero: 50 half-samples at bin 0.5 give -25..25, but at
                // bin 0.25 they give 12.5, so the axis runs -12..12 and cuts the outer points.
                CHART.ChartAreas[0].AxisX.Minimum = (int)(-y * bin_size);
                CHART.ChartAreas[0].AxisX.Maximum = (int)(y * bin_size);
                // Manual limits override the X range just set; the Y range is assigned only here,
                // so a non-empty Y text is the only way these lines change it.
                if (flag_for_axis_limits == 1)
                {
                    if (x_lim_min != "") CHART.ChartAreas[0].AxisX.Minimum = double.Parse(x_lim_min);
                    if (x_lim_max != "") CHART.ChartAreas[0].AxisX.Maximum = double.Parse(x_lim_max);
                    if (y_lim_min != "") CHART.ChartAreas[0].AxisY.Minimum = double.Parse(y_lim_min);
                    if (y_lim_max != "") CHART.ChartAreas[0].AxisY.Maximum = double.Parse(y_lim_max);
                }
                // The legend is rebuilt on every call with an empty name, bold 10 pt font, docked
                // at the top with a transparent background, which replaces the legend set up at
                // design time.
                CHART.Legends.Clear();
                CHART.Legends.Add("");
                CHART.Legends[0].Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                CHART.Legends[0].Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Top;
                CHART.Legends[0].BackColor = Color.Transparent;
                // Filtered mode removes the mean and follows whichever deviation is larger in
                // size. With mean 0.02, max 0.10 and min -0.15, the deviations are 0.08 and -0.17,
                // so the negative branch runs; equal sizes go to the positive branch.
                if (checkBox2.Checked)
                {
                    double dim_media = x.Average();
                    double dim_picco = x.Max() - dim_media;
                    double dim_picco_neg = x.Min() - dim_media;
                    if (System.Math.Abs(dim_picco_neg) > System.Math.Abs(dim_picco))
                    {
                        // Starts true and turns false when the negative peak lies between the tail
                        // windows or when its tail window holds a sample above the mean; true
                        // leads to the peak recomputation below.
                        bool control_change_PEAK = true;

                        // Worked case with 101 samples, center 50: textBox5 = 20 gives
                        // TEPEAK_sup_index 10, TEPEAK_inf_index 90 and percentage_span 10;
                        // textBox6 = 10 gives the recomputation window 45..55. Both texts go
                        // through Double.Parse with the current culture.
                        double percentage_TEW = Double.Parse(textBox5.Text);
                        int TEPEAK_inf_index = (int)(2 * center - (center * percentage_TEW / 100));
                        int TEPEAK_sup_index = (int)(center * percentage_TEW / 100);
                        int RCPEAK_sup_index = (int)(center - (center * Double.Parse(textBox6.Text) / 100));
                        int RCPEAK_inf_index = (int)(center + (center * Double.Parse(textBox6.Text) / 100));
                        int percentage_span = (int)(center * percentage_TEW / 100);
                        int position_negative_start = 0;
                        double new_value = 0;

                        string hold;
                        //COLLAUDO DEL PICCO FILTRATO
                        for (int h = 0; h < x.Length; h++)
                        {
                            // The minimum deviation was computed as x.Min() - dim_media, the same
                            // subtraction as here, so the equality holds exactly at the minimum;
                            // the loop does not stop, so the last of equal minima wins.
                            new_value = x[h] - dim_media;
                            if (new_value == dim_picco_neg) position_negative_start = h;
                        }
                        // Three cases: a peak at 10..89 keeps the first peak; at 0..9 the first 10
                        // samples are scanned; at 90..100 the scan covers 91..100.
                        if (position_negative_start >= TEPEAK_sup_index && position_negative_start < TEPEAK_inf_index)
                        {
                            control_change_PEAK = false;
                        }
                        else if (position_negative_start >= 0 && position_negative_start < TEPEAK_sup_index)
                        {
                            for (int h = 0; h < percentage_span; h++)
                            {
                                // Any sample above the mean in the left tail cancels the
                                // recomputation.
                                if (x[h] - dim_media > 0)
                                {
                                    control_change_PEAK = false;
                                    break;
                                }
                            }
                        }
                        else if (position_negative_start >= TEPEAK_inf_index && position_negative_start < 2 * center + 1)
                        {
                            // Right tail scan starts at 2 * center + 1 - percentage_span, which is
                            // 101 - 10 = 91 in the worked case.
                            for (int h = 2 * center + 1 - percentage_span; h < 2 * center + 1; h++)
                            {
                                if (x[h] - dim_media > 0)
                                {
                                    control_change_PEAK = false;
                                    break;
                                }
                            }
                        }
                        // The mean-removed values of every sample, in the colour coll.
                        add_series(CHART, "FCCH");
                        CHART.Series[number_Series + 1].ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
                        CHART.Series[number_Series + 1].Color = coll;
                        for (int i = 0; i < x.Length; i++)
                            CHART.Series[number_Series + 1].Points.AddXY(t[i], x[i] - dim_media);

                        // Two black series trace the tail windows: the left one over indices
                        // 0..TEPEAK_sup_index - 1 and the right one from TEPEAK_inf_index to 2 *
                        // center. Only the left one shows in the legend, so the window is listed
                        // once.
                        add_series(CHART, "Tail Effect Evaluation Window");
                        CHART.Series[number_Series + 2].ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
                        CHART.Series[number_Series + 2].BorderWidth = line + 1;
                        CHART.Series[number_Series + 2].Color = System.Drawing.Color.Black;

                        add_series(CHART, "");
                        CHART.Series[number_Series + 3].ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
                        CHART.Series[number_Series + 3].Color = System.Drawing.Color.Black;
                        CHART.Series[number_Series + 3].BorderWidth = line + 1;
                        CHART.Series[number_Series + 3].IsVisibleInLegend = false;

                        for (int i = 0; i < TEPEAK_sup_index; i++)
                        {
                            CHART.Series[number_Series + 2].Points.AddXY(t[i], x[i] - dim_media);
                        }
                        for (int i = TEPEAK_inf_index; i < 2 * center + 1; i++)
                        {
                            CHART.Series[number_Series + 3].Points.AddXY(t[i], x[i] - dim_media);
                        }

                        hold = "";
                        // Legend values are cut to their first 7 characters, so -0.170000001 shows
                        // as -0.1700; the text comes from ToString in the current culture.
                        if ((x[position_negative_start] - dim_media).ToString().Length > 7)
                            hold = ((x[position_negative_start] - dim_media).ToString().Substring(0, 7));
                        else
                            hold = ((x[position_negative_start] - dim_media).ToString());

                        // Black marker for the first negative peak, always drawn, whether or not a
                        // new peak follows.
                        add_series(CHART, "");
                        CHART.Series[number_Series + 4].LegendText = "Not Filtered Peak:" + hold;
                        CHART.Series[number_Series + 4].ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Point;
                        // A peak at lag 0 is placed at 0.000001 instead of exactly 0; every peak
                        // marker below does the same.
                        if (t[position_negative_start] == 0) CHART.Series[number_Series + 4].Points.AddXY(0.000001, x[position_negative_start] - dim_media);
                        else CHART.Series[number_Series + 4].Points.AddXY(t[position_negative_start], x[position_negative_start] - dim_media);
                        CHART.Series[number_Series + 4].Color = System.Drawing.Color.Black;
                        CHART.Series[number_Series + 4].MarkerSize = 9;
                        CHART.Series[number_Series + 4].MarkerBorderColor = System.Drawing.Color.Black;

                        if (control_change_PEAK)
                        {
                            // center_value starts at 0 and the >= test lets later ties win, so the
                            // new peak is the last sample of largest distance from the window
                            // mean.
                            double center_value = 0.0, new_value_peak = 0.0;
                            int newpeak_position = 0;
                            double media_new_peak = 0;
                            add_series(CHART, "Peak Recomputation Window");
                            CHART.Series[number_Series + 5].ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
                            // The window includes both ends: 45..55 in the worked case is 11
                            // samples, which is also the divisor on the next line.
                            for (int q = RCPEAK_sup_index; q < RCPEAK_inf_index + 1; q++)
                            {
                                media_new_peak += x[q];
                            }
                            media_new_peak /= RCPEAK_inf_index + 1 - RCPEAK_sup_index;
                            for (int i = RCPEAK_sup_index; i < RCPEAK_inf_index + 1; i++)
                            {
                                new_value_peak = x[i] - media_new_peak;
                                // The drawn window points stay relative to the whole-series mean
                                // dim_media, while the peak is judged against the window mean
                                // media_new_peak.
                                CHART.Series[number_Series + 5].Points.AddXY(t[i], x[i] - dim_media);
                                if (System.Math.Abs(new_value_peak) >= System.Math.Abs(center_value))
                                {
                                    center_value = new_value_peak;
                                    newpeak_position = i;
                                }
                            }
                            CHART.Series[number_Series + 5].Color = System.Drawing.Color.Blue;

                            string new_peak_hold = "";
                            // The sign of the new peak against the window mean picks the link
                            // label in the legend.
                            if ((x[newpeak_position] - media_new_peak) > 0) new_peak_hold = "Excitatory lnik";
                            else new_peak_hold = "Inhibitory link";
                            if ((x[newpeak_position] - media_new_peak).ToString().Length > 7) hold = ((x[newpeak_position] - media_new_peak).ToString().Substring(0, 7));
                            else hold = ((x[newpeak_position] - media_new_peak).ToString());
                            add_series(CHART, "New Peak(" + new_peak_hold + "):" + hold);
                            CHART.Series[number_Series + 6].ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Point;
                            if (t[newpeak_position] == 0) CHART.Series[number_Series + 6].Points.AddXY(0.000001, x[newpeak_position] - dim_media);
                            else CHART.Series[number_Series + 6].Points.AddXY(t[newpeak_position], x[newpeak_position] - dim_media);
                            CHART.Series[number_Series + 6].Color = System.Drawing.Color.Blue;
                            CHART.Series[number_Series + 6].MarkerBorderColor = System.Drawing.Color.Black;
                            CHART.Series[number_Series + 6].MarkerSize = 9;
                            // Dashed black line at the window mean, shifted by dim_media like the
                            // other points, drawn between the lags of the two window ends.
                            add_series(CHART, "Recomputation Window mean value");
                            CHART.Series[number_Series + 7].ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
                            CHART.Series[number_Series + 7].Points.AddXY(t[RCPEAK_sup_index], media_new_peak - dim_media);
                            CHART.Series[number_Series + 7].Points.AddXY(t[RCPEAK_inf_index], media_new_peak - dim_media);
                            CHART.Series[number_Series + 7].Color = System.Drawing.Color.Black;
                            CHART.Series[number_Series + 7].BorderDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dash;
                            CHART.Series[number_Series + 7].BorderWidth = 2;
                            CHART.Series[number_Series + 7].IsVisibleInLegend = true;
                        }
                    }
                    else
                    {
                        // Positive branch: the peak is the last sample whose deviation equals the
                        // largest one, found by the same exact-equality test as the negative
                        // branch.
                        add_series(CHART, "FCCH");
                        CHART.Series[number_Series + 1].ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
                        int position = 0;
                        double value = 0;
                        double center_value = 0;
                        for (int i = 0; i < x.Length; i++)
                        {
                            value = x[i] - dim_media;
                            if (value == dim_picco)
                            {
                                position = i;
                                center_value = value;
                            }
                            CHART.Series[number_Series + 1].Points.AddXY(t[i], value);
                        }
                        CHART.Series[number_Series + 1].Color = System.Drawing.Color.Orchid;
                        string hold = "";
                        if ((x[position] - dim_media).ToString().Length > 7)
                            hold = ((x[position] - dim_media).ToString().Substring(0, 7));
                        else
                            hold = ((x[position] - dim_media).ToString());
                        add_series(CHART, "Peak Value (Excitatory link):" + hold);
                        CHART.Series[number_Series + 2].ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Point;
                        if (t[position] == 0) CHART.Series[number_Series + 2].Points.AddXY(0.000001, center_value);
                        else CHART.Series[number_Series + 2].Points.AddXY(t[position], center_value);
                        CHART.Series[number_Series + 2].MarkerSize = 9;
                        CHART.Series[number_Series + 2].MarkerBorderColor = System.Drawing.Color.Black;
                        // Line and marker both end up in coll, replacing the Orchid set above.
                        CHART.Series[number_Series + 1].Color = coll;
                        CHART.Series[number_Series + 2].Color = coll;
                        CHART.Series[number_Series + 1].MarkerSize = 1;
                    }
                }
                else
                {
                    // Raw mode: number_Series is stepped first, so the data series sits at
                    // number_Series and its marker at number_Series + 1.
                    double center_value = 0.0;
                    int position = 0;
                    number_Series++;
                    add_series(CHART, el1.ToString() + " vs " + el2.ToString() + " NCCH (Cross-Correlogram");
                    CHART.Series[number_Series].ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
                    double xi = 0.0;
                    for (int i = 0; i < x.Length; i++)
                    {
                        xi = x[i];
                        // The search starts from 0 and takes the first strictly highest value, so
                        // if no value is above 0, position stays 0 and the marker goes on the
                        // first sample.
                        if (xi > center_value)
                        {
                            center_value = xi;
                            position = i;
                        }
                        CHART.Series[number_Series].Points.AddXY(t[i], xi);
                    }
                    string hold = "";
                    if (x[position].ToString().Length > 7)
                        hold = (x[position].ToString().Substring(0, 7));
                    else
                        hold = x[position].ToString();

                    add_series(CHART, "Peak Value (Excitatory link):" + hold);
                    CHART.Series[number_Series + 1].ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Point;
                    if (t[position] == 0) CHART.Series[number_Series + 1].Points.AddXY(0.000001, x[position]);
                    else CHART.Series[number_Series + 1].Points.AddXY(t[position], x[position]);
                    CHART.Series[number_Series + 1].MarkerSize = 9;
                    CHART.Series[number_Series + 1].MarkerBorderColor = System.Drawing.Color.Black;
                    CHART.Series[number_Series].Color = coll;
                    CHART.Series[number_Series + 1].Color = coll;
                    CHART.Series[number_Series].MarkerSize = 1;
                }
            }

        }


        /// <summary>
        /// Adds a series to CHART under a name of its own, so that held plots can repeat what the
        /// legend shows; the legend shows text.
        /// </summary>
        private static void add_series(System.Windows.Forms.DataVisualization.Charting.Chart CHART, string text)
        {
            CHART.Series.Add("Series" + (CHART.Series.Count + 1)).LegendText = text;
        }

        private void plot_Correlogram_Load(object sender, EventArgs e)
        {

            // Branches on the main form's flag: 0 or 3, 1 and 2 each call a different main-form
            // menu handler; other values call none.
            if (form.flag == 0 || form.flag == 3)
            {
                form.fullWindowToolStripMenuItem_CheckedChanged(form, e);
            }
            else if (form.flag == 1)
            {
                form.tileVerticallyToolStripMenuItem_Click(form, e);
            }
            else if (form.flag == 2)
            {
                form.tileHorizzontallyToolStripMenuItem_Click(form, e);
            }
            // With a 1920 x 1080 main form, width is 1536 - 25 = 1511 and height is 1008; both are
            // read later by ManageChart and textBox3_TextChanged.
            width = (int)Math.Round((4.0 * form.Width / 5.0 - 25));
            height = (form.Height - 72);

        }

        private void plot_Correlogram_FormClosed(object sender, FormClosedEventArgs e)
        {
            Dispose();
            if (backgroundWorker1.IsBusy)
                backgroundWorker1.CancelAsync();
            // Same flag branching as on load, then the main form is activated.
            Form_main form_main = form;
            if (form.flag == 0 || form.flag == 3)
            {
                form.fullWindowToolStripMenuItem_CheckedChanged(form, e);
            }
            else if (form.flag == 1)
            {
                form.tileVerticallyToolStripMenuItem_Click(form, e);
            }
            else if (form.flag == 2)
            {
                form.tileHorizzontallyToolStripMenuItem_Click(form, e);
            }
            form_main.Activate();
        }

        /// <summary>
        /// Plot needs a folder in textBox3 and both electrodes; while the worker is busy a press
        /// does nothing.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            this.SuspendLayout();
            if (textBox3.Text != "")
            {
                if (!backgroundWorker1.IsBusy)
                {
                    this.ResumeLayout();
                    if (textBox1.Text != "" && textBox2.Text != "")
                    {
                        // The chart counts as undrawn until ManageChart sets flag back to 1.
                        flag = 0;
                        // Subscribed once, however often Plot is pressed.
                        chart1.MouseWheel -= new System.Windows.Forms.MouseEventHandler(chart1_MouseWheel);
                        chart1.MouseWheel += new System.Windows.Forms.MouseEventHandler(chart1_MouseWheel);
                        backgroundWorker1.RunWorkerAsync();
                    }
                    else
                    {
                        MessageBox.Show(
                                "You must indicate the electrodes to consider for the plot",
                                "Electrodes not indicated", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
            else
            {
                MessageBox.Show(
                            "You must choose a folder data: use Open Folder from the menu",
                            "Folder Selection Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // DoWork reads the text boxes directly and shows its messages from the worker thread;
            // each return ends the run without plotting.
            address = textBox3.Text;
            string[] corre_files = Directory.GetFiles(address);
            int i = 0;
            try
            {
                i = Int32.Parse(textBox1.Text);
            }
            catch
            {
                MessageBox.Show(
                            "You must enter the integer index of the electrodes to plot",
                            "Electrodes digitation error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            int i2 = 0;
            try
            {
                i2 = Int32.Parse(textBox2.Text);
            }
            catch
            {
                MessageBox.Show(
                            "You must enter the integer index of the electrodes to plot",
                            "Electrodes digitation error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // The same electrode twice is refused.
            if (i == i2)
            {
                MessageBox.Show(
                            "No autocorrelogram plot",
                            "Electrodes digitation error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // Data is looked up in the file of the lower electrode, in the block headed by the
            // higher one: electrodes 12 and 5 read block 12 from the file of 5.
            int prec = Math.Min(i, i2);
            int prec2 = Math.Max(i, i2);
            int file_number = corre_files.Length;
            Int32[] numbers = new Int32[corre_files.Length];
            for (Int32 k = 0; k < file_number; k++)
            {
                try
                {
                    // The number after the last underscore, without extension, names each file: a
                    // file name ending "_12.txt" gives 12; a name that does not parse gives 0.
                    numbers[k] = Int32.Parse(Path.GetFileNameWithoutExtension(corre_files[k].Substring(corre_files[k].LastIndexOf("_")+1)));
                }
                catch
                {
                    numbers[k] = 0;
                }
            }
            LibraryRalmetec.add_on_function obj1 = new LibraryRalmetec.add_on_function();
            string str = "";
            try
            {
                // The index returned by obj1.find selects the file; any exception there shows the
                // not found message.
                str = corre_files[obj1.find(numbers, prec)];
            }
            
            catch
            {
                MessageBox.Show(
                                "Electrode " + prec.ToString() + "not found",
                                "Electrodes Selection Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // First pass: count lines up to the header of the wanted block, then count its
            // samples.
            FileStream fs = new FileStream(str, FileMode.Open);
            StreamReader sr = new StreamReader(fs);
            int count = 1;
            int samples = 0;
            double temp = 0;
            // The files are written with '.' decimals and parsed as such, as is the bin size.
            temp = Double.Parse(sr.ReadLine().Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
            while (temp != prec2)
            {
                count++;
                try
                {
                    temp = Double.Parse(sr.ReadLine().Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                    MessageBox.Show(
                        "Correlogram has not samples (" + prec2.ToString() + "is probably a silent one)",
                        "Electrodes Selection Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    sr.Dispose();
                    fs.Close();
                    return;
                }
            }
            // First sample line after the header; the loop below counts it and the ones after it.
            temp = Double.Parse(sr.ReadLine().Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
            // The block runs while values lie in -1..1 or have a fractional part. The first whole
            // number above 1 is the next header (an electrode number) and ends it. End of file
            // also ends it through the catch. samples is 0 when a header directly follows another.
            while (Math.Abs(temp) <= 1.0 || temp != Math.Truncate(temp))
            {
                samples++;
                try
                {
                    temp = Double.Parse(sr.ReadLine().Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                    break;
                }

            }
            double[] arr_corr = new double[samples];
            fs.Close();
            sr.Dispose();
            FileStream fs2 = new FileStream(str, FileMode.Open);
            StreamReader sr2 = new StreamReader(fs2);
            for (int k = 0; k < count; k++) sr2.ReadLine();
            for (int k = 0; k < samples; k++)
            {
                arr_corr[k] = Double.Parse(sr2.ReadLine().Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
            }
            fs2.Close();
            sr2.Dispose();


            double[] et = new double[samples];
            try
            {
                // The bin size is parsed after the file is read, so an empty box wastes the read
                // but still stops before plotting.
                bin_size = Double.Parse(textBox4.Text.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                MessageBox.Show(
                            "Insert the Bin Size",
                            "Bin_Size_Insert", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // Lags are centred on zero: 101 samples at bin 0.5 give -25 at k = 0, 0 at k = 50 and
            // 25 at k = 100.
            for (int k = 0; k < samples; k++) et[k] = (-(samples - 1) / 2.0 + k) * bin_size;


            // The electrodes are passed in the order typed, so the legend reads as entered even
            // though the file used is the lower one's.
            ManageChart(chart1, et, arr_corr, i, i2);



            return;
        }

        protected override void WndProc(ref Message m)
        {
            // Two specific window messages, matched by message id and parameter, are dropped here
            // and never reach the base handler; every other message goes through.
            if (m.Msg == 0x112 && m.WParam.ToInt32() == 0xF060)
                return;
            if (m.Msg == 0xA1 && (int)m.WParam == 2)
                return;
            base.WndProc(ref m);
        }

        /// <summary>
        /// Every series is recoloured, including the black window and marker series, and coll keeps
        /// the colour for later series; exactly one colour item stays checked. The colour handlers
        /// below work the same way.
        /// </summary>
        private void blueToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < chart1.Series.Count; i++)
                chart1.Series[i].Color = System.Drawing.Color.Blue;
            coll = System.Drawing.Color.Blue;
            blueToolStripMenuItem1.Checked = true;
            redToolStripMenuItem1.Checked = false;
            blackToolStripMenuItem1.Checked = false;
            greenToolStripMenuItem1.Checked = false;
            yellowToolStripMenuItem1.Checked = false;
            brownToolStripMenuItem1.Checked = false;
            purpleToolStripMenuItem1.Checked = false;
            greyToolStripMenuItem1.Checked = false;
        }

        private void redToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < chart1.Series.Count; i++)
                chart1.Series[i].Color = System.Drawing.Color.Red;
            coll = System.Drawing.Color.Red;
            blueToolStripMenuItem1.Checked = false;
            redToolStripMenuItem1.Checked = true;
            blackToolStripMenuItem1.Checked = false;
            greenToolStripMenuItem1.Checked = false;
            yellowToolStripMenuItem1.Checked = false;
            brownToolStripMenuItem1.Checked = false;
            purpleToolStripMenuItem1.Checked = false;
            greyToolStripMenuItem1.Checked = false;
        }

        private void blackToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < chart1.Series.Count; i++)
                chart1.Series[i].Color = System.Drawing.Color.Black;
            coll = System.Drawing.Color.Black;
            blueToolStripMenuItem1.Checked = false;
            redToolStripMenuItem1.Checked = false;
            blackToolStripMenuItem1.Checked = true;
            greenToolStripMenuItem1.Checked = false;
            yellowToolStripMenuItem1.Checked = false;
            brownToolStripMenuItem1.Checked = false;
            purpleToolStripMenuItem1.Checked = false;
            greyToolStripMenuItem1.Checked = false;
        }

        private void greenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < chart1.Series.Count; i++)
                chart1.Series[i].Color = System.Drawing.Color.Green;
            coll = System.Drawing.Color.Green;
            blueToolStripMenuItem1.Checked = false;
            redToolStripMenuItem1.Checked = false;
            blackToolStripMenuItem1.Checked = false;
            greenToolStripMenuItem1.Checked = true;
            yellowToolStripMenuItem1.Checked = false;
            brownToolStripMenuItem1.Checked = false;
            purpleToolStripMenuItem1.Checked = false;
            greyToolStripMenuItem1.Checked = false;
        }

        private void yellowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < chart1.Series.Count; i++)
                chart1.Series[i].Color = System.Drawing.Color.Yellow;
            coll = System.Drawing.Color.Yellow;
            blueToolStripMenuItem1.Checked = false;
            redToolStripMenuItem1.Checked = false;
            blackToolStripMenuItem1.Checked = false;
            greenToolStripMenuItem1.Checked = false;
            yellowToolStripMenuItem1.Checked = true;
            brownToolStripMenuItem1.Checked = false;
            purpleToolStripMenuItem1.Checked = false;
            greyToolStripMenuItem1.Checked = false;
        }

        private void greyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < chart1.Series.Count; i++)
                chart1.Series[i].Color = System.Drawing.Color.Gray;
            coll = System.Drawing.Color.Gray;
            blueToolStripMenuItem1.Checked = false;
            redToolStripMenuItem1.Checked = false;
            blackToolStripMenuItem1.Checked = false;
            greenToolStripMenuItem1.Checked = false;
            yellowToolStripMenuItem1.Checked = false;
            brownToolStripMenuItem1.Checked = false;
            purpleToolStripMenuItem1.Checked = false;
            greyToolStripMenuItem1.Checked = true;
        }

        /// <summary>
        /// This handler sets Cyan, matching the menu text it is attached to.
        /// </summary>
        private void brownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < chart1.Series.Count; i++)
                chart1.Series[i].Color = System.Drawing.Color.Cyan;
            coll = System.Drawing.Color.Cyan;
            blueToolStripMenuItem1.Checked = false;
            redToolStripMenuItem1.Checked = false;
            blackToolStripMenuItem1.Checked = false;
            greenToolStripMenuItem1.Checked = false;
            yellowToolStripMenuItem1.Checked = false;
            brownToolStripMenuItem1.Checked = true;
            purpleToolStripMenuItem1.Checked = false;
            greyToolStripMenuItem1.Checked = false;

        }

        private void purpleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < chart1.Series.Count; i++)
                chart1.Series[i].Color = System.Drawing.Color.Purple;
            coll = System.Drawing.Color.Purple;
            blueToolStripMenuItem1.Checked = false;
            redToolStripMenuItem1.Checked = false;
            blackToolStripMenuItem1.Checked = false;
            greenToolStripMenuItem1.Checked = false;
            yellowToolStripMenuItem1.Checked = false;
            brownToolStripMenuItem1.Checked = false;
            purpleToolStripMenuItem1.Checked = true;
            greyToolStripMenuItem1.Checked = false;
        }

        /// <summary>
        /// All series get the new width, including the tail window series drawn at line + 1, which
        /// then share it until the next plot; line keeps it for later series.
        /// </summary>
        private void ptToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < chart1.Series.Count; i++)
                chart1.Series[i].BorderWidth = 1;
            line = 1;
            ptToolStripMenuItem3.Checked = true;
            ptToolStripMenuItem4.Checked = false;
            ptToolStripMenuItem5.Checked = false;
        }

        private void ptToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < chart1.Series.Count; i++)
                chart1.Series[i].BorderWidth = 2;
            line = 2;
            ptToolStripMenuItem3.Checked = false;
            ptToolStripMenuItem4.Checked = true;
            ptToolStripMenuItem5.Checked = false;
        }

        private void ptToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < chart1.Series.Count; i++)
                chart1.Series[i].BorderWidth = 3;
            line = 3;
            ptToolStripMenuItem3.Checked = false;
            ptToolStripMenuItem4.Checked = false;
            ptToolStripMenuItem5.Checked = true;
        }

        /// <summary>The picture formats of the Save dialogs, in the order of formats below.</summary>
        internal const string picture_filter = "JPeg Image|*.jpg|Bitmap Image|*.bmp|Gif Image|*.gif|Emf Image|*.Emf|Tiff Image|*.tiff|Png Image|*.png| Emf Plus Image|.EmfPlus";

        /// <summary>
        /// Draws the chart into a picture file at resolution dpi and returns the picture's size,
        /// so a 1500 px chart on a 96 dpi screen at 300 dpi becomes 4687 px wide. filter_index is
        /// the Save dialog's FilterIndex, 1-based in the order of picture_filter; any other value
        /// gives a bitmap. Line widths are scaled the same way for the print, so 2 becomes 6, and
        /// they are restored afterwards.
        /// </summary>
        internal static Size save_chart(System.Windows.Forms.DataVisualization.Charting.Chart chart, int resolution, string path, int filter_index)
        {
            // Kept in the same order as picture_filter, so FilterIndex - 1 picks the format.
            System.Drawing.Imaging.ImageFormat[] formats = { System.Drawing.Imaging.ImageFormat.Jpeg, System.Drawing.Imaging.ImageFormat.Bmp,
                System.Drawing.Imaging.ImageFormat.Gif, System.Drawing.Imaging.ImageFormat.Emf, System.Drawing.Imaging.ImageFormat.Tiff,
                System.Drawing.Imaging.ImageFormat.Png, System.Drawing.Imaging.ImageFormat.Wmf };
            using (Graphics newgraph = chart.CreateGraphics())
            {
                // Scales the on-screen size by resolution over screen dpi: 1500 x 853 at 96 dpi
                // and 300 dpi gives 4687 x 2665.
                Size size = new Size((int)(chart.Width * resolution / newgraph.DpiX), (int)(chart.Height * resolution / newgraph.DpiY));
                int[] widths = new int[chart.Series.Count];
                for (int k = 0; k < chart.Series.Count; k++)
                {
                    widths[k] = chart.Series[k].BorderWidth;
                    // Widths scale by the same factor and truncate: 2 becomes 6 and 1 becomes 3.
                    chart.Series[k].BorderWidth = (int)(chart.Series[k].BorderWidth / newgraph.DpiX * resolution);
                }
                // The line widths are restored even when the picture cannot be saved.
                try
                {
                    using (Bitmap bitmap = new Bitmap(size.Width, size.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb))
                    {
                        bitmap.SetResolution(resolution, resolution);
                        using (Graphics gfx = Graphics.FromImage(bitmap))
                        {
                            gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            gfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                            // The chart draws itself into the whole bitmap through its printing
                            // support, at the enlarged size.
                            chart.Printing.PrintPaint(gfx, new Rectangle(Point.Empty, size));
                        }
                        bitmap.Save(path, filter_index >= 1 && filter_index <= formats.Length ? formats[filter_index - 1] : System.Drawing.Imaging.ImageFormat.Bmp);
                    }
                }
                finally
                {
                    for (int k = 0; k < chart.Series.Count; k++)
                    {
                        chart.Series[k].BorderWidth = widths[k];
                    }
                }
                return size;
            }
        }

        /// <summary>
        /// Export needs a drawn chart, which means flag is 1. wid and heig keep the size of the
        /// picture.
        /// </summary>
        private void saveToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (flag == 1)
            {
                // Save needs a plotted chart; a cancelled dialog leaves wid and heig unchanged.
                saveFileDialog1.Filter = picture_filter;
                DialogResult result = saveFileDialog1.ShowDialog();
                if (result != DialogResult.Cancel)
                {
                    Size size = save_chart(chart1, resolution, saveFileDialog1.FileName, saveFileDialog1.FilterIndex);
                    wid = size.Width;
                    heig = size.Height;
                }
                else return;
            }
            else
            {
                MessageBox.Show(
                            "you must plot at least one correlogram before",
                            "No correlogram to save", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void enabledToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Hold on: ManageChart stops clearing series, so later plots add to the same chart.
            enabledToolStripMenuItem.Checked = true;
            disabledToolStripMenuItem.Checked = false;
            hold_on = 1;
        }

        private void disabledToolStripMenuItem_Click(object sender, EventArgs e)
        {
            enabledToolStripMenuItem.Checked = false;
            disabledToolStripMenuItem.Checked = true;
            hold_on = 0;
        }

        /// <summary>
        /// Wheel up zooms in around the cursor and wheel down resets both axes; any exception from
        /// the zoom calls is swallowed.
        /// </summary>
        private void chart1_MouseWheel(object sender, MouseEventArgs e)
        {
            chart1.ChartAreas[0].AxisX.ScaleView.Zoomable = true;
            chart1.ChartAreas[0].AxisY.ScaleView.Zoomable = true;
            chart1.ChartAreas[0].CursorX.SelectionColor = System.Drawing.Color.GreenYellow;
            chart1.ChartAreas[0].CursorX.LineColor = System.Drawing.Color.Black;
            chart1.ChartAreas[0].CursorX.IsUserSelectionEnabled = true;
            try
            {
                if (e.Delta < 0)
                {
                    // A zoom out puts back the export size saved when the manual resolution dialog
                    // opened; a zoom in sets it to 0.
                    wid = old_wid;
                    heig = old_heig;

                    chart1.ChartAreas[0].AxisX.ScaleView.ZoomReset();
                    chart1.ChartAreas[0].AxisY.ScaleView.ZoomReset();
                }
                if (e.Delta > 0)
                {
                    wid = 0;
                    heig = 0;
                    double xMin = chart1.ChartAreas[0].AxisX.ScaleView.ViewMinimum;
                    double xMax = chart1.ChartAreas[0].AxisX.ScaleView.ViewMaximum;
                    double yMin = chart1.ChartAreas[0].AxisY.ScaleView.ViewMinimum;
                    double yMax = chart1.ChartAreas[0].AxisY.ScaleView.ViewMaximum;

                    // The requested view is centred on the cursor, with a half-span equal to the
                    // current span divided by 3, so it spans 2/3 of the current span (a zoom by
                    // 1.5). A view of -25..25 with the cursor at 0 becomes about -16.7..16.7.
                    double posXStart = chart1.ChartAreas[0].AxisX.PixelPositionToValue((double)(e.Location.X)) - (xMax - xMin) / 3;
                    double posXFinish = chart1.ChartAreas[0].AxisX.PixelPositionToValue((double)(e.Location.X)) + (xMax - xMin) / 3;
                    double posYStart = chart1.ChartAreas[0].AxisY.PixelPositionToValue((double)(e.Location.Y)) - (yMax - yMin) / 3;
                    double posYFinish = chart1.ChartAreas[0].AxisY.PixelPositionToValue((double)(e.Location.Y)) + (yMax - yMin) / 3;

                    chart1.ChartAreas[0].AxisX.ScaleView.Zoom(posXStart, posXFinish);
                    chart1.ChartAreas[0].AxisY.ScaleView.Zoom(posYStart, posYFinish);
                }
            }
            catch { }
        }

        /// <summary>
        /// The chart takes focus when the mouse enters, which the wheel events need, and hands it
        /// back to its parent on leave.
        /// </summary>
        private void chart1_MouseLeave(object sender, EventArgs e)
        {
            if (chart1.Focused)
                chart1.Parent.Focus();
        }

        private void chart1_MouseEnter(object sender, EventArgs e)
        {
            if (!chart1.Focused)
                chart1.Focus();
        }

        private void manualToolStripMenuItem_Click(object sender, EventArgs e)
        {
            autoToolStripMenuItem.Checked = false;
            manualToolStripMenuItem.Checked = true;
            // old_wid and old_heig are saved before the modal dialog opens, so a later zoom out
            // returns to the size in force at that moment.
            Choose_Resolution resol = new Choose_Resolution();
            old_wid = wid;
            old_heig = heig;
            resol.plot = this;
            resol.ShowDialog();
        }

        private void autoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            autoToolStripMenuItem.Checked = true;
            manualToolStripMenuItem.Checked = false;
            // Zero size stands for the automatic export size.
            wid = heig = 0;
        }

        private void openCorrelogramToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fld_browser = new FolderBrowserDialog();
            if (fld_browser.ShowDialog() == DialogResult.Cancel) return;
            // Contains is case-sensitive, so the path must hold "Corr" exactly; setting
            // textBox3.Text runs textBox3_TextChanged, which builds the electrode map.
            if (fld_browser.SelectedPath != "" && fld_browser.SelectedPath.Contains("Corr"))
            {
                textBox3.Text = fld_browser.SelectedPath;
                textBox3.Visible = true;
                label4.Visible = true;
            }
            else if (!fld_browser.SelectedPath.Contains("Corr"))
            {
                MessageBox.Show(
                            "you must select a folder containing cross or partial correlograms",
                            "Folder not Correct", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void textBox3_TextChanged(object sender, EventArgs e)
        {
            if (textBox3.Text != "" && textBox3.Text.Contains("Corr"))
            {
                // Clears the old grid, including temp, before rebuilding for the new folder.
                check_array.Controls.Clear();
                Int32 widz = width;
                check_array.TabIndex = 22;
                Controls.Add(check_array);
                // The map panel sits a quarter of height down, one fifth of width wide and half of
                // height tall, with both sizes taken in plot_Correlogram_Load.
                check_array.Location = new System.Drawing.Point(0, (Int32)Math.Round(((Int32)height / 4.0)));
                // With width 1511 and height 1008 the panel sits 252 down and is 302 wide and 504
                // tall.
                check_array.Size = new System.Drawing.Size((Int32)Math.Round(((Int32)widz / 5.0), MidpointRounding.AwayFromZero), (Int32)Math.Round(((Int32)height / 2.0), MidpointRounding.AwayFromZero));
                check_array.BackColor = System.Drawing.Color.Empty;
                check_array.MouseMove += new System.Windows.Forms.MouseEventHandler(check_array_MouseMove);
                temp.BackColor = System.Drawing.Color.LightBlue;
                temp.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                temp.Location = new System.Drawing.Point(589, 391);
                temp.Name = "temp";
                temp.Size = new System.Drawing.Size(22, 19);
                temp.TabIndex = 14;
                temp.Visible = false;
                check_array.Controls.Add(temp);
                label2.Visible = true;
                LibraryRalmetec.add_on_function obj1 = new LibraryRalmetec.add_on_function();
                int file_numbers = 0;
                string folder_path = textBox3.Text;
                string[] corre_files = Directory.GetFiles(folder_path);
                Int32 file_number = corre_files.Length;
                // More than 1100 files always select the 4096 map, whatever the menu says.
                if (file_number > 1100) { format_electrodes = 4096; }
                if (format_electrodes == 60) file_numbers = 64;
                else if (format_electrodes == 120) file_numbers = 144;
                else if (format_electrodes == 240) file_numbers = 256;
                else if (format_electrodes == 4096) file_numbers = 4096;
                else file_numbers = file_number;
                CheckBox[] checkBox = new CheckBox[file_numbers];
                // 8x8 grid without its 4 corners gives 60 boxes. g counts columns including
                // skipped cells, so positions stay on a 20-pixel pitch; g_check counts created
                // boxes. A panel 302 wide gives an offset of 71, so column 7 lands at x = 211.
                if (file_numbers == 64)
                {
                    int g = 0;
                    int g_check = 0;
                    Int32 height_x = (Int32)Math.Round(((check_array.Size.Height - 160) / 2.0));
                    for (int i = 0; i < 8; i++)
                    {
                        for (int j = 0; j < 8; j++)
                        {
                            if ((i == 0 && (j == 0 || j == 7)) || (i == 7 && (j == 0 || j == 7)))
                                g++;
                            else
                            {
                                checkBox[g_check] = new CheckBox();
                                checkBox[g_check].Location = new System.Drawing.Point(g * 20 + (Int32)Math.Round(((check_array.Size.Width - 160) / 2.0)), (Int32)height_x);
                                checkBox[g_check].Size = new System.Drawing.Size(4, 4);

                                // In MEA naming a box is its column digit then its row digit: row
                                // 1, column 2 is "21"; otherwise boxes are numbered 1 to 60 in
                                // creation order.
                                if (mEAToolStripMenuItem.Checked)
                                    checkBox[g_check].Name = (j + 1).ToString() + (i + 1).ToString();
                                else
                                    checkBox[g_check].Name = (g_check + 1).ToString();
                                checkBox[g_check].Appearance = Appearance.Button;
                                checkBox[g_check].FlatStyle = FlatStyle.Flat;
                                checkBox[g_check].FlatAppearance.BorderSize = 1;
                                // A result of -1 from the file lookup marks the electrode as
                                // absent: white and disabled; otherwise black and clickable.
                                if (obj1.electrode_find_file_position(
                                    corre_files, checkBox[g_check].Name) == -1)
                                {
                                    checkBox[g_check].BackColor = Color.White;
                                    checkBox[g_check].Enabled = false;
                                }
                                else
                                    checkBox[g_check].BackColor = Color.Black;
                                // Right click picks a single electrode; left clicks build a pair
                                // through checkBox1_CheckedChanged.
                                checkBox[g_check].MouseDown += new MouseEventHandler(Mouse_Right_Click);
                                checkBox[g_check].CheckedChanged += new EventHandler(checkBox1_CheckedChanged);
                                check_array.Controls.Add(checkBox[g_check]);
                                check_array.BringToFront();
                                g_check++;
                                g++;
                            }
                        }
                        g = 0;
                        height_x = height_x + 20;
                    }
                }
                // 12x12 grid minus 6, 4 and 2 cells in the three top and three bottom rows, 24 in
                // all, gives 120 boxes; 240 = 12 x 20 centres it.
                if (file_numbers == 144)
                {
                    int g = 0;
                    int g_check = 0;
                    Int32 height_x = (Int32)Math.Round(((check_array.Size.Height - 240) / 2.0));

                    for (int i = 0; i < 12; i++)
                    {
                        for (int j = 0; j < 12; j++)
                        {
                            if ((i == 0 && (j == 0 || j == 1 || j == 2 || j == 9 || j == 10 || j == 11))
                            || (i == 1 && (j == 0 || j == 1 || j == 10 || j == 11))
                            || (i == 2 && (j == 0 || j == 11))
                            || (i == 11 && (j == 0 || j == 1 || j == 2 || j == 9 || j == 10 || j == 11))
                            || (i == 10 && (j == 0 || j == 1 || j == 10 || j == 11))
                            || (i == 9 && (j == 0 || j == 11)))
                                g++;
                            else
                            {
                                checkBox[g_check] = new CheckBox();
                                checkBox[g_check].Location = new System.Drawing.Point(g * 20 + (Int32)Math.Round(((check_array.Size.Width - 240) / 2.0)), (Int32)height_x);
                                checkBox[g_check].Size = new System.Drawing.Size(4, 4);

                                if (mEAToolStripMenuItem1.Checked)
                                    checkBox[g_check].Name = (j + 1).ToString() + (i + 1).ToString();

                                else
                                    checkBox[g_check].Name = (g_check + 1).ToString();
                                checkBox[g_check].Appearance = Appearance.Button;
                                checkBox[g_check].FlatStyle = FlatStyle.Flat;
                                checkBox[g_check].FlatAppearance.BorderSize = 1;
                                if (obj1.electrode_find_file_position(corre_files, checkBox[g_check].Name) == -1)
                                {
                                    checkBox[g_check].BackColor = Color.White;
                                    checkBox[g_check].Enabled = false;
                                }
                                else
                                    checkBox[g_check].BackColor = Color.Black;
                                checkBox[g_check].CheckedChanged += new EventHandler(checkBox1_CheckedChanged);
                                checkBox[g_check].MouseDown += new MouseEventHandler(Mouse_Right_Click);
                                check_array.Controls.Add(checkBox[g_check]);
                                check_array.BringToFront();
                                g_check++;
                                g++;
                            }
                        }
                        g = 0;
                        height_x = height_x + 20;
                    }
                }
                // Two 16x16 layouts share the 256 size and are chosen by the exact file count;
                // with any other count neither is drawn. This one skips 6 plus 2 cells top and
                // bottom, giving 240 boxes on an 18-pixel pitch.
                if (file_numbers == 256 && file_number == 240)
                {
                    int g = 0;
                    int g_check = 0;
                    Int32 height_x = (Int32)Math.Round(((check_array.Size.Height - 16 * 18) / 2.0));
                    for (int i = 0; i < 16; i++)
                    {
                        for (int j = 0; j < 16; j++)
                        {
                            if ((i == 0 && (j == 0 || j == 1 || j == 2 || j == 13 || j == 14 || j == 15))
                                || (i == 1 && (j == 0 || j == 15))
                                || (i == 15 && (j == 0 || j == 1 || j == 2 || j == 13 || j == 14 || j == 15))
                                || (i == 14 && (j == 0 || j == 15)))
                                g++;
                            else
                            {
                                checkBox[g_check] = new CheckBox();
                                checkBox[g_check].Location = new System.Drawing.Point(g * 18 + (Int32)Math.Round(((check_array.Size.Width - 18 * 16) / 2.0)), (Int32)height_x);
                                checkBox[g_check].Size = new System.Drawing.Size(4, 4);
                                // Boxes in the 16x16 layouts are always numbered in creation
                                // order, whatever the MEA items say.
                                checkBox[g_check].Name = (g_check + 1).ToString();
                                checkBox[g_check].Appearance = Appearance.Button;
                                checkBox[g_check].FlatStyle = FlatStyle.Flat;
                                checkBox[g_check].FlatAppearance.BorderSize = 1;
                                if (obj1.electrode_find_file_position(corre_files, checkBox[g_check].Name) == -1)
                                {
                                    checkBox[g_check].BackColor = Color.White;
                                    checkBox[g_check].Enabled = false;
                                }
                                else
                                    checkBox[g_check].BackColor = Color.Black;
                                checkBox[g_check].MouseDown += new MouseEventHandler(Mouse_Right_Click);
                                checkBox[g_check].CheckedChanged += new EventHandler(checkBox1_CheckedChanged);

                                check_array.Controls.Add(checkBox[g_check]);
                                check_array.BringToFront();
                                g_check++;
                                g++;
                            }
                        }
                        g = 0;
                        height_x = height_x + 18;
                    }
                }
                
                // 16x16 minus only the four corners gives 252 boxes.
                if (file_numbers == 256 && file_number == 252)
                {
                    int g = 0;
                    int g_check = 0;
                    Int32 height_x = (Int32)Math.Round(((check_array.Size.Height - 16 * 18) / 2.0));
                    for (int i = 0; i < 16; i++)
                    {
                        for (int j = 0; j < 16; j++)
                        {
                            if ((i == 0 && (j == 0 || j == 15))
                                || (i == 15 && (j == 0 || j == 15)))
                                g++;
                            else
                            {
                                checkBox[g_check] = new CheckBox();
                                checkBox[g_check].Location = new System.Drawing.Point(g * 18 + (Int32)Math.Round(((check_array.Size.Width - 18 * 16) / 2.0)), (Int32)height_x);
                                checkBox[g_check].Size = new System.Drawing.Size(4, 4);
                                checkBox[g_check].Name = (g_check + 1).ToString();
                                checkBox[g_check].Appearance = Appearance.Button;
                                checkBox[g_check].FlatStyle = FlatStyle.Flat;
                                checkBox[g_check].FlatAppearance.BorderSize = 1;
                                checkBox[g_check].MouseDown += new MouseEventHandler(Mouse_Right_Click);
                                if (obj1.electrode_find_file_position(corre_files, checkBox[g_check].Name) == -1)
                                {
                                    checkBox[g_check].BackColor = Color.White;
                                    checkBox[g_check].Enabled = false;
                                }
                                else
                                    checkBox[g_check].BackColor = Color.Black;
                                checkBox[g_check].CheckedChanged += new EventHandler(checkBox1_CheckedChanged);
                                check_array.Controls.Add(checkBox[g_check]);
                                check_array.BringToFront();
                                g_check++;
                                g++;

                            }
                        }
                        g = 0;
                        height_x = height_x + 18;
                    }
                }
                if (file_numbers == 4096)
                {
                    // The typing handlers are detached for this map, so typed numbers no longer
                    // mark anything; both handlers also return early when format_electrodes is
                    // 4096.
                    textBox1.TextChanged -= new System.EventHandler(this.textBox1_TextChanged);
                    textBox2.TextChanged -= new System.EventHandler(this.textBox2_TextChanged);
                    picture.Visible = true;
                    // The 255 x 255 box shows the bitmap's first 255 pixels per side.
                    picture.Size = new Size(blank_map.Width - 1, blank_map.Height - 1);
                    picture.BringToFront();
                    picture.BackgroundImage = blank_map;
                    electrode_map = new Bitmap(blank_map);
                    int hb = 0;
                    // Row-major walk: i is the pixel row and j the pixel column, both stepping by
                    // 4. Electrode hb + 1 = 67 sits at row 1, column 2, so its square covers
                    // pixels (8..10, 4..6).
                    for (int i = 0; i < 256; i = i + 4)
                    {
                        for (int j = 0; j < 256; j = j + 4)
                        {  
                            if (obj1.electrode_find_file_position(corre_files, (hb+1).ToString()) == -1)
                            {
                                electrode_map.SetPixel(j, i, System.Drawing.Color.LightBlue);
                                electrode_map.SetPixel(j, i + 1, System.Drawing.Color.LightBlue);
                                electrode_map.SetPixel(j, i + 2, System.Drawing.Color.LightBlue);
                                electrode_map.SetPixel(j + 1, i, System.Drawing.Color.LightBlue);
                                electrode_map.SetPixel(j + 1, i + 1, System.Drawing.Color.LightBlue);
                                electrode_map.SetPixel(j + 1, i + 2, System.Drawing.Color.LightBlue);
                                electrode_map.SetPixel(j + 2, i, System.Drawing.Color.LightBlue);
                                electrode_map.SetPixel(j + 2, i + 1, System.Drawing.Color.LightBlue);
                                electrode_map.SetPixel(j + 2, i + 2, System.Drawing.Color.LightBlue);
                            }
                            else
                            {
                                electrode_map.SetPixel(j, i, System.Drawing.Color.DarkBlue);
                                electrode_map.SetPixel(j, i + 1, System.Drawing.Color.DarkBlue);
                                electrode_map.SetPixel(j, i + 2, System.Drawing.Color.DarkBlue);
                                electrode_map.SetPixel(j + 1, i, System.Drawing.Color.DarkBlue);
                                electrode_map.SetPixel(j + 1, i + 1, System.Drawing.Color.DarkBlue);
                                electrode_map.SetPixel(j + 1, i + 2, System.Drawing.Color.DarkBlue);
                                electrode_map.SetPixel(j + 2, i, System.Drawing.Color.DarkBlue);
                                electrode_map.SetPixel(j + 2, i + 1, System.Drawing.Color.DarkBlue);
                                electrode_map.SetPixel(j + 2, i + 2, System.Drawing.Color.DarkBlue);
                            }
                            hb++;
                        }
                    }
                    picture.BackgroundImage = electrode_map;
                    picture.Refresh();
                }

                // The electrode boxes are enabled only once a matching folder has been loaded.
                textBox1.Enabled = true;
                textBox2.Enabled = true;
            }
        }

        public void Mouse_Right_Click(Object sender, MouseEventArgs e)
        {
            // Any button but the left one picks a single electrode: it fills both text boxes with
            // it.
            if (e.Button == MouseButtons.Left) return;
            correlation_right_click = 1;
            CheckBox chfc = sender as CheckBox;
            textBox1.TextChanged -= new System.EventHandler(this.textBox1_TextChanged);
            textBox2.TextChanged -= new System.EventHandler(this.textBox2_TextChanged);
            // Handlers are detached around each assignment so setting text or Checked here does
            // not run the selection handlers again.
            textBox1.Text = textBox2.Text = chfc.Name;
            textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            textBox2.TextChanged += new System.EventHandler(this.textBox2_TextChanged);
            chfc.CheckedChanged -= new System.EventHandler(this.checkBox1_CheckedChanged);
            chfc.Checked = true;
            chfc.FlatAppearance.BorderColor = Color.Red;
            chfc.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            prec_el1 = prec_el2 = chfc.Name;
            // Every box whose Name differs from textBox2, which is every box but the clicked one,
            // is unchecked and given a black border.
            foreach (CheckBox ch in check_array.Controls.OfType<CheckBox>())
            {
                if (textBox2.Text != ch.Name)
                {
                    ch.CheckedChanged -= new System.EventHandler(this.checkBox1_CheckedChanged);
                    ch.Checked = false;
                    ch.FlatAppearance.BorderColor = Color.Black;
                    ch.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
                }
            } 
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox check1 = sender as CheckBox;
            // First change after a right click: a checked box becomes the first electrode of a new
            // pair with the second empty, while an unchecked one clears all boxes and both text
            // boxes.
            if (correlation_right_click == 1)
            {
                correlation_right_click = 0;
                if (check1.Checked)
                {
                    foreach (CheckBox ch in check_array.Controls.OfType<CheckBox>())
                    {
                        if (ch != check1)
                        {
                            if (ch.Checked)
                            {
                                ch.CheckedChanged -= new System.EventHandler(this.checkBox1_CheckedChanged);
                                ch.Checked = false;
                                ch.FlatAppearance.BorderColor = Color.Black;
                                ch.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
                            }
                        }
                        else
                        {
                            textBox1.TextChanged -= new System.EventHandler(this.textBox1_TextChanged);
                            textBox2.TextChanged -= new System.EventHandler(this.textBox2_TextChanged);
                            textBox1.Text = check1.Name;
                            textBox2.Text = "";
                            prec_el1 = check1.Name;
                            prec_el2 = "";
                            textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
                            textBox2.TextChanged += new System.EventHandler(this.textBox2_TextChanged);

                            flag_for_graphic_Selection = 1;
                            first = Int32.Parse(check1.Name);
                            control_for_check = 0;
                            ch.CheckedChanged -= new System.EventHandler(this.checkBox1_CheckedChanged);
                            ch.FlatAppearance.BorderColor = Color.Red;
                            ch.Checked = true;
                            ch.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
                        }
                    }
                }
                else
                {
                    foreach (CheckBox ch in check_array.Controls.OfType<CheckBox>())
                    {
                        if (ch.Checked)
                        {
                            ch.CheckedChanged -= new System.EventHandler(this.checkBox1_CheckedChanged);
                            ch.Checked = false;
                            ch.FlatAppearance.BorderColor = Color.Black;
                            ch.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
                        }
                    }
                    check1.FlatAppearance.BorderColor = Color.Black;
                    textBox1.TextChanged -= new System.EventHandler(this.textBox1_TextChanged);
                    textBox2.TextChanged -= new System.EventHandler(this.textBox2_TextChanged);
                    textBox1.Text = textBox2.Text = "";
                    prec_el1 = prec_el2 = "";
                    textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
                    textBox2.TextChanged += new System.EventHandler(this.textBox2_TextChanged);
                    flag_for_graphic_Selection = 0;

                }
            }
            else
            {
                // A third pick while two are checked clears the other boxes and resets the count;
                // the increment below then makes the new box the first electrode.
                if (flag_for_graphic_Selection == 2 && check1.Checked)
                {
                    textBox1.Text = "";
                    textBox2.Text = "";
                    foreach (CheckBox ch in check_array.Controls.OfType<CheckBox>())
                    {
                        if (ch != check1)
                        {
                            if (ch.Checked)
                            {
                                ch.CheckedChanged -= new System.EventHandler(this.checkBox1_CheckedChanged);
                                ch.Checked = false;
                                ch.FlatAppearance.BorderColor = Color.Black;
                                ch.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
                            }
                        }
                    }
                    flag_for_graphic_Selection = 0;
                }
                // Trace: check A gives count 1 and textBox1 = A, check B gives count 2 and
                // textBox2 = B, then check C clears A and B and gives textBox1 = C.
                if (check1.Checked)
                {
                    flag_for_graphic_Selection++;
                    check1.FlatAppearance.BorderColor = Color.Red;
                    if (flag_for_graphic_Selection == 1 || control_for_check == 1)
                    {
                        control_for_check = 0;
                        textBox1.Text = check1.Name;
                        first = Int32.Parse(check1.Name);
                    }
                    else
                        textBox2.Text = check1.Name;
                }
                else
                {
                    // Unchecking the second box empties textBox2; unchecking the first empties
                    // textBox1 and sets control_for_check, so the next pick refills textBox1; at
                    // count 0 both are emptied.
                    flag_for_graphic_Selection--;
                    check1.FlatAppearance.BorderColor = Color.Black;
                    if (flag_for_graphic_Selection == 1 && check1.Name != first.ToString())
                    {
                        textBox2.Text = "";
                    }
                    else if (flag_for_graphic_Selection == 1 && check1.Name == first.ToString())
                    {
                        textBox1.Text = "";
                        control_for_check = 1;
                    }
                    else
                    {
                        textBox1.Text = "";
                        textBox2.Text = "";
                    }
                }
            }
        }

        /// <summary>
        /// Typed numbers mark the box with that Name in red, and the box the previous text had
        /// marked is unmarked unless textBox2 names it: changing "12" to "13" unmarks 12 unless
        /// textBox2 is "12".
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            if (format_electrodes != 4096)
            {
                foreach (CheckBox ch in check_array.Controls.OfType<CheckBox>())
                {
                    if (textBox1.Text == ch.Name)
                    {
                        ch.CheckedChanged -= new System.EventHandler(this.checkBox1_CheckedChanged);
                        ch.Checked = true;
                        ch.FlatAppearance.BorderColor = Color.Red;
                        ch.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
                    }
                    if (prec_el1 != "" && prec_el1 == ch.Name && prec_el1 != textBox2.Text)
                    {
                        ch.CheckedChanged -= new System.EventHandler(this.checkBox1_CheckedChanged);
                        ch.Checked = false;
                        ch.FlatAppearance.BorderColor = Color.Black;
                        ch.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
                    }
                }
                prec_el1 = textBox1.Text;
            }
        }

        private void textBox2_TextChanged(object sender, EventArgs e)
        {
            if (format_electrodes != 4096)
            {
                foreach (CheckBox ch in check_array.Controls.OfType<CheckBox>())
                {
                    if (textBox2.Text == ch.Name)
                    {
                        ch.CheckedChanged -= new System.EventHandler(this.checkBox1_CheckedChanged);
                        ch.Checked = true;
                        ch.FlatAppearance.BorderColor = Color.Red;
                        ch.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
                    }
                    if (prec_el2 != "" && prec_el2 == ch.Name && prec_el2 != textBox1.Text)
                    {
                        ch.CheckedChanged -= new System.EventHandler(this.checkBox1_CheckedChanged);
                        ch.Checked = false;
                        ch.FlatAppearance.BorderColor = Color.Black;
                        ch.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
                    }
                }
                prec_el2 = textBox2.Text;
            }
        }

        /// <summary>
        /// Shows or hides the two percentage boxes that the filtered mode of ManageChart reads.
        /// </summary>
        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox2.Checked)
            {
                textBox5.Visible = true;
                textBox6.Visible = true;
                label6.Visible = true;
                label7.Visible = true;
            }
            else
            {
                textBox5.Visible = false;
                textBox6.Visible = false;
                label6.Visible = false;
                label7.Visible = false;
            }
        }

        /// <summary>
        /// The choice is used the next time textBox3 changes; the grid on screen is not rebuilt
        /// here.
        /// </summary>
        private void x860ElectrodesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            format_electrodes = 60;
            x12120ElectrodesToolStripMenuItem.Checked = false;
            x16252ElectrodesToolStripMenuItem.Checked = false;
            x644096ElectrodesToolStripMenuItem.Checked = false;
            x860ElectrodesToolStripMenuItem.Checked = true;
        }

        private void x12120ElectrodesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            format_electrodes = 120;
            x12120ElectrodesToolStripMenuItem.Checked = true;
            x16252ElectrodesToolStripMenuItem.Checked = false;
            x644096ElectrodesToolStripMenuItem.Checked = false;
            x860ElectrodesToolStripMenuItem.Checked = false;
        }

        private void x16252ElectrodesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            format_electrodes = 240;
            x12120ElectrodesToolStripMenuItem.Checked = false;
            x16252ElectrodesToolStripMenuItem.Checked = true;
            x644096ElectrodesToolStripMenuItem.Checked = false;
            x860ElectrodesToolStripMenuItem.Checked = false;
        }

        private void x644096ElectrodesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            format_electrodes = 4096;
            x12120ElectrodesToolStripMenuItem.Checked = false;
            x16252ElectrodesToolStripMenuItem.Checked = false;
            x644096ElectrodesToolStripMenuItem.Checked = true;
            x860ElectrodesToolStripMenuItem.Checked = false;
        }

        /// <summary>
        /// Others sets 0, so the grid size becomes the folder's file count.
        /// </summary>
        private void othersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            format_electrodes = 0;
            x12120ElectrodesToolStripMenuItem.Checked = false;
            x16252ElectrodesToolStripMenuItem.Checked = false;
            x644096ElectrodesToolStripMenuItem.Checked = false;
            x860ElectrodesToolStripMenuItem.Checked = false;
            othersToolStripMenuItem.Checked = true;
        }

        private void axisLimitsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The flag is set before the modal dialog opens, so the next plot applies whatever
            // limit texts are then present.
            flag_for_axis_limits = 1;
            autoToolStripMenuItem1.Checked = false;
            manualToolStripMenuItem1.Checked = true;
            AxisLimitSet limits = new AxisLimitSet();
            limits.plot = this;
            limits.ShowDialog();
        }

        private void autoToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Back to computed limits: the next plot ignores the x_lim and y_lim texts.
            autoToolStripMenuItem1.Checked = true;
            manualToolStripMenuItem1.Checked = false;
            flag_for_axis_limits = 0;
        }

        private void openFilesToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            // The chosen path goes into textBox1 whatever the dialog result.
            FolderBrowserDialog fld_browser = new FolderBrowserDialog();
            DialogResult result = fld_browser.ShowDialog();
            textBox1.Text = fld_browser.SelectedPath;
            if (textBox1.Text != "") textBox1.Visible = true;
        }

        private void check_array_MouseMove(object sender, MouseEventArgs e)
        {
            // Checks the 3x3 pixels around the cursor, since boxes are only 4 pixels wide. A hit
            // moves temp 40 pixels up and left with the box's Name; a row with no hit removes temp
            // before the next row is checked, and a hit in a later row adds it back.
            Point pos = check_array.PointToClient(Cursor.Position);
            Int32[] arr1 = new int[3] { -1, 0, 1 };
            Int32[] arr2 = new int[3] { -1, 0, 1 };
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    Control a = check_array.GetChildAtPoint(new Point(pos.X + arr2[j], pos.Y + arr1[i]));
                    if (a != null && a.GetType() == typeof(System.Windows.Forms.CheckBox))
                    {
                        temp.Location = new Point(pos.X - 40, pos.Y - 40);
                        temp.BackColor = System.Drawing.Color.LightBlue;
                        temp.Text = a.Name;
                        temp.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.1F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)(0));
                        temp.Size = new System.Drawing.Size(30, 25);
                        check_array.Controls.Add(temp);
                        temp.Visible = true;
                        temp.BringToFront();
                        Refresh();
                        return;
                    }
                }
                check_array.Controls.Remove(temp);
            }
        }

        private void picture_Click(object sender, EventArgs e)
        {

        }

        private void picture_MouseClick(object sender, MouseEventArgs e)
        {
            // The text boxes are first reset from the stored picks, which replaces any text typed
            // there.
            if (aps_el1_selected == 0) textBox1.Text = "";
            else if (aps_el1_selected != 0) textBox1.Text = aps_el1_selected.ToString();

            if (aps_el2_selected == 0) textBox2.Text = "";
            else if (aps_el2_selected != 0) textBox2.Text = aps_el2_selected.ToString();

            int X = 0;
            int X2 = 0;
            int Y = 0;
            int Y2 = 0;
            // DarkBlue is the colour of an electrode with a file, so a dropped pick returns to
            // that colour.
            Color red = Color.DarkBlue;
            // Click to electrode: each electrode covers 4 pixels per side, so a click at (10, 5)
            // gives column 2, row 1 and electrode 2 + 64 + 1 = 67.
            X = e.X / 4;
            Y = e.Y / 4;
            int hsb = X + 64 * Y+1;
            // Clicking a picked electrode again drops it and empties its text box.
            if (hsb == aps_el1_selected)
            {
                Y = Y*4;
                X = X*4;
                if (X > 252) X=252;
                if (Y > 252) Y=252;
                electrode_map.SetPixel(X, Y, red);
                electrode_map.SetPixel(X, Y + 1, red);
                electrode_map.SetPixel(X, Y + 2, red);
                electrode_map.SetPixel(X + 1, Y, red);
                electrode_map.SetPixel(X + 1, Y + 1, red);
                electrode_map.SetPixel(X + 1, Y + 2, red);
                electrode_map.SetPixel(X + 2, Y, red);
                electrode_map.SetPixel(X + 2, Y + 1, red);
                electrode_map.SetPixel(X + 2, Y + 2, red);
                picture.BackgroundImage = electrode_map;
                picture.Refresh();
                textBox1.Text = "";
                aps_el1_selected = 0;
            }
            else if (hsb == aps_el2_selected)
            {
                Y = Y*4;
                X = X*4;
                if (X > 252) X = 252;
                if (Y > 252) Y = 252;
                electrode_map.SetPixel(X, Y, red);
                electrode_map.SetPixel(X, Y + 1, red);
                electrode_map.SetPixel(X, Y + 2, red);
                electrode_map.SetPixel(X + 1, Y, red);
                electrode_map.SetPixel(X + 1, Y + 1, red);
                electrode_map.SetPixel(X + 1, Y + 2, red);
                electrode_map.SetPixel(X + 2, Y, red);
                electrode_map.SetPixel(X + 2, Y + 1, red);
                electrode_map.SetPixel(X + 2, Y + 2, red);
                picture.BackgroundImage = electrode_map;
                picture.Refresh();
                textBox2.Text = "";
                aps_el2_selected = 0;
            }
            else
            {
                // With both picked, a click elsewhere drops both before the new pick is tried.
                if (aps_el1_selected != 0 && aps_el2_selected != 0)
                {
                    X = ((aps_el1_selected - 1) % 64) * 4;
                    Y = ((aps_el1_selected - 1) / 64) * 4;
                    X2 = ((aps_el2_selected - 1) % 64) * 4;
                    Y2 = ((aps_el2_selected - 1) / 64) * 4;
                    electrode_map.SetPixel(X, Y, red);
                    electrode_map.SetPixel(X, Y + 1, red);
                    electrode_map.SetPixel(X, Y + 2, red);
                    electrode_map.SetPixel(X + 1, Y, red);
                    electrode_map.SetPixel(X + 1, Y + 1, red);
                    electrode_map.SetPixel(X + 1, Y + 2, red);
                    electrode_map.SetPixel(X + 2, Y, red);
                    electrode_map.SetPixel(X + 2, Y + 1, red);
                    electrode_map.SetPixel(X + 2, Y + 2, red);
                    textBox1.Text = "";
                    aps_el1_selected = 0;
                    electrode_map.SetPixel(X2, Y2, red);
                    electrode_map.SetPixel(X2, Y2 + 1, red);
                    electrode_map.SetPixel(X2, Y2 + 2, red);
                    electrode_map.SetPixel(X2 + 1, Y2, red);
                    electrode_map.SetPixel(X2 + 1, Y2 + 1, red);
                    electrode_map.SetPixel(X2 + 1, Y2 + 2, red);
                    electrode_map.SetPixel(X2 + 2, Y2, red);
                    electrode_map.SetPixel(X2 + 2, Y2 + 1, red);
                    electrode_map.SetPixel(X2 + 2, Y2 + 2, red);
                    textBox2.Text = "";
                    aps_el2_selected = 0;
                    picture.BackgroundImage = electrode_map;
                    picture.Refresh();
                }
                LibraryRalmetec.add_on_function obj1 = new LibraryRalmetec.add_on_function();
                string folder_path = textBox3.Text;
                string[] corre_files = Directory.GetFiles(folder_path);
                X = e.X / 4;
                Y = e.Y / 4;
                string qwe = (X + 64 * Y + 1).ToString();
                int asd1 = X + 64 * Y + 1;
                // Only electrodes with a file are picked; the pick goes to textBox1 when it is
                // empty, else to textBox2.
                if (obj1.electrode_find_file_position(corre_files, qwe) != -1)
                {
                    Y = Y*4;
                    X = X*4;
                    if (X > 252) X = 252;
                    if (Y > 252) Y = 252;
                    electrode_map.SetPixel(X, Y, Color.Red);
                    electrode_map.SetPixel(X, Y + 1, Color.Red);
                    electrode_map.SetPixel(X, Y + 2, Color.Red);
                    electrode_map.SetPixel(X + 1, Y, Color.Red);
                    electrode_map.SetPixel(X + 1, Y + 1, Color.Red);
                    electrode_map.SetPixel(X + 1, Y + 2, Color.Red);
                    electrode_map.SetPixel(X + 2, Y, Color.Red);
                    electrode_map.SetPixel(X + 2, Y + 1, Color.Red);
                    electrode_map.SetPixel(X + 2, Y + 2, Color.Red);
                    picture.BackgroundImage = electrode_map;
                    picture.Refresh();
                    if (textBox1.Text == "")
                    {
                        textBox1.Text = qwe;
                        aps_el1_selected = asd1;
                    }
                    else if (textBox2.Text == "")
                    {
                        textBox2.Text = qwe;
                        aps_el2_selected = asd1;
                    }
                    else if (textBox1.Text == "" && textBox2.Text == "")
                    {
                        textBox1.Text = qwe;
                        aps_el1_selected = asd1;
                    }
                    else if (textBox1.Text != "" && textBox2.Text != "")
                    {
                        textBox1.Text = qwe;
                        aps_el1_selected = asd1;
                        textBox2.Text = "";
                        aps_el2_selected = 0;
                    }
                }
            }
        }

    }
}
