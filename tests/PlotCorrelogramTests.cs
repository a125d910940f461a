/*
 * Exercises the correlogram plot window on a small folder laid out as the cross-correlation
 * windows write it. Each test opens the window from the main form and points it at the folder with
 * 0.1 as the x step. It then enters an electrode pair, presses Plot and inspects chart1, where
 * each plot adds a curve series followed by a one-point peak series. Further tests cover filtered
 * mode, manual axis limits, held plots, saving at a chosen resolution and mouse-wheel zoom.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Xunit;

namespace ToolConnect.Tests
{
    public class PlotCorrelogramTests
    {
        /// <summary>
        /// Eleven values each, which is 2L + 1 for L = 5. to12 peaks at 0.5 at index 7, and to13
        /// peaks at 0.3 at index 1.
        /// </summary>
        private static readonly double[] to12 = { 0.01, 0.02, 0.0123, 0.03, 0.04, 0.05, 0.06, 0.5, 0.03, 0.02, 0.01 };
        private static readonly double[] to13 = { 0.02, 0.3, 0.0123, 0.03, 0.04, 0.05, 0.06, 0.05, 0.03, 0.02, 0.01 };

        /// <summary>A correlogram folder as the cross-correlation windows write it (L = 5).</summary>
        private static string Folder()
        {
            string folder = Path.Combine(SpikeData.NewRoot(), "NormCorrset1");
            Directory.CreateDirectory(folder);
            Func<double[], string> block = v => string.Join("\n", v.Select(x => x.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            // Each block is a line with the other electrode's number followed by its values.
            // rset1_11 holds the blocks for 12 and 13, and rset1_12 holds the block for 13.
            File.WriteAllText(Path.Combine(folder, "rset1_11.txt"), "12\n" + block(to12) + "\n13\n" + block(to13) + "\n");
            File.WriteAllText(Path.Combine(folder, "rset1_12.txt"), "13\n" + block(to13) + "\n");
            return folder;
        }

        private static plot_Correlogram Open(Form_main main, string folder)
        {
            plot_Correlogram plot = Ui.Open<plot_Correlogram>(main, "drawCorrelogramToolStripMenuItem");
            Ui.Get<TextBox>(plot, "textBox3").Text = folder;
            // textBox4 sets the x step: point i sits at (i − L) × 0.1, so the first point is at
            // −0.5.
            Ui.Get<TextBox>(plot, "textBox4").Text = "0.1";
            return plot;
        }

        private static Chart Plot(plot_Correlogram plot, string el1, string el2)
        {
            Ui.Get<TextBox>(plot, "textBox1").Text = el1;
            Ui.Get<TextBox>(plot, "textBox2").Text = el2;
            Ui.Compute(plot);
            return Ui.Get<Chart>(plot, "chart1");
        }

        [Fact]
        public void The_pair_s_correlogram_is_plotted_with_its_peak()
        {
            string folder = Folder();
            Ui.Run(() => {
                plot_Correlogram plot = Open(Ui.Start(), folder);
                // Asking for 12 and 11 finds the block stored under 11 and shows it in its stored
                // order.
                Chart chart = Plot(plot, "12", "11");
                Assert.True(chart.Visible);
                Assert.Equal(2, chart.Series.Count);
                Assert.Equal(to12, chart.Series[0].Points.Select(p => p.YValues[0]));
                Assert.Equal(-0.5, chart.Series[0].Points[0].XValue, 9);
                DataPoint peak = chart.Series[1].Points.Single();
                // The peak is the largest value, 0.5 at index 7, so it sits at (7 − 5) × 0.1 =
                // 0.2.
                Assert.Equal(0.2, peak.XValue, 9);
                Assert.Equal(0.5, peak.YValues[0]);
                // −0.0 and 0.0 compare equal as doubles, so this checks for an x-axis minimum of
                // zero.
                Assert.Equal(-0.0, chart.ChartAreas[0].AxisX.Minimum);
            });
        }

        [Fact]
        public void Filtered_mode_plots_the_curve_around_its_mean()
        {
            string folder = Folder();
            Ui.Run(() => {
                plot_Correlogram plot = Open(Ui.Start(), folder);
                // checkBox2 turns on filtered mode, and textBox5 and textBox6 hold its two
                // settings.
                Ui.Get<CheckBox>(plot, "checkBox2").Checked = true;
                Ui.Get<TextBox>(plot, "textBox5").Text = "50";
                Ui.Get<TextBox>(plot, "textBox6").Text = "25";
                Chart chart = Plot(plot, "11", "12");
                // The mean of all eleven to12 values is 0.7823 / 11 ≈ 0.0711. Both the curve and
                // the peak are shifted down by it, so the peak becomes ≈ 0.4289.
                double mean = to12.Average();
                Assert.Equal("FCCH", chart.Series[0].LegendText);
                Assert.Equal(to12.Select(v => v - mean), chart.Series[0].Points.Select(p => p.YValues[0]));
                Assert.Equal(0.5 - mean, chart.Series[1].Points.Single().YValues[0], 12);
            });
        }

        [Fact]
        public void Manual_axis_limits_apply_and_held_plots_keep_their_own_series()
        {
            string folder = Folder();
            Ui.Run(() => {
                plot_Correlogram plot = Open(Ui.Start(), folder);
                // manualToolStripMenuItem1 opens the AxisLimitSet dialog. This handler sets an x
                // range of −0.3 to 0.3 and confirms.
                Ui.OnDialog = dialog => {
                    if (dialog is AxisLimitSet) {
                        TextBox[] boxes = Ui.Get<TextBox[]>(dialog, "boxes");
                        boxes[0].Text = "-0.3";
                        boxes[1].Text = "0.3";
                        Ui.Get<Button>(dialog, "button1").PerformClick();
                    }
                };
                Ui.Get<ToolStripMenuItem>(plot, "manualToolStripMenuItem1").PerformClick();
                Plot(plot, "11", "12");
                // enabledToolStripMenuItem turns hold on, so the next plot adds its series instead
                // of replacing the existing ones.
                Ui.Get<ToolStripMenuItem>(plot, "enabledToolStripMenuItem").PerformClick();
                Chart chart = Plot(plot, "11", "13");
                Assert.Equal(-0.3, chart.ChartAreas[0].AxisX.Minimum);
                Assert.Equal(0.3, chart.ChartAreas[0].AxisX.Maximum);
                // Held plots stack in order: curve 11-12, its peak, curve 11-13, its peak.
                Assert.Equal(4, chart.Series.Count);
                Assert.Equal(to12, chart.Series[0].Points.Select(p => p.YValues[0]));
                Assert.Equal(0.5, chart.Series[1].Points.Single().YValues[0]);
                Assert.Equal(to13, chart.Series[2].Points.Select(p => p.YValues[0]));
                // The 11-13 peak is the maximum of to13, 0.3.
                Assert.Equal(0.3, chart.Series[3].Points.Single().YValues[0]);
            });
        }
    

        [Fact]
        public void Save_writes_the_chart_at_the_chosen_resolution()
        {
            string folder = Folder();
            string picture = Path.Combine(Path.GetDirectoryName(folder), "correlogram.png");
            Ui.Run(() => {
                plot_Correlogram plot = Open(Ui.Start(), folder);
                Ui.OnDialog = dialog => {
                    // Two dialogs appear. The resolution chooser is answered with 600. The save
                    // file dialog's name box is found by its name or as the drop-down combo, and
                    // its Save button is matched with the & mnemonic stripped.
                    if (dialog is Choose_Resolution) {
                        Ui.Get<ComboBox>(dialog, "comboBox1").SelectedItem = "600";
                        Ui.Get<Button>(dialog, "button1").PerformClick();
                    } else {
                        ComboBox name = Ui.Controls(dialog).OfType<ComboBox>().First(c => c.Name == "fileNameComboBox" || c.DropDownStyle == ComboBoxStyle.DropDown);
                        name.Text = picture;
                        Ui.Controls(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
                    }
                };
                Chart chart = Plot(plot, "11", "12");
                Ui.Get<ToolStripMenuItem>(plot, "manualToolStripMenuItem").PerformClick();
                // FilterIndex picks the save format from the dialog's filter list before the save
                // starts.
                Ui.Get<SaveFileDialog>(plot, "saveFileDialog1").FilterIndex = 6;
                Ui.Get<ToolStripMenuItem>(plot, "saveToolStripMenuItem2").PerformClick();
                using (Bitmap saved = new Bitmap(picture)) {
                    // The image is scaled from 96 dpi, so an 800-pixel-wide chart saved at 600 dpi
                    // comes out 5000 pixels wide.
                    Assert.Equal((int)(chart.Width * 600 / 96.0), saved.Width);
                    Color curve = Color.DarkCyan;
                    // Samples every fourth pixel in both directions and expects the DarkCyan curve
                    // colour among them.
                    Assert.Contains(Enumerable.Range(0, saved.Width / 4).SelectMany(x => Enumerable.Range(0, saved.Height / 4).Select(y => saved.GetPixel(4 * x, 4 * y))),
                        p => p.R == curve.R && p.G == curve.G && p.B == curve.B);
                }
            });
        }

        [Fact]
        public void A_wheel_notch_up_zooms_in_once_however_often_Plot_was_pressed()
        {
            string folder = Folder();
            Ui.Run(() => {
                plot_Correlogram plot = Open(Ui.Start(), folder);
                Plot(plot, "11", "12");
                // Plot is pressed twice on purpose: the zoom must not be applied once per press.
                Chart chart = Plot(plot, "11", "12");
                // Lets the chart lay out so that ViewMinimum and ViewMaximum hold real values.
                Ui.Pump();
                AxisScaleView view = chart.ChartAreas[0].AxisX.ScaleView;
                double span = view.ViewMaximum - view.ViewMinimum;
                // One notch up (delta 120) at the chart centre should cut the visible span to two
                // thirds, for example from 1.2 to 0.8.
                Ui.Call(chart, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, chart.Width / 2, chart.Height / 2, 120));
                Assert.Equal(span * 2 / 3, view.ViewMaximum - view.ViewMinimum, 9);
            });
        }

        [Fact]
        public void Correlogram_values_of_exactly_1_and_minus_1_stay_in_the_curve()
        {
            string folder = Path.Combine(SpikeData.NewRoot(), "NormCorrset1");
            Directory.CreateDirectory(folder);
            // L = 100: 201 values, the copy's peak of exactly 1 at -3 ms, a trough of exactly -1.
            string[] values = Enumerable.Range(0, 201).Select(i => i == 70 ? "1" : i == 150 ? "-1" : "0").ToArray();
            // Index 70 lands at (70 − 100) × 0.1 = −3, and index 150 at +5.
            File.WriteAllText(Path.Combine(folder, "rset1_11.txt"), "12\n" + string.Join("\n", values) + "\n13\n" + string.Join("\n", values) + "\n");
            Ui.Run(() => {
                plot_Correlogram plot = Open(Ui.Start(), folder);
                Chart chart = Plot(plot, "11", "12");
                Assert.Equal(201, chart.Series[0].Points.Count);
                // The value of −1 stays in the curve at index 150.
                Assert.Equal(-1, chart.Series[0].Points[150].YValues[0]);
                DataPoint peak = chart.Series[1].Points.Single();
                Assert.Equal(-3.0, peak.XValue, 9);
                Assert.Equal(1, peak.YValues[0]);
            });
        }

        [Fact]
        public void Held_plots_of_the_same_kind_and_pair_each_get_their_own_series()
        {
            string folder = Folder();
            Ui.Run(() => {
                plot_Correlogram plot = Open(Ui.Start(), folder);
                // With hold on, this plots filtered 11-12 and 11-13, then plots the same pair
                // 11-12 unfiltered twice.
                Ui.Get<ToolStripMenuItem>(plot, "enabledToolStripMenuItem").PerformClick();
                Ui.Get<CheckBox>(plot, "checkBox2").Checked = true;
                Ui.Get<TextBox>(plot, "textBox5").Text = "50";
                Ui.Get<TextBox>(plot, "textBox6").Text = "25";
                Plot(plot, "11", "12");
                Plot(plot, "11", "13");
                Ui.Get<CheckBox>(plot, "checkBox2").Checked = false;
                Plot(plot, "11", "12");
                Chart chart = Plot(plot, "11", "12");
                Assert.Empty(Ui.Messages);
                // Expects two filtered series labelled FCCH and two unfiltered 11 vs 12 series,
                // each with its own series name, and no error message.
                Assert.Equal(2, chart.Series.Count(series => series.LegendText == "FCCH"));
                Assert.Equal(2, chart.Series.Count(series => series.LegendText.StartsWith("11 vs 12")));
                Assert.Equal(chart.Series.Count, chart.Series.Select(series => series.Name).Distinct().Count());
            });
        }
    }
}
