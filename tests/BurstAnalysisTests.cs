/*
 * Runs the RasterPlot window's burst analysis on spike trains written to a fresh folder and checks
 * its charts and the text files it leaves. Analyse opens the set through RasterPlotTests.Open,
 * picks the burst menu, lets a test type parameters, starts backgroundWorker2 with button8 and
 * waits until it is idle, failing on any message. Both tests work inside Ui.Run and read controls
 * by name; the third series of chart_isi holds the chosen electrode's burst spikes as times in
 * seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Xunit;

namespace ToolConnect.Tests
{
    public class BurstAnalysisTests
    {
        /// <summary>Dynamics Analysis on the folder, in burst mode, the burst analysis run.</summary>
        private static RasterPlot Analyse(string set, Action<RasterPlot> parameters = null)
        {
            RasterPlot window = RasterPlotTests.Open(set);
            Ui.Get<ToolStripMenuItem>(window, "bursAnalysisToolStripMenuItem").PerformClick();
            Assert.True(Ui.Get<Button>(window, "button8").Visible);
            parameters?.Invoke(window);
            // The wait below polls this worker's IsBusy, so it ends only once the run started by
            // button8 has finished.
            System.ComponentModel.BackgroundWorker worker = Ui.Get<System.ComponentModel.BackgroundWorker>(window, "backgroundWorker2");
            Ui.Get<Button>(window, "button8").PerformClick();
            Ui.WaitFor(() => !worker.IsBusy);
            Ui.Pump();
            Assert.True(Ui.Messages.Count == 0, string.Join(" | ", Ui.Messages));
            return window;
        }

        private static double[] X(Chart chart, int series)
        {
            // Rounding to 6 decimals lets exact comparisons with values such as 1.01 s (sample
            // 10100 at 10 kHz) pass despite floating-point rest.
            return chart.Series[series].Points.Select(p => Math.Round(p.XValue, 6)).ToArray();
        }

        [Fact]
        public void Bursts_their_histograms_and_MBR_MBD_are_found()
        {
            // 10 s at 10 kHz, bursts of at least 3 spikes 100 ms or less apart.
            string set = Path.Combine(SpikeData.NewRoot(), "exp1", "block1", "set1");
            SpikeData.Write(set, new Dictionary<int, int[]> {
                // 30, 40 and 10 ms bursts 1970 and 2960 ms apart, and a lone spike.
                { 12, new[] { 10000, 10100, 10200, 10300, 30000, 30200, 30400, 60000, 60050, 60100, 80000 } },
                // two spikes are no burst; then a 100 ms burst.
                { 13, new[] { 20000, 20100, 50000, 50500, 51000, 70000 } },
                // active, intervals of 200 ms: no burst.
                { 14, new[] { 2000, 4000, 6000, 8000, 10000 } },
                { 15, new int[0] } }, 100000, false);
            Ui.Run(() => {
                RasterPlot window = Analyse(set, w => {
                    Ui.Get<TextBox>(w, "textBox18").Text = "5000";
                    Ui.Get<TextBox>(w, "textBox19").Text = "500";
                });
                Chart bursts = Ui.Get<Chart>(window, "bursts");
                // The indices are the four burst durations divided by 5 ms: 10 ms gives 2, 30 ms
                // gives 6, 40 ms gives 8 and electrode 13's 100 ms burst gives 20.
                Assert.Equal(new[] { 2, 6, 8, 20 }, Enumerable.Range(0, 21).Where(i => bursts.Series[0].Points[i].YValues[0] == 1));
                Assert.Equal(4, bursts.Series[0].Points.Sum(p => p.YValues[0]));
                Chart ibi = Ui.Get<Chart>(window, "ibi");
                // Electrode 12's bursts are 1970 and 2960 ms apart, which fall in 500 ms bins 3
                // and 5 (1970 / 500 = 3.94); electrode 13 has one burst and so no interval.
                Assert.Equal(new double[] { 0, 0, 0, 1, 0, 1, 0, 0, 0, 0 }, ibi.Series[0].Points.Select(p => p.YValues[0]));
                // The first active electrode's spikes in bursts.
                Chart electrode = Ui.Get<Chart>(window, "chart_isi");
                Assert.Equal(new[] { 1, 1.01, 1.02, 1.03, 3, 3.02, 3.04, 6, 6.005, 6.01 }, X(electrode, 2));
                // With this set "2" picks electrode 13, the second train, whose one burst spans
                // samples 50000 to 51000.
                Ui.Get<TextBox>(window, "textBox24").Text = "2";
                Ui.Get<Button>(window, "button9").PerformClick();
                Assert.Equal(new[] { 5, 5.05, 5.1 }, X(electrode, 2));
                Ui.Get<Button>(window, "button4").PerformClick();
            });
            string results = Path.GetDirectoryName(set);
            // After two header lines, one row per electrode: 1 if it has spikes (0 for empty
            // electrode 15), bursts per second and mean burst duration in ms; electrode 12's 3
            // bursts in 10 s give 0.3 and (30 + 40 + 10) / 3 gives 26.667.
            Assert.Equal(new[] { "1\t\t1\t\t0.3\t\t26.667", "2\t\t1\t\t0.1\t\t100", "3\t\t1\t\t0\t\t0", "4\t\t0\t\t0\t\t0" },
                File.ReadAllLines(Path.Combine(results, "set1MBR_MBD.txt")).Skip(2));
            string[] histogram = File.ReadAllLines(Path.Combine(results, "set1IBI_bin=500ms_max=5000ms.txt")).Skip(2).ToArray();
            // Only the rows labelled 2000 and 3000 are nonzero, so a row's label is its bin's
            // upper edge: bin 3 ends at (3 + 1) × 500 = 2000 ms.
            Assert.Equal(new[] { "2000\t\t\t1", "3000\t\t\t1" }, histogram.Where(l => !l.EndsWith("\t0")));
            Assert.Equal(10, histogram.Length);
        }

        [Fact]
        public void An_electrode_is_picked_on_the_60_electrode_grid()
        {
            string set = Path.Combine(SpikeData.NewRoot(), "exp1", "block1", "set1");
            Dictionary<int, int[]> trains = SpikeData.Mcs60().ToDictionary(e => e, e => new int[0]);
            trains[47] = new[] { 1000, 1100, 1200, 5000 };
            trains[21] = new[] { 3000, 3100, 3150 };
            SpikeData.Write(set, trains, 100000, true);
            Ui.Run(() => {
                RasterPlot window = Analyse(set);
                Chart electrode = Ui.Get<Chart>(window, "chart_isi");
                // 21 is the grid's first place.
                Assert.Equal(new[] { 0.3, 0.31, 0.315 }, X(electrode, 2));
                Panel grid = Ui.Get<Panel>(window, "check_array");
                Assert.Equal(new[] { "21", "47" }, grid.Controls.OfType<CheckBox>().Where(c => c.Enabled).Select(c => c.Name).OrderBy(n => n));
                // Checking a box copies its name into textBox24, which button9 then uses.
                grid.Controls.OfType<CheckBox>().Single(c => c.Name == "47").Checked = true;
                Assert.Equal("47", Ui.Get<TextBox>(window, "textBox24").Text);
                Ui.Get<Button>(window, "button9").PerformClick();
                // Electrode 47's burst in seconds, without its lone spike at 0.5 s.
                Assert.Equal(new[] { 0.1, 0.11, 0.12 }, X(electrode, 2));
                // Typing a name marks its place on the grid.
                Ui.Get<TextBox>(window, "textBox24").Text = "21";
                Assert.True(grid.Controls.OfType<CheckBox>().Single(c => c.Name == "21").Checked);
            });
        }
    }
}
