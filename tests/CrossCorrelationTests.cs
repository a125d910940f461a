/*
 * Checks the classic and filtered cross-correlation windows on synthetic spike trains whose links
 * and lags are known. MakeResults writes four electrodes into a results tree. Run opens a window
 * through its menu item, fills it and computes one or more times. Each test then reads the
 * matrices, the Delay.bin lag table and the r-files from the set's output folder, with row i of
 * each 4 x 4 table standing for electrode 11 + i.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ToolConnect.Tests
{
    public class CrossCorrelationTests
    {
        /// <summary>
        /// Electrode 11 fires every 2000 samples, 12 follows it 50 samples (5 ms) later, 13 follows
        /// every other spike of 11 by 30 samples, 14 is silent. 50000 samples at 10 kHz.
        /// </summary>
        private static string MakeResults(bool binary)
        {
            string results = Path.Combine(SpikeData.NewRoot(), "data_Results");
            // a = 2000, 4000, … 40000 is 20 spikes. 13 keeps the even indices (2000, 6000, …
            // 38000), so it has 10 spikes, each 30 samples after one of 11.
            int[] a = Enumerable.Range(1, 20).Select(k => 2000 * k).ToArray();
            SpikeData.Write(Path.Combine(results, "exp1", "block1", "set1"), new Dictionary<int, int[]> {
                { 11, a }, { 12, a.Select(t => t + 50).ToArray() }, { 13, a.Where((t, i) => i % 2 == 0).Select(t => t + 30).ToArray() }, { 14, new int[0] } }, 50000, binary);
            return results;
        }

        private static double[,] Matrix(string file)
        {
            // The matrix is taken as square, with its size from the line count; empty entries from
            // doubled tabs are dropped, and invariant parsing reads "0.5" the same under any
            // culture.
            string[][] rows = File.ReadAllLines(file).Select(l => l.Split(new[] { '\t' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
            double[,] m = new double[rows.Length, rows.Length];
            for (int i = 0; i < rows.Length; i++)
                for (int j = 0; j < rows.Length; j++)
                    m[i, j] = double.Parse(rows[i][j], System.Globalization.CultureInfo.InvariantCulture);
            return m;
        }

        private static int[] Ints(string file)
        {
            byte[] bytes = File.ReadAllBytes(file);
            // Reads whole 4-byte ints and ignores any trailing remainder; the tests index
            // Delay.bin row by row as i * 4 + j.
            return Enumerable.Range(0, bytes.Length / 4).Select(i => BitConverter.ToInt32(bytes, 4 * i)).ToArray();
        }

        private static string Set(string results) { return Path.Combine(results, "exp1", "block1", "set1"); }

        /// <summary>Opens the window, sets it up and computes; each further run reopens it with the same parameters.</summary>
        private static Form Run<T>(string results, string menu, Action<Form> setUp, int runs = 1, string[] sets = null) where T : Form
        {
            Form window = null;
            Form_main main = Ui.StartWithResults(results, sets ?? new[] { "set1" });
            for (int run = 0; run < runs; run++) {
                // Each run closes the previous window before opening a fresh one, so only the last
                // window is returned and left open.
                window?.Close();
                window = Ui.Open<T>(main, menu);
                Ui.Get<TextBox>(window, "textBox4").Text = "10";
                setUp(window);
                // Compute must be finished by the next line; button2 turning visible is the check
                // that it did.
                Ui.Compute(window);
                Assert.True(Ui.Get<Button>(window, "button2").Visible);
            }
            return window;
        }

        [Fact]
        public void Classic_CC_links_the_lagged_trains_with_their_delay()
        {
            string results = MakeResults(true);
            Ui.Run(() => Run<CC_classic>(results, "crossCorrelationClassicToolStripMenuItem", w => Ui.Get<CheckBox>(w, "checkBox1").Checked = true, 2));
            string folder = Path.Combine(Set(results), "NormCorr_TD_0.1-0.1-10msec", "NormCorrset1");
            double[,] cc = Matrix(Path.Combine(folder, "CC_Symmetric.txt"));
            Assert.Equal(1.0, cc[0, 1], 6);
            Assert.Equal(1.0, cc[1, 0], 6);
            // 13's 10 spikes all match 11 at lag 30 among 11's 20 spikes, so the normalized value
            // is 10 / √(20 · 10) ≈ 0.707; 12 matches all 20 and gives 1.
            Assert.Equal(10 / Math.Sqrt(200), cc[0, 2], 6);
            Assert.Equal(0, cc[3, 0]);
            Assert.Equal(0, cc[0, 3]);
            int[] delay = Ints(Path.Combine(folder, "Delay.bin"));
            // 12 trails 11 by 50 samples, so 11→12 reads −50 and 12→11 reads +50.
            Assert.Equal(-50, delay[0 * 4 + 1]);
            Assert.Equal(50, delay[1 * 4 + 0]);
            Assert.Equal(-30, delay[0 * 4 + 2]);
            double[,] directed = Matrix(Path.Combine(folder, "CC_directed.txt"));
            // Only the leading direction is kept: 11→12 is 1 and 12→11 is 0.
            Assert.Equal(1.0, directed[0, 1], 6);
            Assert.Equal(0, directed[1, 0]);
            string[] block = File.ReadAllLines(Path.Combine(folder, "rset1_11.txt"));
            Assert.Equal("12", block[0]);
            Assert.Equal(1.0, double.Parse(block[1 + 100 - 50], System.Globalization.CultureInfo.InvariantCulture), 6);
            Assert.Equal(2 * 202, block.Length);
            Assert.True(File.Exists(Path.Combine(results, "Log_PC_CC.txt")));
        }

        [Fact]
        public void Filtered_CC_links_the_lagged_trains_with_their_delay()
        {
            string results = MakeResults(false);
            Ui.Run(() => Run<CC_time_domain>(results, "cCTimeDomainToolStripMenuItem", w => Ui.Get<CheckBox>(w, "checkBox1").Checked = true, 2));
            string folder = Path.Combine(Set(results), "FCCH_TD_0.1-0.1-10msec", "NormCorrset1");
            double[,] cc = Matrix(Path.Combine(folder, "CC_Symmetric.txt"));
            Assert.True(cc[0, 1] > 0.5);
            Assert.Equal(cc[0, 1], cc[1, 0]);
            Assert.True(cc[0, 1] > cc[0, 2]);
            Assert.Equal(0, cc[3, 1]);
            int[] delay = Ints(Path.Combine(folder, "Delay.bin"));
            // The delay is walked back from the peak (lag -50) to the onset of its rise.
            Assert.Equal(-51, delay[0 * 4 + 1]);
            Assert.Equal(51, delay[1 * 4 + 0]);
            Assert.Equal(2 * 202, File.ReadAllLines(Path.Combine(folder, "rset1_11.txt")).Length);
        }

        [Fact]
        public void Thresholded_CM_keeps_the_links_above_mean_plus_n_SD()
        {
            string results = MakeResults(true);
            int run = 0;
            // The first run writes the longer unthresholded matrix; the second must replace it whole.
            Ui.Run(() => Run<CC_classic>(results, "crossCorrelationClassicToolStripMenuItem", w => {
                // The first call returns early, leaving the first run unthresholded.
                if (run++ == 0)
                    return;
                CheckBox threshold = Ui.Get<CheckBox>(w, "checkBox2");
                threshold.Checked = true;
                Assert.True(Ui.Get<TextBox>(w, "textBox12").Visible);
                Ui.Get<TextBox>(w, "textBox12").Text = "1";
            }, 2));
            double[,] cc = Matrix(Path.Combine(Set(results), "NormCorr_TD_0.1-0.1-10msec", "NormCorrset1", "CC_Symmetric.txt"));
            Assert.Equal(1.0, cc[0, 1], 6);
            // With n = 1, the 0.707 link from 11 to 13 is zeroed while the full 11–12 link stays.
            Assert.Equal(0, cc[0, 2]);
            Assert.Equal(0, cc[1, 2]);
        }

        [Fact]
        public void Filtered_CC_writes_the_rates_of_each_set_alone()
        {
            string results = MakeResults(false);
            // set2 is an exact copy of set1, so when each set's rates come from its own trains
            // alone, both fr_params.txt files match line for line.
            string set2 = Directory.CreateDirectory(Path.Combine(results, "exp1", "block1", "set2")).FullName;
            foreach (string file in Directory.GetFiles(Set(results)))
                File.Copy(file, Path.Combine(set2, Path.GetFileName(file)));
            Ui.Run(() => Run<CC_time_domain>(results, "cCTimeDomainToolStripMenuItem", w => { }, 1, new[] { "set1", "set2" }));
            string rates = Path.Combine("FCCH_TD_0.1-0.1-10msec", "NormCorr{0}", "fr_params.txt");
            Assert.Equal(File.ReadAllLines(Path.Combine(Set(results), string.Format(rates, "set1"))),
                File.ReadAllLines(Path.Combine(set2, string.Format(rates, "set2"))));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Trains_of_50000_spikes_keep_a_finite_correlation(bool classic)
        {
            string results = Path.Combine(SpikeData.NewRoot(), "data_Results");
            // 50000 spikes every 10 samples over 500010 samples, with 12 five samples behind; a
            // NaN result fails the > 0.1 check.
            int[] a = Enumerable.Range(1, 50000).Select(k => 10 * k).ToArray();
            SpikeData.Write(Set(results), new Dictionary<int, int[]> { { 11, a }, { 12, a.Select(t => t + 5).ToArray() } }, 500010, true);
            Ui.Run(() => {
                if (classic)
                    Run<CC_classic>(results, "crossCorrelationClassicToolStripMenuItem", w => { });
                else
                    Run<CC_time_domain>(results, "cCTimeDomainToolStripMenuItem", w => { });
            });
            double[,] cc = Matrix(Path.Combine(Set(results), classic ? "NormCorr_TD_0.1-0.1-10msec" : "FCCH_TD_0.1-0.1-10msec", "NormCorrset1", "CC_Symmetric.txt"));
            Assert.True(cc[0, 1] > 0.1, cc[0, 1].ToString());
        }

        [Theory]
        [InlineData(true, true)]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void Shuffling_tests_the_links_against_jittered_surrogates(bool binary, bool classic)
        {
            string results = MakeResults(binary);
            Ui.Run(() => {
                Action<Form> shuffle = w => {
                    // The 3 in textBox1 matches the three surrogate folders checked below;
                    // textBox3 gets 150.
                    Ui.Get<CheckBox>(w, "checkBox3").Checked = true;
                    Ui.Get<TextBox>(w, "textBox1").Text = "3";
                    Ui.Get<TextBox>(w, "textBox3").Text = "150";
                };
                if (classic)
                    Run<CC_classic>(results, "crossCorrelationClassicToolStripMenuItem", shuffle);
                else
                    Run<CC_time_domain>(results, "cCTimeDomainToolStripMenuItem", shuffle);
            });
            string prefix = classic ? "NormCorr_TD_0.1-0.1-10msec" : "FCCH_TD_0.1-0.1-10msec";
            // Whether the trains were written as text or binary, the set ends with spikes_11.bin
            // holding 50000 samples and 20 spikes, and no .txt files.
            Assert.Equal(new[] { 50000, 20 }, SpikeData.Read(Path.Combine(Set(results), "spikes_11.bin")).Take(2));
            Assert.Empty(Directory.GetFiles(Set(results), "*.txt"));
            double[,] threshed = Matrix(Path.Combine(Set(results), prefix, "cross_CM_Symmetric_threshed.txt"));
            Assert.Equal(1.0, threshed[0, 1], 1);
            string surrogates = Path.Combine(results, "Exp_surr");
            // Exp_surr is walked down through its first folder at two levels, where three
            // surrogate folders must sit; with 4 electrodes each, that makes 12 train files.
            Assert.Equal(3, Directory.GetDirectories(Directory.GetDirectories(Directory.GetDirectories(surrogates)[0])[0]).Length);
            string[] trains = Directory.GetFiles(surrogates, "spikes_*.bin", SearchOption.AllDirectories);
            Assert.Equal(3 * 4, trains.Length);
            foreach (string surrogate in trains) {
                int[] train = SpikeData.Read(surrogate).Skip(2).ToArray();
                // After the two header values are skipped, each jittered train must still be in
                // ascending order.
                Assert.Equal(train.OrderBy(t => t), train);
            }
        }
    }
}
