using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;
using LibraryRalmetec;
using MathNet.Numerics.IntegralTransforms;
using MathNet.Numerics.LinearAlgebra;

namespace ToolConnect
{
    /// <summary>
    /// Cross-correlation (CC) and partial correlation (PC) in the frequency domain, the sibling of
    /// Cross Correlation Classic and Filtered CC. For every set of the Results folder the active
    /// trains are binned, cut into segments of Nfft/2 bins zero-padded to Nfft points, and their
    /// spectra and cross-spectra summed over the segments. The CC correlograms are the inverse
    /// transforms of the cross-spectra; the PC correlograms those of the partial cross-spectra
    /// taken from the inverted spectral matrix at each frequency. Both are normalised by the
    /// geometric mean of the spike counts, written as r-files into
    /// &lt;set&gt;/NormCorr_FD_&lt;mfr&gt;-&lt;bin&gt;-&lt;window&gt;msec/NormCorr&lt;set&gt;/ and .../PartCorr&lt;set&gt;/,
    /// and turned into CC_/PC_ matrices by add_on_function.Connectivity_Matrix; Delay.bin (bins)
    /// is written beside them.
    /// </summary>
    public class CC_PC_frequency_Domain : Form
    {
        public Form_main form = new Form_main();
        private string address;
        private int[] id_el = new int[0];

        private Label[] labels;
        private TextBox[] boxes;
        private CheckBox checkBox2;
        private Label label17;
        private TextBox textBox12;
        private Button button1;
        private Button button2;
        private ProgressBar progressBar1;
        private Label label14;
        private BackgroundWorker backgroundWorker1;

        private static readonly string[,] parameters = { { "Sampling Frequency (Hz)", "10000" }, { "Bin size (ms)", "0.1" },
            { "Correlation window (ms)", "150" }, { "minimum mean firing rate (spike/s)", "0.1" },
            { "Max range to look for correlation Peak (ms)", "1" }, { "Nfft (power of two)", "8192" } };

        public delegate void updateprogressbar(int step, ProgressBar progressbar);

        public CC_PC_frequency_Domain()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labels = new Label[parameters.GetLength(0)];
            this.boxes = new TextBox[parameters.GetLength(0)];
            this.checkBox2 = new CheckBox();
            this.label17 = new Label();
            this.textBox12 = new TextBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.progressBar1 = new ProgressBar();
            this.label14 = new Label();
            this.backgroundWorker1 = new BackgroundWorker();
            this.SuspendLayout();
            for (int i = 0; i < labels.Length; i++) {
                this.labels[i] = new Label { Location = new Point(20, 23 + 35 * i), Size = new Size(300, 20), Text = parameters[i, 0] };
                this.boxes[i] = new TextBox { Location = new Point(330, 20 + 35 * i), Size = new Size(80, 22), Text = parameters[i, 1] };
                this.Controls.Add(this.labels[i]);
                this.Controls.Add(this.boxes[i]);
            }
            this.checkBox2.Location = new Point(20, 232);
            this.checkBox2.Size = new Size(160, 24);
            this.checkBox2.Text = "Thresholded CM";
            this.checkBox2.CheckedChanged += new EventHandler(this.checkBox2_CheckedChanged);
            this.label17.Location = new Point(190, 235);
            this.label17.Size = new Size(130, 20);
            this.label17.Text = "n (mean + n SD)";
            this.label17.Visible = false;
            this.textBox12.Location = new Point(330, 232);
            this.textBox12.Size = new Size(80, 22);
            this.textBox12.Text = "0";
            this.textBox12.Visible = false;
            this.button1.BackColor = Color.LightSkyBlue;
            this.button1.Location = new Point(20, 270);
            this.button1.Size = new Size(390, 35);
            this.button1.Text = "COMPUTE";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.progressBar1.Location = new Point(20, 315);
            this.progressBar1.Size = new Size(390, 23);
            this.progressBar1.Visible = false;
            this.label14.AutoSize = true;
            this.label14.Location = new Point(20, 350);
            this.label14.Text = "Work Finished!";
            this.label14.Visible = false;
            this.button2.Location = new Point(260, 345);
            this.button2.Size = new Size(150, 30);
            this.button2.Text = "Open Results";
            this.button2.Visible = false;
            this.button2.Click += new EventHandler(this.button2_Click);
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            this.BackColor = Color.FloralWhite;
            this.ClientSize = new Size(430, 390);
            this.Controls.Add(this.checkBox2);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.textBox12);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label14);
            this.Name = "CC_PC_frequency_Domain";
            this.Text = "CC Frequency Domain \\ PC";
            this.Load += new EventHandler(this.CC_PC_frequency_Domain_Load);
            this.FormClosed += new FormClosedEventHandler(this.CC_PC_frequency_Domain_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void CC_PC_frequency_Domain_Load(object sender, EventArgs e)
        {
            form.apply_layout(e);
        }

        private void CC_PC_frequency_Domain_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (backgroundWorker1.IsBusy)
                backgroundWorker1.CancelAsync();
            CC_PC_frequency_Domain_Load(sender, e);
        }

        protected override void WndProc(ref Message m)
        {
            if (!Form_main.is_move(m))
                base.WndProc(ref m);
        }

        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            textBox12.Visible = checkBox2.Checked;
            label17.Visible = checkBox2.Checked;
        }

        private void updateProgressbar(int step, ProgressBar progressbar)
        {
            if (InvokeRequired)
                Invoke(new updateprogressbar(updateProgressbar), new object[] { step, progressbar });
            else
                progressbar.Value = step;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (!form.results_ready() || backgroundWorker1.IsBusy)
                return;
            button1.Visible = false;
            label14.Visible = false;
            button2.Visible = false;
            checkBox2.Enabled = false;
            progressBar1.Value = 0;
            progressBar1.Visible = true;
            double n_dev = checkBox2.Checked ? double.Parse(textBox12.Text, CultureInfo.InvariantCulture) : double.NaN;
            backgroundWorker1.RunWorkerAsync(boxes.Select(b => double.Parse(b.Text, CultureInfo.InvariantCulture)).Concat(new[] { n_dev }).ToArray());
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            double[] p = (double[])e.Argument;
            float fs = (float)p[0], bin = (float)p[1], window = (float)p[2], mfr = (float)p[3];
            int Nfft = (int)p[5];
            double n_dev = p[6];
            int bin_samples = Math.Max(1, (int)Math.Truncate(bin * fs / 1000));
            int segment = Nfft / 2;
            // Lags beyond a segment would wrap around in the circular transform.
            int L = Math.Min((int)Math.Truncate(window / bin + 0.5), segment - 1);
            int max_range = (int)Math.Truncate(p[4] / bin + 0.5);
            add_on_function library = new add_on_function();
            string[] sets = Form_main.sets_of(form.experiments2.Take(form.number_experiments));
            for (int s = 0; s < sets.Length; s++) {
                if (backgroundWorker1.CancellationPending) {
                    e.Cancel = true;
                    return;
                }
                address = sets[s];
                string name = Path.GetFileName(address);
                string[] files = Directory.GetFiles(address);
                string[] sorted = library.files_by_electrode(files, out id_el);
                int n = sorted.Length;

                // Active trains, binned into 0/1 bins.
                int[][] values = sorted.Select(library.read_spike_file).ToArray();
                int[] nonsilent = Enumerable.Range(0, n).Where(i => values[i][1] / (values[i][0] / fs) >= mfr).ToArray();
                int nchNS = nonsilent.Length;
                int samples = values[0][0];
                int number_bins = samples / bin_samples;
                double[][] trains = new double[nchNS][];
                double[] counts = new double[nchNS];
                for (int a = 0; a < nchNS; a++) {
                    trains[a] = new double[number_bins];
                    foreach (int spike in values[nonsilent[a]].Skip(2).Take(values[nonsilent[a]][1]))
                        if ((spike - 1) / bin_samples < number_bins)
                            trains[a][(spike - 1) / bin_samples] = 1;
                    counts[a] = trains[a].Sum();
                }

                // Spectral matrix S[f](a, b) = sum over segments of conj(X_a(f)) X_b(f).
                Matrix<Complex>[] S = Enumerable.Range(0, Nfft).Select(f => Matrix<Complex>.Build.Dense(nchNS, nchNS)).ToArray();
                for (int start = 0; start < number_bins; start += segment) {
                    Complex[][] X = new Complex[nchNS][];
                    for (int a = 0; a < nchNS; a++) {
                        double[] piece = library.Compute_on_Npoints(trains[a].Skip(start).Take(segment).ToArray(), Nfft);
                        X[a] = piece.Select(v => new Complex(v, 0)).ToArray();
                        Fourier.Forward(X[a], FourierOptions.NoScaling);
                    }
                    for (int f = 0; f < Nfft; f++)
                        for (int a = 0; a < nchNS; a++)
                            for (int b = 0; b < nchNS; b++)
                                S[f][a, b] += Complex.Conjugate(X[a][f]) * X[b][f];
                }

                // Partial cross-spectra from the inverted spectral matrix (pseudo-inverse where it is singular).
                Matrix<Complex>[] P = new Matrix<Complex>[Nfft];
                for (int f = 0; f < Nfft; f++) {
                    double scale = Enumerable.Range(0, nchNS).Aggregate(1.0, (acc, a) => acc * Math.Max(S[f][a, a].Magnitude, 1e-300));
                    Matrix<Complex> G = S[f].Determinant().Magnitude <= 1e-9 * scale ? library.PinvPast(S[f]) : library.Inverse(S[f]);
                    P[f] = Matrix<Complex>.Build.Dense(nchNS, nchNS, (a, b) => a == b ? S[f][a, a] :
                        -G[a, b] / (G[a, a] * G[b, b] - G[a, b] * Complex.Conjugate(G[a, b])));
                }

                string root = address + "/NormCorr_FD_" + mfr + "-" + bin + "-" + window + "msec";
                string cc_folder = root + "/NormCorr" + name;
                string pc_folder = root + "/PartCorr" + name;
                Directory.CreateDirectory(cc_folder);
                Directory.CreateDirectory(pc_folder);
                int[] idy = nonsilent.Select(i => id_el[i]).ToArray();
                int[] delay = new int[n * n];
                write_correlograms(S, cc_folder, name, idy, counts, L, Nfft, nonsilent, n, delay);
                write_correlograms(P, pc_folder, name, idy, counts, L, Nfft, null, n, null);
                using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(root, "Delay.bin"))))
                    foreach (int d in delay)
                        writer.Write(d);
                foreach (string[] method in new[] { new[] { cc_folder, "CC" }, new[] { pc_folder, "PC" } }) {
                    if (double.IsNaN(n_dev))
                        library.Connectivity_Matrix(idy, method[0], name, nchNS, L, n, method[1], nonsilent, max_range, bin);
                    else
                        library.Connectivity_Matrix(idy, method[0], name, nchNS, L, n, method[1], nonsilent, n_dev, max_range, bin);
                }
                updateProgressbar((int)(100.0 * (s + 1) / sets.Length), progressBar1);
            }
            using (StreamWriter log = new StreamWriter(Path.Combine(Directory.GetParent(form.experiments2[0]).ToString(), "Log_PC_CC.txt"))) {
                log.WriteLine("Parameters used in the correlation analysis");
                log.WriteLine();
                for (int i = 0; i < parameters.GetLength(0); i++)
                    log.WriteLine(parameters[i, 0] + "\t" + p[i].ToString(CultureInfo.InvariantCulture));
                if (!double.IsNaN(n_dev))
                    log.WriteLine("Thresholded CM n" + "\t" + n_dev.ToString(CultureInfo.InvariantCulture));
                log.WriteLine("peak_train_folder" + "\t" + address);
                log.WriteLine("Electrodes Selected");
                foreach (int id in id_el)
                    log.WriteLine(id);
            }
        }

        /// <summary>
        /// One r-file per active electrode a: for each electrode b from a on, a header line with
        /// b's number and the 2L+1 values of the correlogram at lags -L..L (b's bins minus a's),
        /// normalised by the geometric mean of their spike counts. The peak lag, as a's bin minus
        /// b's, fills delay[a, b] (bins) when delay is given.
        /// </summary>
        private static void write_correlograms(Matrix<Complex>[] spectra, string folder, string name, int[] idy, double[] counts, int L, int Nfft,
            int[] nonsilent, int n, int[] delay)
        {
            int nchNS = idy.Length;
            for (int a = 0; a < nchNS; a++) {
                using (StreamWriter writer = new StreamWriter(folder + "/r" + name + "_" + idy[a] + ".txt")) {
                    for (int b = a; b < nchNS; b++) {
                        Complex[] c = Enumerable.Range(0, Nfft).Select(f => spectra[f][a, b]).ToArray();
                        Fourier.Inverse(c, FourierOptions.NoScaling);
                        double norm = Nfft * Math.Sqrt(counts[a] * counts[b]);
                        double[] corr = Enumerable.Range(-L, 2 * L + 1).Select(lag => c[(lag + Nfft) % Nfft].Real / norm).ToArray();
                        writer.WriteLine(idy[b]);
                        foreach (double v in corr)
                            writer.WriteLine(v.ToString(CultureInfo.InvariantCulture));
                        if (delay != null && a != b) {
                            int peak = Array.IndexOf(corr, corr.Max()) - L;
                            delay[nonsilent[a] * n + nonsilent[b]] = -peak;
                            delay[nonsilent[b] * n + nonsilent[a]] = peak;
                        }
                    }
                }
            }
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            progressBar1.Visible = false;
            button1.Visible = true;
            checkBox2.Enabled = true;
            if (e.Error != null) {
                MessageBox.Show("The correlation could not be computed: " + e.Error.Message, "CC/PC Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            label14.Visible = true;
            button2.Visible = true;
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Process.Start(Directory.GetParent(form.experiments2[0]).ToString());
        }
    }
}
