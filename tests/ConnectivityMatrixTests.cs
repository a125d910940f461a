/*
 * Drives the Connectivity_Matrix window through whole thresholding runs and checks the files and
 * pictures it writes beside each input matrix. Open sets Ui.OnDialog so that the file dialog
 * raised by Open File gets the path, then types the electrode count and n. Each test then calls
 * Ui.Compute and, after Ui.Run, reads TCM_n=<n>.bin back through Doubles as row-major doubles, one
 * per cell. WriteMatrix and Matrix60 build binary CC matrices with a Delay.bin beside them; text
 * and JE matrices are written as tab-separated rows.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ToolConnect.Tests
{
    public class ConnectivityMatrixTests
    {
        /// <summary>
        /// Open File as the user does it, the file dialog answered with the path, with the number
        /// of electrodes and n (the threshold's SDs) typed in.
        /// </summary>
        private static Connectivity_Matrix Open(string file, int channels, int n)
        {
            Connectivity_Matrix window = Ui.Open<Connectivity_Matrix>(Ui.Start(), "computeThreshCMToolStripMenuItem");
            // The handler has to be set before the menu click below, which raises the file dialog;
            // a CM_threshed window passed to it is left alone, and any other dialog is taken as
            // the file dialog.
            Ui.OnDialog = dialog => {
                if (dialog is CM_threshed)
                    return;
                // The path goes into the editable combo box; the & is stripped from button texts
                // because it marks a keyboard shortcut.
                ComboBox name = Ui.Controls(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                name.Text = file;
                Ui.Controls(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
            };
            Ui.Get<ToolStripMenuItem>(window, "openFileToolStripMenuItem").PerformClick();
            Ui.Get<TextBox>(window, "textBox11").Text = channels.ToString();
            Ui.Get<TextBox>(window, "textBox12").Text = n.ToString();
            return window;
        }

        /// <summary>A CC matrix (doubles) and its Delay.bin (Int32 bins), row-major.</summary>
        private static void WriteMatrix(string file, double[] m, int[] delay)
        {
            // BinaryWriter writes each double as 8 little-endian bytes, so 3600 values make 28800
            // bytes; Delay.bin, 4 bytes per bin, always goes into the matrix's folder and replaces
            // any earlier one.
            using (BinaryWriter writer = new BinaryWriter(File.Create(file)))
                foreach (double v in m) writer.Write(v);
            using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(Path.GetDirectoryName(file), "Delay.bin"))))
                foreach (int d in delay) writer.Write(d);
        }

        private static double[] Doubles(string file)
        {
            byte[] bytes = File.ReadAllBytes(file);
            // Bytes past the last whole 8 are dropped: a 20-byte file gives two values.
            return Enumerable.Range(0, bytes.Length / 8).Select(i => BitConverter.ToDouble(bytes, 8 * i)).ToArray();
        }

        /// <summary>
        /// A 60-electrode CC_Symmetric.bin in &lt;root&gt;/&lt;kind&gt;/NormCorrset1: 30 weak links (0.1, delay 5)
        /// and strong ones (0.9, delay 10) on the given cells; with inhibitory links, each link has
        /// a negative twin in the next cell. Returns the file.
        /// </summary>
        private static string Matrix60(string kind, int[] strong, bool inhibitory)
        {
            string folder = Path.Combine(SpikeData.NewRoot(), kind, "NormCorrset1");
            Directory.CreateDirectory(folder);
            double[] m = new double[3600];
            int[] delay = new int[3600];
            // Cell k * 61 + 1 is row k, column k + 1, so the 30 weak links run from 0→1 up to
            // 29→30; the strong cells follow them.
            foreach (int cell in Enumerable.Range(0, 30).Select(k => k * 61 + 1).Concat(strong)) {
                m[cell] = strong.Contains(cell) ? 0.9 : 0.1;
                // The delay goes on the link and on the cell after it, so an inhibitory twin has
                // the same delay as its link.
                delay[cell] = delay[cell + 1] = strong.Contains(cell) ? 10 : 5;
                // The twin is one column to the right: link 2→7 at cell 127 gives -0.9 at cell
                // 128, which is 2→8.
                if (inhibitory) m[cell + 1] = -m[cell];
            }
            string file = Path.Combine(folder, "CC_Symmetric.bin");
            WriteMatrix(file, m, delay);
            return file;
        }

        [Theory]
        [InlineData(5)]
        [InlineData(120)]
        [InlineData(252)]
        public void A_text_matrix_is_thresholded_at_mean_plus_n_SD(int n)
        {
            string folder = SpikeData.NewRoot();
            string file = Path.Combine(folder, "matrix.txt");
            // Row = source. The nonzero values are 0.1 (x4), 0.2 and 0.9: mean 0.25, SD 0.3146.
            double[,] m = new double[n, n];
            m[0, 1] = 0.9; m[1, 2] = 0.2; m[2, 3] = 0.1; m[3, 4] = 0.1; m[4, 0] = 0.1; m[1, 0] = 0.1;
            // Each row ends in a tab, and invariant culture writes a decimal point in any locale.
            File.WriteAllLines(file, Enumerable.Range(0, n).Select(r => string.Concat(Enumerable.Range(0, n).Select(c => m[r, c].ToString(System.Globalization.CultureInfo.InvariantCulture) + "\t"))));
            Ui.Run(() => {
                Connectivity_Matrix window = Open(file, n, 1);
                Ui.Compute(window);
                Assert.Empty(Ui.Messages);
                // The network map of the small set-up is drawn and shown.
                Assert.Same(window.buffer3, Ui.Get<PictureBox>(window, "pictureBox3").Image);
            });
            double[] tcm = Doubles(Path.Combine(folder, "TCM_n=1.bin"));
            Assert.Equal(n * n, tcm.Length);
            Assert.Equal(0.9, tcm[0 * n + 1]);
            // With mean 0.25 and an SD near 0.31, mean + 1 SD is about 0.57, so of the six links
            // only 0.9 from row 0 to column 1 remains; the three sizes add only zeros and must all
            // give this.
            Assert.Equal(1, tcm.Count(v => v != 0));
        }
    

        [Fact]
        public void A_60_electrode_CC_matrix_with_its_delays()
        {
            string file = Matrix60("NormCorr_TD_0.1-0.1-150msec", new[] { 2 * 60 + 7, 10 * 60 + 20, 40 * 60 + 41 }, false);
            string folder = Path.GetDirectoryName(file);
            Ui.Run(() => {
                Connectivity_Matrix window = Open(file, 60, 1);
                Ui.Compute(window);
                Assert.Empty(Ui.Messages);
                Assert.True(Ui.Get<System.Windows.Forms.DataVisualization.Charting.Chart>(window, "CHART").Visible);
                Assert.Same(window.buffer3, Ui.Get<PictureBox>(window, "pictureBox3").Image);
            });
            double[] tcm = Doubles(Path.Combine(folder, "TCM_n=1.bin"));
            // Only the three 0.9 links pass; the 30 weak 0.1 links and the empty cells give 0.
            Assert.Equal(new[] { 2 * 60 + 7, 10 * 60 + 20, 40 * 60 + 41 }, Enumerable.Range(0, 3600).Where(i => tcm[i] != 0));
            // With no negative values the excitatory file equals the full one, and the inhibitory
            // file is still written.
            Assert.Equal(tcm, Doubles(Path.Combine(folder, "TCM_exc_n=1.bin")));
            Assert.True(File.Exists(Path.Combine(folder, "TCM_inh_n=1.bin")));
            Assert.DoesNotContain("NaN", File.ReadAllText(Path.Combine(folder, "par_func_analyis.txt")));
        }
    

        [Fact]
        public void A_short_Delay_bin_is_reported_and_can_be_replaced()
        {
            string file = Matrix60("NormCorr_TD_0.1-0.1-150msec", new[] { 2 * 60 + 7 }, false);
            string delay = Path.Combine(Path.GetDirectoryName(file), "Delay.bin");
            byte[] full = File.ReadAllBytes(delay);
            // 400 bytes hold only 100 of the 3600 Int32 delays.
            File.WriteAllBytes(delay, full.Take(400).ToArray());
            Ui.Run(() => {
                Connectivity_Matrix window = Open(file, 60, 1);
                Ui.Compute(window);
                Assert.Contains(Ui.Messages, m => m.Contains("Error in reading the TCM file"));
                // The full file is restored and the messages cleared, so the second Compute on the
                // same window passes only if Delay.bin is read again.
                File.WriteAllBytes(delay, full);
                Ui.Messages.Clear();
                Ui.Compute(window);
                Assert.True(Ui.Messages.Count == 0, string.Join(" | ", Ui.Messages));
            });
            Assert.Equal(0.9, Doubles(Path.Combine(Path.GetDirectoryName(file), "TCM_n=1.bin"))[2 * 60 + 7]);
        }

        [Fact]
        public void A_JE_matrix_keeps_the_smallest_values()
        {
            string folder = Path.Combine(SpikeData.NewRoot(), "JE10000Hz-0.3msec");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "JE.txt");
            // Row-major 5 by 5: zeros on the diagonal, 3 as the common value, two small links 0.5
            // (0→1) and 0.4 (2→3), and Inf across the last column and row.
            string[] rows = {
                "0\t0.5\t3\t3\tInf\t", "3\t0\t3\t3\tInf\t", "3\t3\t0\t0.4\tInf\t", "3\t3\t3\t0\tInf\t", "Inf\tInf\tInf\tInf\tInf\t" };
            File.WriteAllLines(file, rows);
            Ui.Run(() => {
                Connectivity_Matrix window = Open(file, 5, 1);
                Ui.Get<ToolStripMenuItem>(window, "txtToolStripMenuItem").PerformClick();
                Ui.Compute(window);
                Assert.True(Ui.Messages.Count == 0, string.Join(" | ", Ui.Messages));
                Assert.Same(window.buffer3, Ui.Get<PictureBox>(window, "pictureBox3").Image);
            });
            double[] tcm = Doubles(Path.Combine(folder, "TCM_n=1.bin"));
            Assert.Equal(0.5, tcm[0 * 5 + 1]);
            Assert.Equal(0.4, tcm[2 * 5 + 3]);
            // The text output must hold the binary file's 25 values in the same order, each as its
            // invariant string, such as 0.5 or 0.
            Assert.Equal(tcm.Select(v => v.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                File.ReadAllText(Path.Combine(folder, "TCM_n=1.txt")).Split(new[] { '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
        }
    

        [Fact]
        public void Save_writes_the_pictures_with_inhibitory_links()
        {
            string file = Matrix60("FCCH_TD_0.1-0.1-150msec", new[] { 2 * 60 + 7, 10 * 60 + 20, 40 * 60 + 41, 50 * 60 + 3, 55 * 60 + 30 }, true);
            string folder = Path.GetDirectoryName(file);
            string picture = Path.Combine(folder, "cm.png");
            Ui.Run(() => {
                Connectivity_Matrix window = Open(file, 60, 1);
                Ui.Get<TextBox>(window, "textBox10").Text = "1";
                Ui.Compute(window);
                Assert.True(Ui.Messages.Count == 0, string.Join(" | ", Ui.Messages));
                // This handler answers the save dialog with cm.png; the three other pictures
                // checked below are named from that base.
                Ui.OnDialog = dialog => {
                    Ui.Controls(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = picture;
                    Ui.Controls(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
                };
                Ui.Get<SaveFileDialog>(window, "saveFileDialog1").FilterIndex = 6;
                Ui.Get<ToolStripMenuItem>(window, "saveToolStripMenuItem").PerformClick();
            });
            foreach (string name in new[] { "cm.png", "cm_thresh.png", "cm_Connectivity_Map.png", "cm_Delay_Histogram.png" })
                using (System.Drawing.Bitmap saved = new System.Drawing.Bitmap(Path.Combine(folder, name)))
                    Assert.Contains(Enumerable.Range(0, saved.Width / 3).SelectMany(x => Enumerable.Range(0, saved.Height / 3).Select(y => saved.GetPixel(3 * x, 3 * y))),
                        p => p.A != 0 && (p.R != 255 || p.G != 255 || p.B != 255));
        }
        [Theory]
        [InlineData(60)]
        [InlineData(64)]
        [InlineData(70)]
        public void A_JE_matrix_is_mapped_on_the_grid_or_circle(int channels)
        {
            string folder = Path.Combine(SpikeData.NewRoot(), "JE10000Hz-0.3msec");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "JE.txt");
            Random random = new Random(3);
            int cells = channels * channels;
            // Cell i is on the diagonal when i % (channels + 1) == 0 and gets 0; other last-column
            // cells get Inf and the rest a value in [1, 2) from the seeded Random, so every run
            // writes the same matrix.
            double[] m = Enumerable.Range(0, cells).Select(i => i % (channels + 1) == 0 ? 0 : i % channels == channels - 1 ? double.PositiveInfinity : 1 + random.NextDouble()).ToArray();
            Action<double[]> write = values => File.WriteAllLines(file, Enumerable.Range(0, channels).Select(r => string.Concat(Enumerable.Range(0, channels).Select(c =>
                (double.IsInfinity(values[r * channels + c]) ? "Inf" : values[r * channels + c].ToString("R", System.Globalization.CultureInfo.InvariantCulture)) + "\t"))));
            write(m);
            // Inf stands for the largest finite value; kept are the nonzero cells below mean + n SD:
            // with n = 5 that includes the largest.
            double[] finite = m.Select(v => double.IsInfinity(v) ? m.Where(x => !double.IsInfinity(x)).Max() : v).ToArray();
            // A sample SD, divided by the count less one; the zero diagonal is part of both mean
            // and SD.
            double mean = finite.Average(), sd = Math.Sqrt(finite.Sum(v => (v - mean) * (v - mean)) / (finite.Length - 1));
            foreach (int n in new[] { 1, 5 }) {
                Ui.Run(() => {
                    Connectivity_Matrix window = Open(file, channels, n);
                    Ui.Compute(window);
                    Assert.True(Ui.Messages.Count == 0, string.Join(" | ", Ui.Messages));
                    Assert.Same(window.buffer3, Ui.Get<PictureBox>(window, "pictureBox3").Image);
                });
                // Each n writes its own file, TCM_n=1.bin and then TCM_n=5.bin.
                double[] tcm = Doubles(Path.Combine(folder, "TCM_n=" + n + ".bin"));
                Assert.Equal(Enumerable.Range(0, cells).Where(i => finite[i] != 0 && finite[i] < mean + n * sd), Enumerable.Range(0, cells).Where(i => tcm[i] != 0));
            }
            // Two kept links, 1 and 3, among rejected self links: the weaker is drawn in the first
            // colour of the map and the stronger in the last.
            double[] two = new double[cells];
            // With 60 channels, sixty 100s plus 1 and 3 give a mean of about 1.67 and an SD of
            // about 12.8, so by the rule checked above 100 lies over mean + 1 SD and both links
            // under it.
            for (int i = 0; i < channels; i++)
                two[i * (channels + 1)] = 100;
            two[36 * channels + 50] = 1;
            two[35 * channels + 49] = 3;
            write(two);
            // Columns 1 to 3 of rows 0 and 255 serve as red, green and blue of the map's first and
            // last colours.
            int[,] winter = new ColorMap().Winter();
            Ui.Run(() => {
                Connectivity_Matrix window = Open(file, channels, 1);
                Ui.Compute(window);
                Assert.True(Ui.Messages.Count == 0, string.Join(" | ", Ui.Messages));
                System.Drawing.Bitmap picture = window.buffer3;
                var colours = new System.Collections.Generic.HashSet<int>(from x in Enumerable.Range(0, picture.Width) from y in Enumerable.Range(0, picture.Height) select picture.GetPixel(x, y).ToArgb());
                Assert.Contains(System.Drawing.Color.FromArgb(255, winter[0, 1], winter[0, 2], winter[0, 3]).ToArgb(), colours);
                Assert.Contains(System.Drawing.Color.FromArgb(255, winter[255, 1], winter[255, 2], winter[255, 3]).ToArgb(), colours);
            });
        }

        [Fact]
        public void A_threshold_that_keeps_no_excitatory_link_warns_or_keeps_the_inhibitory_ones()
        {
            // Run twice: a NormCorr matrix without negative values, then an FCCH matrix in which
            // each link has a negative twin.
            foreach (bool filtered in new[] { false, true }) {
                string file = Matrix60(filtered ? "FCCH_TD_0.1-0.1-150msec" : "NormCorr_TD_0.1-0.1-150msec",
                    new[] { 2 * 60 + 7, 10 * 60 + 20, 40 * 60 + 41, 50 * 60 + 3, 55 * 60 + 30 }, filtered);
                string folder = Path.GetDirectoryName(file);
                Ui.Run(() => {
                    Connectivity_Matrix window = Open(file, 60, 5);
                    Ui.Get<TextBox>(window, "textBox10").Text = "1";
                    Ui.Compute(window);
                    if (filtered) {
                        Assert.True(Ui.Messages.Count == 0, string.Join(" | ", Ui.Messages));
                        Assert.Same(window.buffer3, Ui.Get<PictureBox>(window, "pictureBox3").Image);
                    } else
                        Assert.Equal(new[] { "current TCM is empty" }, Ui.Messages.Select(t => t.Contains("current TCM is empty") ? "current TCM is empty" : t));
                });
                Assert.All(Doubles(Path.Combine(folder, "TCM_exc_n=5.bin")), v => Assert.Equal(0, v));
                // With filtering, five of the 35 negative twins remain in the inhibitory file;
                // without it there are none to keep.
                Assert.Equal(filtered ? 5 : 0, Doubles(Path.Combine(folder, "TCM_inh_n=5.bin")).Count(v => v != 0));
            }
        }

        [Fact]
        public void The_distance_filter_places_the_60_electrodes_on_the_grid_without_corners()
        {
            string folder = Path.Combine(SpikeData.NewRoot(), "NormCorr_TD_0.1-0.1-150msec", "NormCorrset1");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "CC_Symmetric.bin");
            double[] m = new double[3600];
            int[] delay = Enumerable.Repeat(50, 3600).ToArray();
            for (int k = 0; k < 30; k++)
                m[k * 61 + 1] = 0.1;
            // Electrode 13 (channel 1) to electrode 63 (channel 40): five columns apart.
            m[1 * 60 + 40] = 0.9;
            WriteMatrix(file, m, delay);
            Ui.Run(() => {
                Connectivity_Matrix window = Open(file, 60, 1);
                Ui.Get<CheckBox>(window, "checkBox4").Checked = true;
                Ui.Get<TextBox>(window, "textBox13").Text = "0.2";
                Ui.Compute(window);
                Assert.True(Ui.Messages.Count == 0, string.Join(" | ", Ui.Messages));
            });
            // Only the 0.9 link survives; the weak links beside the diagonal are all dropped.
            Assert.Equal(new[] { 1 * 60 + 40 }, Enumerable.Range(0, 3600).Where(i => Doubles(Path.Combine(folder, "TCM_n=1.bin"))[i] != 0));
            // Five columns at 0.2 each give a distance of 1.0, checked to 9 decimal places.
            Assert.Equal(1.0, Doubles(Path.Combine(folder, "Distance.bin"))[1 * 60 + 40], 9);
        }
    }
}
