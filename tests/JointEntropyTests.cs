/*
 * Checks the joint entropy window from start to finish. It writes a spike set of four electrodes
 * and opens the window from the main form on the results folder. It then enters the bin width and
 * sampling rate, runs the computation and reads the JE.txt matrix that the window writes. A second
 * test feeds in one electrode file that does not parse, and checks that the failure is reported
 * and that the controls shown on success stay hidden.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ToolConnect.Tests
{
    public class JointEntropyTests
    {
        /// <summary>
        /// 0.3 ms bins of 3 samples at 10 kHz, or 2.3 ms bins of 115 samples at 50 kHz. Electrode 1
        /// fires in the middle of bins 10, 30, 56, 70, 90; electrode 2 always 2 bins later;
        /// electrode 3 1, 2, 1, 2, 1 bins later; electrode 4 is silent. Every spike counts, the
        /// first and last too; bins one sample short would put one wait of electrode 2 at 3.
        /// </summary>
        [Theory]
        [InlineData(true, "0.3", 10000)]
        [InlineData(false, "0.3", 10000)]
        [InlineData(false, "2.3", 50000)]
        public void Joint_entropy_of_the_waits_between_electrodes(bool binary, string bin, int fs)
        {
            int[] a = { 10, 30, 56, 70, 90 };
            // Math.Round keeps a product such as 2.3 × 50000 / 1000 at 115 even if floating point
            // lands a hair away from it.
            int samples = (int)Math.Round(double.Parse(bin, System.Globalization.CultureInfo.InvariantCulture) * fs / 1000);
            // Puts each spike on the middle sample of its bin: bin 10 with 3 samples per bin is
            // sample 31, and with 115 samples per bin it is sample 1207.
            Func<int[], int[]> train = bins => bins.Select(b => samples * b + samples / 2).ToArray();
            string results = Path.Combine(SpikeData.NewRoot(), "data_Results");
            string set = Path.Combine(results, "exp1", "block1", "set1");
            SpikeData.Write(set, new Dictionary<int, int[]> {
                { 1, train(a) }, { 2, train(a.Select(b => b + 2).ToArray()) },
                { 3, train(new[] { 11, 32, 57, 72, 91 }) }, { 4, new int[0] } }, 60000, binary);
            Ui.Run(() => {
                Form_main main = Ui.StartWithResults(results, "set1");
                JE window = Ui.Open<JE>(main, "jointEntropyToolStripMenuItem");
                Ui.Get<TextBox>(window, "textBox3").Text = bin;
                Ui.Get<TextBox>(window, "textBox2").Text = fs.ToString();
                Ui.Compute(window);
                // A visible button2 is taken as the sign that the computation finished.
                Assert.True(Ui.Get<Button>(window, "button2").Visible);
            });
            // For 10000 Hz and 0.3 ms the folder is JE10000Hz-0.3msec. Each line is one matrix
            // row, split on tabs.
            string[][] je = File.ReadAllLines(Path.Combine(set, "JE" + fs + "Hz-" + bin + "msec", "JE.txt"))
                .Select(l => l.Split(new[] { '\t' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
            Func<int, int, double> at = (r, c) => double.Parse(je[r][c], System.Globalization.CultureInfo.InvariantCulture);
            Assert.Equal(0, at(0, 1));
            // Electrode 1 against 3 sees waits of 1 bin three times and 2 bins twice, so p = 0.6
            // and 0.4 and H ≈ 0.971 bits. The constant 2-bin wait of electrode 2 gives 0 instead.
            Assert.Equal(-(0.6 * Math.Log(0.6, 2) + 0.4 * Math.Log(0.4, 2)), at(0, 2), 10);
            Assert.Equal(0, at(0, 0));
            // Electrode 4 has no spikes, so its whole row and column read Inf, the diagonal
            // included.
            foreach (int k in new[] { 0, 1, 2, 3 }) {
                Assert.Equal("Inf", je[3][k]);
                Assert.Equal("Inf", je[k][3]);
            }
            Assert.True(File.Exists(Path.Combine(results, "Log_JE.txt")));
        }

        [Fact]
        public void A_spike_file_that_does_not_parse_is_reported_and_not_finished()
        {
            string results = Path.Combine(SpikeData.NewRoot(), "data_Results");
            string set = Path.Combine(results, "exp1", "block1", "set1");
            SpikeData.Write(set, SpikeData.Few(new[] { 1, 2, 3 }), 60000, false);
            // Overwrites electrode 2 in the layout the other tests read back (sample count, spike
            // count, spike times, closing 0), but with one time that is not a number.
            File.WriteAllLines(Path.Combine(set, "spikes_2.txt"), new[] { "60000", "2", "x", "20", "0" });
            Ui.Run(() => {
                Form_main main = Ui.StartWithResults(results, "set1");
                JE window = Ui.Open<JE>(main, "jointEntropyToolStripMenuItem");
                Ui.Compute(window);
                Assert.Contains(Ui.Messages, m => m.Contains("Joint entropy could not be computed"));
                // When the run fails, neither label14 nor button2 appears.
                Assert.False(Ui.Get<Label>(window, "label14").Visible);
                Assert.False(Ui.Get<Button>(window, "button2").Visible);
            });
        }
    }
}
