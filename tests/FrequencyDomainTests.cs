/*
 * Checks the frequency-domain CC/PC window and two library routines it relies on. MakeResults
 * builds a seeded random driver with two followers and a silent electrode, plus an optional fifth
 * electrode copying the driver. Compute opens the window, fills its boxes, optionally thresholds,
 * and expects label14 shown; the tests then parse the matrices, Delay.bin and the r-files under
 * Root. Two tests call the internal library by reflection with hand-made inputs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ToolConnect.Tests
{
    public class FrequencyDomainTests
    {
        /// <summary>
        /// Electrode 1 drives; 2 follows 80 % of its spikes 20 samples (2 ms) later, 3 follows 80 %
        /// of them 40 samples later, each with some spikes of its own; 4 is silent. 10 kHz, 0.1 ms
        /// bins, a 10 ms window, Nfft 1024.
        /// </summary>
        private static string MakeResults(bool twin)
        {
            // The fixed seed 7 gives the same trains, and so the same asserted bounds, on every
            // run.
            Random random = new Random(7);
            List<int> driver = new List<int>(), first = new List<int>(), second = new List<int>();
            // Driver spikes start at 100 and step 300 to 499 samples, so a follower's extra spikes
            // at +150 and +170 always fall before the next driver spike.
            for (int t = 100; t < 59000; t += 300 + random.Next(200)) {
                driver.Add(t);
                if (random.NextDouble() < 0.8) first.Add(t + 20);
                if (random.NextDouble() < 0.8) second.Add(t + 40);
                if (random.NextDouble() < 0.2) first.Add(t + 150);
                if (random.NextDouble() < 0.2) second.Add(t + 170);
            }
            string results = Path.Combine(SpikeData.NewRoot(), "data_Results");
            var trains = new Dictionary<int, int[]> { { 1, driver.ToArray() }, { 2, first.ToArray() }, { 3, second.ToArray() }, { 4, new int[0] } };
            if (twin)
                trains[5] = driver.ToArray();
            SpikeData.Write(Path.Combine(results, "exp1", "block1", "set1"), trains, 60000, true);
            return results;
        }

        /// <summary>The program's helper library (internal to it).</summary>
        private static object Library() { return Activator.CreateInstance(typeof(Form_main).Assembly.GetType("LibraryRalmetec.add_on_function"), true); }

        private static string Root(string results) { return Path.Combine(results, "exp1", "block1", "set1", "NormCorr_FD_0.1-0.1-10msec"); }

        private static double[][] Matrix(string file)
        {
            return File.ReadAllLines(file).Select(l => l.Split(new[] { '\t' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray()).ToArray();
        }

        private static void Compute(string results, bool threshold)
        {
            Ui.Run(() => {
                Form_main main = Ui.StartWithResults(results, "set1");
                CC_PC_frequency_Domain window = Ui.Open<CC_PC_frequency_Domain>(main, "cCPCFrequencyDomainToolStripMenuItem");
                // boxes[2] and boxes[5] get the 10 ms window and the Nfft of 1024; boxes[4] gets
                // 5.
                TextBox[] boxes = Ui.Get<TextBox[]>(window, "boxes");
                boxes[2].Text = "10";
                boxes[4].Text = "5";
                boxes[5].Text = "1024";
                if (threshold) {
                    Ui.Get<CheckBox>(window, "checkBox2").Checked = true;
                    Ui.Get<TextBox>(window, "textBox12").Text = "1";
                }
                Ui.Compute(window);
                // On failure, the collected messages are shown with the assertion.
                Assert.True(Ui.Get<Label>(window, "label14").Visible, string.Join(" | ", Ui.Messages));
            });
        }

        [Fact]
        public void CC_links_the_driver_to_its_followers_and_PC_weakens_the_followers_shared_link()
        {
            string results = MakeResults(false);
            Compute(results, false);
            string root = Root(results);
            double[][] cc = Matrix(Path.Combine(root, "CC_CM_Directed.txt"));
            double[][] pc = Matrix(Path.Combine(root, "PC_CM_Directed.txt"));
            Assert.True(cc[0][1] > 0.6 && cc[0][2] > 0.6, cc[0][1] + " " + cc[0][2]);
            Assert.Equal(0, cc[1][0]);
            // 2 and 3 share the driver, so their plain CC is clearly positive; PC removes the
            // driver's part and must fall below a quarter of that CC.
            Assert.True(cc[1][2] > 0.4, cc[1][2].ToString());
            Assert.True(pc[0][1] > 2 * pc[1][2] && pc[0][2] > 2 * pc[1][2], pc[0][1] + " " + pc[0][2]);
            Assert.True(pc[1][2] < cc[1][2] / 4, pc[1][2] + " vs " + cc[1][2]);
            Assert.All(cc[3], v => Assert.Equal(0, v));
            byte[] bytes = File.ReadAllBytes(Path.Combine(root, "Delay.bin"));
            int[] delay = Enumerable.Range(0, 16).Select(i => BitConverter.ToInt32(bytes, 4 * i)).ToArray();
            // Delay.bin entries are in samples: 2 trails 1 by 20, 3 trails 1 by 40, and 3 trails 2
            // by 40 − 20 = 20. CCDelay_Matrix holds the same lags in ms at 10 kHz, 2 and 4.
            Assert.Equal(new[] { -20, -40, 20, -20 }, new[] { delay[0 * 4 + 1], delay[0 * 4 + 2], delay[1 * 4 + 0], delay[1 * 4 + 2] });
            Assert.Equal(new[] { 2.0, 4.0 }, new[] { Matrix(Path.Combine(root, "CCDelay_Matrix.txt"))[0][1], Matrix(Path.Combine(root, "CCDelay_Matrix.txt"))[0][2] });

            // The r-files are in the block format Plot Correlogram reads.
            string[] lines = File.ReadAllLines(Path.Combine(root, "NormCorrset1", "rset1_1.txt"));
            Assert.Equal(3 * 202, lines.Length);
            // There is one block of a header and 201 values for each of electrodes 1 to 3.
            Assert.Equal(new[] { "1", "2", "3" }, new[] { lines[0], lines[202], lines[404] });
            Assert.True(File.Exists(Path.Combine(root, "PartCorrset1", "rset1_2.txt")));
            Assert.True(File.Exists(Path.Combine(results, "Log_PC_CC.txt")));
        }

        [Fact]
        public void The_delay_of_a_pair_without_a_positive_peak_is_not_taken_from_the_pair_before()
        {
            // L = 2: electrode 1 peaks 1 bin after 2, and has no positive value against 3.
            string folder = SpikeData.NewRoot();
            // Each block is a header and 2L + 1 = 5 values. 1 against 2 peaks at the fourth value,
            // one past the middle, which gives delay 1; against 3, every value is negative.
            File.WriteAllLines(Path.Combine(folder, "rs_1.txt"), new[] { "1", "0", "0", "1", "0", "0", "2", "0", "0", "0", "0.5", "0", "3", "-0.1", "-0.1", "-0.2", "-0.1", "-0.1" });
            File.WriteAllLines(Path.Combine(folder, "rs_2.txt"), new[] { "2", "0", "0", "1", "0", "0", "3", "0", "0", "0", "0", "0" });
            File.WriteAllLines(Path.Combine(folder, "rs_3.txt"), new[] { "3", "0", "0", "1", "0", "0" });
            // The result is a 3 x 3 table read row by row, entry i * 3 + j.
            double[] delays = (double[])Ui.Call(Library(), "Compute_Max_correlation_peak", new[] { 1, 2, 3 }, folder, "s", 3, 2f, 3, 2, 1.0);
            Assert.Equal(1, delays[0 * 3 + 1]);
            // The all-negative pair must read −1, not the 1 left over from pair 1–2.
            Assert.Equal(-1, delays[0 * 3 + 2]);
        }

        [Fact]
        public void The_pseudo_inverse_of_a_wide_matrix_of_rank_one()
        {
            // The second row is twice the first, so the 2 x 3 matrix has rank one and its
            // pseudo-inverse is 3 x 2; A · A⁺ · A = A is checked to within 1e−9.
            var a = MathNet.Numerics.LinearAlgebra.Matrix<System.Numerics.Complex>.Build.DenseOfArray(new System.Numerics.Complex[,] {
                { new System.Numerics.Complex(1, 1), 2, 3 }, { new System.Numerics.Complex(2, 2), 4, 6 } });
            var pinv = (MathNet.Numerics.LinearAlgebra.Matrix<System.Numerics.Complex>)Ui.Call(Library(), "PinvPast", a);
            Assert.Equal(3, pinv.RowCount);
            Assert.True((a * pinv * a - a).FrobeniusNorm() < 1e-9);
        }

        [Fact]
        public void Thresholded_CM_and_a_singular_spectral_matrix()
        {
            // Electrode 5 duplicates the driver, which makes the spectral matrix singular; the PC
            // matrix must still hold no NaN.
            string results = MakeResults(true);
            Compute(results, true);
            string root = Root(results);
            double[][] tcm = Matrix(Path.Combine(root, "CC_TCM_n=1.txt"));
            Assert.Equal(5, tcm.Length);
            // The identical pair links near 1 in at least one direction, while 2–3 falls under the
            // n = 1 threshold.
            Assert.True(tcm[0][4] > 0.99 || tcm[4][0] > 0.99);
            Assert.Equal(0, tcm[1][2]);
            double[][] pc = Matrix(Path.Combine(root, "PC_CM_Symmetric.txt"));
            Assert.All(pc.SelectMany(r => r), v => Assert.False(double.IsNaN(v)));
        }
    }
}
