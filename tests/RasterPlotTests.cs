/*
 * Runs the Dynamics Analysis window on small spike sets and checks both the charts it shows and
 * the text files it writes beside the set folder. Set writes the electrodes' trains into
 * exp1/block1/set1. Open loads that folder through the window's Open Folder dialog and sets the
 * rate threshold. Each test then changes fields, runs the computation, and reads the output files
 * after Ui.Run returns. The tests cover mean rates and ISIs, the threshold boundary, IFR, ISI
 * histograms, saved images, silencing electrodes and splitting a recording into phases.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Xunit;

namespace ToolConnect.Tests
{
    public class RasterPlotTests
    {
        /// <summary>10 s at 10 kHz: electrode 12 fires every 0.1 s, 13 twice in 0.3 s, 14 never.</summary>
        private static readonly Dictionary<int, int[]> trains = new Dictionary<int, int[]> {
            { 12, new[] { 1000, 2000, 3000, 4000 } }, { 13, new[] { 500, 1500, 3500 } }, { 14, new int[0] } };

        /// <summary>
        /// 100000 samples at 10 kHz is 10 s, the span that the rates are computed over.
        /// </summary>
        private static string Set(bool binary, Dictionary<int, int[]> spikes = null, int samples = 100000)
        {
            string set = Path.Combine(SpikeData.NewRoot(), "exp1", "block1", "set1");
            SpikeData.Write(set, spikes ?? trains, samples, binary);
            return set;
        }

        /// <summary>Dynamics Analysis opened from the menu, Open Folder answered with the folder.</summary>
        internal static RasterPlot Open(string folder)
        {
            RasterPlot window = Ui.Open<RasterPlot>(Ui.Start(), "rasterPlotToolStripMenuItem");
            Ui.OnDialog = dialog => {
                ((FolderBrowserDialog)Ui.Get(dialog, "owner")).SelectedPath = folder;
                Ui.Controls(dialog).OfType<Button>().First(b => b.Text == "OK").PerformClick();
            };
            Ui.Get<ToolStripMenuItem>(window, "openToolStripMenuItem1").PerformClick();
            // textBox7 is the mean-rate threshold in spikes per second. Electrodes below it are
            // left out.
            Ui.Get<TextBox>(window, "textBox7").Text = "0.2";
            return window;
        }

        /// <summary>The window's 5-character cut of a value.</summary>
        private static string Cut(double value)
        {
            string text = value.ToString(CultureInfo.InvariantCulture);
            // For example, 0.0707106… is cut to 0.070, with no rounding.
            return text.Length > 5 ? text.Substring(0, 5) : text;
        }

        private static string Output(string set, string name)
        {
            // Outputs sit next to the set folder: name Spikes.txt gives block1/set1Spikes.txt.
            return Path.Combine(Path.GetDirectoryName(set), "set1" + name);
        }

        [Fact]
        public void The_analysis_gives_rates_ISI_and_the_raster_of_the_window()
        {
            string set = Set(false);
            Ui.Run(() => {
                RasterPlot window = Open(set);
                // A window from 150 to 350 ms.
                Ui.Get<TextBox>(window, "textBox2").Text = "150";
                Ui.Get<TextBox>(window, "textBox3").Text = "350";
                Ui.Get<ToolStripMenuItem>(window, "cyanToolStripMenuItem").PerformClick();
                Ui.Compute(window);
                Assert.True(Ui.Messages.Count == 0, string.Join(" | ", Ui.Messages));
                Chart raster = Ui.Get<Chart>(window, "chart1");
                Assert.True(raster.Visible);
                Assert.Equal(System.Drawing.Color.DarkCyan, raster.Series[0].Color);
                // x is in seconds and y is the raster row. 12's spikes at 0.2 and 0.3 s are on row
                // 1, and 13's spike at 0.35 s is on row 2. The spikes at 0.1 and 0.4 s fall
                // outside the window.
                Assert.Equal(new[] { "0.2 1", "0.3 1", "0.35 2" }, raster.Series[0].Points.Select(p => p.XValue + " " + p.YValues[0]));
                // textBox5 shows the mean rate of 0.35. Only four characters are compared, because
                // floating point can add digits.
                Assert.Equal("0.35", Ui.Get<TextBox>(window, "textBox5").Text.Substring(0, 4));
            });
            // Active: 12 (0.4/s, ISI 0.1 s, SD 0) and 13 (0.3/s, ISI 0.1 and 0.2 s).
            double sdRate = Math.Sqrt(2 * 0.05 * 0.05), sdIsi13 = Math.Sqrt(2 * 0.05 * 0.05);
            string[] lines = File.ReadAllLines(Output(set, "Spikes.txt"));
            Assert.Equal("mfr\tstd_fr\tisi\tstd_isi\t", lines[0]);
            // The mean ISI is (0.1 + 0.15) / 2 = 0.125, and std_isi is the mean of the two SDs, (0
            // + 0.0707) / 2 ≈ 0.035. mfr is normalised to 0.35, as in the window check above.
            Assert.Equal(new[] { "0.35", Cut(sdRate), "0.125", Cut(sdIsi13 / 2) }, lines[1].TrimEnd('\t').Split('\t').Select(v => v.StartsWith("0.35") ? "0.35" : v));
        }

        [Fact]
        public void An_electrode_firing_exactly_at_mfr_counts_in_the_mean_rate()
        {
            // 10 s: electrode 12 fires at 0.5/s, exactly the mfr, 13 at 1/s, 14 never.
            string set = Set(true, new Dictionary<int, int[]> {
                { 12, Enumerable.Range(1, 5).Select(i => 15000 * i).ToArray() }, { 13, Enumerable.Range(1, 10).Select(i => 9000 * i).ToArray() }, { 14, new int[0] } });
            Ui.Run(() => {
                RasterPlot window = Open(set);
                Ui.Get<TextBox>(window, "textBox7").Text = "0.5";
                Ui.Compute(window);
                Assert.True(Ui.Messages.Count == 0, string.Join(" | ", Ui.Messages));
            });
            // 12 firing at exactly 0.5/s is kept, so the mean is (0.5 + 1) / 2 = 0.75 and the SD
            // is √(2 × 0.25²) ≈ 0.353.
            Assert.Equal(new[] { "0.75", Cut(Math.Sqrt(2 * 0.25 * 0.25)) }, File.ReadAllLines(Output(set, "Spikes.txt"))[1].Split('\t').Take(2));
        }

        [Fact]
        public void A_rate_threshold_of_0_leaves_out_the_electrode_without_spikes()
        {
            string set = Set(true);
            Ui.Run(() => {
                RasterPlot window = Open(set);
                Ui.Get<TextBox>(window, "textBox7").Text = "0";
                Ui.Compute(window);
                Assert.True(Ui.Messages.Count == 0, string.Join(" | ", Ui.Messages));
            });
            // 14 is still dropped at threshold 0, so the mean stays (0.4 + 0.3) / 2 = 0.35 and not
            // 0.7 / 3.
            Assert.Equal("0.35", File.ReadAllLines(Output(set, "Spikes.txt"))[1].Split('\t')[0].Substring(0, 4));
        }

        [Fact]
        public void An_IFR_window_that_is_no_number_is_reported()
        {
            string set = Set(true);
            Ui.Run(() => {
                RasterPlot window = Open(set);
                Ui.Get<CheckBox>(window, "checkBox1").Checked = true;
                Ui.Get<TextBox>(window, "textBox34").Text = "";
                Ui.Compute(window);
                // Expects exactly one message, the one about the window size, whatever its full
                // wording.
                Assert.Equal(new[] { "check the inserted value for window size" }, Ui.Messages.Select(m => m.Contains("window size") ? "check the inserted value for window size" : m));
            });
        }

        [Fact]
        public void Binary_trains_give_the_IFR_the_ISI_histogram_and_a_saved_raster()
        {
            string set = Set(true);
            string picture = Path.Combine(Path.GetDirectoryName(set), "raster.png");
            int width = 0;
            Ui.Run(() => {
                RasterPlot window = Open(set);
                Ui.Get<CheckBox>(window, "checkBox1").Checked = true;
                // An IFR window of 100 ms, a raster window from 360 to 400 ms, and an ISI
                // histogram up to 300 ms.
                Ui.Get<TextBox>(window, "textBox34").Text = "100";
                Ui.Get<TextBox>(window, "textBox2").Text = "360";
                Ui.Get<TextBox>(window, "textBox3").Text = "400";
                Ui.Get<TextBox>(window, "textBox9").Text = "300";
                Ui.Compute(window);
                Assert.True(Ui.Messages.Count == 0, string.Join(" | ", Ui.Messages));
                Assert.True(Ui.Get<Chart>(window, "chart2").Visible);
                // Electrode 13 has no spike after the start.
                Assert.Equal(new[] { 0.4 }, Ui.Get<Chart>(window, "chart1").Series[0].Points.Select(p => p.XValue));
                Ui.Get<Button>(window, "button2").PerformClick();
                Assert.True(Ui.Get<Chart>(window, "chart_isi").Visible);
                Ui.OnDialog = dialog => {
                    Ui.Controls(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = picture;
                    Ui.Controls(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
                };
                // FilterIndex picks the save format before the save starts.
                Ui.Get<SaveFileDialog>(window, "saveFileDialog1").FilterIndex = 6;
                Ui.Get<ToolStripMenuItem>(window, "saveToolStripMenuItem").PerformClick();
                width = Ui.Get<Chart>(window, "chart1").Width;
            });
            // One spike of the 2 active electrodes in the one 0.1 s window from 0.36 s, on its end.
            Assert.Equal(new[] { "time\tIFR", "0.36\t5" }, File.ReadAllLines(Output(set, "IFR.txt")));
            // ISIs of 1000 samples (4) and 2000 samples (1) in 5 ms bins up to 300 ms.
            string[] histogram = File.ReadAllLines(Output(set, "ISI_bin=5ms_max=300ms.txt")).Skip(2).ToArray();
            // 300 / 5 gives 60 bins, after the two header lines skipped above.
            Assert.Equal(60, histogram.Length);
            // 12's three ISIs and 13's first ISI are 1000 samples, or 100 ms, so 4 of the 5 ISIs
            // land in row 20, labelled 105. 13's 2000-sample ISI lands in row 40, labelled 205.
            Assert.Equal("105\t\t\t0.8", histogram[20]);
            Assert.Equal("205\t\t\t0.2", histogram[40]);
            Assert.Equal(0.0, histogram.Where((l, i) => i != 20 && i != 40).Sum(l => double.Parse(l.Split('\t').Last(), CultureInfo.InvariantCulture)));
            // One line per channel with its number, rate and mean ISI. 14 gets zeros.
            Assert.Equal(new[] { "1\t\t0.4\t\t0.1", "2\t\t0.3\t\t0.15", "3\t\t0\t\t0" }, File.ReadAllLines(Output(set, "ISI_mean_channels.txt")).Skip(2));
            // At 300 dpi from the 96 dpi screen.
            using (System.Drawing.Bitmap saved = new System.Drawing.Bitmap(picture))
                Assert.Equal(width * 300 / 96, saved.Width);
        }

        [Fact]
        public void Silenced_electrodes_lose_their_spikes_in_text_and_binary_files()
        {
            foreach (bool binary in new[] { false, true }) {
                string set = Set(binary);
                Ui.Run(() => {
                    RasterPlot window = Open(set);
                    Ui.Get<TextBox>(window, "textBox32").Text = "13";
                    Ui.Get<Button>(window, "button3").PerformClick();
                    Ui.Compute(window);
                    Assert.True(Ui.Messages.Count == 0, string.Join(" | ", Ui.Messages));
                    // After 13 is silenced, only 12's four spikes remain, all on row 1.
                    Assert.Equal(new double[] { 1, 1, 1, 1 }, Ui.Get<Chart>(window, "chart1").Series[0].Points.Select(p => p.YValues[0]));
                });
                string ext = binary ? ".bin" : ".txt";
                // 13's file is rewritten with the sample count kept and a spike count of 0.
                Assert.Equal(new[] { 100000, 0, 0 }, SpikeData.Read(Path.Combine(set, "spikes_13" + ext)).Take(3));
                // 12's file is left unchanged.
                Assert.Equal(new[] { 100000, 4, 1000, 2000, 3000, 4000, 0 }, SpikeData.Read(Path.Combine(set, "spikes_12" + ext)));
            }
        }

        [Fact]
        public void Split_phases_writes_each_phase_s_own_spikes()
        {
            // 1 minute at 100 Hz is 6000 samples: three phases of 18000.
            foreach (bool binary in new[] { false, true }) {
                // Spikes fall on and just after the phase boundaries at 6000 and 12000, and on the
                // last sample.
                string set = Set(binary, new Dictionary<int, int[]> { { 12, new[] { 1000, 6000, 6001, 12500, 17999 } } }, 18000);
                Ui.Run(() => {
                    RasterPlot window = Open(set);
                    Ui.Get<ToolStripMenuItem>(window, "splitPhasesToolStripMenuItem").PerformClick();
                    Ui.Get<TextBox>(window, "textBox6").Text = "100";
                    // A sampling rate of 100 Hz and phases of 1 minute.
                    Ui.Get<TextBox>(window, "textBox33").Text = "1";
                    System.ComponentModel.BackgroundWorker worker = Ui.Get<System.ComponentModel.BackgroundWorker>(window, "backgroundWorker3");
                    Ui.Get<Button>(window, "button5").PerformClick();
                    // A second click while it runs is ignored.
                    Ui.Get<Button>(window, "button5").PerformClick();
                    // The split runs on backgroundWorker3, and the test waits until it is done.
                    Ui.WaitFor(() => !worker.IsBusy);
                    Assert.True(Ui.Messages.Count == 0, string.Join(" | ", Ui.Messages));
                });
                // Phases are written under a sibling of the experiment folder with _splitted
                // appended, then 1minutes_phases/peak/<phase number>.
                string phases = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(set)) + "_splitted", "1minutes_phases", "peak");
                Func<int, int[]> phase = z => SpikeData.Read(Path.Combine(phases, z.ToString(), "spikes_12" + (binary ? ".bin" : ".txt")));
                // Phase z ends at sample z × 6000, and its times are shifted down by (z − 1) ×
                // 6000. So 6000 stays in phase 1, 6001 becomes 1 in phase 2, and 12500 and 17999
                // become 500 and 5999 in phase 3.
                Assert.Equal(new[] { 6000, 2, 1000, 6000, 0 }, phase(1));
                Assert.Equal(new[] { 6000, 1, 1, 0 }, phase(2));
                Assert.Equal(new[] { 6000, 2, 500, 5999, 0 }, phase(3));
            }
        }
    }
}
