/*
 * Runs a cross-correlation analysis of binned spike trains on a BackgroundWorker, for every set
 * folder under each experiment the main form lists. COMPUTE checks the main form's folder and
 * electrode state, swaps the parameter inputs for progress bars and starts the worker. For each
 * set, the worker marks electrodes as silent by mean firing rate and can write jittered surrogate
 * copies of the spike files. It then runs one of three near-identical routines that build a
 * correlogram per electrode pair and write peak and lag matrices. With surrogates, p-values from
 * the surrogate matrices prune the real ones, and worker threads reach controls only through
 * Invoke helpers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Forms.DataVisualization.Charting;
using System.Diagnostics;


namespace ToolConnect
{
    /// <summary>
    /// Per-run state lives in fields (address, id_el, the loop counters, the set total) that the
    /// worker and the compute routines overwrite as they go. button1 is hidden when a run starts
    /// and this class never shows it again, so one instance of the form runs the analysis at most
    /// once.
    /// </summary>
    public class CC_classic : Form
    {
        /// <summary>
        /// Only Dispose reads this, and InitializeComponent never assigns it, so it stays null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// When checked, each compute routine zeroes matrix entries below the mean plus n standard
        /// deviations of the nonzero entries; its CheckedChanged handler shows or hides the n
        /// input.
        /// </summary>
        private CheckBox checkBox2;
        private Label label10;
        private Label label9;
        private Label label8;
        private Label label7;
        /// <summary>
        /// Sampling frequency in samples per second, parsed as fs; it is used both as n_samples /
        /// fs seconds and as fs / 1000 samples per millisecond.
        /// </summary>
        private TextBox textBox7;
        /// <summary>
        /// Bin width in ms. The designer leaves it empty, and an empty or unparsable entry makes
        /// DoWork fall back to 1000 / fs, which is one sample.
        /// </summary>
        private TextBox textBox5;
        /// <summary>
        /// Correlation window in ms; divided by the bin width it gives L, the number of lag bins on
        /// each side of zero.
        /// </summary>
        private TextBox textBox4;
        /// <summary>
        /// This form's own minimum firing rate in spikes per second, not the main form's textBox2.
        /// Electrodes below it count as silent and take part in no pair.
        /// </summary>
        private TextBox textBox2;
        private Button button1;
        private Label label13;
        /// <summary>
        /// Shows the end time, which a compute routine writes when it finishes without a pending
        /// cancellation; with surrogates each parallel run writes it again.
        /// </summary>
        private TextBox textBox10;
        private Label label11;
        /// <summary>
        /// Shows the start time, which DoWork writes before any folder is scanned.
        /// </summary>
        private TextBox textBox8;
        private Label label4;
        /// <summary>
        /// Cancellation is cooperative: CancelAsync only raises CancellationPending, which DoWork
        /// and the compute routines poll at fixed points, so work stops at the next such check.
        /// </summary>
        private BackgroundWorker backgroundWorker1;
        private Label Totalexp;
        private Label procsingleexp;
        private Label label1;
        /// <summary>
        /// Overall percent of set folders done, shown as text next to progressBar3.
        /// </summary>
        public TextBox perc3;
        private ProgressBar progressBar3;
        private Button button2;
        /// <summary>
        /// Progress inside one set: with surrogates it counts finished real and surrogate runs,
        /// otherwise rows of electrode pairs.
        /// </summary>
        public ProgressBar progressBar1;
        private Label label14;
        private Label label3;
        public TextBox perc;
        private Label label17;
        /// <summary>
        /// The n multiplier of the standard deviation for checkBox2's threshold; it defaults to 0,
        /// which makes the threshold the plain mean.
        /// </summary>
        private TextBox textBox12;
        private Label label6;
        /// <summary>
        /// Maximum peak range in ms, converted in DoWork into samples and passed to the compute
        /// routines.
        /// </summary>
        private TextBox textBox6;
        /// <summary>
        /// When checked, every pair's normalized correlogram is appended to a text file during the
        /// computation.
        /// </summary>
        private CheckBox checkBox1;
        private Label label19;
        /// <summary>
        /// Significance level alpha; surrogate p-values above it zero the matching entries in the
        /// real matrices.
        /// </summary>
        private TextBox textBox13;
        private Label label18;
        /// <summary>
        /// Percent text for surrogate generation; progressBar4 shows the same value as a bar.
        /// </summary>
        private TextBox textBox11;
        private Label label16;
        private ProgressBar progressBar4;
        private Label label5;
        /// <summary>
        /// Jitter half-width in ms for surrogate spikes; it is read with Int32.Parse, so it must be
        /// a whole number.
        /// </summary>
        private TextBox textBox3;
        private Label label2;
        /// <summary>
        /// Number of surrogates, read with Int32.Parse only when checkBox3 is checked.
        /// </summary>
        private TextBox textBox1;
        /// <summary>
        /// Turns on surrogate generation and p-value pruning; it also sends every run through
        /// compute_cross_time on parallel threads instead of through the single-threaded routines.
        /// </summary>
        private CheckBox checkBox3;

        public CC_classic()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Created along with this form; the load, close, compute and open-results handlers read
        /// its flag, text boxes, correct_folder_selected, number_experiments and experiments2.
        /// </summary>
        public Form_main form = new Form_main();

        /// <summary>
        /// Worker and Parallel.For threads call this, so it re-enters itself through Invoke on the
        /// UI thread. Invoke blocks the caller until the UI thread has set the text, and it can
        /// throw once the form is disposed; the progress updates in the worker catch that and then
        /// check for cancellation.
        /// </summary>
        private void updatetextbox(string newText, TextBox textbox)
        {
            if (InvokeRequired) { Invoke(new updateTextbox(updatetextbox), new object[] { newText, textbox }); }
            else { textbox.Text = newText; }
        }

        /// <summary>
        /// The bool overload sets Visible instead of Text; C# picks the overload by the type of the
        /// first argument, and the Action delegate points back at this same overload.
        /// </summary>
        private void updatetextbox(bool state, TextBox textbox)
        {
            if (InvokeRequired) { Invoke(new Action<bool, TextBox>(updatetextbox), new object[] { state, textbox }); }
            else { textbox.Visible = state; }
        }

        /// <summary>
        /// Same marshalling as the text box helpers, applied to a progress bar's Visible.
        /// </summary>
        private void updateProgressbar2(bool state, ProgressBar progressbar)
        {
            if (InvokeRequired) { Invoke(new Action<bool, ProgressBar>(updateProgressbar2), new object[] { state, progressbar }); }
            else { progressbar.Visible = state; }
        }


        /// <summary>
        /// ProgressBar.Value throws outside Minimum..Maximum, which the designer leaves at 0..100.
        /// Callers pass the floor of a percentage, e.g. 7 of 60 electrodes gives 11.
        /// </summary>
        private void updateProgressbar(int step, ProgressBar progressbar)
        {
            if (InvokeRequired) { Invoke(new updateprogressbar(updateProgressbar), new object[] { step, progressbar }); }
            else { progressbar.Value = step; }
        }
        /// <summary>
        /// Same marshalling pattern for a label's Visible.
        /// </summary>
        private void upLabel(Label lab, bool state)
        {
            if (InvokeRequired) { Invoke(new uplabel(upLabel), new object[] { lab, state }); }
            else { lab.Visible = state; }
        }

        /// <summary>
        /// Same marshalling pattern for a button's Visible; RunWorkerCompleted uses it to reveal
        /// Open Results.
        /// </summary>
        private void upButton(Button button, bool state)
        {
            if (InvokeRequired) { Invoke(new upbutton(upButton), new object[] { button, state }); }
            else { button.Visible = state; }
        }

        /// <summary>
        /// Delegate types whose signatures match the helpers, so Invoke can rebuild each call on
        /// the UI thread with the boxed arguments.
        /// </summary>
        public delegate void updateTextbox(string str, TextBox textbox);

        public delegate void upbutton(Button button, bool state);


        public delegate void updateprogressbar(int step, ProgressBar progressbar);

        public delegate void upprogressbar_marquee(ProgressBar progressbar, bool state);
        public delegate void uplabel(Label lab, bool state);

        /// <summary>
        /// Calls the Form_main handler that matches form.flag: 0 and 3 share one handler, 1 and 2
        /// each have their own, and any other value calls nothing.
        /// </summary>
        private void CC_classic_Load(object sender, EventArgs e)
        {

            if ((form.flag == 0) || (form.flag == 3))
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
        }

        /// <summary>
        /// CancelAsync only flags the worker. It can still be inside a compute routine after the
        /// form is disposed, and any UI update it makes then fails inside its try block. After
        /// disposing, the same flag-based handler as in Load runs and the main form is activated.
        /// </summary>
        private void CC_classic_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (backgroundWorker1.IsBusy) backgroundWorker1.CancelAsync();
            this.Dispose();
            if ((form.flag == 0) || (form.flag == 3))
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

            form.Activate();

        }

        /// <summary>
        /// Loop indices kept as fields; DoWork sets each to 0 right before the loop that walks
        /// experiments or sets.
        /// </summary>
        private int num_exp = 0;
        private int num_set = 0;

        /// <summary>
        /// Sum of set folders across all experiments, added to by DoWork's first pass; it is the
        /// denominator for the overall progress bar.
        /// </summary>
        private int total_number_of_experimental_set = 0;

        /// <summary>
        /// Validates the main form's state and either shows a warning or starts the worker. The
        /// worker reads this form's parameter boxes directly, so hiding them here does not change
        /// the values it uses.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Batches the many visibility changes below; it pairs with the ResumeLayout just
            // before the worker starts.
            this.SuspendLayout();

            // An empty main-form textBox1 means no data folder has been chosen yet.
            if (form.textBox1.Text != "")
            {

                // An empty main-form textBox2 blocks the run. correct_folder_selected == 1 points
                // the user at electrode selection, and any other value points at the folder
                // format.
                if (form.textBox2.Text == "")
                {
                    if (form.correct_folder_selected == 1)
                    {
                        MessageBox.Show("Select at Least two electrodes in the interface on the bottom left",
                        "Electrodes Selection Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        MessageBox.Show("Select a folder containing the recording data in the correct format",
                        "Folder Selection Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    // A value of 2 marks an unknown set-up; Cancel aborts before anything is
                    // hidden or started.
                    if (form.correct_folder_selected == 2)
                    {
                        if (MessageBox.Show("The experimental Set-Up is Unknown, do you want to proceed?",
                            "Experimental set-up Unknown",
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                            return;
                    }
                    // RunWorkerAsync throws InvalidOperationException while the worker is busy, so
                    // this guard turns a second start into a no-op.
                    if (!backgroundWorker1.IsBusy)
                    {
                        label7.Visible = false;
                        label9.Visible = false;
                        label10.Visible = false;
                        label8.Visible = false;
                        label6.Visible = false;
                        textBox7.Visible = false;
                        textBox2.Visible = false;
                        textBox5.Visible = false;
                        textBox6.Visible = false;
                        textBox4.Visible = false;
                        button1.Visible = false;
                        perc.Visible = true;
                        progressBar1.Visible = true;
                        progressBar3.Visible = true;
                        label1.Visible = true;
                        perc3.Visible = true;
                        // The percent and time boxes are made read-only by disabling them, since
                        // only the worker writes into them.
                        perc3.Enabled = false;
                        procsingleexp.Visible = true;
                        Totalexp.Visible = true;
                        label3.Visible = true;
                        textBox8.Enabled = false;
                        textBox10.Enabled = false;
                        perc.Enabled = false;
                        textBox12.Visible = false;
                        label17.Visible = false;
                        label11.Visible = false;
                        checkBox2.Enabled = false;
                        this.ResumeLayout();
                        // DoWork runs on a thread-pool thread from here on; control returns to the
                        // UI at once.
                        backgroundWorker1.RunWorkerAsync();
                    }
                }
            }
            else
            {
                MessageBox.Show("You must choose a folder data: use Open Files from the menu",
                "Folder Selection Error",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }



        /// <summary>
        /// Folder of the set being processed. DoWork overwrites it for each set, so the log written
        /// at the end names the last set, and button2_Click replaces it with the main form's
        /// textBox2 text.
        /// </summary>
        private string address;

        /// <summary>
        /// Sorted electrode numbers from the most recently scanned folder. DoWork and every compute
        /// routine overwrite it, including the parallel surrogate runs, and the log prints whatever
        /// value was stored last.
        /// </summary>
        private int[] id_el;

        /// <summary>
        /// Raised on the UI thread whether DoWork finished, was cancelled or threw, and it makes no
        /// distinction: each case shows the finished label and the Open Results button.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.upLabel(label14, true);
            this.upButton(button2, true);

        }

        /// <summary>
        /// Reads the parameters, counts the set folders, then processes each set in turn: it reads
        /// the file headers, classifies the electrodes, optionally writes surrogates, runs the
        /// correlation and, with surrogates, derives p-values and pruned matrices. It finishes by
        /// writing a parameter log. A parse or I/O exception anywhere ends the worker, and no log
        /// is written after a cancellation because the cancel checks return first.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Thread culture is per thread. Setting en-US here makes float.Parse accept '.'
            // decimals and makes ToString write them on this thread, which both the folder names
            // and the text matrices rely on.
            System.Globalization.CultureInfo customCulture = new System.Globalization.CultureInfo("en-US");
            System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
            // Format flag for the current set: 1 for binary spike files and 0 for text, taken from
            // the first file of each set.
            int m = 0;

            #region parameters setting

            // A non-numeric entry in any of these four boxes throws here, before any file is
            // touched.
            float n = float.Parse(textBox6.Text);
            float fs = float.Parse(textBox7.Text);
            float window = float.Parse(textBox4.Text);
            float mfr = float.Parse(textBox2.Text);

            double n_thresh;
            // An unparsable n falls back to 0, so checkBox2's threshold becomes the mean of the
            // nonzero entries.
            try { n_thresh = double.Parse(textBox12.Text); } catch { n_thresh = 0; }
            float bin;
            // With the default empty box and fs = 10000, bin = 1000 / 10000 = 0.1 ms, one sample
            // per bin.
            try { bin = float.Parse(textBox5.Text); } catch { bin = 1000 / fs; }
            #endregion parameters setting
            #region Initial Printing
            this.updatetextbox(DateTime.Now.ToString(), textBox8);
            #endregion Initial Printing
            // Rounds n ms to samples: n = 1 and fs = 10000 give Truncate(10 + 0.5) = 10.
            int max_range_to_look_for_correlation_peak = (int)(Math.Truncate(((n * fs) / 1000) + 0.5));

            // Number of sets finished so far, for the overall progress bar.
            int cont = 0;
            #region number of sets in all experiments
            num_exp = 0;
            // First pass, counting only. Each experiment folder must have at least one subfolder,
            // and only the first one GetDirectories returns is used. Its subfolders are the sets,
            // and the order depends on the file system.
            for (; num_exp < form.number_experiments; num_exp++)
            {
                string current_exp = form.experiments2[num_exp];
                string experiment = Directory.GetDirectories(current_exp)[0];
                string[] number_of_exps = Directory.GetDirectories(experiment);
                total_number_of_experimental_set = (number_of_exps.Length) + total_number_of_experimental_set;
            }
            #endregion number of sets in all experiments

            #region cross correlation

            num_exp = 0;
            // Second pass, walking the same folder structure; each set folder goes through the
            // whole pipeline below.
            for (; num_exp < form.number_experiments; num_exp++)
            {
                string current_exp = form.experiments2[num_exp];
                string experiment = Directory.GetDirectories(current_exp)[0];

                string[] expset = Directory.GetDirectories(experiment);

                int number = expset.Length;

                #region scandir

                num_set = 0;
                for (; num_set < number; num_set++)
                {
                    // Each file in a set folder is one electrode; any other file in the folder
                    // would be read as one too.
                    address = expset[num_set];

                    string address_name = Path.GetFileName(address);

                    string[] files = Directory.GetFiles(address);
                    string[] files_sorted = new string[files.Length];
                    int number_electrodes = files_sorted.Length;
                    int[] electrode_position = new int[files_sorted.Length];
                    // The electrode number is the text after the last underscore, minus the
                    // extension: "..._23.txt" gives "23.txt", then "23", then 23. A name without a
                    // number there throws FormatException.
                    for (int ex = 0; ex < number_electrodes; ex++)
                        electrode_position[ex] = Int32.Parse(Path.GetFileNameWithoutExtension(files[ex].Substring(files[ex].LastIndexOf("_") + 1)));
                    // Numeric sort, so electrode 9 comes before 10, unlike a string sort of file
                    // names.
                    Array.Sort(electrode_position);
                    id_el = electrode_position;

                    LibraryRalmetec.add_on_function to_sort_electrodes = new LibraryRalmetec.add_on_function();
                    for (int hj = 0; hj < files_sorted.Length; hj++)
                    {
                        // Reorders the files to follow the sorted numbers; when the helper returns
                        // -1, the file at the same index is used instead.
                        int position = to_sort_electrodes.electrode_find_file_position(files, electrode_position[hj].ToString());
                        if (position == -1)
                            files_sorted[hj] = files[hj];
                        else
                            files_sorted[hj] = files[position];
                    }

                    // Only the first file's header is read for n_samples; every electrode in the
                    // set is assumed to share it.
                    FileStream spe_fd = new FileStream(files_sorted[0], FileMode.Open);
                    int n_samples = 0;
                    // Contains matches ".bin" anywhere in the path, and the result decides how
                    // every file of the set is read below.
                    if (files_sorted[0].Contains(".bin"))
                    {
                        m = 1;
                        BinaryReader spe_bin = new BinaryReader(spe_fd);
                        n_samples = spe_bin.ReadInt32();
                        spe_bin.Dispose();
                    }
                    else
                    {
                        m = 0;
                        StreamReader spe_fdr = new StreamReader(spe_fd);
                        n_samples = Int32.Parse(spe_fdr.ReadLine());
                        spe_fdr.Dispose();
                    }
                    int nch = files_sorted.Length;
                    spe_fd.Close();
                    int num_spikes = 0;
                    int found_spk = 0;
                    int[] electrode_matlab_position = new int[number_electrodes];
                    // Lag bins per side: window 150 ms over 0.1 ms bins gives Truncate(1500 + 0.5)
                    // = 1500.
                    float L = (float)(Math.Truncate((window / bin) + 0.5));


                    #region initializing non silent

                    LibraryRalmetec.add_on_function funcs = new LibraryRalmetec.add_on_function();

                    // Each electrode lands in exactly one of non_silent or silenti, stored as
                    // index + 1 so that 0 can mark an empty slot for nonzeros to drop.
                    int[] non_silent = new int[number_electrodes];
                    int[] silenti = new int[number_electrodes];
                    int[] number_spikes_per_electrode = new int[number_electrodes];
                    for (int ok = 0; ok < number_electrodes; ok++)
                    {
                        FileStream fdspikes = new FileStream(files_sorted[ok], FileMode.Open);
                        if (m == 0)
                        {
                            StreamReader Mspiks = new StreamReader(fdspikes);
                            Mspiks.ReadLine();
                            num_spikes = Int32.Parse(Mspiks.ReadLine());
                            Mspiks.Dispose();
                        }
                        else
                        {
                            BinaryReader riBin = new BinaryReader(fdspikes);
                            riBin.ReadInt32();
                            num_spikes = riBin.ReadInt32();
                            riBin.Dispose();
                        }
                        // n_samples / fs is a float division, so the rate is spikes per second: 60
                        // spikes over 600000 samples at 10000 Hz is 60 / 60 s = 1, which passes
                        // mfr = 0.1.
                        if (num_spikes / (n_samples / fs) >= mfr)
                        {
                            non_silent[ok] = ok + 1;
                            number_spikes_per_electrode[ok] = num_spikes;
                            // Running end offsets of each non-silent electrode's spikes in one
                            // concatenated array, e.g. counts 5, 8 and 3 give 5, 13 and 16.
                            electrode_matlab_position[ok] = found_spk + num_spikes;
                            found_spk = found_spk + num_spikes;
                        }
                        else
                            silenti[ok] = ok + 1;
                        fdspikes.Close();
                    }
                    electrode_matlab_position = funcs.nonzeros(electrode_matlab_position);
                    number_spikes_per_electrode = funcs.nonzeros(number_spikes_per_electrode);
                    int[] j = new int[found_spk];
                    // Compacting and then subtracting 1 recovers zero-based indices. With
                    // electrodes 0 and 2 active out of four, non_silent [1,0,3,0] becomes [0,2]
                    // and silenti [0,2,0,4] becomes [1,3].
                    non_silent = funcs.nonzeros(non_silent);
                    silenti = funcs.nonzeros(silenti);
                    for (int kol = 0; kol < non_silent.Length; kol++)
                        non_silent[kol]--;
                    for (int kol = 0; kol < silenti.Length; kol++)
                        silenti[kol]--;
                    int nchNS = non_silent.Length;
                    int[] number_spikes_per_electrode_nonsilent = new int[nchNS];
                    int[] position_spikes_per_electrode_nonsilent = new int[nchNS];
                    for (int it = 1; it < nchNS; it++)
                        position_spikes_per_electrode_nonsilent[it] = electrode_matlab_position[it - 1];
                    #endregion initializing non silent


                    // Without surrogates, num_surr stays 0 and addr holds only the real set
                    // folder.
                    int num_surr = 0;
                    if (checkBox3.Checked)
                        num_surr = Int32.Parse(textBox1.Text);

                    // addr[0] is the real set; addr[1..num_surr] are filled with the surrogate
                    // folders below.
                    string[] addr = new string[num_surr + 1];
                    addr[0] = address;
                    // Text set with surrogates. Besides writing the surrogates, each text spike
                    // file is rewritten as a binary file next to it and then deleted, because
                    // compute_cross_time, which runs every surrogate-mode pass, reads only binary
                    // files.
                    if (checkBox3.Checked && m == 0)
                    {
                        this.updateProgressbar2(true, progressBar4);
                        this.updatetextbox(true, textBox11);
                        this.upLabel(label16, true);
                        this.upLabel(label18, true);
                        // Jitter width in samples: 20 ms at fs = 10000 gives 20 × 10 = 200.
                        int width_checked = (int)(Int32.Parse(textBox3.Text) * (fs / 1000));
                        // One time-seeded generator serves every electrode and surrogate of this
                        // set, so runs are not reproducible.
                        Random rnd = new Random();
                        int num_spk_otherfile;
                        FileStream[] fd_surr = new FileStream[num_surr];
                        BinaryWriter[] spk_surr = new BinaryWriter[num_surr];


                        string altro_fold = System.IO.Directory.GetParent(files_sorted[0]).ToString();
                        // fatherf keeps its leading separator, so it can be appended straight to
                        // the path below.
                        string fatherf = altro_fold.Substring(altro_fold.LastIndexOf(Path.DirectorySeparatorChar));


                        // Two steps up from the set folder gives the experiment folder taken from
                        // experiments2; main_folder is its name with a leading separator.
                        altro_fold = Directory.GetParent(altro_fold).ToString();
                        altro_fold = Directory.GetParent(altro_fold).ToString();
                        string main_folder = altro_fold.Substring(altro_fold.LastIndexOf(Path.DirectorySeparatorChar));
                        // Surrogate root beside the experiments: for set S of experiment Exp1 it
                        // is <parent of Exp1>/Exp_surr\Exp1\S/surr_, with the separator characters
                        // mixed as written.
                        string string_to_find_surrogate_files = Directory.GetParent(altro_fold) + "/Exp_surr" + main_folder + fatherf + "/surr_";
                        // Surrogate k then lives in <root>k/Peak_Detection/surr_k; CreateDirectory
                        // builds missing parents and accepts folders that already exist.
                        for (int cj = 0; cj < num_surr; cj++)
                        {
                            addr[cj + 1] = string_to_find_surrogate_files + (cj + 1) + "/Peak_Detection" + "/surr_" + (cj + 1);
                            Directory.CreateDirectory(addr[cj + 1]);
                        }


                        for (int ujk = 0; ujk < number_electrodes; ujk++)
                        {

                            for (int hjin = 0; hjin < num_surr; hjin++)
                            {

                                // The last four characters are assumed to be the extension:
                                // "\X_12.txt" becomes "\X_12.bin". FileMode.Create overwrites a
                                // surrogate left by an earlier run.
                                string file_name = files_sorted[ujk].Substring(files_sorted[ujk].LastIndexOf(Path.DirectorySeparatorChar));
                                file_name = file_name.Substring(0, file_name.Length - 4) + ".bin";
                                // Each surrogate file starts with the same n_samples header as the
                                // real data, so compute_cross_time classifies its electrodes the
                                // same way.
                                fd_surr[hjin] = new FileStream(string_to_find_surrogate_files + (hjin + 1) + "/Peak_Detection" + "/surr_" + (hjin + 1) + file_name, FileMode.Create);
                                spk_surr[hjin] = new BinaryWriter(fd_surr[hjin]);
                                spk_surr[hjin].Write(n_samples);
                            }

                            // Binary copy of the real train in the layout the binary readers
                            // expect: Int32 sample count, Int32 spike count, then one Int32 sample
                            // index per spike.
                            FileStream outputspe = new FileStream(files_sorted[ujk].Substring(0, files_sorted[ujk].Length-4) + ".bin", FileMode.Create);
                            BinaryWriter spkout = new BinaryWriter(outputspe);
                            FileStream stream = new FileStream(files_sorted[ujk], FileMode.Open);
                            StreamReader reader = new StreamReader(stream);
                            reader.ReadLine();
                            num_spk_otherfile = Int32.Parse(reader.ReadLine());
                            spkout.Write(n_samples);
                            // The jittered trains are kept and written sorted, as the format asks.
                            int[][] jittered = new int[num_surr][];
                            for (int hjin = 0; hjin < num_surr; hjin++)
                            {
                                spk_surr[hjin].Write(num_spk_otherfile);
                                jittered[hjin] = new int[num_spk_otherfile];
                            }
                            spkout.Write(num_spk_otherfile);
                            int spk_place;
                            for (int kij = 0; kij < num_spk_otherfile; kij++)
                            {

                                spk_place = Int32.Parse(reader.ReadLine());
                                spkout.Write(spk_place);
                                // Only spikes at least one width away from both ends are jittered,
                                // so every jittered value stays inside the recording. Next
                                // excludes its upper bound: spike 1000 with width 200 moves to
                                // 800..1199, while a spike at 150 is copied unchanged.
                                if (spk_place - width_checked > 0 && spk_place + width_checked < n_samples)
                                    for (int sj = 0; sj < num_surr; sj++)
                                        jittered[sj][kij] = rnd.Next(spk_place - width_checked, spk_place + width_checked);
                                else
                                {
                                    for (int sj = 0; sj < num_surr; sj++)
                                        jittered[sj][kij] = spk_place;
                                }

                            }
                            // Sorting matters downstream, because the compute routines compare
                            // each bin only with the previous one and sweep both trains in
                            // ascending order.
                            for (int sj = 0; sj < num_surr; sj++)
                            {
                                Array.Sort(jittered[sj]);
                                foreach (int spike in jittered[sj])
                                    spk_surr[sj].Write(spike);
                                spk_surr[sj].Dispose();
                                fd_surr[sj].Close();
                            }

                            reader.Dispose();
                            stream.Close();
                            spkout.Dispose();
                            outputspe.Close();
                            // The text original is removed, leaving only the binary copy that the
                            // later compute_cross_time pass reads.
                            File.Delete(files_sorted[ujk]);
                            try
                            {
                                // Percent of electrodes done for this set: 3 of 60 gives 5; a
                                // failed UI update is ignored.
                                double per = (((double)(ujk + 1)) / number_electrodes) * 100;
                                int step__2 = (int)Math.Floor(per);
                                this.updateProgressbar(step__2, progressBar4);
                                this.updatetextbox(step__2 + "%", textBox11);
                            }
                            catch { }
                        }
                    }
                    else if (checkBox3.Checked && m == 1)
                    {
                        this.updateProgressbar2(true, progressBar4);
                        this.updatetextbox(true, textBox11);
                        this.upLabel(label16, true);
                        this.upLabel(label18, true);
                        int width_checked = (int)(Int32.Parse(textBox3.Text) * (fs / 1000));
                        Random rnd = new Random();
                        int num_spk_otherfile;
                        FileStream[] fd_surr = new FileStream[num_surr];
                        BinaryWriter[] spk_surr = new BinaryWriter[num_surr];


                        string altro_fold = System.IO.Directory.GetParent(files_sorted[0]).ToString();
                        string fatherf = altro_fold.Substring(altro_fold.LastIndexOf(Path.DirectorySeparatorChar));


                        altro_fold = Directory.GetParent(altro_fold).ToString();
                        altro_fold = Directory.GetParent(altro_fold).ToString();
                        string main_folder = altro_fold.Substring(altro_fold.LastIndexOf(Path.DirectorySeparatorChar));
                        string string_to_find_surrogate_files = Directory.GetParent(altro_fold) + "/Exp_surr" + main_folder + fatherf + "/surr_";
                        for (int cj = 0; cj < num_surr; cj++)
                        {
                            addr[cj + 1] = string_to_find_surrogate_files + (cj + 1) + "/Peak_Detection" + "/surr_" + (cj + 1);
                            Directory.CreateDirectory(addr[cj + 1]);
                        }


                        for (int ujk = 0; ujk < number_electrodes; ujk++)
                        {

                            for (int hjin = 0; hjin < num_surr; hjin++)
                            {

                                string file_name = files_sorted[ujk].Substring(files_sorted[ujk].LastIndexOf(Path.DirectorySeparatorChar));
                                file_name = file_name.Substring(0, file_name.Length - 4) + ".bin";
                                fd_surr[hjin] = new FileStream(string_to_find_surrogate_files + (hjin + 1) + "/Peak_Detection" + "/surr_" + (hjin + 1) + file_name, FileMode.Create);
                                spk_surr[hjin] = new BinaryWriter(fd_surr[hjin]);
                                spk_surr[hjin].Write(n_samples);
                            }

                            FileStream stream = new FileStream(files_sorted[ujk], FileMode.Open);
                            BinaryReader reader = new BinaryReader(stream);
                            // The sample-count header is skipped; n_samples from the first file is
                            // used for the edge test instead.
                            reader.ReadInt32();
                            num_spk_otherfile = reader.ReadInt32();
                            // The jittered trains are kept and written sorted, as the format asks.
                            int[][] jittered = new int[num_surr][];
                            for (int hjin = 0; hjin < num_surr; hjin++)
                            {
                                spk_surr[hjin].Write(num_spk_otherfile);
                                jittered[hjin] = new int[num_spk_otherfile];
                            }
                            int spk_place;
                            for (int kij = 0; kij < num_spk_otherfile; kij++)
                            {

                                spk_place = reader.ReadInt32();
                                if (spk_place - width_checked > 0 && spk_place + width_checked < n_samples)
                                    for (int sj = 0; sj < num_surr; sj++)
                                        jittered[sj][kij] = rnd.Next(spk_place - width_checked, spk_place + width_checked);
                                else
                                {
                                    for (int sj = 0; sj < num_surr; sj++)
                                        jittered[sj][kij] = spk_place;
                                }

                            }
                            for (int sj = 0; sj < num_surr; sj++)
                            {
                                Array.Sort(jittered[sj]);
                                foreach (int spike in jittered[sj])
                                    spk_surr[sj].Write(spike);
                                spk_surr[sj].Dispose();
                                fd_surr[sj].Close();
                            }

                            reader.Dispose();
                            stream.Close();
                            try
                            {
                                double per = (((double)(ujk + 1)) / number_electrodes) * 100;
                                int step__2 = (int)Math.Floor(per);
                                this.updateProgressbar(step__2, progressBar4);
                                this.updatetextbox(step__2 + "%", textBox11);
                            }
                            catch { }
                        }
                    }


                    // Shared by the parallel runs and changed only under the lock below.
                    double count = 0.0;
                    // Samples per bin: 0.1 ms at 10000 Hz gives 1, and 1 ms gives 10. A bin
                    // shorter than one sample truncates to 0, and the integer divisions in the
                    // compute routines then throw DivideByZeroException.
                    int bin_samples = (int)Math.Truncate((bin * fs) / 1000);
                    // Number of whole bins in the recording, e.g. 600000 / 1 = 600000; it is
                    // passed on to the compute routine.
                    int number_bins = (int)Math.Truncate(((double)n_samples / bin_samples));
                    // Parsed for every set, even without surrogates, so an invalid alpha stops the
                    // run.
                    float alpha_p_value = float.Parse(textBox13.Text);

                    if (checkBox3.Checked)
                    {
                        // Index 0 is the real set and 1..num_surr are the surrogates, run
                        // concurrently by Parallel.For. Each call allocates its own arrays; across
                        // threads they share the id_el field, the end-time box and the
                        // cancellation flag.
                        Parallel.For(0, num_surr + 1, i =>
                        {
                            compute_cross_time(e, (int)L, mfr, window, silenti, number_bins, bin_samples, addr[i], nchNS, bin, fs, n_samples, number_electrodes, to_sort_electrodes, non_silent, max_range_to_look_for_correlation_peak, n_thresh);

                            if (checkBox3.Checked)
                            {
                                // The lock serializes the counter and the progress update; with
                                // 100 surrogates each finished run adds about 0.99 percent.
                                lock (this)
                                {
                                    count++;
                                    try
                                    {
                                        double percent = (count / (num_surr + 1)) * 100;
                                        int step__2 = (int)Math.Floor(percent);
                                        this.updateProgressbar(step__2, progressBar1);
                                        this.updatetextbox(step__2 + "%", perc);

                                    }
                                    catch
                                    {
                                        // The return leaves only this iteration; the other
                                        // iterations end at their own cancellation checks.
                                        if (backgroundWorker1.CancellationPending)
                                        {
                                            e.Cancel = true;
                                            return;
                                        }
                                    }
                                }
                            }


                        });
                    }
                    else
                    {
                        // A binary set goes to compute_cross_time_3 and a text set to compute_cross_time_2.
                        if (m == 1)
                        {
                            compute_cross_time_3(e, (int)L, mfr, window, silenti, number_bins, bin_samples, addr[0], nchNS, bin, fs, n_samples, number_electrodes, to_sort_electrodes, non_silent, max_range_to_look_for_correlation_peak, n_thresh);
                        }
                        else
                        {
                            compute_cross_time_2(e, (int)L, mfr, window, silenti, number_bins, bin_samples, addr[0], nchNS, bin, fs, n_samples, number_electrodes, to_sort_electrodes, non_silent, max_range_to_look_for_correlation_peak, n_thresh);
                        }
                    }

                    // Builds significance from the surrogates. The real matrices are read back
                    // from disk after every run has finished, since Parallel.For returns only when
                    // all iterations are done.
                    if (checkBox3.Checked)
                    {
                        // Same naming as the compute routines: mfr 0.1, bin 0.1 and window 150
                        // give NormCorr_TD_0.1-0.1-150msec/NormCorr<set name>.
                        string real_directory = address + "/NormCorr_TD_" + mfr + "-" + bin + "-" + window + "msec" +
                                "/NormCorr" + address_name;
                        // Flat n×n arrays with cell (row, column) at row + n·column, the layout
                        // the compute routines use when writing.
                        float[] p_value = new float[number_electrodes * number_electrodes];
                        float[] nnd_p_value = new float[number_electrodes * number_electrodes];
                        double[] real_conn_s = new double[number_electrodes * number_electrodes];
                        double[] real_conn_d = new double[number_electrodes * number_electrodes];
                        string extra = "/NormCorr_TD_" + mfr + "-" + bin + "-" + window + "msec" +
                                "/NormCorr" + address_name;

                        string extra2 = "/NormCorr_TD_" + mfr + "-" + bin + "-" + window + "msec" +
                                "/NormCorr";
                        // Needs at least number_electrodes rows of tab-separated values; a shorter
                        // file throws on indexing.
                        string[] fr1 = System.IO.File.ReadAllLines(address + extra + "\\" + "CC_Symmetric.txt");

                        string exp = System.IO.Directory.GetParent(real_directory).ToString();
                        for (int re = 0; re < number_electrodes; re++)
                        {
                            for (int kj = 0; kj < number_electrodes; kj++)
                            {
                                // Row re, column kj of the text matrix; the trailing tab on each
                                // row adds an empty last field that is never read.
                                real_conn_s[re + number_electrodes * kj] = (double.Parse(fr1[re].Split('\t')[kj]));
                            }
                        }
                        // Each surrogate's matrix sits in addr[k] under the same folder name, with
                        // the surrogate folder's own name appended, because compute_cross_time
                        // builds its path from the folder it was given.
                        for (int ch = 0; ch < num_surr; ch++)
                        {
                            string newextra = extra2 + "surr_" + (ch + 1).ToString();
                            // Each call adds one to every cell where this surrogate beats the real
                            // value, so after the loop a cell holds a count between 0 and
                            // num_surr.
                            test(ref p_value, real_conn_s, addr[ch + 1] + newextra + "\\" + "CC_Symmetric.txt", number_electrodes);
                        }
                        string[] fr2 = System.IO.File.ReadAllLines(address + extra + "\\" + "CC_Directed.txt");

                        for (int re = 0; re < number_electrodes; re++)
                        {
                            for (int kj = 0; kj < number_electrodes; kj++)
                            {
                                real_conn_d[re + number_electrodes * kj] = (double.Parse(fr2[re].Split('\t')[kj]));
                            }
                        }

                        // The pruned matrices and p-values go into the NormCorr_TD_... folder of
                        // the real set, one level above the real matrices.
                        FileStream cm_s = new FileStream(exp + '\\' + "cross_CM_Symmetric_threshed.txt", FileMode.Create);
                        StreamWriter cm_s_str = new StreamWriter(cm_s);

                        FileStream cm_d = new FileStream(exp + '\\' + "cross_CM_Directed_threshed.txt", FileMode.Create);
                        StreamWriter cm_d_str = new StreamWriter(cm_d);

                        FileStream p_sym = new FileStream(exp + '\\' + "p_value_symmetric.txt", FileMode.Create);
                        StreamWriter p_sym_str = new StreamWriter(p_sym);

                        FileStream p_dir = new FileStream(exp + '\\' + "p_value_directed.txt", FileMode.Create);
                        StreamWriter p_dir_str = new StreamWriter(p_dir);
                        // The two p-value files are marked hidden; they are still written
                        // normally.
                        File.SetAttributes(exp + '\\' + "p_value_symmetric.txt", File.GetAttributes(exp + '\\' + "p_value_symmetric.txt") | FileAttributes.Hidden);
                        File.SetAttributes(exp + '\\' + "p_value_directed.txt", File.GetAttributes(exp + '\\' + "p_value_directed.txt") | FileAttributes.Hidden);


                        for (int re = 0; re < number_electrodes; re++)
                        {
                            for (int kj = 0; kj < number_electrodes; kj++)
                            {
                                // Count to fraction: 3 of 100 surrogates gives 0.03. The division
                                // must come before the directed copy and the alpha test that use
                                // the result.
                                p_value[re + number_electrodes * kj] = p_value[re + number_electrodes * kj] / num_surr;
                                // Directed p-values are kept only where the real directed matrix
                                // has an entry; elsewhere they stay 0.
                                if (real_conn_d[re + number_electrodes * kj] != 0)
                                    nnd_p_value[re + number_electrodes * kj] = p_value[re + number_electrodes * kj];

                                // Greater than alpha zeroes both matrices: 0.07 > 0.05 is dropped,
                                // while 0.03, or exactly 0.05, is kept.
                                if (p_value[re + number_electrodes * kj] > alpha_p_value)
                                {
                                    real_conn_s[re + number_electrodes * kj] = 0;
                                    real_conn_d[re + number_electrodes * kj] = 0;
                                }
                                cm_s_str.Write((real_conn_s[re + number_electrodes * kj]).ToString() + "\t");
                                cm_d_str.Write((real_conn_d[re + number_electrodes * kj]).ToString() + "\t");
                                p_sym_str.Write((p_value[re + number_electrodes * kj]).ToString() + "\t");
                                p_dir_str.Write((nnd_p_value[re + number_electrodes * kj]).ToString() + "\t");
                            }
                            cm_s_str.WriteLine();
                            cm_d_str.WriteLine();
                            p_sym_str.WriteLine();
                            p_dir_str.WriteLine();
                        }
                        cm_s_str.Dispose();
                        cm_d_str.Dispose();
                        p_sym_str.Dispose();
                        p_dir_str.Dispose();

                        cm_s.Close();
                        cm_d.Close();
                        p_sym.Close();
                        p_dir.Close();
                    }

                    // Checked once per set, after the matrices are written, so a cancel never
                    // leaves a set half-written at this level.
                    if (backgroundWorker1.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }

                    cont++;
                    try
                    {
                        // Overall percent: 1 of 3 sets gives 33.33. Inside this block the local
                        // double perc hides the perc TextBox field.
                        double perc = (((double)cont) / total_number_of_experimental_set) * 100;
                        int step__2 = (int)Math.Floor(perc);
                        this.updateProgressbar(step__2, progressBar3);
                        // The text shows the unrounded value, e.g. 33.333333333333336%, while the
                        // bar gets the floor.
                        this.updatetextbox(perc + "%", perc3);
                    }
                    catch
                    {
                        if (backgroundWorker1.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }

                    }
                }
                #endregion scandir
            }
            #endregion cross correlation
            #region print log
            // The log goes in the parent of the first experiment folder; CreateDirectory on that
            // existing folder has no effect.
            string exp_out = Directory.GetParent(form.experiments2[0]).ToString();
            Directory.CreateDirectory(exp_out);
            FileStream log = new FileStream(exp_out + "\\Log_PC_CC.txt", FileMode.Create);
            StreamWriter log_out = new StreamWriter(log);
            log_out.WriteLine("Parameters used in the correlation analysis");
            log_out.WriteLine();
            log_out.WriteLine("Bin size (ms)" + '\t' + '\t' + '\t' + '\t' + bin);
            log_out.WriteLine("Correlation Window (ms)" + '\t' + '\t' + '\t' + window);
            log_out.WriteLine("Sampling Frequency (Hz)" + '\t' + '\t' + '\t' + fs);
            log_out.WriteLine("minimum mean firing rate (spike/s)" + '\t' + mfr);
            log_out.WriteLine("peak_train_folder" + '\t' + '\t' + '\t' + address);
            // WriteLine already ends each line, so the '\n' appended here adds a blank line after
            // each entry.
            log_out.WriteLine("Electrodes Selected" + '\n');
            for (int jlo = 0; jlo < id_el.Length; jlo++)
            {
                log_out.WriteLine(id_el[jlo].ToString() + '\n');
            }
            log_out.Dispose();
            log.Close();
            #endregion print log
        }

        /// <summary>
        /// Adds one to stats[i + n·j] for each cell where the real value CM is below the absolute
        /// value of the surrogate matrix entry read from row i, column j of address_shuffl. A tie
        /// does not count. Parsing uses the en-US culture set on the worker thread, which matches
        /// how the matrices were written.
        /// </summary>
        private void test(ref float[] stats, double[] CM, string address_shuffl, int n)
        {
            string[] CM_shuffl = System.IO.File.ReadAllLines(address_shuffl);
            for (int i = 0; i < n; ++i)
                for (int j = 0; j < n; ++j)
                {
                    if (CM[i + n * j] < System.Math.Abs(double.Parse(CM_shuffl[i].Split('\t')[j]))) stats[i + n * j] += 1;
                }
        }

        /// <summary>
        /// Correlates every pair of non-silent electrodes in one folder of binary spike files and
        /// writes the matrices under that folder. It recounts spikes from the folder's own headers
        /// but takes silenti, non_silent and nchNS from the caller, so the folder must hold the
        /// same electrodes with the same classification as the real set. Surrogates satisfy this
        /// because jittering keeps each spike count and the n_samples header. Steps: bin the
        /// spikes, sweep each pair into a correlogram, normalize, keep the peak and its lag,
        /// threshold, write.
        /// </summary>
        private void compute_cross_time(DoWorkEventArgs e, int L, float mfr, float window, int[] silenti, int number_bins, int bin_samples, string address, int nchNS, float bin, float fs, int nsamples, int n, LibraryRalmetec.add_on_function to_sort_electrodes, int[] non_silent, int max_range_to_look_for_correlation_peak, double n_thresh)
        {
            // Thread-pool threads running Parallel.For iterations do not take the culture set on
            // the DoWork thread, so it is set again here.
            System.Globalization.CultureInfo customCulture = new System.Globalization.CultureInfo("en-US");
            System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
            string address_name = Path.GetFileName(address);
            string[] files = Directory.GetFiles(address);
            string[] files_sorted = new string[files.Length];
            int number_electrodes = files_sorted.Length;
            int[] electrode_position = new int[files_sorted.Length];
            for (int i = 0; i < number_electrodes; i++)
                electrode_position[i] = Int32.Parse(Path.GetFileNameWithoutExtension(files[i].Substring(files[i].LastIndexOf("_") + 1)));
            Array.Sort(electrode_position);
            // Shared field; with parallel runs the last call to reach this line decides what the
            // log prints.
            id_el = electrode_position;

            for (int i = 0; i < files_sorted.Length; i++)
            {
                int s = to_sort_electrodes.electrode_find_file_position(files, electrode_position[i].ToString());
                if (s == -1) files_sorted[i] = files[i]; else files_sorted[i] = files[s];
            }
            FileStream fd = new FileStream(files_sorted[0], FileMode.Open);
            BinaryReader bin_output = new BinaryReader(fd);

            int nch = files_sorted.Length;
            int n_samples = bin_output.ReadInt32();
            bin_output.Dispose();
            fd.Close();
            int num_spikes = 0;
            int found_spk = 0;

            int[] number_spikes_per_electrode = new int[number_electrodes];
            int[] electrode_matlab_position = new int[number_electrodes];
            LibraryRalmetec.add_on_function funcs = new LibraryRalmetec.add_on_function();

            // Same firing-rate test as in DoWork, here used to fill the counts and running end
            // offsets for this folder.
            for (int i = 0; i < number_electrodes; i++)
            {
                FileStream fdspikes = new FileStream(files_sorted[i], FileMode.Open);
                BinaryReader riBin = new BinaryReader(fdspikes);
                riBin.ReadInt32();
                num_spikes = riBin.ReadInt32();
                if (num_spikes / (n_samples / fs) >= mfr)
                {
                    number_spikes_per_electrode[i] = num_spikes;
                    electrode_matlab_position[i] = found_spk + num_spikes;
                    found_spk += num_spikes;
                }
                riBin.Dispose();
                fdspikes.Close();
            }

            electrode_matlab_position = funcs.nonzeros(electrode_matlab_position);
            number_spikes_per_electrode = funcs.nonzeros(number_spikes_per_electrode);
            int[] j = new int[found_spk];

            int[] number_spikes_per_electrode_nonsilent = new int[nchNS];
            int[] position_spikes_per_electrode_nonsilent = new int[nchNS];
            // Start offset of each non-silent electrode in j: end offsets 5, 13 and 16 give starts
            // 0, 5 and 13.
            for (int i = 1; i < nchNS; i++)
                position_spikes_per_electrode_nonsilent[i] = electrode_matlab_position[i - 1];

            int cont = 0;
            int num_sp = 0;
            for (int i = 0; i < nchNS; i++)
            {
                FileStream spk_output = new FileStream(files_sorted[non_silent[i]], FileMode.Open);
                BinaryReader ret_spk = new BinaryReader(spk_output);
                ret_spk.ReadInt32();
                ret_spk.ReadInt32();
                // Bin index of a sample: (sample - 1) / bin_samples, so samples 1001, 1005 and
                // 1012 with 10 samples per bin go to 100, 100 and 101.
                cont = (ret_spk.ReadInt32() - 1) / bin_samples;
                j[position_spikes_per_electrode_nonsilent[i]] = cont;
                num_sp = cont;
                // The loop bound is still the raw spike count; it is replaced by the distinct-bin
                // count below.
                for (int re = 1; re < number_spikes_per_electrode[i]; re++)
                {
                    cont = (ret_spk.ReadInt32() - 1) / bin_samples;
                    // Only a change of bin is stored, so repeated bins leave zero slots: the
                    // example above stores 100, 0, 101, two distinct bins.
                    if (cont != num_sp)
                    {
                        j[position_spikes_per_electrode_nonsilent[i] + re] = cont;
                        num_sp = cont;
                    }
                }
                int[] sum_size = funcs.nonzeros(j);
                // Distinct bins of electrode i equal the nonzero entries so far minus those of
                // earlier electrodes: with 3 before and 7 now, electrode i has 4. The next start
                // offset becomes 7.
                number_spikes_per_electrode[i] = (sum_size.Length) - (number_spikes_per_electrode_nonsilent[i]);
                if (i != (nchNS - 1))
                    number_spikes_per_electrode_nonsilent[i + 1] = sum_size.Length;
                ret_spk.Dispose();
                spk_output.Close();
            }
            // After compacting, j holds each electrode's distinct bins contiguously and in
            // ascending order, starting at number_spikes_per_electrode_nonsilent.
            j = funcs.nonzeros(j);
            number_spikes_per_electrode_nonsilent[0] = 0;
            string dirpass = address + "/NormCorr_TD_" + mfr + "-" + bin + "-" + window + "msec" +
                                "/NormCorr" + address_name;
            Directory.CreateDirectory(dirpass);
            // The correlogram files are appended to pair by pair: a new run starts them afresh.
            foreach (string old_file in Directory.GetFiles(dirpass, "r*.txt"))
                File.Delete(old_file);
            // Peak normalized correlation per electrode pair in the full electrode numbering, laid
            // out as row + column·nch; sist holds the matching peak lag in bins.
            double[] cross = new double[nch * nch];
            int[] sist = new int[nch * nch];
            // Lag reach in bins: a 150 ms window over 0.1 ms bins gives 1500, so K has 3001 slots.
            int W = L;
            // File-name electrode numbers of the non-silent electrodes, used to name and label the
            // correlogram files.
            int[] electrode_nonsilent_number = new int[nchNS];
            for (int i = 0; i < nchNS; i++)
            {
                electrode_nonsilent_number[i] = Int32.Parse(Path.GetFileNameWithoutExtension(files_sorted[non_silent[i]].Substring(files_sorted[non_silent[i]].LastIndexOf("_") + 1)));
            }

            // One correlogram buffer is reused for every pair in this call and zeroed before each
            // pair.
            double[] K = new double[2 * L + 1];
            for (int i = 0; i < nchNS; i++)
            {
                // Checked once per row of pairs, and again per pair below, so a cancel leaves this
                // folder's matrix files unwritten.
                if (backgroundWorker1.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                // Lower triangle only, k < i; each unordered pair is computed once, and both
                // matrix cells are filled from it.
                for (int k = 0; k < i + 1; k++)
                {
                    int end = 0;
                    if (i != k)
                    {
                        int s1, s2, a, b, N, M;
                        double Mk;
                        // s1 is the electrode with fewer or equally many distinct bins and is
                        // walked by b; s2, walked by a, supplies the reference bins.
                        if (number_spikes_per_electrode[k] > number_spikes_per_electrode[i])
                        {
                            s1 = i;
                            s2 = k;
                        }
                        else
                        {
                            s1 = k;
                            s2 = i;
                        }
                        a = number_spikes_per_electrode_nonsilent[s2];
                        b = number_spikes_per_electrode_nonsilent[s1];
                        N = number_spikes_per_electrode[s1];
                        M = number_spikes_per_electrode[s2];
                        if (backgroundWorker1.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        for (int s = 0; s < 2 * L + 1; s++)
                            K[s] = 0;
                        if (backgroundWorker1.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        // Two-pointer sweep over sorted bins. For reference bin j[a], b skips bins
                        // below the window, counts every bin within ±W and stops at the first bin
                        // past it. end remembers the first b that also lies within a+1's window,
                        // so the next reference restarts there instead of at s1's start. The loop
                        // runs while b is inside s1's slice or a restart is pending.
                        while (b < number_spikes_per_electrode_nonsilent[s1] + number_spikes_per_electrode[s1] || end != 0)
                        {

                            // b ran off s1's end with a restart pending: the next reference starts
                            // at end. If s2 is used up, b is set to s1's end and the loop
                            // condition fails.
                            if ((end != 0) && (b == number_spikes_per_electrode_nonsilent[s1] + number_spikes_per_electrode[s1]))
                            {
                                b = end;
                                end = 0;
                                a++;
                                if (a == (M + number_spikes_per_electrode_nonsilent[s2])) { b = N + number_spikes_per_electrode_nonsilent[s1]; continue; }
                            }
                            // Past the window of j[a]: no later b can match this reference, so
                            // restart at end if it is set and move on to the next a.
                            if (j[b] > j[a] + W)
                            {
                                if (end != 0)
                                {
                                    b = end;
                                    end = 0;
                                }
                                a++;
                                if (a == (M + number_spikes_per_electrode_nonsilent[s2])) { b = N + number_spikes_per_electrode_nonsilent[s1]; continue; }

                                continue;
                            }
                            // Below the window of j[a]: skip ahead in s1.
                            if (j[b] < j[a] - W) { b++; continue; }
                            // Lag j[b] - j[a] runs from -W to W and is shifted into 0..2W: with W
                            // = 3, j[a] = 50 and j[b] = 52 it adds to K[5].
                            K[j[b] - j[a] + W]++;
                            // Once a restart point is set, the rest of this window is counted
                            // without testing against a+1.
                            if (end != 0) { b++; continue; }
                            // The last reference bin has no a+1 to test against.
                            if (a + 1 == (M + number_spikes_per_electrode_nonsilent[s2])) { b++; continue; }
                            // First s1 bin that the next reference bin will also see; since b only
                            // rises, the first one found is kept.
                            if ((j[b] >= j[a + 1] - W) && (j[b] <= j[a + 1] + W)) end = b;
                            b++;
                        }

                        // Normalization by the geometric mean of the distinct-bin counts: M = 100
                        // and N = 25 give 50, so 20 coincidences at one lag become 0.4.
                        Mk = Math.Sqrt((double)M * N);
                        double max = 0;
                        int pos = 0;
                        for (int s = 0; s < 2 * L + 1; s++)
                        {
                            K[s] = K[s] / Mk;
                            // Strict > keeps the earliest lag of a tie; an all-zero correlogram
                            // leaves max 0 and pos 0, which is stored as lag -L.
                            if (K[s] > max)
                            {
                                max = K[s];
                                pos = s;
                            }
                        }
                        // Both cells get the same peak. The lag is stored with opposite signs:
                        // cell (row s1, column s2) holds pos - L, s1's bin minus s2's bin at the
                        // peak.
                        cross[non_silent[s1] + non_silent[s2] * nch] = max;
                        sist[non_silent[s1] + non_silent[s2] * nch] = pos - L;
                        cross[non_silent[s2] + non_silent[s1] * nch] = max;
                        sist[non_silent[s2] + non_silent[s1] * nch] = -pos + L;

                        if (checkBox1.Checked == true)
                        {
                            // One file per k electrode, opened for append, so blocks for every i
                            // collect in it. Each block is i's electrode number followed by 2L+1
                            // values, ordered by lag as s1 minus s2, whichever of i and k had
                            // fewer bins.
                            FileStream fpass = new FileStream(dirpass + "/r" + address_name + '_' + electrode_nonsilent_number[k] + ".txt", FileMode.Append);
                            StreamWriter write_corr = new StreamWriter(fpass);
                            write_corr.Write(electrode_nonsilent_number[i]);
                            write_corr.WriteLine();
                            for (int s = 0; s < 2 * L + 1; s++)
                            {
                                write_corr.Write(K[s].ToString().Replace(",", "."));
                                write_corr.Write(write_corr.NewLine);
                            }
                            write_corr.Dispose();
                            fpass.Close();
                        }
                    }
                }
            }

            // Rows and columns of silent electrodes are cleared; nch - nchNS is the length of
            // silenti, because every electrode is in exactly one of the two lists.
            for (int i = 0; i < (nch - nchNS); i++)
                for (int j1 = 0; j1 < nch; j1++)
                {
                    cross[silenti[i] * nch + j1] = 0;
                    cross[j1 * nch + silenti[i]] = 0;
                }

            // FileMode.Create replaces the matrices of an earlier run in the same folder.
            FileStream stream_cross_symmetric_txt = new FileStream(dirpass + "\\" + "CC_Symmetric.txt", FileMode.Create);
            FileStream stream_cross_symmetric_bin = new FileStream(dirpass + "\\" + "CC_Symmetric.bin", FileMode.Create);
            FileStream stream_delay_bin = new FileStream(dirpass + "\\" + "Delay.bin", FileMode.Create);
            FileStream stream_cross_directed_txt = new FileStream(dirpass + "\\" + "CC_directed.txt", FileMode.Create);
            FileStream stream_cross_directed_bin = new FileStream(dirpass + "\\" + "CC_directed.bin", FileMode.Create);
            StreamWriter write_cross_sym_txt = new StreamWriter(stream_cross_symmetric_txt);
            StreamWriter write_cross_dir_txt = new StreamWriter(stream_cross_directed_txt);
            BinaryWriter write_cross_sym_bin = new BinaryWriter(stream_cross_symmetric_bin);
            BinaryWriter write_delay_bin = new BinaryWriter(stream_delay_bin);
            BinaryWriter write_cross_dir_bin = new BinaryWriter(stream_cross_directed_bin);
            if (checkBox2.Checked)
            {
                double[] to_feed_stat = funcs.nonzeros(cross);
                // Mean plus n sample standard deviations of the nonzero entries, each pair counted
                // twice. With n = 0 and values 0.1, 0.2 and 0.3 the threshold is 0.2, so only 0.1
                // is zeroed.
                double thresh = MathNet.Numerics.Statistics.Statistics.Mean(to_feed_stat) + n_thresh * MathNet.Numerics.Statistics.Statistics.StandardDeviation(to_feed_stat);
                for (int q = 0; q < nch * nch; q++)
                    if (cross[q] < thresh)
                        cross[q] = 0;
            }
            for (int rs = 0; rs < nch; rs++)
            {
                for (int sk = 0; sk < nch; sk++)
                {
                    // Symmetric outputs are written before the directed zeroing below, so they
                    // keep both cells of each pair.
                    write_cross_sym_txt.Write((cross[rs + sk * nch].ToString() + '\t').Replace(",", "."));
                    write_cross_sym_bin.Write(cross[rs + sk * nch]);
                    // Zeroing a cell with positive lag leaves the directed matrix only cells whose
                    // row electrode's peak lag is zero or negative. A nonzero lag thus keeps
                    // exactly one direction of a pair, and lag 0 keeps both.
                    if (sist[rs + sk * nch] > 0)
                        cross[rs + sk * nch] = 0;
                    // The delay file holds every lag as Int32, row by row, including cells whose
                    // value was thresholded away; the binary matrices hold doubles in the same
                    // order.
                    write_delay_bin.Write(sist[rs + sk * nch]);
                    write_cross_dir_txt.Write((cross[rs + sk * nch].ToString() + '\t').Replace(",", "."));
                    write_cross_dir_bin.Write(cross[rs + sk * nch]);
                }
                write_cross_sym_txt.WriteLine();
                write_cross_dir_txt.WriteLine();
            }

            // Closing or disposing each writer also closes its FileStream.
            write_cross_sym_txt.Close();
            write_cross_sym_bin.Dispose();
            write_cross_dir_txt.Close();
            write_delay_bin.Dispose();
            write_cross_dir_bin.Dispose();
            // A cancel arriving after the checkpoints only marks the result; the files are already
            // complete.
            if (backgroundWorker1.CancellationPending)
            {
                e.Cancel = true;
            }
            else
            {
                this.updatetextbox(DateTime.Now.ToString(), textBox10);
            }


        }

        private void compute_cross_time_2(DoWorkEventArgs e, int L, float mfr, float window, int[] silenti, int number_bins, int bin_samples, string address, int nchNS, float bin, float fs, int nsamples, int n, LibraryRalmetec.add_on_function to_sort_electrodes, int[] non_silent, int max_range_to_look_for_correlation_peak, double n_thresh)
        {
            System.Globalization.CultureInfo customCulture = new System.Globalization.CultureInfo("en-US");
            System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
            string address_name = Path.GetFileName(address);
            string[] files = Directory.GetFiles(address);
            string[] files_sorted = new string[files.Length];
            int number_electrodes = files_sorted.Length;
            int[] electrode_position = new int[files_sorted.Length];
            for (int i = 0; i < number_electrodes; i++)
                electrode_position[i] = Int32.Parse(Path.GetFileNameWithoutExtension(files[i].Substring(files[i].LastIndexOf("_") + 1)));
            Array.Sort(electrode_position);
            id_el = electrode_position;
            for (int i = 0; i < files_sorted.Length; i++)
            {
                int s = to_sort_electrodes.electrode_find_file_position(files, electrode_position[i].ToString());
                if (s == -1) files_sorted[i] = files[i]; else files_sorted[i] = files[s];
            }
            FileStream fd = new FileStream(files_sorted[0], FileMode.Open);
            StreamReader bin_output = new StreamReader(fd);

            int nch = files_sorted.Length;
            // The first line must be an integer sample count; otherwise Int32.Parse throws and the
            // worker ends.
            int n_samples = Int32.Parse(bin_output.ReadLine());
            bin_output.Dispose();
            fd.Close();
            int num_spikes = 0;
            int found_spk = 0;

            int[] number_spikes_per_electrode = new int[number_electrodes];
            int[] electrode_matlab_position = new int[number_electrodes];
            LibraryRalmetec.add_on_function funcs = new LibraryRalmetec.add_on_function();

            for (int i = 0; i < number_electrodes; i++)
            {
                FileStream fdspikes = new FileStream(files_sorted[i], FileMode.Open);
                StreamReader riBin = new StreamReader(fdspikes);
                riBin.ReadLine();
                num_spikes = Int32.Parse(riBin.ReadLine());
                if (num_spikes / (n_samples / fs) >= mfr)
                {
                    number_spikes_per_electrode[i] = num_spikes;
                    electrode_matlab_position[i] = found_spk + num_spikes;
                    found_spk += num_spikes;
                }
                riBin.Dispose();
                fdspikes.Close();
            }

            electrode_matlab_position = funcs.nonzeros(electrode_matlab_position);
            number_spikes_per_electrode = funcs.nonzeros(number_spikes_per_electrode);
            int[] j = new int[found_spk];

            int[] number_spikes_per_electrode_nonsilent = new int[nchNS];
            int[] position_spikes_per_electrode_nonsilent = new int[nchNS];
            for (int i = 1; i < nchNS; i++)
                position_spikes_per_electrode_nonsilent[i] = electrode_matlab_position[i - 1];

            int cont = 0;
            int num_sp = 0;
            for (int i = 0; i < nchNS; i++)
            {
                FileStream spk_output = new FileStream(files_sorted[non_silent[i]], FileMode.Open);
                StreamReader ret_spk = new StreamReader(spk_output);
                ret_spk.ReadLine();
                ret_spk.ReadLine();
                // Each spike line must hold one integer; a blank or non-numeric line throws.
                cont = (Int32.Parse(ret_spk.ReadLine()) - 1) / bin_samples;
                j[position_spikes_per_electrode_nonsilent[i]] = cont;
                num_sp = cont;
                for (int r = 1; r < number_spikes_per_electrode[i]; r++)
                {
                    cont = (Int32.Parse(ret_spk.ReadLine()) - 1) / bin_samples;
                    if (cont != num_sp)
                    {
                        j[position_spikes_per_electrode_nonsilent[i] + r] = cont;
                        num_sp = cont;
                    }
                }
                int[] sum_size = funcs.nonzeros(j);
                number_spikes_per_electrode[i] = (sum_size.Length) - (number_spikes_per_electrode_nonsilent[i]);
                if (i != (nchNS - 1))
                    number_spikes_per_electrode_nonsilent[i + 1] = sum_size.Length;
                ret_spk.Dispose();
                spk_output.Close();
            }
            j = funcs.nonzeros(j);
            number_spikes_per_electrode_nonsilent[0] = 0;
            string dirpass = address + "/NormCorr_TD_" + mfr + "-" + bin + "-" + window + "msec" +
                                "/NormCorr" + address_name;
            Directory.CreateDirectory(dirpass);
            // The correlogram files are appended to pair by pair: a new run starts them afresh.
            foreach (string old_file in Directory.GetFiles(dirpass, "r*.txt"))
                File.Delete(old_file);
            double[] cross = new double[nch * nch];
            int[] sist = new int[nch * nch];
            int W = L;
            int[] electrode_nonsilent_number = new int[nchNS];
            for (int i = 0; i < nchNS; i++)
            {
                electrode_nonsilent_number[i] = Int32.Parse(Path.GetFileNameWithoutExtension(files_sorted[non_silent[i]].Substring(files_sorted[non_silent[i]].LastIndexOf("_") + 1)));
            }

            double[] K = new double[2 * L + 1];
            for (int i = 0; i < nchNS; i++)
            {
                if (backgroundWorker1.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                for (int k = 0; k < i + 1; k++)
                {
                    int end = 0;
                    if (i != k)
                    {
                        int s1, s2, a, b, N, M;
                        double Mk;
                        if (number_spikes_per_electrode[k] > number_spikes_per_electrode[i])
                        {
                            s1 = i;
                            s2 = k;
                        }
                        else
                        {
                            s1 = k;
                            s2 = i;
                        }
                        a = number_spikes_per_electrode_nonsilent[s2];
                        b = number_spikes_per_electrode_nonsilent[s1];
                        N = number_spikes_per_electrode[s1];
                        M = number_spikes_per_electrode[s2];
                        if (backgroundWorker1.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        for (int s = 0; s < 2 * L + 1; s++)
                            K[s] = 0;
                        if (backgroundWorker1.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        while (b < number_spikes_per_electrode_nonsilent[s1] + number_spikes_per_electrode[s1] || end != 0)
                        {

                            if ((end != 0) && (b == number_spikes_per_electrode_nonsilent[s1] + number_spikes_per_electrode[s1]))
                            {
                                b = end;
                                end = 0;
                                a++;
                                if (a == (M + number_spikes_per_electrode_nonsilent[s2])) { b = N + number_spikes_per_electrode_nonsilent[s1]; continue; }
                            }
                            if (j[b] > j[a] + W)
                            {
                                if (end != 0)
                                {
                                    b = end;
                                    end = 0;
                                }
                                a++;
                                if (a == (M + number_spikes_per_electrode_nonsilent[s2])) { b = N + number_spikes_per_electrode_nonsilent[s1]; continue; }

                                continue;
                            }
                            if (j[b] < j[a] - W) { b++; continue; }
                            K[j[b] - j[a] + W]++;
                            if (end != 0) { b++; continue; }
                            if (a + 1 == (M + number_spikes_per_electrode_nonsilent[s2])) { b++; continue; }
                            if ((j[b] >= j[a + 1] - W) && (j[b] <= j[a + 1] + W)) end = b;
                            b++;
                        }
                        Mk = Math.Sqrt((double)M * N);
                        double max = 0;
                        int pos = 0;
                        // Normalizing and the peak search run as two passes here, with the same
                        // result as the single pass in compute_cross_time.
                        for (int s = 0; s < 2 * L + 1; s++)
                        {
                            K[s] = K[s] / Mk;

                        }
                        for (int s = 0; s < 2 * L + 1; s++)
                        {
                            if (K[s] > max)
                            {
                                max = K[s];
                                pos = s;
                            }
                        }
                        cross[non_silent[s1] + non_silent[s2] * nch] = max;
                        sist[non_silent[s1] + non_silent[s2] * nch] = pos - L;
                        cross[non_silent[s2] + non_silent[s1] * nch] = max;
                        sist[non_silent[s2] + non_silent[s1] * nch] = -pos + L;
                        if (checkBox1.Checked)
                        {
                            FileStream fpass = new FileStream(dirpass + "/r" + address_name + '_' + electrode_nonsilent_number[k] + ".txt", FileMode.Append);
                            StreamWriter write_corr = new StreamWriter(fpass);
                            write_corr.Write(electrode_nonsilent_number[i]);
                            write_corr.WriteLine();
                            for (int s = 0; s < 2 * L + 1; s++)
                            {
                                write_corr.Write((K[s]).ToString().Replace(",", "."));
                                write_corr.Write(write_corr.NewLine);
                            }
                            write_corr.Dispose();
                            fpass.Close();
                        }

                    }
                }
                try
                {
                    // Percent of rows done, not of pairs: row i holds i pairs, so later rows take
                    // longer. With 30 rows, the third row reports 10.
                    double percent = (((double)(i + 1)) / nchNS) * 100;
                    int step__2 = (int)Math.Floor(percent);
                    this.updateProgressbar(step__2, progressBar1);
                    this.updatetextbox(step__2 + "%", perc);
                }
                catch
                {
                    if (backgroundWorker1.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            // Same clearing of silent rows and columns and the same five output files as in
            // compute_cross_time.
            for (int i = 0; i < (nch - nchNS); i++)
                for (int j1 = 0; j1 < nch; j1++)
                {
                    cross[silenti[i] * nch + j1] = 0;
                    cross[j1 * nch + silenti[i]] = 0;
                }

            FileStream stream_cross_symmetric_txt = new FileStream(dirpass + "\\" + "CC_Symmetric.txt", FileMode.Create);
            FileStream stream_cross_symmetric_bin = new FileStream(dirpass + "\\" + "CC_Symmetric.bin", FileMode.Create);
            FileStream stream_delay_bin = new FileStream(dirpass + "\\" + "Delay.bin", FileMode.Create);
            FileStream stream_cross_directed_txt = new FileStream(dirpass + "\\" + "CC_directed.txt", FileMode.Create);
            FileStream stream_cross_directed_bin = new FileStream(dirpass + "\\" + "CC_directed.bin", FileMode.Create);
            StreamWriter write_cross_sym_txt = new StreamWriter(stream_cross_symmetric_txt);
            StreamWriter write_cross_dir_txt = new StreamWriter(stream_cross_directed_txt);
            BinaryWriter write_cross_sym_bin = new BinaryWriter(stream_cross_symmetric_bin);
            BinaryWriter write_delay_bin = new BinaryWriter(stream_delay_bin);
            BinaryWriter write_cross_dir_bin = new BinaryWriter(stream_cross_directed_bin);
            if (checkBox2.Checked)
            {
                double[] to_feed_stat = funcs.nonzeros(cross);
                double thresh = MathNet.Numerics.Statistics.Statistics.Mean(to_feed_stat) + n_thresh * MathNet.Numerics.Statistics.Statistics.StandardDeviation(to_feed_stat);
                for (int q = 0; q < nch * nch; q++)
                    if (cross[q] < thresh)
                        cross[q] = 0;
            }
            for (int rs = 0; rs < nch; rs++)
            {
                for (int sk = 0; sk < nch; sk++)
                {
                    write_cross_sym_txt.Write((cross[rs + sk * nch].ToString() + '\t').Replace(",", "."));
                    write_cross_sym_bin.Write(cross[rs + sk * nch]);
                    if (sist[rs + sk * nch] > 0)
                        cross[rs + sk * nch] = 0;
                    write_delay_bin.Write(sist[rs + sk * nch]);
                    write_cross_dir_txt.Write((cross[rs + sk * nch].ToString() + '\t').Replace(",", "."));
                    write_cross_dir_bin.Write(cross[rs + sk * nch]);
                }
                write_cross_sym_txt.WriteLine();
                write_cross_dir_txt.WriteLine();
            }

            write_cross_sym_txt.Close();
            write_cross_sym_bin.Dispose();
            write_cross_dir_txt.Close();
            write_delay_bin.Dispose();
            write_cross_dir_bin.Dispose();
            if (backgroundWorker1.CancellationPending)
            {
                e.Cancel = true;
            }
            else
            {
                this.updatetextbox(DateTime.Now.ToString(), textBox10);
            }
        }


        /// <summary>
        /// Binary counterpart of compute_cross_time, called when surrogates are off and the set is
        /// binary. It differs only in the two-pass normalization and the per-row progress on
        /// progressBar1, which in surrogate mode counts finished runs instead.
        /// </summary>
        private void compute_cross_time_3(DoWorkEventArgs e, int L, float mfr, float window, int[] silenti, int number_bins, int bin_samples, string address, int nchNS, float bin, float fs, int nsamples, int n, LibraryRalmetec.add_on_function to_sort_electrodes, int[] non_silent, int max_range_to_look_for_correlation_peak, double n_thresh)
        {
            System.Globalization.CultureInfo customCulture = new System.Globalization.CultureInfo("en-US");
            System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
            string address_name = Path.GetFileName(address);
            string[] files = Directory.GetFiles(address);
            string[] files_sorted = new string[files.Length];
            int number_electrodes = files_sorted.Length;
            int[] electrode_position = new int[files_sorted.Length];
            for (int i = 0; i < number_electrodes; i++)
                electrode_position[i] = Int32.Parse(Path.GetFileNameWithoutExtension(files[i].Substring(files[i].LastIndexOf("_") + 1)));
            Array.Sort(electrode_position);
            id_el = electrode_position;
            for (int i = 0; i < files_sorted.Length; i++)
            {
                int s = to_sort_electrodes.electrode_find_file_position(files, electrode_position[i].ToString());
                if (s == -1) files_sorted[i] = files[i]; else files_sorted[i] = files[s];
            }
            FileStream fd = new FileStream(files_sorted[0], FileMode.Open);
            BinaryReader bin_output = new BinaryReader(fd);

            int nch = files_sorted.Length;
            int n_samples = bin_output.ReadInt32();
            bin_output.Dispose();
            fd.Close();
            int num_spikes = 0;
            int found_spk = 0;

            int[] number_spikes_per_electrode = new int[number_electrodes];
            int[] electrode_matlab_position = new int[number_electrodes];
            LibraryRalmetec.add_on_function funcs = new LibraryRalmetec.add_on_function();

            for (int i = 0; i < number_electrodes; i++)
            {
                FileStream fdspikes = new FileStream(files_sorted[i], FileMode.Open);
                BinaryReader riBin = new BinaryReader(fdspikes);
                riBin.ReadInt32();
                num_spikes = riBin.ReadInt32();
                if (num_spikes / (n_samples / fs) >= mfr)
                {
                    number_spikes_per_electrode[i] = num_spikes;
                    electrode_matlab_position[i] = found_spk + num_spikes;
                    found_spk += num_spikes;
                }
                riBin.Dispose();
                fdspikes.Close();
            }

            electrode_matlab_position = funcs.nonzeros(electrode_matlab_position);
            number_spikes_per_electrode = funcs.nonzeros(number_spikes_per_electrode);
            int[] j = new int[found_spk];

            int[] number_spikes_per_electrode_nonsilent = new int[nchNS];
            int[] position_spikes_per_electrode_nonsilent = new int[nchNS];
            for (int i = 1; i < nchNS; i++)
                position_spikes_per_electrode_nonsilent[i] = electrode_matlab_position[i - 1];

            int cont = 0;
            int num_sp = 0;
            for (int i = 0; i < nchNS; i++)
            {
                FileStream spk_output = new FileStream(files_sorted[non_silent[i]], FileMode.Open);
                BinaryReader ret_spk = new BinaryReader(spk_output);
                ret_spk.ReadInt32();
                ret_spk.ReadInt32();
                // Two Int32 headers were skipped above; the first spike's sample index follows and
                // sets the first bin.
                cont = (ret_spk.ReadInt32() - 1) / bin_samples;
                j[position_spikes_per_electrode_nonsilent[i]] = cont;
                num_sp = cont;
                for (int re = 1; re < number_spikes_per_electrode[i]; re++)
                {
                    cont = (ret_spk.ReadInt32() - 1) / bin_samples;
                    if (cont != num_sp)
                    {
                        j[position_spikes_per_electrode_nonsilent[i] + re] = cont;
                        num_sp = cont;
                    }
                }
                int[] sum_size = funcs.nonzeros(j);
                number_spikes_per_electrode[i] = (sum_size.Length) - (number_spikes_per_electrode_nonsilent[i]);
                if (i != (nchNS - 1))
                    number_spikes_per_electrode_nonsilent[i + 1] = sum_size.Length;
                ret_spk.Dispose();
                spk_output.Close();
            }
            j = funcs.nonzeros(j);
            number_spikes_per_electrode_nonsilent[0] = 0;
            string dirpass = address + "/NormCorr_TD_" + mfr + "-" + bin + "-" + window + "msec" +
                                "/NormCorr" + address_name;
            Directory.CreateDirectory(dirpass);
            // The correlogram files are appended to pair by pair: a new run starts them afresh.
            foreach (string old_file in Directory.GetFiles(dirpass, "r*.txt"))
                File.Delete(old_file);
            double[] cross = new double[nch * nch];
            int[] sist = new int[nch * nch];
            int W = L;
            int[] electrode_nonsilent_number = new int[nchNS];
            for (int i = 0; i < nchNS; i++)
            {
                electrode_nonsilent_number[i] = Int32.Parse(Path.GetFileNameWithoutExtension(files_sorted[non_silent[i]].Substring(files_sorted[non_silent[i]].LastIndexOf("_") + 1)));
            }

            double[] K = new double[2 * L + 1];
            for (int i = 0; i < nchNS; i++)
            {
                if (backgroundWorker1.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                for (int k = 0; k < i + 1; k++)
                {
                    int end = 0;
                    if (i != k)
                    {
                        int s1, s2, a, b, N, M;
                        double Mk;
                        if (number_spikes_per_electrode[k] > number_spikes_per_electrode[i])
                        {
                            s1 = i;
                            s2 = k;
                        }
                        else
                        {
                            s1 = k;
                            s2 = i;
                        }
                        a = number_spikes_per_electrode_nonsilent[s2];
                        b = number_spikes_per_electrode_nonsilent[s1];
                        N = number_spikes_per_electrode[s1];
                        M = number_spikes_per_electrode[s2];
                        if (backgroundWorker1.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        for (int s = 0; s < 2 * L + 1; s++)
                            K[s] = 0;
                        if (backgroundWorker1.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        while (b < number_spikes_per_electrode_nonsilent[s1] + number_spikes_per_electrode[s1] || end != 0)
                        {

                            if ((end != 0) && (b == number_spikes_per_electrode_nonsilent[s1] + number_spikes_per_electrode[s1]))
                            {
                                b = end;
                                end = 0;
                                a++;
                                if (a == (M + number_spikes_per_electrode_nonsilent[s2])) { b = N + number_spikes_per_electrode_nonsilent[s1]; continue; }
                            }
                            if (j[b] > j[a] + W)
                            {
                                if (end != 0)
                                {
                                    b = end;
                                    end = 0;
                                }
                                a++;
                                if (a == (M + number_spikes_per_electrode_nonsilent[s2])) { b = N + number_spikes_per_electrode_nonsilent[s1]; continue; }

                                continue;
                            }
                            if (j[b] < j[a] - W) { b++; continue; }
                            K[j[b] - j[a] + W]++;
                            if (end != 0) { b++; continue; }
                            if (a + 1 == (M + number_spikes_per_electrode_nonsilent[s2])) { b++; continue; }
                            if ((j[b] >= j[a + 1] - W) && (j[b] <= j[a + 1] + W)) end = b;
                            b++;
                        }
                        Mk = Math.Sqrt((double)M * N);
                        double max = 0;
                        int pos = 0;
                        for (int s = 0; s < 2 * L + 1; s++)
                        {
                            K[s] = K[s] / Mk;

                        }
                        for (int s = 0; s < 2 * L + 1; s++)
                        {
                            if (K[s] > max)
                            {
                                max = K[s];
                                pos = s;
                            }
                        }
                        cross[non_silent[s1] + non_silent[s2] * nch] = max;
                        sist[non_silent[s1] + non_silent[s2] * nch] = pos - L;
                        cross[non_silent[s2] + non_silent[s1] * nch] = max;
                        sist[non_silent[s2] + non_silent[s1] * nch] = -pos + L;
                        if (checkBox1.Checked)
                        {
                            FileStream fpass = new FileStream(dirpass + "/r" + address_name + '_' + electrode_nonsilent_number[k] + ".txt", FileMode.Append);
                            StreamWriter write_corr = new StreamWriter(fpass);
                            write_corr.Write(electrode_nonsilent_number[i]);
                            write_corr.WriteLine();
                            for (int s = 0; s < 2 * L + 1; s++)
                            {
                                write_corr.Write((K[s]).ToString().Replace(",", "."));
                                write_corr.Write(write_corr.NewLine);
                            }
                            write_corr.Dispose();
                            fpass.Close();
                        }

                    }
                }
                // A failed UI update is ignored unless a cancel is pending, in which case the
                // routine stops before writing matrices.
                try
                {
                    double percent = (((double)(i + 1)) / nchNS) * 100;
                    int step__2 = (int)Math.Floor(percent);
                    this.updateProgressbar(step__2, progressBar1);
                    this.updatetextbox(step__2 + "%", perc);
                }
                catch
                {
                    if (backgroundWorker1.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            for (int i = 0; i < (nch - nchNS); i++)
                for (int j1 = 0; j1 < nch; j1++)
                {
                    cross[silenti[i] * nch + j1] = 0;
                    cross[j1 * nch + silenti[i]] = 0;
                }

            FileStream stream_cross_symmetric_txt = new FileStream(dirpass + "\\" + "CC_Symmetric.txt", FileMode.Create);
            FileStream stream_cross_symmetric_bin = new FileStream(dirpass + "\\" + "CC_Symmetric.bin", FileMode.Create);
            FileStream stream_delay_bin = new FileStream(dirpass + "\\" + "Delay.bin", FileMode.Create);
            FileStream stream_cross_directed_txt = new FileStream(dirpass + "\\" + "CC_directed.txt", FileMode.Create);
            FileStream stream_cross_directed_bin = new FileStream(dirpass + "\\" + "CC_directed.bin", FileMode.Create);
            StreamWriter write_cross_sym_txt = new StreamWriter(stream_cross_symmetric_txt);
            StreamWriter write_cross_dir_txt = new StreamWriter(stream_cross_directed_txt);
            BinaryWriter write_cross_sym_bin = new BinaryWriter(stream_cross_symmetric_bin);
            BinaryWriter write_delay_bin = new BinaryWriter(stream_delay_bin);
            BinaryWriter write_cross_dir_bin = new BinaryWriter(stream_cross_directed_bin);
            if (checkBox2.Checked)
            {
                double[] to_feed_stat = funcs.nonzeros(cross);
                double thresh = MathNet.Numerics.Statistics.Statistics.Mean(to_feed_stat) + n_thresh * MathNet.Numerics.Statistics.Statistics.StandardDeviation(to_feed_stat);
                for (int q = 0; q < nch * nch; q++)
                    if (cross[q] < thresh)
                        cross[q] = 0;
            }
            for (int rs = 0; rs < nch; rs++)
            {
                for (int sk = 0; sk < nch; sk++)
                {
                    write_cross_sym_txt.Write((cross[rs + sk * nch].ToString() + '\t').Replace(",", "."));
                    write_cross_sym_bin.Write(cross[rs + sk * nch]);
                    if (sist[rs + sk * nch] > 0)
                        cross[rs + sk * nch] = 0;
                    write_delay_bin.Write(sist[rs + sk * nch]);
                    write_cross_dir_txt.Write((cross[rs + sk * nch].ToString() + '\t').Replace(",", "."));
                    write_cross_dir_bin.Write(cross[rs + sk * nch]);
                }
                write_cross_sym_txt.WriteLine();
                write_cross_dir_txt.WriteLine();
            }

            write_cross_sym_txt.Close();
            write_cross_sym_bin.Dispose();
            write_cross_dir_txt.Close();
            write_delay_bin.Dispose();
            write_cross_dir_bin.Dispose();
            if (backgroundWorker1.CancellationPending)
            {
                e.Cancel = true;
            }
            else
            {
                this.updatetextbox(DateTime.Now.ToString(), textBox10);
            }
        }

        // Prevent the window from being moved

        protected override void WndProc(ref Message m)
        {
            // The two message and parameter combinations tested here return without reaching
            // base.WndProc, so Windows never acts on them; m here is the window message, unrelated
            // to the format flag in DoWork.
            if (m.Msg == 274 && m.WParam.ToInt32() == 61456)
                return;
            else if (m.Msg == 161 && m.WParam.ToInt32() == 2)
                return;

            base.WndProc(ref m);
        }



        /// <summary>
        /// Opens the results folder: the parent of the first experiment folder, where the log is
        /// written. Process.Start with a folder path hands it to the shell, which opens a file
        /// window.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            // This overwrites the address field used for the log; it is safe only while no run is
            // active, and this button appears only after the worker has completed.
            address = form.textBox2.Text;
            string experiments_name = Directory.GetParent(address).ToString();
            string cond_name = Path.GetFileName(address);
            float fs = float.Parse(textBox7.Text);
            float window = float.Parse(textBox4.Text);
            float mfr = float.Parse(textBox2.Text);
            float nsec = float.Parse(textBox6.Text);
            float bin;
            // Same fallback as in DoWork; here the parse runs on the UI thread, under the UI
            // thread's culture.
            try { bin = float.Parse(textBox5.Text); } catch { bin = 1000 / fs; }
            string exp = System.IO.Directory.GetParent(form.experiments2[0]).ToString();

            Process.Start(@exp);
        }

        /// <summary>
        /// Shows the n input together with the threshold option, so its value is visible whenever
        /// checkBox2 applies it.
        /// </summary>
        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox2.Checked)
            {
                textBox12.Visible = true;
                label17.Visible = true;
            }
            else
            {
                textBox12.Visible = false;
                label17.Visible = false;
            }
        }

        /// <summary>
        /// Shows the surrogate count, jitter width and alpha inputs together with the surrogate
        /// option; the worker reads them only while checkBox3 is checked.
        /// </summary>
        private void checkBox3_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox3.Checked)
            {
                textBox1.Visible = true;
                label2.Visible = true;
                textBox3.Visible = true;
                label5.Visible = true;
                textBox13.Visible = true;
                label19.Visible = true;
            }
            else
            {
                textBox1.Visible = false;
                label2.Visible = false;
                textBox3.Visible = false;
                label5.Visible = false;
                textBox13.Visible = false;
                label19.Visible = false;
            }
        }

        /// <summary>
        /// Standard form disposal; components is null here, so only the base class releases
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. It sets the parameter defaults (fs 10000, window 150.0, mfr 0.1, peak
        /// range 1, n 0, 100 surrogates, width 20, alpha 0.05, bin empty) and starts every progress
        /// control hidden. It also turns on WorkerSupportsCancellation, without which CancelAsync
        /// throws InvalidOperationException.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.textBox7 = new System.Windows.Forms.TextBox();
            this.textBox5 = new System.Windows.Forms.TextBox();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.label13 = new System.Windows.Forms.Label();
            this.textBox10 = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.textBox8 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.Totalexp = new System.Windows.Forms.Label();
            this.procsingleexp = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.perc3 = new System.Windows.Forms.TextBox();
            this.progressBar3 = new System.Windows.Forms.ProgressBar();
            this.button2 = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label14 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.perc = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.textBox12 = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBox6 = new System.Windows.Forms.TextBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.label19 = new System.Windows.Forms.Label();
            this.textBox13 = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.textBox11 = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.progressBar4 = new System.Windows.Forms.ProgressBar();
            this.label5 = new System.Windows.Forms.Label();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.checkBox2.Location = new System.Drawing.Point(45, 673);
            this.checkBox2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(134, 21);
            this.checkBox2.TabIndex = 57;
            this.checkBox2.Text = "Thresholded CM\r\n";
            this.checkBox2.UseVisualStyleBackColor = false;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.label10.Location = new System.Drawing.Point(43, 592);
            this.label10.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(87, 17);
            this.label10.TabIndex = 55;
            this.label10.Text = "Bin Size(ms)";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.label9.Location = new System.Drawing.Point(43, 517);
            this.label9.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(158, 17);
            this.label9.TabIndex = 54;
            this.label9.Text = "Correlation Window(ms)";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.label8.Location = new System.Drawing.Point(45, 353);
            this.label8.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(164, 17);
            this.label8.TabIndex = 53;
            this.label8.Text = "Sampling Frequency(Hz)";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.label7.Location = new System.Drawing.Point(43, 434);
            this.label7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(229, 17);
            this.label7.TabIndex = 52;
            this.label7.Text = "Minimum Mean Firing Rate(spike/s)";
            // 
            // textBox7
            // 
            this.textBox7.Location = new System.Drawing.Point(45, 380);
            this.textBox7.Margin = new System.Windows.Forms.Padding(4);
            this.textBox7.Name = "textBox7";
            this.textBox7.Size = new System.Drawing.Size(167, 22);
            this.textBox7.TabIndex = 50;
            this.textBox7.Text = "10000";
            // 
            // textBox5
            // 
            this.textBox5.Location = new System.Drawing.Point(45, 622);
            this.textBox5.Margin = new System.Windows.Forms.Padding(4);
            this.textBox5.Name = "textBox5";
            this.textBox5.Size = new System.Drawing.Size(168, 22);
            this.textBox5.TabIndex = 48;
            // 
            // textBox4
            // 
            this.textBox4.Location = new System.Drawing.Point(45, 546);
            this.textBox4.Margin = new System.Windows.Forms.Padding(4);
            this.textBox4.Name = "textBox4";
            this.textBox4.Size = new System.Drawing.Size(167, 22);
            this.textBox4.TabIndex = 47;
            this.textBox4.Text = "150.0";
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(45, 466);
            this.textBox2.Margin = new System.Windows.Forms.Padding(4);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(168, 22);
            this.textBox2.TabIndex = 46;
            this.textBox2.Text = "0.1";
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Location = new System.Drawing.Point(40, 793);
            this.button1.Margin = new System.Windows.Forms.Padding(4);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(169, 41);
            this.button1.TabIndex = 45;
            this.button1.Text = "COMPUTE";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.label13.Location = new System.Drawing.Point(45, 176);
            this.label13.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(306, 17);
            this.label13.TabIndex = 62;
            this.label13.Text = "End time for the computing of Cross Correlation";
            // 
            // textBox10
            // 
            this.textBox10.Location = new System.Drawing.Point(49, 217);
            this.textBox10.Margin = new System.Windows.Forms.Padding(4);
            this.textBox10.Name = "textBox10";
            this.textBox10.Size = new System.Drawing.Size(167, 22);
            this.textBox10.TabIndex = 61;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.label11.Location = new System.Drawing.Point(45, 101);
            this.label11.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(171, 17);
            this.label11.TabIndex = 60;
            this.label11.Text = "Start time of the Algorithm";
            // 
            // textBox8
            // 
            this.textBox8.Location = new System.Drawing.Point(51, 133);
            this.textBox8.Margin = new System.Windows.Forms.Padding(4);
            this.textBox8.Name = "textBox8";
            this.textBox8.Size = new System.Drawing.Size(168, 22);
            this.textBox8.TabIndex = 59;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.label4.Location = new System.Drawing.Point(41, 57);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(176, 17);
            this.label4.TabIndex = 58;
            this.label4.Text = "Cross Correlation interface";
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // Totalexp
            // 
            this.Totalexp.AutoSize = true;
            this.Totalexp.BackColor = System.Drawing.Color.SaddleBrown;
            this.Totalexp.Location = new System.Drawing.Point(920, 389);
            this.Totalexp.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Totalexp.Name = "Totalexp";
            this.Totalexp.Size = new System.Drawing.Size(121, 17);
            this.Totalexp.TabIndex = 104;
            this.Totalexp.Text = "Total Experiments";
            this.Totalexp.Visible = false;
            // 
            // procsingleexp
            // 
            this.procsingleexp.AutoSize = true;
            this.procsingleexp.BackColor = System.Drawing.Color.SaddleBrown;
            this.procsingleexp.Location = new System.Drawing.Point(884, 156);
            this.procsingleexp.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.procsingleexp.Name = "procsingleexp";
            this.procsingleexp.Size = new System.Drawing.Size(195, 17);
            this.procsingleexp.TabIndex = 103;
            this.procsingleexp.Text = "Processing Single Experiment";
            this.procsingleexp.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.DarkKhaki;
            this.label1.Location = new System.Drawing.Point(1464, 389);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 17);
            this.label1.TabIndex = 102;
            this.label1.Text = "Progress";
            this.label1.Visible = false;
            // 
            // perc3
            // 
            this.perc3.Location = new System.Drawing.Point(1464, 418);
            this.perc3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.perc3.Name = "perc3";
            this.perc3.Size = new System.Drawing.Size(65, 22);
            this.perc3.TabIndex = 101;
            this.perc3.Visible = false;
            // 
            // progressBar3
            // 
            this.progressBar3.BackColor = System.Drawing.SystemColors.Control;
            this.progressBar3.ForeColor = System.Drawing.Color.Yellow;
            this.progressBar3.Location = new System.Drawing.Point(635, 418);
            this.progressBar3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.progressBar3.Name = "progressBar3";
            this.progressBar3.Size = new System.Drawing.Size(704, 22);
            this.progressBar3.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar3.TabIndex = 100;
            this.progressBar3.Visible = false;
            // 
            // button2
            // 
            this.button2.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(908, 230);
            this.button2.Margin = new System.Windows.Forms.Padding(4);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(157, 25);
            this.button2.TabIndex = 99;
            this.button2.Text = "Open Results";
            this.button2.UseVisualStyleBackColor = false;
            this.button2.Visible = false;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.ForeColor = System.Drawing.Color.Red;
            this.progressBar1.Location = new System.Drawing.Point(635, 190);
            this.progressBar1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(704, 22);
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar1.TabIndex = 98;
            this.progressBar1.Visible = false;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.BackColor = System.Drawing.Color.Yellow;
            this.label14.ForeColor = System.Drawing.Color.Red;
            this.label14.Location = new System.Drawing.Point(940, 122);
            this.label14.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(101, 17);
            this.label14.TabIndex = 97;
            this.label14.Text = "Work Finished!";
            this.label14.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Red;
            this.label3.Location = new System.Drawing.Point(1443, 156);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(105, 17);
            this.label3.TabIndex = 96;
            this.label3.Text = "Progress Cross";
            this.label3.Visible = false;
            // 
            // perc
            // 
            this.perc.Location = new System.Drawing.Point(1464, 190);
            this.perc.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.perc.Name = "perc";
            this.perc.Size = new System.Drawing.Size(65, 22);
            this.perc.TabIndex = 95;
            this.perc.Visible = false;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.label17.Location = new System.Drawing.Point(48, 711);
            this.label17.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(16, 17);
            this.label17.TabIndex = 106;
            this.label17.Text = "n";
            this.label17.Visible = false;
            // 
            // textBox12
            // 
            this.textBox12.Location = new System.Drawing.Point(51, 738);
            this.textBox12.Margin = new System.Windows.Forms.Padding(4);
            this.textBox12.Name = "textBox12";
            this.textBox12.Size = new System.Drawing.Size(167, 22);
            this.textBox12.TabIndex = 105;
            this.textBox12.Text = "0";
            this.textBox12.Visible = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.label6.Location = new System.Drawing.Point(47, 274);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(280, 17);
            this.label6.TabIndex = 108;
            this.label6.Text = "Max range to look for correlation Peak (ms)";
            // 
            // textBox6
            // 
            this.textBox6.Location = new System.Drawing.Point(48, 302);
            this.textBox6.Margin = new System.Windows.Forms.Padding(4);
            this.textBox6.Name = "textBox6";
            this.textBox6.Size = new System.Drawing.Size(167, 22);
            this.textBox6.TabIndex = 107;
            this.textBox6.Text = "1";
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(219, 673);
            this.checkBox1.Margin = new System.Windows.Forms.Padding(4);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(115, 21);
            this.checkBox1.TabIndex = 109;
            this.checkBox1.Text = "Correlograms";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.label19.Location = new System.Drawing.Point(920, 26);
            this.label19.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(104, 17);
            this.label19.TabIndex = 133;
            this.label19.Text = "α (significance)";
            this.label19.Visible = false;
            // 
            // textBox13
            // 
            this.textBox13.Location = new System.Drawing.Point(923, 57);
            this.textBox13.Margin = new System.Windows.Forms.Padding(4);
            this.textBox13.Name = "textBox13";
            this.textBox13.Size = new System.Drawing.Size(38, 22);
            this.textBox13.TabIndex = 132;
            this.textBox13.Text = "0.05";
            this.textBox13.Visible = false;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.label18.Location = new System.Drawing.Point(1296, 26);
            this.label18.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(20, 17);
            this.label18.TabIndex = 131;
            this.label18.Text = "%";
            this.label18.Visible = false;
            // 
            // textBox11
            // 
            this.textBox11.Location = new System.Drawing.Point(1299, 58);
            this.textBox11.Margin = new System.Windows.Forms.Padding(4);
            this.textBox11.Name = "textBox11";
            this.textBox11.Size = new System.Drawing.Size(38, 22);
            this.textBox11.TabIndex = 130;
            this.textBox11.Visible = false;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.label16.Location = new System.Drawing.Point(1054, 26);
            this.label16.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(143, 17);
            this.label16.TabIndex = 129;
            this.label16.Text = "Surrogate generation";
            this.label16.Visible = false;
            // 
            // progressBar4
            // 
            this.progressBar4.Location = new System.Drawing.Point(1055, 57);
            this.progressBar4.Name = "progressBar4";
            this.progressBar4.Size = new System.Drawing.Size(223, 23);
            this.progressBar4.TabIndex = 128;
            this.progressBar4.Visible = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.label5.Location = new System.Drawing.Point(731, 25);
            this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(72, 17);
            this.label5.TabIndex = 127;
            this.label5.Text = "Width(ms)";
            this.label5.Visible = false;
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(734, 57);
            this.textBox3.Margin = new System.Windows.Forms.Padding(4);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(167, 22);
            this.textBox3.TabIndex = 126;
            this.textBox3.Text = "20";
            this.textBox3.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.label2.Location = new System.Drawing.Point(519, 25);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(144, 17);
            this.label2.TabIndex = 125;
            this.label2.Text = "number of surrogates";
            this.label2.Visible = false;
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(522, 57);
            this.textBox1.Margin = new System.Windows.Forms.Padding(4);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(167, 22);
            this.textBox1.TabIndex = 124;
            this.textBox1.Text = "100";
            this.textBox1.Visible = false;
            // 
            // checkBox3
            // 
            this.checkBox3.AutoSize = true;
            this.checkBox3.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.checkBox3.Location = new System.Drawing.Point(344, 57);
            this.checkBox3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(85, 21);
            this.checkBox3.TabIndex = 123;
            this.checkBox3.Text = "Shuffling";
            this.checkBox3.UseVisualStyleBackColor = false;
            this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // CC_classic
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.ClientSize = new System.Drawing.Size(1479, 889);
            this.Controls.Add(this.label19);
            this.Controls.Add(this.textBox13);
            this.Controls.Add(this.label18);
            this.Controls.Add(this.textBox11);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.progressBar4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.checkBox3);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.textBox6);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.textBox12);
            this.Controls.Add(this.Totalexp);
            this.Controls.Add(this.procsingleexp);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.perc3);
            this.Controls.Add(this.progressBar3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.perc);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.textBox10);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.textBox8);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.checkBox2);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.textBox7);
            this.Controls.Add(this.textBox5);
            this.Controls.Add(this.textBox4);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CC_classic";
            this.Text = "CC_classic";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CC_classic_FormClosed);
            this.Load += new System.EventHandler(this.CC_classic_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
