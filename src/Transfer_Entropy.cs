/*
 * COMPUTE parses the six parameter boxes with the invariant culture and hands them to a background
 * worker. For each set, the worker reads each electrode's spike file through add_on_function,
 * binarises the trains and marks the active electrodes, then fills the pair matrix through
 * transfer_entropy and writes it before moving on. Progress is the percentage of sets done,
 * marshalled to the UI thread through Invoke. The fields address and id_el are overwritten by each
 * set, so the closing log records only the last set's folder and electrodes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LibraryRalmetec;

namespace ToolConnect
{
    /// <summary>
    /// Transfer entropy between the electrodes of every set of the Results folder, the sibling of
    /// Joint Entropy: the trains are binarised into 0/1 bins, and for each ordered pair of active
    /// electrodes the transfer entropy (bits) from the source's past (y_order bins) to the target's
    /// present given its own past (x_order bins) is taken at each delay up to the largest, keeping
    /// the largest value. The n x n matrix (row = source, column = target) goes to
    /// &lt;set&gt;/TE&lt;fs&gt;Hz-&lt;bin&gt;msec/TE.txt, the parameters to Log_TE.txt in the Results root.
    /// </summary>
    public class Transfer_Entropy : Form
    {
        /// <summary>
        /// The worker reads experiments2, number_experiments and results_ready from this instance,
        /// so these decide which sets are processed.
        /// </summary>
        public Form_main form = new Form_main();
        /// <summary>
        /// Holds the folder of the set being processed; after the loop it still holds the last set,
        /// which is the only folder written to the log.
        /// </summary>
        private string address;
        private int[] id_el = new int[0];

        private Label[] labels;
        private TextBox[] boxes;
        private Button button1;
        private Button button2;
        private ProgressBar progressBar1;
        private Label label14;
        private BackgroundWorker backgroundWorker1;

        /// <summary>
        /// Each row pairs a label with its default text; the row order fixes the indexes p[0] to
        /// p[5] in the worker and the order of the log lines.
        /// </summary>
        private static readonly string[,] parameters = { { "Sampling Frequency (Hz)", "10000" }, { "Bin size (ms)", "1" },
            { "minimum mean firing rate (spike/s)", "0.1" }, { "x order (bins)", "1" }, { "y order (bins)", "1" }, { "largest delay (bins)", "5" } };

        public delegate void updateprogressbar(int step, ProgressBar progressbar);

        public Transfer_Entropy()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labels = new Label[parameters.GetLength(0)];
            this.boxes = new TextBox[parameters.GetLength(0)];
            this.button1 = new Button();
            this.button2 = new Button();
            this.progressBar1 = new ProgressBar();
            this.label14 = new Label();
            this.backgroundWorker1 = new BackgroundWorker();
            this.SuspendLayout();
            for (int i = 0; i < labels.Length; i++) {
                this.labels[i] = new Label { Location = new Point(20, 23 + 35 * i), Size = new Size(260, 20), Text = parameters[i, 0] };
                this.boxes[i] = new TextBox { Location = new Point(290, 20 + 35 * i), Size = new Size(80, 22), Text = parameters[i, 1] };
                this.Controls.Add(this.labels[i]);
                this.Controls.Add(this.boxes[i]);
            }
            this.button1.BackColor = Color.LightSkyBlue;
            this.button1.Location = new Point(20, 240);
            this.button1.Size = new Size(350, 35);
            this.button1.Text = "COMPUTE";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.progressBar1.Location = new Point(20, 285);
            this.progressBar1.Size = new Size(350, 23);
            this.progressBar1.Visible = false;
            this.label14.AutoSize = true;
            this.label14.Location = new Point(20, 318);
            this.label14.Text = "Work Finished!";
            this.label14.Visible = false;
            this.button2.Location = new Point(220, 313);
            this.button2.Size = new Size(150, 30);
            this.button2.Text = "Open Results";
            this.button2.Visible = false;
            this.button2.Click += new EventHandler(this.button2_Click);
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            this.BackColor = Color.FloralWhite;
            this.ClientSize = new Size(390, 360);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label14);
            this.Name = "Transfer_Entropy";
            this.Text = "Transfer Entropy";
            this.Load += new EventHandler(this.Transfer_Entropy_Load);
            this.FormClosed += new FormClosedEventHandler(this.Transfer_Entropy_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void Transfer_Entropy_Load(object sender, EventArgs e)
        {
            form.apply_layout(e);
        }

        private void Transfer_Entropy_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (backgroundWorker1.IsBusy)
                backgroundWorker1.CancelAsync();
            // CancelAsync only raises CancellationPending, which the worker checks between sets,
            // so a set already under way still runs to completion.
            Transfer_Entropy_Load(sender, e);
        }

        protected override void WndProc(ref Message m)
        {
            if (!Form_main.is_move(m))
                base.WndProc(ref m);
        }

        private void updateProgressbar(int step, ProgressBar progressbar)
        {
            // The worker calls this from its own thread; Invoke re-enters the method on the UI
            // thread, where the value is set, and waits for it.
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
            progressBar1.Value = 0;
            progressBar1.Visible = true;
            // The invariant culture expects a point as decimal separator, e.g. "0.1"; the array
            // order follows the boxes, which follow the parameter rows.
            backgroundWorker1.RunWorkerAsync(boxes.Select(b => double.Parse(b.Text, CultureInfo.InvariantCulture)).ToArray());
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            double[] p = (double[])e.Argument;
            double fs = p[0], bin = p[1], mfr = p[2];
            // The orders and the delay are truncated, so "1.9" becomes 1.
            int x_order = (int)p[3], y_order = (int)p[4], max_delay = (int)p[5];
            // Samples per bin: 1 ms at 10000 Hz gives 10; 0.05 ms gives 0.5, truncated to 0 and
            // raised to 1 so the division below cannot be by zero.
            int bin_samples = Math.Max(1, (int)Math.Truncate(bin * fs / 1000));
            string[] sets = Form_main.sets_of(form.experiments2.Take(form.number_experiments));
            for (int s = 0; s < sets.Length; s++) {
                // Cancellation is only noticed here, between sets.
                if (backgroundWorker1.CancellationPending) {
                    e.Cancel = true;
                    return;
                }
                address = sets[s];
                string[] files = Directory.GetFiles(address);
                add_on_function library = new add_on_function();
                string[] sorted = library.files_by_electrode(files, out id_el);
                int n = sorted.Length;
                int[][] trains = new int[n][];
                bool[] active = new bool[n];
                int samples = 0;
                for (int i = 0; i < n; i++) {
                    int[] values = library.read_spike_file(sorted[i]);
                    // read_spike_file's array holds the sample count at 0, the spike count at 1
                    // and the spike sample positions from 2 on.
                    samples = values[0];
                    int[] spikes = values.Skip(2).Take(values[1]).ToArray();
                    // Mean rate is spikes over duration in seconds: 50 spikes in 500000 samples at
                    // 10000 Hz is 1 spike/s, active against a threshold of 0.1.
                    active[i] = spikes.Length / (samples / fs) >= mfr;
                    trains[i] = new int[samples / bin_samples];
                    // Spike positions are taken as 1-based: samples 1 to 10 fall in bin 0 when
                    // bins are 10 samples wide. Several spikes in a bin still give 1, and spikes
                    // in the dropped partial last bin are ignored.
                    foreach (int spike in spikes)
                        if ((spike - 1) / bin_samples < trains[i].Length)
                            trains[i][(spike - 1) / bin_samples] = 1;
                }
                double[,] te = new double[n, n];
                // The target is passed as x and the source as y, so te[source, target] measures
                // source to target. The diagonal and pairs with an inactive electrode stay 0.
                // Delays run from 0 to max_delay inclusive (six values for 5), and because the
                // maximum starts from 0, a negative estimate is stored as 0.
                for (int source = 0; source < n; source++)
                    for (int target = 0; target < n; target++)
                        if (source != target && active[source] && active[target])
                            for (int delay = 0; delay <= max_delay; delay++)
                                te[source, target] = Math.Max(te[source, target], transfer_entropy(trains[target], trains[source], x_order, y_order, delay));
                // With the defaults, the folder is TE10000Hz-1msec inside the set.
                string folder = address + "/TE" + fs.ToString(CultureInfo.InvariantCulture) + "Hz-" + bin.ToString(CultureInfo.InvariantCulture) + "msec";
                Directory.CreateDirectory(folder);
                using (StreamWriter writer = new StreamWriter(Path.Combine(folder, "TE.txt"))) {
                    for (int i = 0; i < n; i++) {
                        for (int j = 0; j < n; j++)
                            writer.Write(te[i, j].ToString(CultureInfo.InvariantCulture) + "\t");
                        writer.WriteLine();
                    }
                }
                // Percent of sets done: the second of four sets gives 50.
                updateProgressbar((int)(100.0 * (s + 1) / sets.Length), progressBar1);
            }
            // The log goes to the parent of the first experiment folder, is written once after all
            // sets and replaces any earlier one.
            using (StreamWriter log = new StreamWriter(Path.Combine(Directory.GetParent(form.experiments2[0]).ToString(), "Log_TE.txt"))) {
                log.WriteLine("Parameters used in the transfer entropy analysis");
                log.WriteLine();
                for (int i = 0; i < p.Length; i++)
                    log.WriteLine(parameters[i, 0] + "\t" + p[i].ToString(CultureInfo.InvariantCulture));
                log.WriteLine("peak_train_folder" + "\t" + address);
                log.WriteLine("Electrodes Selected");
                foreach (int id in id_el)
                    log.WriteLine(id);
            }
        }

        /// <summary>
        /// Transfer entropy (bits) from y to x with y's past shifted back by delay bins, from the
        /// joint probabilities of x's past, y's past and x's present that Count_events gives.
        /// </summary>
        public static double transfer_entropy(int[] x, int[] y, int x_order, int y_order, int delay)
        {
            // x.Skip(delay) pairs x[t + delay] with y[t], so both sequences passed on have length
            // elements.
            int length = x.Length - delay;
            int max_order = Math.Max(x_order, y_order);
            // At least max_order + 2 bins are needed; with orders 1 and two bins left, 2 - 1 - 1 =
            // 0 and the result is 0.
            if (length - max_order - 1 <= 0)
                return 0;
            // One probability per pattern of x past, y past and x present: orders 1 and 1 give 2^3
            // = 8.
            int order_tot = 1 << (x_order + y_order + 1);
            double[] joint = new add_on_function().Count_events(x.Skip(delay).ToArray(), y.Take(length).ToArray(), x_order, y_order, length, max_order, order_tot);
            // Count_events leaves the all-zero pattern to the caller.
            joint[0] = 1 - joint.Skip(1).Sum();
            int y_states = 1 << y_order;
            double[] past = new double[1 << x_order];
            double[,] past_present = new double[1 << x_order, 2];
            double[,] past_y = new double[1 << x_order, y_states];
            for (int index = 0; index < order_tot; index++) {
                // Patterns are decoded here with x's present in bit 0, y's past in the next
                // y_order bits and x's past above. With orders 1 and 1, index 6 (binary 110) is
                // present 0, y past 1 and x past 1.
                int present = index & 1, y_past = (index >> 1) & (y_states - 1), x_past = index >> (y_order + 1);
                // Marginals summed from the joint: p(x past), p(x past, present) and p(x past, y
                // past).
                past[x_past] += joint[index];
                past_present[x_past, present] += joint[index];
                past_y[x_past, y_past] += joint[index];
            }
            double te = 0;
            for (int index = 0; index < order_tot; index++) {
                int present = index & 1, y_past = (index >> 1) & (y_states - 1), x_past = index >> (y_order + 1);
                // Sums p log2[p(present, x past, y past) p(x past) / (p(x past, y past) p(x past,
                // present))]; zero-probability patterns add nothing and are skipped so that log of
                // 0 is never taken.
                if (joint[index] > 0)
                    te += joint[index] * Math.Log(joint[index] * past[x_past] / (past_y[x_past, y_past] * past_present[x_past, present]), 2);
            }
            return te;
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            progressBar1.Visible = false;
            button1.Visible = true;
            if (e.Error != null) {
                MessageBox.Show("Transfer entropy could not be computed: " + e.Error.Message, "Transfer Entropy Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            label14.Visible = true;
            button2.Visible = true;
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Opens the folder holding Log_TE.txt; Process.Start with a folder path lets the shell
            // open it.
            Process.Start(Directory.GetParent(form.experiments2[0]).ToString());
        }
    }
}
