/*
 * Runs a pairwise cross-correlation of binned spike trains, one electrode file per train, for
 * every experimental set under the experiment folders chosen in the main window, and writes a peak
 * matrix, a delay matrix and a directed matrix for each set. button1_Click checks the main
 * window's state and starts backgroundWorker1. Its DoWork handler reads the parameters from the
 * text boxes, splits electrodes into silent and non-silent by firing rate, can write jittered
 * surrogate sets, and calls one of the three compute_cross_time methods per folder. With shuffling
 * on, the surrogate matrices are compared with the set's own to give p-values that mask weak
 * entries. Progress and status changes made off the UI thread go through the Invoke-based update
 * helpers, and shared fields carry firing-rate figures and sorted electrode ids from DoWork into
 * the compute methods and the final log.
 */
using System;
using System.Linq;
using System.Windows.Forms;  
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using csmatio.io;
using csmatio.common;
using csmatio.types;
using HDF5DotNet;
using LibraryRalmetec;
using System.Threading.Tasks;
using MathNet.Numerics.Statistics;

namespace ToolConnect
{
    public class CC_time_domain : Form
    {
        /// <summary>
        /// Main window whose state this form reads: its layout flag, textBox1 and textBox2,
        /// correct_folder_selected, number_experiments and the experiments2 root list. The
        /// initializer makes a fresh instance, and being a public field it can be assigned before
        /// the form is shown.
        /// </summary>
        public Form_main form = new Form_main();
        /// <summary>
        /// Folder of the set being processed. After DoWork it holds the last set, which the log
        /// records as peak_train_folder, and button2_Click sets it from the main window's textBox2.
        /// </summary>
        private String address;
        /// <summary>
        /// Loop indices of DoWork's experiment and set loops, kept as fields.
        /// </summary>
        int num_exp = 0;
        int num_set = 0;
        /// <summary>
        /// Number of set folders over all experiments, summed in DoWork's first pass and used as
        /// the denominator of the overall progress shown in progressBar3 and perc3.
        /// </summary>
        int total_number_of_experimental_set = 0;
        /// <summary>
        /// Sum of the firing rates in spikes/s of the non-silent electrodes of the current set.
        /// DoWork resets it per set, and compute_cross_time_2 or _3 divides it in place by the
        /// non-silent count before writing fr_params.txt.
        /// </summary>
        double mfr_nonsilent = 0;
        /// <summary>
        /// Highest firing rate among the non-silent electrodes of the current set.
        /// </summary>
        double mfr_max_fr = 0;
        /// <summary>
        /// Count of non-silent electrodes of the current set whose firing rate is above 8 spikes/s.
        /// </summary>
        int most_active=0;
        /// <summary>
        /// Sorted electrode ids of the last folder sorted. DoWork and every compute call overwrite
        /// it, and the log written at the end of DoWork lists it.
        /// </summary>
        int[] id_el;
        /// <summary>
        /// Delegate types matching the update helpers below, so each helper can hand itself to
        /// Invoke when called from the worker thread.
        /// </summary>
        public delegate void upbutton(Button button, bool state);
        public delegate void updateTextbox(string str, TextBox textbox);
        public delegate void updateprogressbar(int step, ProgressBar progressbar);
        public delegate void uplabel(Label lab, bool state);
        public delegate void upprogressbar_marquee(ProgressBar progressbar, bool state);

        public CC_time_domain()
        {
            InitializeComponent();   
        }

        /// <summary>
        /// Sets a text box's text from any thread. Off the UI thread it calls itself again through
        /// Invoke, which blocks until the UI thread has run it, then returns so the assignment is
        /// not also made on the worker.
        /// </summary>
        private void updatetextbox(String newText, TextBox textbox)
        {
            if (InvokeRequired)
            {
                Invoke(new updateTextbox(updatetextbox), newText, textbox);
                return;
            }
            textbox.Text = newText;
        }

        /// <summary>
        /// Overload taking a bool that shows or hides the text box instead of setting its text,
        /// marshalled the same way.
        /// </summary>
        private void updatetextbox(bool state, TextBox textbox)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<bool, TextBox>(updatetextbox), state, textbox);
                return;
            }
            textbox.Visible = state;
        }

        /// <summary>
        /// Shows or hides a progress bar from any thread, marshalled through Invoke like the text
        /// box helpers.
        /// </summary>
        private void updateProgressbar2 (bool state, ProgressBar progressbar)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<bool, ProgressBar>(updateProgressbar2), state, progressbar);
                return;
            }
            progressbar.Visible = state;
        }

        /// <summary>
        /// Sets a progress bar's value from any thread. The value must lie within the bar's range,
        /// 0 to 100 by default; every caller passes a floored percentage, and each call sits in a
        /// try.
        /// </summary>
        private void updateProgressbar(int step, ProgressBar progressbar)
        {
            if (InvokeRequired)
            {
                Invoke(new updateprogressbar(updateProgressbar), step, progressbar);
                return;
            }
            progressbar.Value = step;
        }

        /// <summary>
        /// Shows or hides a label from any thread; used for the surrogate labels and the finished
        /// label.
        /// </summary>
        private void upLabel(Label lab, bool state)
        {
            if (InvokeRequired)
            {
                Invoke(new uplabel(upLabel), lab, state);
                return;
            }
            lab.Visible = state;
        }

        /// <summary>
        /// Shows or hides a button from any thread; used for the Open Results button when the
        /// worker ends.
        /// </summary>
        private void upButton(Button button, bool state)
        {
            if (InvokeRequired)
            {
                Invoke(new upbutton(upButton), button, state);
                return;
            }
            button.Visible = state;
        }

        /// <summary>
        /// Re-applies the main window's current layout mode when this form opens, by calling the
        /// handler the matching menu item uses: flag 0 or 3 gives full window, 1 tiles vertically,
        /// 2 tiles horizontally. Any other flag value leaves the layout as it is.
        /// </summary>
        private void CC_time_domain_Load(object sender, EventArgs e)
        {
            if (form.flag == 0 || form.flag == 3)// FlullWindows
            {
                form.fullWindowToolStripMenuItem_CheckedChanged(form, e);
            }
            else if (form.flag == 1)//TileVert
            {
                form.tileVerticallyToolStripMenuItem_Click(form, e);
            }
            else if (form.flag == 2)//Tilehor
            {
                form.tileHorizzontallyToolStripMenuItem_Click(form, e);
            }
        }

        /// <summary>
        /// On close, asks a running worker to stop, disposes this form, then re-applies the main
        /// window's layout so the remaining windows are arranged again, and brings the main window
        /// to the front. CancelAsync only sets CancellationPending; DoWork and the compute methods
        /// stop at their next check of it.
        /// </summary>
        private void CC_time_domain_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (backgroundWorker1.IsBusy)
                backgroundWorker1.CancelAsync();
            this.Dispose();
            if (form.flag == 0 || form.flag == 3)// FlullWindows
            {
                form.fullWindowToolStripMenuItem_CheckedChanged(form, e);
            }
            else if (form.flag == 1)//TileVert
            {
                form.tileVerticallyToolStripMenuItem_Click(form, e);
            }
            else if (form.flag == 2)//Tilehor
            {
                form.tileHorizzontallyToolStripMenuItem_Click(form, e);
            }
            form.Activate();
        }

        /// <summary>
        /// Checks the main window before starting: a data folder must be chosen (main textBox1 not
        /// empty), electrodes must be selected (main textBox2 not empty), and a folder whose set-up
        /// is unknown (correct_folder_selected 2) needs the user's OK. Only when the worker is idle
        /// does it hide the parameter inputs, show the progress widgets and start
        /// backgroundWorker1, so a click during a run starts nothing.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            SuspendLayout();
            if (form.textBox1.Text != "")
            {
                if (form.textBox2.Text == "")
                {
                    // With the main textBox2 empty, correct_folder_selected 1 means the folder was
                    // accepted but no electrodes were picked; any other value points at the folder
                    // itself.
                    if (form.correct_folder_selected == 1)
                    {
                        MessageBox.Show("Select at Least two electrodes in the interface on the bottom left", "Electrodes Selection Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else 
                    {
                        MessageBox.Show("Select a folder containing the recording data in the correct format", "Folder Selection Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                     
                }
                else
                {
                    if (form.correct_folder_selected == 2)
                    {
                        if (MessageBox.Show("The experimental Set-Up is Unknown, do you want to proceed?", "Experimental set-up Unknown", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                            return;
                    }
                    if (backgroundWorker1.IsBusy != true)
                    {
                        // The parameter inputs are hidden and the start and end time boxes
                        // disabled for the run; RunWorkerCompleted only shows the finished label
                        // and the Open Results button, so these stay as set here.
                        label7.Visible = false;
                        label9.Visible = false; label10.Visible = false;
                        label8.Visible = false; label6.Visible= false;
                        textBox7.Visible = false; textBox2.Visible = false;
                        textBox5.Visible = false; textBox6.Visible = false;
                        textBox4.Visible = false;
                        button1.Visible = false;
                        perc.Visible = true;
                        progressBar1.Visible = true; progressBar3.Visible = true;
                        label1.Visible = true; perc3.Visible = true;
                        perc3.Enabled = false;
                        procsingleexp.Visible = true;  Totalexp.Visible = true;
                        label3.Visible = true;
                        textBox8.Enabled = false; textBox10.Enabled = false;
                        perc.Enabled = false;
                        textBox12.Visible = false; label17.Visible = false;
                        label11.Visible = false; checkBox2.Enabled = false;   
                        ResumeLayout();
                        
                        // DoWork parses the parameter boxes when it starts; they are hidden from
                        // here on, so the run uses the values entered before the click.
                        backgroundWorker1.RunWorkerAsync();
                    }
                }
            }
            else
            {
                MessageBox.Show("You must choose a folder data: use Open Files from the menu", "Folder Selection Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }




        /// <summary>
        /// Runs on the UI thread once DoWork has returned, whether it finished, was cancelled or
        /// threw, and shows the finished label and the Open Results button.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            upLabel(label14,true);
            upButton(button2,true);
        }

        /// <summary>
        /// Does the whole analysis on the worker thread. It parses the parameters, counts all set
        /// folders for the overall progress, then for each set sorts the electrode files by numeric
        /// id, reads the sample count, classifies electrodes by firing rate, may write jittered
        /// surrogate sets, runs the correlation on the set and its surrogates and, with shuffling,
        /// turns the results into p-values. At the end it writes Log_PC_CC.txt beside the first
        /// experiment root.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            float bin;
            // en-US makes float.Parse and every float ToString use a dot, so the parameter text
            // parses the same everywhere and the FCCH_TD_ folder names built from MFR, bin and
            // WINDOW match between DoWork and the compute methods, which set the same culture on
            // their own threads.
            var culture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = culture;
            int flagtobin = 0;
            // Parameters from the text boxes: peak search range in ms, sampling frequency in Hz,
            // correlation window in ms and minimum mean firing rate in spikes/s. Text that does
            // not parse throws here, which ends DoWork and goes straight to RunWorkerCompleted.
            float max_range_ms = float.Parse(textBox6.Text);
            float fs = float.Parse(textBox7.Text);
            float WINDOW = float.Parse(textBox4.Text);
            float MFR = float.Parse(textBox2.Text);
            // Standard-deviation multiplier for the optional matrix threshold; text that does not
            // parse gives 0, so the threshold is then the plain mean of the nonzero entries.
            double n_thresh;
            try
            {
                n_thresh = double.Parse(textBox12.Text);
            }
            catch
            {
                n_thresh = 0;
            }
            // An empty or unparsable bin size falls back to one sample, 1000 / fs ms: 0.1 ms at
            // 10000 Hz.
            try
            {
                bin = float.Parse(textBox5.Text);
            }
            catch
            {
                bin = 1000 / fs; //quanti ms sono una serie di spikes
            }
            DateTime time_start = DateTime.Now;
            updatetextbox(time_start.ToString(), textBox8);
            // Peak search range in samples, rounded to the nearest: 1 ms at 10000 Hz gives 10. It
            // is handed on to the compute methods as a parameter.
            int max_range_to_look_for_correlation_peak = (int)Math.Truncate(max_range_ms * fs / 1000 + 0.5);
            int exper = 0;
            //Calcoliamo il numero totale di set sperimentali 
            for (num_exp = 0; num_exp < form.number_experiments; num_exp++)
            {
                string root = form.experiments2[num_exp];
                string dir = Directory.GetDirectories(root)[0];
                string[] dirs2 = Directory.GetDirectories(dir);  //conoscendo le fold "Experi" possiamo prendere tutte le sottocartelle in esse
                total_number_of_experimental_set = dirs2.Length + total_number_of_experimental_set;
            }
            // Second pass does the work, walking the same folders in the same order as the count
            // above.
            for (num_exp = 0; num_exp < form.number_experiments; num_exp++)
            {
                string root = form.experiments2[num_exp];
                string dir = Directory.GetDirectories(root)[0];
                string[] dirs2 = Directory.GetDirectories(dir);  //conoscendo le fold "Experi" possiamo prendere tutte le sottocartelle in esse
                int number_experimental_set = dirs2.Length;
                for (num_set = 0; num_set < number_experimental_set; num_set++)
                {
                    address = dirs2[num_set];
                    String setname = System.IO.Path.GetFileName(address);
                    // Every file in a set folder is one electrode. Its name must end in _<id> with
                    // a numeric id before the extension, so a path ending in _12.txt gives 12, or
                    // Int32.Parse throws.
                    string[] dirs = Directory.GetFiles(address);
                    String[] files_sorted = new String[dirs.Length];
                    int number_electrodes = files_sorted.Length;
                    int[] id_int = new int[files_sorted.Length];
                    //adesso ordiniamo la lista in maniera crescente in base all'id dell'elettrodo come numero
                    for (int i = 0; i < number_electrodes; i++)
                        id_int[i] = Int32.Parse(Path.GetFileNameWithoutExtension(dirs[i].Substring(dirs[i].LastIndexOf("_") + 1)));
                    // Numeric sort, so ids 1, 2 and 10 stay in that order instead of the text
                    // order 1, 10, 2.
                    Array.Sort(id_int);
                    // id_el is overwritten here and in every compute call, so the log lists the
                    // ids of the last folder sorted.
                    id_el = id_int;
                    //a questo punto ricalcoliamo correttamente i dir per l'aggiornamento corretto del file dei tempi finale.
                    add_on_function to_sort_electrodes = new add_on_function();
                    // files_sorted ends up holding the file paths in ascending numeric id order.
                    // Every later index i, including the matrix row and column, follows this
                    // order. When no file is found for an id, the path at the same unsorted
                    // position is used.
                    for (int i = 0; i < dirs.Length; i++)
                    {
                        int dirpos = to_sort_electrodes.electrode_find_file_position(dirs, id_int[i].ToString());
                        if (dirpos == -1)
                            files_sorted[i] = dirs[i];
                        else
                            files_sorted[i] = dirs[dirpos];
                    }
                    // The first file decides the format of the whole set: a name containing .bin
                    // means Int32 values, anything else one value per text line. Both formats hold
                    // the sample count, then the spike count, then one spike time in samples per
                    // entry.
                    FileStream input_1 = new FileStream(files_sorted[0], FileMode.Open);
                    int nsamples = 0;
                    if (files_sorted[0].Contains(".bin"))
                    {
                        flagtobin = 1;
                        BinaryReader reader_1 = new BinaryReader(input_1);
                        // Only the sample count is taken here; every electrode file is reopened
                        // below for its spike count.
                        nsamples = reader_1.ReadInt32();
                        reader_1.Dispose();
                     }
                    else
                    {
                        flagtobin=0;
                        StreamReader reader_1 = new StreamReader(input_1);
                        nsamples = int.Parse(reader_1.ReadLine());
                        reader_1.Dispose();
                    }
                    // n, the number of electrode files, is the side of every matrix written for
                    // this set, silent electrodes included.
                    int n = files_sorted.Length;
                    input_1.Close();
                    int numspikes_electr = 0;
                    int n_tot_peaks = 0;
                    // The firing-rate fields start again for each set, since fr_params.txt reports
                    // one set at a time.
                    mfr_nonsilent = 0;
                    mfr_max_fr = 0;
                    most_active = 0;
                    int[] vec_of_summing_indeces = new int[number_electrodes];
                    // Correlation half-window in bins, rounded: 150 ms with 1 ms bins gives 150,
                    // so each correlogram has 2 * 150 + 1 = 301 lags.
                    float Lbins = (float)Math.Truncate(WINDOW / bin + 0.5); //quanti bin devo slittare
                    add_on_function remove_unused_els = new add_on_function();
                    int[] non_silent = new int[number_electrodes];
                    int[] silent = new int[number_electrodes];
                    int[] numspikes_non_silent = new int[number_electrodes];
                    // Firing rate is spikes divided by the recording length nsamples / fs in
                    // seconds: 600 spikes in 3,000,000 samples at 10000 Hz is 600 / 300 s = 2
                    // spikes/s, non-silent for an MFR of 0.1. Positions are stored as i + 1 so
                    // that electrode 0 does not read as an empty slot once nonzeros is applied.
                    for (int i = 0; i < number_electrodes; i++)
                    {
                        FileStream input = new FileStream(files_sorted[i], FileMode.Open);
                        if (flagtobin == 0)
                        {
                            StreamReader reader = new StreamReader(input);
                            reader.ReadLine();
                            numspikes_electr = int.Parse(reader.ReadLine());     //read the number of spikes of the i-th el
                            reader.Dispose();
                        }
                        else
                        {
                            BinaryReader reader = new BinaryReader(input);
                            reader.ReadInt32();
                            numspikes_electr = reader.ReadInt32();     //read the number of spikes of the i-th el
                            reader.Dispose();
                        }
                        double fr_i = 0;
                        if (numspikes_electr / (nsamples / fs) >= MFR)
                        {
                            non_silent[i] = i + 1;
                            numspikes_non_silent[i] = numspikes_electr;
                            // Running total of spike counts: non-silent counts 5, 3 and 4 give 5,
                            // 8 and 12, the end of each train in one flat array.
                            vec_of_summing_indeces[i] = n_tot_peaks + numspikes_electr;   //create this vector of indices to have all the data inside a monodimensional vector
                            n_tot_peaks += numspikes_electr;
                            fr_i = numspikes_electr / (nsamples / fs);
                            mfr_nonsilent += fr_i;
                            if (fr_i > mfr_max_fr)
                                mfr_max_fr = fr_i;
                            if (fr_i > 8)
                                most_active++;
                        }
                        else
                            silent[i] = i + 1;
                        input.Close();
                    }
                    // With MFR above 0 each non-silent electrode has at least one spike, so after
                    // nonzeros these arrays hold one entry per non-silent electrode, in ascending
                    // id order and aligned with non_silent.
                    vec_of_summing_indeces = remove_unused_els.nonzeros(vec_of_summing_indeces);
                    numspikes_non_silent = remove_unused_els.nonzeros(numspikes_non_silent);
                    int[] row_col_peaks_of_neur = new int[n_tot_peaks];
                    non_silent = remove_unused_els.nonzeros(non_silent);    //vettore degli el non silenti
                    silent = remove_unused_els.nonzeros(silent);    //vettore degli el silenti
                    for (int i = 0; i < non_silent.Length; i++)    //lo ripopolo con gli indici corretto di elettrodo in modo da poter invocare i files
                        non_silent[i]--;
                    for (int i = 0; i < silent.Length; i++)    //lo ripopolo con gli indici corretto di elettrodo in modo da poter invocare i files
                        silent[i]--;
                    // nchNS counts the non-silent electrodes. Each position went either to silent
                    // or to non_silent, so silent holds n - nchNS entries, the count the compute
                    // methods use when they clear silent rows and columns.
                    int nchNS = non_silent.Length;     // Non-silent num
                    int[] id_neur = new int[nchNS];     //id neurone
                    int[] shift_in_peak_vec_elec = new int[nchNS];     //indici
                    for (int h = 1; h < nchNS; h++)
                        shift_in_peak_vec_elec[h] = vec_of_summing_indeces[h - 1];
                    // Surrogate count from textBox1, read only when shuffling is checked. addr[0]
                    // is the set itself and addr[1] to addr[num_surr] the surrogate folders, each
                    // correlated the same way.
                    int num_surr = 0;
                    if (checkBox3.Checked == true)
                        num_surr = int.Parse(textBox1.Text);
                    String[] addr = new String[num_surr + 1];
                    addr[0] = address;
                    // Text-format set with shuffling. For each electrode this writes one jittered
                    // copy per surrogate and also a binary twin of the original, then deletes the
                    // text file, so the set becomes binary: compute_cross_time, which runs on the
                    // set and every surrogate, reads only Int32 headers and spike times.
                    if (checkBox3.Checked == true && flagtobin==0)
                    {
                        updateProgressbar2(true, progressBar4);
                        updatetextbox(true, textBox11);
                        upLabel(label16, true);
                        upLabel(label18, true);
                        // Jitter half-width in samples, from the width in ms: 20 ms at 10000 Hz
                        // gives 200.
                        int window_surr = (int)(int.Parse(textBox3.Text) * (fs / 1000));
                        Random rand = new Random();
                        int num_of_spikes;
                        FileStream[] OutFile = new FileStream[num_surr];
                        BinaryWriter[] W = new BinaryWriter[num_surr];
                        // Walks up from the set folder. set_name and root_name keep their leading
                        // separator from LastIndexOf, so they can be appended to the path as they
                        // are.
                        String dir_addr_surr = Directory.GetParent(files_sorted[0]).ToString();
                        String set_name = dir_addr_surr.Substring(dir_addr_surr.LastIndexOf(Path.DirectorySeparatorChar));
                        dir_addr_surr = Directory.GetParent(dir_addr_surr).ToString();
                        dir_addr_surr = Directory.GetParent(dir_addr_surr).ToString();
                        String root_name = dir_addr_surr.Substring(dir_addr_surr.LastIndexOf(Path.DirectorySeparatorChar));
                        // Builds <parent of root>/Exp_surr/<root name>/<set name>/surr_. Surrogate
                        // k then lives in ...\surr_k\Peak_Detection\surr_k. That last folder name
                        // becomes its set name in the compute step.
                        String appstr = Directory.GetParent(dir_addr_surr) + "/Exp_surr" + root_name + set_name + "/surr_";
                        // One folder per surrogate. Directory.CreateDirectory makes any missing
                        // parent folders and leaves an existing folder as it is.
                        for (int i = 0; i < num_surr; i++)
                        {
                            addr[i + 1] = appstr + (i + 1) + "/Peak_Detection" + "/surr_" + (i + 1);
                            Directory.CreateDirectory(addr[i + 1]);
                        }
                        // Per electrode, one writer per surrogate. Each output keeps the
                        // electrode's file name with its last four characters swapped for .bin, so
                        // the ids parse the same way in the surrogate folders and the matrices
                        // line up.
                        for (int i = 0; i < n; i++)
                        {
                            for (int j = 0; j < num_surr; j++)
                            {
                                String name_to_add_stw = files_sorted[i].Substring(files_sorted[i].LastIndexOf(Path.DirectorySeparatorChar));
                                name_to_add_stw = name_to_add_stw.Substring(0, name_to_add_stw.Length - 4) + ".bin";
                                OutFile[j] = new FileStream(appstr + (j + 1) + "/Peak_Detection" + "/surr_" + (j + 1) + name_to_add_stw, FileMode.Create);
                                W[j] = new BinaryWriter(OutFile[j]);
                                W[j].Write(nsamples);
                            }
                            // The binary twin is created next to the text original, under the same
                            // name with its last four characters replaced by .bin.
                            FileStream Input_new = new FileStream(files_sorted[i].Substring(0,files_sorted[i].Length-4) + ".bin", FileMode.Create);
                            BinaryWriter Win_new = new BinaryWriter(Input_new);
                            
                            FileStream input = new FileStream(files_sorted[i], FileMode.Open);
                            StreamReader reader = new StreamReader(input);
                            reader.ReadLine();
                            num_of_spikes = Int32.Parse(reader.ReadLine());
                            // The twin and every surrogate repeat the header, sample count then
                            // spike count, so each surrogate has the same rates and therefore the
                            // same silent electrodes as the set.
                            Win_new.Write(nsamples);
                            // The jittered trains are kept and written sorted, as the format asks.
                            int[][] jittered = new int[num_surr][];
                            for (int j = 0; j < num_surr; j++)
                            {
                                W[j].Write(num_of_spikes);
                                jittered[j] = new int[num_of_spikes];
                            }
                            Win_new.Write(num_of_spikes);
                            for (int j = 0; j < num_of_spikes; j++)
                            {
                                int ev = int.Parse(reader.ReadLine());
                                Win_new.Write(ev);
                                // A spike moves to a uniform sample in [ev - w, ev + w), since
                                // Random.Next excludes its upper bound: with w = 200 a spike at
                                // 5000 lands in 4800 to 5199. A spike within w of either end of
                                // the recording keeps its time, so no time leaves the recording.
                                if (ev - window_surr > 0 && ev + window_surr < nsamples)
                                {
                                    for (int k = 0; k < num_surr; k++)
                                    {
                                        jittered[k][j] = rand.Next(ev - window_surr, ev + window_surr);
                                    }
                                }
                                else
                                {
                                    for (int k = 0; k < num_surr; k++)
                                    {
                                        jittered[k][j] = ev;
                                    }
                                }
                            }
                            for (int j = 0; j < num_surr; j++)
                            {
                                // Sorting restores ascending order, which both the binning, that
                                // skips a spike in the same bin as the one before, and the pointer
                                // sweep in compute_cross_time need.
                                Array.Sort(jittered[j]);
                                foreach (int spike in jittered[j])
                                    W[j].Write(spike);
                                W[j].Dispose();
                                OutFile[j].Close();
                            }
                            reader.Dispose();
                            input.Close();
                            Win_new.Dispose();
                            Input_new.Close();
                            // The text original is deleted only after its twin has been written
                            // and closed; from here on the set folder holds .bin files only.
                            File.Delete(files_sorted[i]);
                            // Surrogate generation progress per electrode file: file 25 of 60
                            // gives 41 %. The empty catch keeps a failed progress update from
                            // ending the run.
                            try
                            {
                                double percentage = ((i + 1.0) / n) * 100.0;
                                int percint = (int)Math.Floor(percentage);
                                updateProgressbar(percint, progressBar4);
                                updatetextbox(percint.ToString() + "%", textBox11);
                            }
                            catch { }
                        }
                    }
                    else if (checkBox3.Checked == true && flagtobin == 1)
                    {
                        updateProgressbar2(true, progressBar4);
                        updatetextbox(true, textBox11);
                        upLabel(label16, true);
                        upLabel(label18, true);
                        // Jitter half-width in samples, computed as in the text branch.
                        int window_surr = (int)(int.Parse(textBox3.Text) * (fs / 1000));
                        Random rand = new Random();
                        int num_of_spikes;
                        FileStream[] OutFile = new FileStream[num_surr];
                        BinaryWriter[] W = new BinaryWriter[num_surr];
                        String dir_addr_surr = Directory.GetParent(files_sorted[0]).ToString();
                        String set_name = dir_addr_surr.Substring(dir_addr_surr.LastIndexOf(Path.DirectorySeparatorChar));
                        dir_addr_surr = Directory.GetParent(dir_addr_surr).ToString();
                        dir_addr_surr = Directory.GetParent(dir_addr_surr).ToString();
                        String root_name = dir_addr_surr.Substring(dir_addr_surr.LastIndexOf(Path.DirectorySeparatorChar));
                        String appstr = Directory.GetParent(dir_addr_surr) + "/Exp_surr" + root_name + set_name + "/surr_";
                        for (int i = 0; i < num_surr; i++)
                        {
                            addr[i + 1] = appstr + (i + 1) + "/Peak_Detection" + "/surr_" + (i + 1);
                            Directory.CreateDirectory(addr[i + 1]);
                        }
                        for (int i = 0; i < n; i++)
                        {
                            for (int j = 0; j < num_surr; j++)
                            {
                                String name_to_add_stw = files_sorted[i].Substring(files_sorted[i].LastIndexOf(Path.DirectorySeparatorChar));
                                name_to_add_stw = name_to_add_stw.Substring(0, name_to_add_stw.Length - 4) + ".bin";
                                OutFile[j] = new FileStream(appstr + (j + 1) + "/Peak_Detection" + "/surr_" + (j + 1) + name_to_add_stw, FileMode.Create);
                                W[j] = new BinaryWriter(OutFile[j]);
                                W[j].Write(nsamples);
                            }
                            // Reads the binary original: the sample count is skipped, then the
                            // spike count, then one Int32 per spike.
                            FileStream input = new FileStream(files_sorted[i], FileMode.Open);
                            BinaryReader reader_bin = new BinaryReader(input);
                            reader_bin.ReadInt32();
                            num_of_spikes = reader_bin.ReadInt32();
                            // The jittered trains are kept and written sorted, as the format asks.
                            int[][] jittered = new int[num_surr][];
                            for (int j = 0; j < num_surr; j++)
                            {
                                W[j].Write(num_of_spikes);
                                jittered[j] = new int[num_of_spikes];
                            }
                            for (int j = 0; j < num_of_spikes; j++)
                            {
                                int ev = reader_bin.ReadInt32();
                                if (ev - window_surr > 0 && ev + window_surr < nsamples)
                                {
                                    for (int k = 0; k < num_surr; k++)
                                    {
                                        jittered[k][j] = rand.Next(ev - window_surr, ev + window_surr);
                                    }
                                }
                                else
                                {
                                    for (int k = 0; k < num_surr; k++)
                                    {
                                        jittered[k][j] = ev;
                                    }
                                }
                            }
                            for (int j = 0; j < num_surr; j++)
                            {
                                Array.Sort(jittered[j]);
                                foreach (int spike in jittered[j])
                                    W[j].Write(spike);
                                W[j].Dispose();
                                OutFile[j].Close();
                            }
                            reader_bin.Dispose();
                            input.Close();
                            try
                            {
                                double percentage = ((i + 1.0) / n) * 100.0;
                                int percint = (int)Math.Floor(percentage);
                                updateProgressbar(percint, progressBar4);
                                updatetextbox(percint.ToString() + "%", textBox11);
                            }
                            catch { }
                        }
                    }
                    // count tallies finished folders across the parallel loop below; it is changed
                    // only inside the lock.
                    double count = 0;
                    // Samples per bin, truncated: 1 ms at 10000 Hz gives 10. num_of_bins is the
                    // number of whole bins in the recording.
                    int binsamples = (int)Math.Truncate((float)(bin * fs / 1000));
                    int num_of_bins = (int)Math.Truncate((double)nsamples / binsamples);
                    // Significance level from textBox13, 0.05 by default. It is parsed even when
                    // shuffling is off, so the box must hold a number.
                    float alpha_thresh = float.Parse(textBox13.Text);
                    // Without shuffling only the set itself is correlated, by the method for its
                    // file format; only these two methods apply the tail filter and write
                    // fr_params.txt.
                    if (checkBox3.Checked == false)
                    {
                        if (flagtobin == 1)
                            compute_cross_time_3(e, (int)Lbins, MFR, WINDOW, silent, num_of_bins, binsamples, addr[0]
                            , nchNS, bin, fs, nsamples, n, to_sort_electrodes, non_silent, max_range_to_look_for_correlation_peak, n_thresh);
                        else
                            compute_cross_time_2(e, (int)Lbins, MFR, WINDOW, silent, num_of_bins, binsamples, addr[0]
                            , nchNS, bin, fs, nsamples, n, to_sort_electrodes, non_silent, max_range_to_look_for_correlation_peak, n_thresh);
                    }
                    else
                    {
                        // With shuffling, the set and all surrogates are correlated in parallel by
                        // compute_cross_time; by now every folder holds .bin files. Each call
                        // reads and writes inside its own folder.
                        Parallel.For(0, num_surr + 1, i =>
                        {
                            compute_cross_time(e, (int)Lbins, MFR, WINDOW, silent, num_of_bins, binsamples, addr[i]
                            , nchNS, bin, fs, nsamples, n, to_sort_electrodes, non_silent, max_range_to_look_for_correlation_peak, n_thresh);
                            if (checkBox3.Checked == true)
                            {
                                // lock(this) keeps the counter and the progress update to one
                                // parallel call at a time. Example: 50 of 101 folders done gives
                                // 49 %.
                                lock (this)
                                {
                                    count += 1;
                                    try
                                    {
                                        double percentage = (((count) / (num_surr + 1.0)) * 100);
                                        int percint = (int)Math.Floor(percentage);
                                        updateProgressbar(percint, progressBar1);
                                        updatetextbox(percint.ToString() + "%", perc);
                                    }
                                    catch
                                    {
                                        // The cancellation check sits in the catch, so here it
                                        // runs only when the progress update throws; its return
                                        // ends this iteration alone.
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
                    // Combines the runs into p-values: for each entry, the share of surrogates
                    // whose absolute value is above the set's own value. Entries above alpha are
                    // zeroed in both matrices. The folder names are rebuilt from MFR, bin and
                    // WINDOW in the same way the compute methods built them.
                    if (checkBox3.Checked == true)
                    {
                        String step_one = address + "/FCCH_TD_" + MFR + "-" + (bin) + "-" + WINDOW + "msec" + "/NormCorr" + setname;
                        float[] stat_map = new float[n * n]; float[] stat_map_th = new float[n * n];
                        double[] cross_sym = new double[n * n];
                        double[] cross_dir = new double[n * n];
                        // The set's results sit in <set>/FCCH_TD_.../NormCorr<set>, and surrogate
                        // k's in its own folder under FCCH_TD_.../NormCorrsurr_k, since each
                        // compute call names the output after its folder's last name.
                        String ad_sym = "/FCCH_TD_" + MFR + "-" + (bin) + "-" + WINDOW + "msec" + "/NormCorr" + setname;
                        String ad_dir = "/FCCH_TD_" + MFR + "-" + (bin) + "-" + WINDOW + "msec" + "/NormCorr" ;
                        var shuff_sym = File.ReadAllLines(addr[0] + ad_sym + "\\" + "CC_Symmetric.txt");
                        String results_folder = Directory.GetParent(step_one).ToString();
                        // Row i, column j of the text file goes to [i + n * j], the layout the
                        // compute methods wrote it from.
                        for (int i = 0; i < n; i++)
                        {
                            for (int j = 0; j < n; j++)
                            {
                                // Values are split on tabs; the tab written after every value
                                // leaves an empty last piece, which is never indexed because j
                                // stays below n.
                                cross_sym[i + n * j] = double.Parse((shuff_sym[i]).Split('\t')[j]);
                            }
                        }
                        // test adds 1 for each surrogate that beats the set's value, so after this
                        // loop stat_map holds counts out of num_surr.
                        for (int i = 0; i < num_surr; i++)
                        {                            
                            String my_addr_2 = ad_dir + "surr_" + (i + 1);
                            test(ref stat_map, cross_sym, addr[i+1] + my_addr_2 + "\\" + "CC_Symmetric.txt", n);
                        }
                        // The set's directed matrix is read into the same layout.
                        var shuff_dir = File.ReadAllLines(addr[0] + ad_sym + "\\" + "CC_Directed.txt");
                        for (int i = 0; i < n; i++)
                        {
                            for (int j = 0; j < n; j++)
                            {
                                cross_dir[i + n * j] = double.Parse((shuff_dir[i]).Split('\t')[j]);
                            }
                        }
                        // The masked matrices and the two p-value maps go into the FCCH_TD_ folder
                        // above NormCorr<set>. The p-value files are then marked hidden.
                        FileStream sys_th = new FileStream(results_folder + "\\cross_CM_Symmetric_threshed.txt", FileMode.Create);
                        StreamWriter writer_sys = new StreamWriter(sys_th);
                        FileStream dir_th = new FileStream(results_folder + "\\cross_CM_Directed_threshed.txt", FileMode.Create);
                        StreamWriter writer_dir = new StreamWriter(dir_th);
                        FileStream template_sim_p = new FileStream(results_folder + "\\p_value_symmetric.txt", FileMode.Create);
                        StreamWriter writer_templatep = new StreamWriter(template_sim_p);
                        FileStream template_dir = new FileStream(results_folder + "\\p_value_directed.txt", FileMode.Create);
                        StreamWriter writer_t_dir = new StreamWriter(template_dir);
                        File.SetAttributes(results_folder + "\\p_value_symmetric.txt", File.GetAttributes(results_folder + "\\p_value_symmetric.txt") | FileAttributes.Hidden);
                        File.SetAttributes(results_folder + "\\p_value_directed.txt", File.GetAttributes(results_folder + "\\p_value_directed.txt") | FileAttributes.Hidden);
                        // Writes row by row in the same [i + n * j] layout, one tab after each
                        // value and a line end after each row.
                        for (int i = 0; i < n; i++)
                        {
                            for (int j = 0; j < n; j++)
                            {
                                // p = count / num_surr: 3 of 100 surrogates above the set's value
                                // gives 0.03, kept for alpha 0.05, while 7 of 100 gives 0.07 and
                                // the entry is zeroed.
                                stat_map[i + n * j] = stat_map[i + n * j] / num_surr;
                                // stat_map_th keeps p only where the directed entry is nonzero,
                                // tested before the zeroing below so it reflects the unmasked
                                // directed matrix.
                                if (cross_dir[i + n * j] != 0)
                                    stat_map_th[i + n * j] = stat_map[i + n * j];
                                if (stat_map[i + n * j] > alpha_thresh)  //the null hypothesis is not rejected
                                {
                                    // Both matrices lose the entry, so only pairs that stand out
                                    // against the surrogates remain.
                                    cross_sym[i + n * j] = cross_dir[i + n * j] = 0;
                                }
                                writer_sys.Write((cross_sym[i + n * j].ToString() + '\t'));
                                writer_dir.Write((cross_dir[i + n * j].ToString() + '\t'));
                                writer_templatep.Write(stat_map[i + n * j].ToString() + '\t');
                                writer_t_dir.Write(stat_map_th[i + n * j].ToString() + '\t');

                            }
                            writer_sys.WriteLine();
                            writer_dir.WriteLine();
                            writer_templatep.WriteLine();
                            writer_t_dir.WriteLine();
                        }
                        writer_sys.Dispose();
                        writer_dir.Dispose();
                        writer_templatep.Dispose();
                        writer_t_dir.Dispose();
                        sys_th.Close(); dir_th.Close(); 
                        template_sim_p.Close();
                        template_dir.Close();
                    }
                    //FINE SHUFFLING TECHNIQUE
                    if (backgroundWorker1.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    // Overall progress over every set of every experiment: set 3 of 12 gives 25 %.
                    // The box shows the unrounded percentage, the bar the floored one.
                    exper++;
                    try
                    {
                        double percentage = (((exper) / (double)total_number_of_experimental_set) * 100);
                        int percint = (int)Math.Floor(percentage);
                        updateProgressbar(percint, progressBar3);
                        updatetextbox(percentage.ToString() + "%", perc3);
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
            }
            // The log goes into the folder that holds the first experiment root, the folder
            // button2_Click opens. FileMode.Create replaces an earlier log, and the log records
            // the last set's folder.
            var address_to_d = Directory.GetParent(form.experiments2[0]).ToString();
            Directory.CreateDirectory(address_to_d);
            FileStream report = new FileStream(address_to_d+"\\" + "Log_PC_CC.txt", FileMode.Create);
            StreamWriter writer = new StreamWriter(report);
            writer.WriteLine("Parameters used in the correlation analysis");
            writer.WriteLine();
            writer.WriteLine("Bin size (ms)" +'\t'+ '\t' + '\t' + '\t' + bin.ToString());
            writer.WriteLine("Correlation Window (ms)" + '\t' + '\t' + '\t' + WINDOW.ToString());
            writer.WriteLine("Sampling Frequency (Hz)" + '\t' + '\t' + '\t' + fs.ToString());
            writer.WriteLine("minimum mean firing rate (spike/s)" + '\t' + MFR.ToString());
            writer.WriteLine("peak_train_folder"+'\t'+'\t'+'\t'+address);
            // Each id is followed by '\n' and by WriteLine's own line end, which leaves an empty
            // line between ids.
            writer.WriteLine("Electrodes Selected"+'\n');
            for (int i = 0; i < id_el.Length; i++)
            {
                writer.WriteLine(id_el[i].ToString() + '\n');
            }
            writer.Dispose();
            report.Close();
        }
        /// <summary>
        /// Compares one surrogate matrix with the set's: for each entry it adds 1 to stats when the
        /// absolute surrogate value is above the set's signed value. The file needs n tab-separated
        /// rows of at least n values. Example: set 0.04 and surrogate -0.05 counts, since 0.05 &gt;
        /// 0.04.
        /// </summary>
        private void test(ref float[] stats, double[] CM, String address_shuffl, int n)
        {
            var el = File.ReadAllLines(address_shuffl);
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    if (CM[i + n * j] < Math.Abs(double.Parse(el[i].Split('\t')[j])))
                        stats[i + n * j]++;
                }
            }
        }
        /// <summary>
        /// Correlates every pair of non-silent electrodes in one binary folder, the set or a
        /// surrogate, and writes peak, delay and directed matrices into
        /// &lt;folder&gt;/FCCH_TD_&lt;MFR&gt;-&lt;bin&gt;-&lt;WINDOW&gt;msec/NormCorr&lt;folder
        /// name&gt;. It sorts and classifies the folder's own files but takes nchNS, non_silent and
        /// silent from DoWork, so the folder must hold the same electrodes with the same counts,
        /// which the surrogates do. It has no tail filter and writes no fr_params.txt.
        /// </summary>
        private void compute_cross_time(DoWorkEventArgs e, int L, float MFR, float WINDOW, int[] silent, int num_of_bins, int binsamples,
            String address, int nchNS, float bin, float fs, int nsamples, int n,add_on_function to_sort_electrodes,int[] non_silent,
            int max_range_to_look_for_correlation_peak,double n_thresh)
        {
            // Parallel.For runs this on pool threads, so the culture is set again for this
            // thread's parsing and formatting.
            var culture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = culture;
            String setname = System.IO.Path.GetFileName(address);
            // The files are sorted by id again here because a surrogate folder has its own
            // listing.
            string[] dirs = Directory.GetFiles(address);
            String[] files_sorted = new String[dirs.Length];
            int number_electrodes = files_sorted.Length;
            int[] id_int = new int[files_sorted.Length];
            for (int i = 0; i < number_electrodes; i++)
                id_int[i] = Int32.Parse(Path.GetFileNameWithoutExtension(dirs[i].Substring(dirs[i].LastIndexOf("_") + 1)));
            Array.Sort(id_int);
            id_el = id_int;
            for (int i = 0; i < files_sorted.Length; i++)
            {
                int dirpos = to_sort_electrodes.electrode_find_file_position(dirs, id_int[i].ToString());
                if (dirpos == -1)
                    files_sorted[i] = dirs[i];
                else
                    files_sorted[i] = dirs[dirpos];
            }
            // Sample count from the first file's header, used for this folder's firing rates.
            FileStream input_6 = new FileStream(files_sorted[0], FileMode.Open);
            BinaryReader reader_6 = new BinaryReader(input_6);
            int n_2 = files_sorted.Length;
            int nsamples_2 = reader_6.ReadInt32();
            reader_6.Dispose();
            input_6.Close();
            int numspikes_electr = 0;
            int n_tot_peaks = 0;
            int[] vec_of_summing_indeces = new int[number_electrodes];
            add_on_function to_tr = new add_on_function();
            int[] removeunusedels = new int[number_electrodes];
            
            
            for (int i = 0; i < number_electrodes; i++)
            {
                FileStream input = new FileStream(files_sorted[i], FileMode.Open);
                BinaryReader reader = new BinaryReader(input);
                reader.ReadInt32();
                numspikes_electr = reader.ReadInt32();     //read the number of spikes of the i-th el
                // The same rate rule as in DoWork; a surrogate has the same counts and sample
                // count as its set, so the same electrodes pass.
                if (numspikes_electr / (nsamples_2 / fs) >= MFR)
                {
                    removeunusedels[i] = numspikes_electr;
                    vec_of_summing_indeces[i] = n_tot_peaks + numspikes_electr;   //create this vector of indices to have all the data inside a monodimensional vector
                    n_tot_peaks += numspikes_electr;
                }
                reader.Dispose();
                input.Close();
            }
            vec_of_summing_indeces = to_tr.nonzeros(vec_of_summing_indeces);
            int[] numspikes_non_silent = to_tr.nonzeros(removeunusedels);
            int[] row_col_peaks_of_neur2 = new int[n_tot_peaks];
            // first_peak_index turns the running totals into start offsets: totals 5, 8 and 12
            // give starts 0, 5 and 8 in the flat array.
            int[] shift_in_peak_vec_elec = new int[nchNS];
            int[] first_peak_index = new int[nchNS];
            for (int h = 1; h < nchNS; h++)
                first_peak_index[h] = vec_of_summing_indeces[h - 1];
            //ho risolto il problema t=0 non riscontrato. Imposto col if che il t=0 lo prendo dalla prima riga
            for (int i = 0; i < nchNS; i++)
            {
                FileStream input = new FileStream(files_sorted[non_silent[i]], FileMode.Open);
                BinaryReader reader = new BinaryReader(input);
                reader.ReadInt32();
                reader.ReadInt32();
                // Each spike time becomes bin (t - 1) / binsamples: with 10 samples per bin,
                // sample 25 falls in bin 2. A spike in the same bin as the spike before is not
                // stored, and its slot keeps 0.
                int int_of_peak = ((reader.ReadInt32() - 1) / binsamples);
                row_col_peaks_of_neur2[first_peak_index[i]] = int_of_peak;
                int med_dt = int_of_peak;
                for(int j = 1; j < numspikes_non_silent[i]; j++)
                {
                    int_of_peak = ((reader.ReadInt32() - 1) / binsamples);     // a questo punto ho tutti i picchi divisi in bins di size fissata
                    if (!(int_of_peak == med_dt))
                    {
                        row_col_peaks_of_neur2[first_peak_index[i] + j] = int_of_peak;
                        med_dt = int_of_peak;
                    }
                }
                // Trains after i are still all zero at this point, so the nonzero count covers
                // trains 0 to i. Bins 3, 3, 4, 7, 7 are stored as 3, 0, 4, 7, 0, leaving 3, and
                // the next train starts at this count once the zeros are squeezed out.
                int[] filled_peaks = to_tr.nonzeros(row_col_peaks_of_neur2);
                numspikes_non_silent[i] = filled_peaks.Length - shift_in_peak_vec_elec[i];
                if (i != nchNS - 1)
                    shift_in_peak_vec_elec[i + 1] = filled_peaks.Length;
                reader.Dispose();
                input.Close();
            }
            // Squeezes out the zeros: train i now fills [shift_in_peak_vec_elec[i],
            // shift_in_peak_vec_elec[i] + numspikes_non_silent[i]) in ascending bin order.
            row_col_peaks_of_neur2 = to_tr.nonzeros(row_col_peaks_of_neur2);
            shift_in_peak_vec_elec[0] = 0;
            // Output folder for this folder's run; DoWork rebuilds this name from the same values
            // when it collects p-values.
            var params_to_save = address + "/FCCH_TD_" + MFR + "-" + (bin) + "-" + WINDOW + "msec" + "/NormCorr" + setname;
            Directory.CreateDirectory(params_to_save);
            // The correlogram files are appended to pair by pair: a new run starts them afresh.
            foreach (string old_file in Directory.GetFiles(params_to_save, "r*.txt"))
                File.Delete(old_file);
            // vectordt2 holds the signed peak and vectordt_int the lag in bins of each pair, both
            // n by n with entry (i, j) at i + j * n, where i and j are positions in the sorted
            // electrode order.
            double X = 0; double z2 = 0;
            double[] vectordt2 = new double[n * n];
            int[] vectordt_int = new int[n * n];
            int LL = L;
            int[] auto_id = new int[nchNS];
            double[] corr = new double[2 * L + 1];
            // Numeric ids of the non-silent electrodes, used for the correlogram file names and
            // block headers.
            for (int iteration = 0; iteration < nchNS; iteration++)
                auto_id[iteration] = Int32.Parse(Path.GetFileNameWithoutExtension(
                    files_sorted[non_silent[iteration]].Substring(
                    files_sorted[non_silent[iteration]].LastIndexOf("_") + 1)));
            // Each unordered pair once: p runs below l, and p == l is skipped. Cancellation is
            // checked at each l and again inside the pair loop.
            for (int l = 0; l < nchNS; l++)
            {
                if (backgroundWorker1.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                for (int p = 0; p < l + 1; p++)
                {
                    int pp = 0;
                    if (l == p)
                        continue;
                    else
                    {
                        // x is the electrode with fewer binned spikes, p on a tie, and
                        // right_pointer walks its train; left_pointer walks y's. Every lag counts
                        // as bin_x - bin_y.
                        int x=0, y=0;
                        if (numspikes_non_silent[p] > numspikes_non_silent[l])
                        {
                            x = l; y = p;
                        }
                        else
                        {
                            x = p; y = l;
                        }
                        int right_pointer = (shift_in_peak_vec_elec[x]), left_pointer = (shift_in_peak_vec_elec[y]),
                         lpmaxval = numspikes_non_silent[y], rpmaxval = numspikes_non_silent[x];
                        double muprod;
                        if (backgroundWorker1.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        var XC = new int[2 * L + 1];
                        for (int i = 0; i < 2 * L + 1; i++)
                            XC[i] = 0;
                        if (backgroundWorker1.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        // Sweep over the two sorted trains: for each y spike, every x spike within
                        // LL bins either side is counted at XC[bin_x - bin_y + LL]. pp marks the
                        // first x spike that also lies in the next y spike's window, so the sweep
                        // goes back there instead of starting over; 0 means no mark. It ends when
                        // left_pointer passes y's last spike, by pushing right_pointer to the end
                        // of x's train.
                        while (right_pointer < shift_in_peak_vec_elec[x] + rpmaxval || pp != 0)
                        {
                            // x's train is used up while a mark is set: go back to the mark and
                            // move on to the next y spike.
                            if (pp != 0 && right_pointer == shift_in_peak_vec_elec[x] + rpmaxval)
                            {
                                right_pointer = pp;
                                pp = 0;
                                left_pointer = left_pointer + 1;
                                if (left_pointer == lpmaxval + shift_in_peak_vec_elec[y])
                                {
                                    right_pointer = rpmaxval + shift_in_peak_vec_elec[x];
                                    continue;
                                }
                            }
                            // This x spike is past the current y spike's window, and so is every
                            // later one; go back to the mark if one is set, then take the next y
                            // spike.
                            if (row_col_peaks_of_neur2[right_pointer] > row_col_peaks_of_neur2[left_pointer] + LL)   //line: lcomp = minus_bin;
                            {
                                if (pp != 0)
                                {
                                    right_pointer = pp;
                                    pp = 0;
                                }
                                left_pointer = left_pointer + 1;
                                if (left_pointer == lpmaxval + shift_in_peak_vec_elec[y])
                                {
                                    right_pointer = rpmaxval + shift_in_peak_vec_elec[x];
                                    continue;
                                }
                                else continue;
                            }
                            // This x spike lies before the window; step along x.
                            if (row_col_peaks_of_neur2[right_pointer] < row_col_peaks_of_neur2[left_pointer] - LL)       //line: lcomp = plus_bin;
                            {
                                right_pointer = right_pointer + 1;
                                continue;
                            }
                            // Inside the window. With LL = 150, bin_x 1003 and bin_y 1000 add 1 at
                            // XC[153], lag +3.
                            XC[row_col_peaks_of_neur2[right_pointer] - row_col_peaks_of_neur2[left_pointer] + LL] += 1;
                            // Once a mark is set, later x spikes in this window need no new mark.
                            if (pp != 0)
                            {
                                right_pointer++;
                                continue;
                            }
                            // No y spike follows, so no mark is needed.
                            if (left_pointer + 1 == lpmaxval + shift_in_peak_vec_elec[y])
                            {
                                right_pointer++;
                                continue;
                            }
                            // The x spike also falls within LL bins of the next y spike, so the
                            // sweep will come back to it for that spike.
                            if (row_col_peaks_of_neur2[right_pointer] >= row_col_peaks_of_neur2[left_pointer + 1] - LL && row_col_peaks_of_neur2[right_pointer] <= row_col_peaks_of_neur2[left_pointer + 1] + LL)
                            {
                                pp = right_pointer;
                            }
                            right_pointer = right_pointer + 1;
                        }
                        // Normalised by the geometric mean of the two binned counts: 100 and 400
                        // spikes give 200, so 10 coincidences at one lag give 0.05.
                        muprod = Math.Sqrt((double)lpmaxval * rpmaxval);
                        for (int k = 0; k < 2 * L + 1; k++)
                        {
                            corr[k] = XC[k] / muprod;
                        }
                        // Takes the lag with the largest absolute deviation from the mean of all
                        // 2L + 1 values, keeping its sign, so a trough gives a negative value. The
                        // strict > keeps the first of equal deviations; a flat correlogram leaves
                        // value 0 at index 0, lag -L.
                        X = corr.Average();
                        double abs_of_amax = 0;
                        int position_diff_amax = 0;
                        for (int i = 0; i < 2 * L + 1; i++)
                        {
                            z2 = (corr[i] - X);
                            if (Math.Abs(z2) > Math.Abs(abs_of_amax))
                            {
                                abs_of_amax = z2;
                                position_diff_amax = i;
                            }
                        }
                        // The pair is stored both ways: entry (x, y) gets bin_x - bin_y and (y, x)
                        // its negative, with the same peak value in both.
                        vectordt2 [non_silent[x] + non_silent[y] * n] = abs_of_amax;         
                        vectordt_int[non_silent[x] + non_silent[y] * n] = position_diff_amax - L;           
                        vectordt2[non_silent[y] + non_silent[x] * n] = abs_of_amax;
                        vectordt_int[non_silent[y] + non_silent[x] * n] = -position_diff_amax + L;
                        if (checkBox1.Checked == true)
                        {
                            // One file per electrode p, named by its id. Each pair appends a
                            // block: the id of l, then the 2L+1 values. The run cleared the
                            // blocks of earlier runs.
                            FileStream outputtimeseriesofguanciale = new FileStream(params_to_save + "/r" + setname + '_' + auto_id[p] + ".txt", FileMode.Append);
                            StreamWriter writer = new StreamWriter(outputtimeseriesofguanciale);
                            writer.Write(auto_id[l]);
                            writer.WriteLine();
                            for (int i = 0; i < (2 * L + 1); i++)
                            {
                                // The Replace keeps a dot as the decimal separator whatever the
                                // thread's culture.
                                writer.Write(corr[i].ToString().Replace(",", "."));
                                writer.Write(writer.NewLine);
                            }
                            writer.Dispose();
                            outputtimeseriesofguanciale.Close();
                        }
                    }
                }
            }
            // silent holds exactly the n - nchNS silent positions; their rows and columns are set
            // to 0.
            for (int j = 0; j < n - nchNS; j++)   //remove silent channels
                for (int k = 0; k < n; k++)
                {
                    vectordt2[silent[j] * n + k] = 0;
                    vectordt2[k * n + silent[j]] = 0;
                }
            // FileMode.Create replaces the outputs of an earlier run in this folder.
            FileStream outputtimeseriesofguanciale1 = new FileStream(params_to_save + "\\CC_Symmetric.txt", FileMode.Create);
            FileStream outputcorrmat = new FileStream(params_to_save + "\\CC_Symmetric.bin", FileMode.Create);
            FileStream outputcorrmat2 = new FileStream(params_to_save + "\\Delay.bin", FileMode.Create);
            FileStream outputtimeseriesofguanciale12 = new FileStream(params_to_save + "\\CC_directed.txt", FileMode.Create);
            FileStream outputcorrmat12 = new FileStream(params_to_save + "\\CC_directed.bin", FileMode.Create);
            StreamWriter writerCCfile = new StreamWriter(outputtimeseriesofguanciale1);
            StreamWriter writerCCfile2 = new StreamWriter(outputtimeseriesofguanciale12);
            BinaryWriter Wcc = new BinaryWriter(outputcorrmat);
            BinaryWriter Wcc2 = new BinaryWriter(outputcorrmat2);
            BinaryWriter Wcc3 = new BinaryWriter(outputcorrmat12);
            // Optional threshold: mean plus n_thresh standard deviations of the nonzero entries;
            // any value below it becomes 0, which drops every negative peak whenever the threshold
            // is positive. Example: mean 0.02, SD 0.01 and n 2 give 0.04.
            if (checkBox2.Checked == true)
            {
                double[] cross_nonoise = to_tr.nonzeros(vectordt2);
                double mean_tr = cross_nonoise.Mean() + n_thresh * cross_nonoise.StandardDeviation();
                for (int i = 0; i < n * n; i++)
                    if (vectordt2[i] < mean_tr)
                        vectordt2[i] = 0;

            }
            // Row i, column j is entry i + j * n. CC_Symmetric gets every value; CC_directed keeps
            // only entries whose lag bin_i - bin_j is 0 or negative, where the row electrode fires
            // first or in the same bin, so the symmetric value is written before the zeroing.
            // Delay.bin holds the lags as Int32.
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    writerCCfile.Write((vectordt2[i + j * n].ToString() + '\t').Replace(",", "."));
                    Wcc.Write(vectordt2[i + j * n]);
                    if(vectordt_int[i+j*n]>0)
                        vectordt2[i + j * n] = 0;
                    Wcc2.Write(vectordt_int[i+j*n]);
                    writerCCfile2.Write((vectordt2[i + j * n].ToString() + '\t').Replace(",", "."));
                    Wcc3.Write(vectordt2[i + j * n]);
                }
                writerCCfile.WriteLine();
                writerCCfile2.WriteLine();
            }
            writerCCfile.Close();
            Wcc.Close();
            writerCCfile2.Close();
            Wcc2.Close();
            Wcc3.Close();
            // On cancellation the end time box is left as it was; otherwise it shows when this
            // folder finished.
            if (backgroundWorker1.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
            else
            {
                var timestr = DateTime.Now;
                updatetextbox(timestr.ToString(), textBox10);
            }
        }
        /// <summary>
        /// Text-format counterpart of compute_cross_time, used on a set without shuffling. It reads
        /// headers and spike times as lines and adds the tail filter, a move of the peak position
        /// along its left slope, progress per outer electrode and fr_params.txt. Pair order,
        /// binning, sweep, normalisation and file layout match compute_cross_time.
        /// </summary>
        private void compute_cross_time_2(DoWorkEventArgs e, int L, float MFR, float WINDOW, int[] silent, int num_of_bins, int binsamples,
            String address, int nchNS, float bin, float fs, int nsamples, int n, add_on_function to_sort_electrodes, int[] non_silent,
            int max_range_to_look_for_correlation_peak, double n_thresh)
        {
            var culture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = culture;
            String setname = System.IO.Path.GetFileName(address);
            string[] dirs = Directory.GetFiles(address);
            String[] files_sorted = new String[dirs.Length];
            int number_electrodes = files_sorted.Length;
            int[] id_int = new int[files_sorted.Length];
            for (int i = 0; i < number_electrodes; i++)
                id_int[i] = Int32.Parse(Path.GetFileNameWithoutExtension(dirs[i].Substring(dirs[i].LastIndexOf("_") + 1)));
            Array.Sort(id_int);
            id_el = id_int;
            for (int i = 0; i < files_sorted.Length; i++)
            {
                int dirpos = to_sort_electrodes.electrode_find_file_position(dirs, id_int[i].ToString());
                if (dirpos == -1)
                    files_sorted[i] = dirs[i];
                else
                    files_sorted[i] = dirs[dirpos];
            }
            FileStream input_6 = new FileStream(files_sorted[0], FileMode.Open);
            StreamReader reader_6 = new StreamReader(input_6);
            int n_2 = files_sorted.Length;
            // Sample count from the first line of the first file.
            int nsamples_2 = int.Parse(reader_6.ReadLine());
            reader_6.Dispose();
            input_6.Close();
            int numspikes_electr = 0;
            int n_tot_peaks = 0;
            int[] vec_of_summing_indeces = new int[number_electrodes];
            add_on_function to_tr = new add_on_function();
            int[] removeunusedels = new int[number_electrodes];
            for (int i = 0; i < number_electrodes; i++)
            {
                FileStream input = new FileStream(files_sorted[i], FileMode.Open);
                StreamReader reader = new StreamReader(input);
                reader.ReadLine();
                numspikes_electr = int.Parse(reader.ReadLine());     //read the number of spikes of the i-th el
                // The same firing-rate rule as in DoWork, over the same files, so the non-silent
                // electrodes agree with the caller's non_silent.
                if (numspikes_electr / (nsamples_2 / fs) >= MFR)
                {
                    removeunusedels[i] = numspikes_electr;
                    vec_of_summing_indeces[i] = n_tot_peaks + numspikes_electr;
                    n_tot_peaks += numspikes_electr;
                }
                reader.Dispose();
                input.Close();
            }
            vec_of_summing_indeces = to_tr.nonzeros(vec_of_summing_indeces);
            int[] numspikes_non_silent = to_tr.nonzeros(removeunusedels);
            int[] row_col_peaks_of_neur2 = new int[n_tot_peaks];
            int[] shift_in_peak_vec_elec = new int[nchNS];
            int[] first_peak_index = new int[nchNS];
            for (int h = 1; h < nchNS; h++)
                first_peak_index[h] = vec_of_summing_indeces[h - 1];
            for (int i = 0; i < nchNS; i++)
            {
                FileStream input = new FileStream(files_sorted[non_silent[i]], FileMode.Open);
                StreamReader reader = new StreamReader(input);
                reader.ReadLine();
                int t_tot = Int32.Parse(reader.ReadLine());
                int int_of_peak = ((Int32.Parse(reader.ReadLine()) - 1) / binsamples);
                row_col_peaks_of_neur2[first_peak_index[i]] = int_of_peak;
                int med_dt = int_of_peak;
                for (int j = 1; j < numspikes_non_silent[i]; j++)
                {
                    int_of_peak = ((Int32.Parse(reader.ReadLine().ToString()) - 1) / binsamples);
                    if (!(int_of_peak == med_dt))
                    {
                        row_col_peaks_of_neur2[first_peak_index[i] + j] = int_of_peak;
                        med_dt = int_of_peak;
                    }
                }
                // Counts the nonzero entries so far to get this train's length after skipping
                // repeats, and the start of the next train.
                int[] filled_peaks = to_tr.nonzeros(row_col_peaks_of_neur2);
                numspikes_non_silent[i] = filled_peaks.Length - shift_in_peak_vec_elec[i];
                if (i != nchNS - 1)
                    shift_in_peak_vec_elec[i + 1] = filled_peaks.Length;
                reader.Dispose();
                input.Close();
            }
            row_col_peaks_of_neur2 = to_tr.nonzeros(row_col_peaks_of_neur2);
            shift_in_peak_vec_elec[0] = 0;
            // Output folder; its name must match the one DoWork rebuilds.
            var params_to_save = address + "/FCCH_TD_" + MFR + "-" + (bin) + "-" + WINDOW + "msec" + "/NormCorr" + setname;
            Directory.CreateDirectory(params_to_save);
            // The correlogram files are appended to pair by pair: a new run starts them afresh.
            foreach (string old_file in Directory.GetFiles(params_to_save, "r*.txt"))
                File.Delete(old_file);
            double X = 0; double z2 = 0;
            double[] vectordt2 = new double[n * n];
            int[] vectordt_int = new int[n * n];
            int LL = L;
            int[] auto_id = new int[nchNS];
            double[] corr = new double[2 * L + 1];
            //filters for tail effect
            double percent_tail1=0;
            int inf_bound=0, tmp_int=0;
            // Tail-filter widths as fractions of L, truncated: with L = 150, 25 % gives inf_bound
            // 37, the tail width, and 50 % gives tmp_int 75, half the central window of 150 lags.
            if (checkBox4.Checked)
            {
                percent_tail1 = int.Parse(textBox14.Text) / 100.0;
                inf_bound = (int)(percent_tail1 * L);
                percent_tail1 = int.Parse(textBox9.Text) / 100.0;
                tmp_int = (int)(percent_tail1 * L);
            }
            for (int iteration = 0; iteration < nchNS; iteration++)
                auto_id[iteration] = Int32.Parse(Path.GetFileNameWithoutExtension(
                    files_sorted[non_silent[iteration]].Substring(
                    files_sorted[non_silent[iteration]].LastIndexOf("_") + 1)));
            // Mean of the central window, recomputed for each pair the tail filter acts on.
            double mean_2nd_window_snippet=0.0;
            for (int l = 0; l < nchNS; l++)
            {
                if (backgroundWorker1.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                for (int p = 0; p < l + 1; p++)
                {
                    int pp = 0;
                    if (l == p)
                        continue;
                    else
                    {
                        // x, with fewer binned spikes, is walked by rightp and y by leftp; lags
                        // are bin_x - bin_y as in compute_cross_time.
                        int x = 0, y=0;
                        if (numspikes_non_silent[p] > numspikes_non_silent[l])
                        {
                            x = l; y = p;
                        }
                        else
                        {
                            x = p; y = l;
                        }
                        int leftp = (shift_in_peak_vec_elec[y]), rightp =  (shift_in_peak_vec_elec[x]),
                         lpmaxval = numspikes_non_silent[y], rpmaxval = numspikes_non_silent[x];
                        double muprod;
                        if (backgroundWorker1.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        var XC = new int[2 * L + 1];
                        for (int i = 0; i < 2 * L + 1; i++)
                            XC[i] = 0;
                        if (backgroundWorker1.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        // The same two-pointer sweep as in compute_cross_time, with rightp and
                        // leftp in place of right_pointer and left_pointer.
                        while (rightp < shift_in_peak_vec_elec[x] + rpmaxval || pp != 0)
                        {
                            if (pp != 0 && rightp == shift_in_peak_vec_elec[x] + rpmaxval)
                            {
                                rightp = pp;
                                pp = 0;
                                leftp = leftp + 1;
                                if (leftp == lpmaxval + shift_in_peak_vec_elec[y])
                                {
                                    rightp = rpmaxval + shift_in_peak_vec_elec[x];
                                    continue;
                                }
                            }
                            if (row_col_peaks_of_neur2[rightp] > row_col_peaks_of_neur2[leftp] + LL)   //line: lcomp = minus_bin;
                            {
                                if (pp != 0)
                                {
                                    rightp = pp;
                                    pp = 0;
                                }
                                leftp = leftp + 1;
                                if (leftp == lpmaxval + shift_in_peak_vec_elec[y])
                                {
                                    rightp = rpmaxval + shift_in_peak_vec_elec[x];
                                    continue;
                                }
                                else continue;
                            }
                            if (row_col_peaks_of_neur2[rightp] < row_col_peaks_of_neur2[leftp] - LL)       //line: lcomp = plus_bin;
                            {
                                rightp = rightp + 1;
                                continue;
                            }
                            XC[row_col_peaks_of_neur2[rightp] - row_col_peaks_of_neur2[leftp] + LL] += 1;
                            if (pp != 0)
                            {
                                rightp++;
                                continue;
                            }
                            if (leftp + 1 == lpmaxval + shift_in_peak_vec_elec[y])
                            {
                                rightp++;
                                continue;
                            }
                            if (row_col_peaks_of_neur2[rightp] >= row_col_peaks_of_neur2[leftp + 1] - LL && row_col_peaks_of_neur2[rightp] <= row_col_peaks_of_neur2[leftp + 1] + LL)
                            {
                                pp = rightp;
                            }
                            rightp = rightp + 1;
                        }
                        // Normalised by the square root of the two binned counts, as in
                        // compute_cross_time.
                        muprod = Math.Sqrt((double)lpmaxval * rpmaxval);
                        for (int k = 0; k < 2 * L + 1; k++)
                        {
                            corr[k] = XC[k] / muprod;
                        }
                        #region baseline mean computation and basic operations
                        // Signed extreme deviation from the mean of all 2L + 1 lags, first of
                        // equal ones kept.
                        X = corr.Average();
                        double abs_of_amax = 0;
                        int position_diff_amax = 0;
                        for (int i = 0; i < 2 * L + 1; i++)
                        {
                            z2 = (corr[i] - X);
                            if (Math.Abs(z2) > Math.Abs(abs_of_amax))
                            {
                                abs_of_amax = z2;
                                position_diff_amax = i;
                            }
                        }
                        #endregion mean and...
                        //NEW INTERVENT FILTER allowing the discreatization of the very closeby values begin
                        if (checkBox4.Checked && abs_of_amax<0 
                            && Math.Abs(position_diff_amax - L)>(LL-inf_bound))    // check for tail effect
                        {
                            // Tail filter: a negative extreme within the outer inf_bound lags on
                            // either side is treated as an edge effect unless that tail holds a
                            // value above the mean. If it holds none, the extreme is searched
                            // again inside the central 2 * tmp_int lags, against their own mean.
                            // Example with L = 150 and inf_bound 37: a trough at index 10 checks
                            // indices 0 to 36.
                            bool out_tail = false;
                            if (position_diff_amax - L < 0)
                            {
                                for (int ee = 0; ee < inf_bound; ee++)
                                    if (corr[ee] - X > 0)
                                    {
                                        out_tail = true;
                                        break;
                                    }
                            }
                            else
                            {
                                // On the positive side the tail checked runs from index 2L -
                                // inf_bound to 2L.
                                for (int ee = 2*LL-inf_bound; ee < 2*LL+1; ee++)
                                    if (corr[ee] - X > 0)
                                    {
                                        out_tail = true;
                                        break;
                                    }
                            }
                            if (!out_tail)
                            {
                                abs_of_amax = 0;
                                mean_2nd_window_snippet = 0;
                                // The central window runs from L - tmp_int up to L + tmp_int - 1:
                                // with tmp_int 75 and L 150, indices 75 to 224.
                                for (int ee = L - tmp_int; ee < L + tmp_int; ee++)
                                {
                                    mean_2nd_window_snippet = corr[ee] + mean_2nd_window_snippet;
                                    
                                }
                                mean_2nd_window_snippet = mean_2nd_window_snippet / (2 * tmp_int);
                                for (int i = L - tmp_int; i < L + tmp_int; i++)
                                {
                                    z2 = (corr[i] - mean_2nd_window_snippet);
                                    if (Math.Abs(z2) > Math.Abs(abs_of_amax))
                                    {
                                        abs_of_amax = z2;
                                        position_diff_amax = i;
                                    }
                                }
                            }
                        }
                        // Then the position moves left from the extreme, for a trough while the
                        // bin to the left is higher, for a peak while it is lower; equal bins are
                        // passed over, and the move stops at the first change of direction or at
                        // index 1. With corr[147..150] = 0.02, 0.01, 0.03, 0.06 and a peak at 150
                        // it ends at 148, lag -2. Only the lag changes, not the value.
                        if (abs_of_amax < 0)
                        {
                            int ss = position_diff_amax;
                            for (int i = position_diff_amax; i > 1; i--)
                            {
                                if (corr[i-1] > corr[i])
                                    ss = i - 1;
                                else if (corr[i-1] < corr[i])
                                    break;
                            }
                            position_diff_amax = ss;
                        }
                        else if (abs_of_amax > 0)
                        {
                            int ss = position_diff_amax;
                            for (int i = position_diff_amax; i > 1; i--)
                            {
                                if (corr[i - 1] < corr[i])
                                    ss = i - 1;
                                else if (corr[i - 1] > corr[i])
                                    break;
                            }
                            position_diff_amax = ss;
                        }        

                        //NEW INTERVENT FLAG END
                        vectordt2[non_silent[x] + non_silent[y] * n] = abs_of_amax;         
                        // The pair is stored both ways with opposite lags, as in
                        // compute_cross_time.
                        vectordt_int[non_silent[x] + non_silent[y] * n] = position_diff_amax - L;           
                        vectordt2[non_silent[y] + non_silent[x] * n] = abs_of_amax;
                        vectordt_int[non_silent[y] + non_silent[x] * n] = -position_diff_amax + L;
                        // Correlogram blocks are appended to r<set>_<id of p>.txt; the files of
                        // earlier runs were deleted above.
                        if (checkBox1.Checked == true)
                        {
                            FileStream outputtimeseriesofguanciale = new FileStream(params_to_save + "/r" + setname + '_' + auto_id[p] + ".txt", FileMode.Append);
                            StreamWriter writer = new StreamWriter(outputtimeseriesofguanciale);
                            writer.Write(auto_id[l]);
                            writer.WriteLine();
                            for (int i = 0; i < (2 * L + 1); i++)
                            {
                                writer.Write(corr[i].ToString().Replace(",", "."));
                                writer.Write(writer.NewLine);
                            }
                            writer.Dispose();
                            outputtimeseriesofguanciale.Close();
                        }
                    }
                }
                // Progress over the outer electrode loop: 30 of 60 done gives 50 %. The
                // cancellation check in the catch runs only if the update throws.
                try
                {
                    double percentage = ((l + 1.0) / nchNS) * 100.0;
                    int percint = (int)Math.Floor(percentage);
                    updateProgressbar(percint, progressBar1);
                    updatetextbox(percint.ToString() + "%", perc);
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
            // Sets the rows and columns of the silent positions to 0.
            for (int j = 0; j < n - nchNS; j++)   //remove silent channels
                for (int k = 0; k < n; k++)
                {
                    vectordt2[silent[j] * n + k] = 0;
                    vectordt2[k * n + silent[j]] = 0;
                }
            FileStream outputtimeseriesofguanciale1 = new FileStream(params_to_save + "\\CC_Symmetric.txt", FileMode.Create);
            FileStream outputcorrmat = new FileStream(params_to_save + "\\CC_Symmetric.bin", FileMode.Create);
            FileStream outputcorrmat2 = new FileStream(params_to_save + "\\Delay.bin", FileMode.Create);
            FileStream outputtimeseriesofguanciale12 = new FileStream(params_to_save + "\\CC_directed.txt", FileMode.Create);
            FileStream outputcorrmat12 = new FileStream(params_to_save + "\\CC_directed.bin", FileMode.Create);


            //adesso salviamo i dati che non abbiamo effettivamente usato
            FileStream outputofuselessdata = new FileStream(params_to_save + "\\fr_params.txt", FileMode.Create);
            // fr_params.txt reports the firing-rate figures DoWork gathered for this set.
            StreamWriter writer_fr = new StreamWriter(outputofuselessdata);
            // mfr_nonsilent is divided in place, so the field holds the mean afterwards: rates 2,
            // 4 and 6 give 4. DoWork resets it before the next set.
            mfr_nonsilent = mfr_nonsilent / nchNS;
            writer_fr.WriteLine("number of nonsilent electrodes" + '\t' + nchNS.ToString()); 
            writer_fr.WriteLine("mean firing rate of nonsilent electrodes (spike/s)"+ '\t' + mfr_nonsilent.ToString());
            writer_fr.WriteLine("max firing rate (spike/s)" +'\t' + mfr_max_fr.ToString());
            writer_fr.WriteLine("number of most active electrodes: FR > 8 [spikes/s]" + '\t' + most_active.ToString());
            writer_fr.Dispose();
            outputofuselessdata.Close();
            StreamWriter writerCCfile = new StreamWriter(outputtimeseriesofguanciale1);
            StreamWriter writerCCfile2 = new StreamWriter(outputtimeseriesofguanciale12);
            BinaryWriter Wcc = new BinaryWriter(outputcorrmat);
            BinaryWriter Wcc2 = new BinaryWriter(outputcorrmat2);
            BinaryWriter Wcc3 = new BinaryWriter(outputcorrmat12);
            // The same optional mean plus n SD threshold as in compute_cross_time.
            if (checkBox2.Checked == true)
            {
                double[] cross_nonoise = to_tr.nonzeros(vectordt2);
                double mean_tr = cross_nonoise.Mean() + n_thresh * cross_nonoise.StandardDeviation();
                for (int i = 0; i < n * n; i++)
                    if (vectordt2[i] < mean_tr)
                        vectordt2[i] = 0;

            }
            // Same layout as compute_cross_time: symmetric values first, then entries with a
            // positive lag cleared for the directed matrix.
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    writerCCfile.Write((vectordt2[i + j * n].ToString() + '\t').Replace(",", "."));
                    Wcc.Write(vectordt2[i + j * n]);
                    if (vectordt_int[i + j * n] > 0)
                        vectordt2[i + j * n] = 0;
                    Wcc2.Write(vectordt_int[i + j * n]);
                    writerCCfile2.Write((vectordt2[i + j * n].ToString() + '\t').Replace(",", "."));
                    Wcc3.Write(vectordt2[i + j * n]);
                }
                writerCCfile.WriteLine();
                writerCCfile2.WriteLine();
            }
            writerCCfile.Close();
            Wcc.Close();
            writerCCfile2.Close();
            Wcc2.Close();
            Wcc3.Close();
            // On cancellation the end time box is left as it was.
            if (backgroundWorker1.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
            else
            {
                var timestr = DateTime.Now;
                updatetextbox(timestr.ToString(), textBox10);
            }
        }

        /// <summary>
        /// Binary counterpart of compute_cross_time_2, used on a set without shuffling: headers and
        /// spike times are Int32 values. It applies the same tail filter but does not move the
        /// position along the slope, so the lag is that of the extreme itself. It also reports
        /// progress and writes fr_params.txt.
        /// </summary>
        private void compute_cross_time_3(DoWorkEventArgs e, int L, float MFR, float WINDOW, int[] silent, int num_of_bins, int binsamples,
            String address, int nchNS, float bin, float fs, int nsamples, int n, add_on_function to_sort_electrodes, int[] non_silent,
            int max_range_to_look_for_correlation_peak,double n_thresh)
        {
            var culture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = culture;
            String setname = System.IO.Path.GetFileName(address);
            string[] dirs = Directory.GetFiles(address);
            String[] files_sorted = new String[dirs.Length];
            int number_electrodes = files_sorted.Length;
            int[] id_int = new int[files_sorted.Length];
            for (int i = 0; i < number_electrodes; i++)
                id_int[i] = Int32.Parse(Path.GetFileNameWithoutExtension(dirs[i].Substring(dirs[i].LastIndexOf("_") + 1)));
            Array.Sort(id_int);
            id_el = id_int;
            for (int i = 0; i < files_sorted.Length; i++)
            {
                int dirpos = to_sort_electrodes.electrode_find_file_position(dirs, id_int[i].ToString());
                if (dirpos == -1)
                    files_sorted[i] = dirs[i];
                else
                    files_sorted[i] = dirs[dirpos];
            }
            // Sample count from the first Int32 of the first file.
            FileStream input_6 = new FileStream(files_sorted[0], FileMode.Open);

            BinaryReader reader_6 = new BinaryReader(input_6);
            int n_2 = files_sorted.Length;
            int nsamples_2 = reader_6.ReadInt32();
            reader_6.Dispose();
            input_6.Close();
            int numspikes_electr = 0;
            int n_tot_peaks = 0;
            int[] vec_of_summing_indeces = new int[number_electrodes];
            add_on_function to_tr = new add_on_function();
            int[] removeunusedels = new int[number_electrodes];
            // The same firing-rate rule as in DoWork, over the same files.
            for (int i = 0; i < number_electrodes; i++)
            {
                FileStream input = new FileStream(files_sorted[i], FileMode.Open);
                BinaryReader reader = new BinaryReader(input);
                reader.ReadInt32();
                numspikes_electr = reader.ReadInt32();     //read the number of spikes of the i-th el
                if (numspikes_electr / (nsamples_2 / fs) >= MFR)
                {
                    removeunusedels[i] = numspikes_electr;
                    vec_of_summing_indeces[i] = n_tot_peaks + numspikes_electr;
                    n_tot_peaks += numspikes_electr;
                }
                reader.Dispose();
                input.Close();
            }
            vec_of_summing_indeces = to_tr.nonzeros(vec_of_summing_indeces);
            int[] numspikes_non_silent = to_tr.nonzeros(removeunusedels);
            int[] row_col_peaks_of_neur2 = new int[n_tot_peaks];
            int[] shift_in_peak_vec_elec = new int[nchNS];
            int[] first_peak_index = new int[nchNS];
            for (int h = 1; h < nchNS; h++)
                first_peak_index[h] = vec_of_summing_indeces[h - 1];
            // Skips the two header values, then bins each spike as (t - 1) / binsamples, skipping
            // repeats of the previous bin.
            for (int i = 0; i < nchNS; i++)
            {
                FileStream input = new FileStream(files_sorted[non_silent[i]], FileMode.Open);
                BinaryReader reader = new BinaryReader(input);
                reader.ReadInt32();
                reader.ReadInt32();
                int int_of_peak = ((reader.ReadInt32() - 1) / binsamples);
                row_col_peaks_of_neur2[first_peak_index[i]] = int_of_peak;
                int med_dt = int_of_peak;
                for (int j = 1; j < numspikes_non_silent[i]; j++)
                {
                    int_of_peak = ((reader.ReadInt32() - 1) / binsamples);
                    if (!(int_of_peak == med_dt))
                    {
                        row_col_peaks_of_neur2[first_peak_index[i] + j] = int_of_peak;
                        med_dt = int_of_peak;
                    }
                }
                // Nonzero count so far gives this train's binned length and the next train's
                // start.
                int[] filled_peaks = to_tr.nonzeros(row_col_peaks_of_neur2);
                numspikes_non_silent[i] = filled_peaks.Length - shift_in_peak_vec_elec[i];
                if (i != nchNS - 1)
                    shift_in_peak_vec_elec[i + 1] = filled_peaks.Length;
                reader.Dispose();
                input.Close();
            }
            row_col_peaks_of_neur2 = to_tr.nonzeros(row_col_peaks_of_neur2);
            shift_in_peak_vec_elec[0] = 0;
            // Output folder, named as in the other two methods.
            var params_to_save = address + "/FCCH_TD_" + MFR + "-" + (bin) + "-" + WINDOW + "msec" + "/NormCorr" + setname;
            Directory.CreateDirectory(params_to_save);
            // The correlogram files are appended to pair by pair: a new run starts them afresh.
            foreach (string old_file in Directory.GetFiles(params_to_save, "r*.txt"))
                File.Delete(old_file);
            double X = 0; double z2 = 0;
            double[] vectordt2 = new double[n * n];
            int[] vectordt_int = new int[n * n];
            int LL = L;
            int[] auto_id = new int[nchNS];
            double[] corr = new double[2 * L + 1];
            double percent_tail1 = 0;
            int inf_bound = 0, tmp_int = 0;
            // Tail and central-window widths from textBox14 and textBox9, as percentages of L.
            if (checkBox4.Checked)
            {
                percent_tail1 = int.Parse(textBox14.Text) / 100.0;
                inf_bound = (int)(percent_tail1 * L);
                percent_tail1 = int.Parse(textBox9.Text) / 100.0;
                tmp_int = (int)(percent_tail1 * L);
            }
            for (int iteration = 0; iteration < nchNS; iteration++)
                auto_id[iteration] = Int32.Parse(Path.GetFileNameWithoutExtension(
                    files_sorted[non_silent[iteration]].Substring(
                    files_sorted[non_silent[iteration]].LastIndexOf("_") + 1)));

            double mean_2nd_window_snippet=0.0;
            for (int l = 0; l < nchNS; l++)
            {
                if (backgroundWorker1.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                for (int p = 0; p < l + 1; p++)
                {
                    int pp = 0;
                    if (l == p)
                        continue;
                    else
                    {
                        // x, with fewer binned spikes, is walked by rightp; lags are bin_x -
                        // bin_y.
                        int x =0, y =0;
                        if (numspikes_non_silent[p] > numspikes_non_silent[l])
                        {
                            x = l; y = p;
                        }
                        else
                        {
                            x = p; y = l;
                        }
                        int leftp = (shift_in_peak_vec_elec[y]), rightp = (shift_in_peak_vec_elec[x]),
                         lpmaxval = numspikes_non_silent[y], rpmaxval = numspikes_non_silent[x];
                        double muprod;
                        if (backgroundWorker1.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        var XC = new int[2 * L + 1];
                        for (int i = 0; i < 2 * L + 1; i++)
                            XC[i] = 0;
                        if (backgroundWorker1.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        // The same two-pointer sweep as in the other two methods.
                        while (rightp < shift_in_peak_vec_elec[x] + rpmaxval || pp != 0)
                        {
                            if (pp != 0 && rightp == shift_in_peak_vec_elec[x] + rpmaxval)
                            {
                                rightp = pp;
                                pp = 0;
                                leftp = leftp + 1;
                                if (leftp == lpmaxval + shift_in_peak_vec_elec[y])
                                {
                                    rightp = rpmaxval + shift_in_peak_vec_elec[x];
                                    continue;
                                }
                            }
                            if (row_col_peaks_of_neur2[rightp] > row_col_peaks_of_neur2[leftp] + LL)   //line: lcomp = minus_bin;
                            {
                                if (pp != 0)
                                {
                                    rightp = pp;
                                    pp = 0;
                                }
                                leftp = leftp + 1;
                                if (leftp == lpmaxval + shift_in_peak_vec_elec[y])
                                {
                                    rightp = rpmaxval + shift_in_peak_vec_elec[x];
                                    continue;
                                }
                                else continue;
                            }
                            if (row_col_peaks_of_neur2[rightp] < row_col_peaks_of_neur2[leftp] - LL)       //line: lcomp = plus_bin;
                            {
                                rightp = rightp + 1;
                                continue;
                            }
                            XC[row_col_peaks_of_neur2[rightp] - row_col_peaks_of_neur2[leftp] + LL] += 1;
                            if (pp != 0)
                            {
                                rightp++;
                                continue;
                            }
                            if (leftp + 1 == lpmaxval + shift_in_peak_vec_elec[y])
                            {
                                rightp++;
                                continue;
                            }
                            if (row_col_peaks_of_neur2[rightp] >= row_col_peaks_of_neur2[leftp + 1] - LL && row_col_peaks_of_neur2[rightp] <= row_col_peaks_of_neur2[leftp + 1] + LL)
                            {
                                pp = rightp;
                            }
                            rightp = rightp + 1;
                        }
                        // Normalised by the square root of the two binned counts.
                        muprod = Math.Sqrt((double)lpmaxval * rpmaxval);

                        for (int k = 0; k < 2 * L + 1; k++)
                        {
                            corr[k] = XC[k] / muprod;
                        }
                        #region mean of the entire cross vector, so without removing the peak
                        // Signed extreme deviation from the mean of all 2L + 1 lags, first of
                        // equal ones kept.
                        X = corr.Average();
                        double abs_of_amax=0;
                        int position_diff_amax=0;
                        for (int i = 0; i < 2 * L + 1; i++)
                        {
                            z2 = (corr[i] - X);
                            if (Math.Abs(z2) > Math.Abs(abs_of_amax))
                            {
                                abs_of_amax = z2;
                                position_diff_amax = i;
                            }
                        }
                        #endregion mean and...

                        //NEW INTERVENT FILTER allowing the discreatization of the very closeby values begin
                        if (checkBox4.Checked && abs_of_amax < 0)
                        {
                            // Only a trough within the outer inf_bound lags is tested: it stays
                            // unless its tail has no value above the mean, in which case the
                            // extreme is searched again in the central window.
                            if (Math.Abs(position_diff_amax - L) > (LL - inf_bound))    // check for tail effect
                            {
                                bool out_tail = false;
                                if (position_diff_amax - L < 0)
                                {
                                    for (int ee = 0; ee < inf_bound; ee++)
                                        if (corr[ee] - X > 0)
                                        {
                                            out_tail = true;
                                            break;
                                        }
                                }
                                else
                                {
                                    // On the positive side the tail checked runs from index 2L -
                                    // inf_bound to 2L.
                                    for (int ee = 2 * LL - inf_bound;
                                        ee < 2 * LL + 1; ee++)
                                        if (corr[ee] - X > 0)
                                        {
                                            out_tail = true;
                                            break;
                                        }
                                }
                                if (!out_tail)
                                {
                                    abs_of_amax = 0;
                                    mean_2nd_window_snippet = 0;
                                    // Central window from L - tmp_int up to L + tmp_int - 1, with
                                    // its own mean over 2 * tmp_int lags.
                                    for (int ee = L - tmp_int; ee < L + tmp_int; ee++)
                                    {
                                        mean_2nd_window_snippet = corr[ee] + mean_2nd_window_snippet;
                                    }
                                    mean_2nd_window_snippet = mean_2nd_window_snippet / (2 * tmp_int);
                                    for (int i = L - tmp_int; i < L + tmp_int; i++)
                                    {
                                        z2 = (corr[i] - mean_2nd_window_snippet);
                                        if (Math.Abs(z2) > Math.Abs(abs_of_amax))
                                        {
                                            abs_of_amax = z2;
                                            position_diff_amax = i;
                                        }
                                    }
                                }
                            }
                        }

                        //NEW INTERVENT FLAG END
                        vectordt2[non_silent[x] + non_silent[y] * n] = abs_of_amax;          //qui abbiamo per riga l'origine e per colonna il delay
                        vectordt_int[non_silent[x] + non_silent[y] * n] = position_diff_amax - L;            //qui abbiamo per riga l'origine e per colonna il delay
                        vectordt2[non_silent[y] + non_silent[x] * n] = abs_of_amax;
                        vectordt_int[non_silent[y] + non_silent[x] * n] = -position_diff_amax + L;
                        // Correlogram blocks are appended per electrode p, as in the other
                        // methods.
                        if (checkBox1.Checked == true)
                        {
                            FileStream outputtimeseriesofguanciale = new FileStream(params_to_save + "/r" + setname + '_' + auto_id[p] + ".txt", FileMode.Append);
                            StreamWriter writer = new StreamWriter(outputtimeseriesofguanciale);
                            writer.Write(auto_id[l]);
                            writer.WriteLine();
                            for (int i = 0; i < (2 * L + 1); i++)
                            {
                                writer.Write(corr[i].ToString().Replace(",", "."));
                                writer.Write(writer.NewLine);
                            }
                            writer.Dispose();
                            outputtimeseriesofguanciale.Close();
                        }
                    }
                }
                // Progress over the outer electrode loop; the cancellation check in the catch runs
                // only if the update throws.
                try
                {
                    double percentage = ((l + 1.0) / nchNS) * 100.0;
                    int percint = (int)Math.Floor(percentage);
                    updateProgressbar(percint, progressBar1);
                    updatetextbox(percint.ToString() + "%", perc);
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
            for (int j = 0; j < n - nchNS; j++)   //tolgo i canali non attivi
                for (int k = 0; k < n; k++)
                {
                    vectordt2[silent[j] * n + k] = 0;
                    vectordt2[k * n + silent[j]] = 0;
                }
            // FileMode.Create replaces the outputs of an earlier run.
            FileStream outputtimeseriesofguanciale1 = new FileStream(params_to_save + "\\CC_Symmetric.txt", FileMode.Create);
            FileStream outputcorrmat = new FileStream(params_to_save + "\\CC_Symmetric.bin", FileMode.Create);
            FileStream outputcorrmat2 = new FileStream(params_to_save + "\\Delay.bin", FileMode.Create);
            FileStream outputtimeseriesofguanciale12 = new FileStream(params_to_save + "\\CC_directed.txt", FileMode.Create);
            FileStream outputcorrmat12 = new FileStream(params_to_save + "\\CC_directed.bin", FileMode.Create);


            //adesso salviamo i dati che non abbiamo effettivamente usato
            FileStream outputofuselessdata = new FileStream(params_to_save + "\\fr_params.txt", FileMode.Create);
            StreamWriter writer_fr = new StreamWriter(outputofuselessdata);
            // The sum becomes the mean in place, as in compute_cross_time_2.
            mfr_nonsilent = mfr_nonsilent / nchNS;
            writer_fr.WriteLine("number of nonsilent electrodes" + '\t' + nchNS.ToString());
            writer_fr.WriteLine("mean firing rate of nonsilent electrodes (spike/s)" + '\t' + mfr_nonsilent.ToString());
            writer_fr.WriteLine("max firing rate (spike/s)" + '\t' + mfr_max_fr.ToString());
            writer_fr.WriteLine("number of most active electrodes: FR > 8 [spikes/s]" + '\t' + most_active.ToString());
            writer_fr.Dispose();
            outputofuselessdata.Close();
            StreamWriter writerCCfile = new StreamWriter(outputtimeseriesofguanciale1);
            StreamWriter writerCCfile2 = new StreamWriter(outputtimeseriesofguanciale12);
            BinaryWriter Wcc = new BinaryWriter(outputcorrmat);
            BinaryWriter Wcc2 = new BinaryWriter(outputcorrmat2);
            BinaryWriter Wcc3 = new BinaryWriter(outputcorrmat12);
            // The same optional mean plus n SD threshold.
            if (checkBox2.Checked == true)
            {
                double[] cross_nonoise = to_tr.nonzeros(vectordt2);
                double mean_tr = cross_nonoise.Mean() + n_thresh * cross_nonoise.StandardDeviation();
                for (int i = 0; i < n * n; i++)
                    if (vectordt2[i] < mean_tr)
                        vectordt2[i] = 0;
            }

            // Symmetric value written first, then entries with a positive lag cleared for
            // CC_directed.
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    writerCCfile.Write((vectordt2[i + j * n].ToString() + '\t').Replace(",", "."));
                    Wcc.Write(vectordt2[i + j * n]);
                    if (vectordt_int[i + j * n] > 0)
                        vectordt2[i + j * n] = 0;
                    Wcc2.Write(vectordt_int[i + j * n]);
                    writerCCfile2.Write((vectordt2[i + j * n].ToString() + '\t').Replace(",", "."));
                    Wcc3.Write(vectordt2[i + j * n]);
                }
                writerCCfile.WriteLine();
                writerCCfile2.WriteLine();
            }
            writerCCfile.Close();
            Wcc.Close();
            writerCCfile2.Close();
            Wcc2.Close();
            Wcc3.Close();
            // On cancellation the end time box is left as it was.
            if (backgroundWorker1.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
            else
            {
                var timestr = DateTime.Now;
                updatetextbox(timestr.ToString(), textBox10);
            }
        }
        /// <summary>
        /// Drops the system move command (WM_SYSCOMMAND with SC_MOVE) and a left-button press on
        /// the title bar (WM_NCLBUTTONDOWN on HTCAPTION), so the window cannot be moved; every
        /// other message reaches the base form.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x112 && m.WParam.ToInt32() == 0xF010)
                return;
            if (m.Msg == 0xA1 && m.WParam.ToInt32() == 2) return;
            base.WndProc(ref m);
        }


        /// <summary>
        /// Opens, in the shell, the folder that holds the first experiment root, where
        /// Log_PC_CC.txt is written. Before that it sets address from the main window's textBox2
        /// and parses the parameter boxes.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            address = form.textBox2.Text;
            string current_path = Directory.GetParent(address).ToString();
            String setname = System.IO.Path.GetFileName(address);
            float thfactor = float.Parse(textBox7.Text);
            float WINDOW = float.Parse(textBox4.Text);
            float MFR = float.Parse(textBox2.Text);
            float n = float.Parse(textBox6.Text);
            float bin;
            try
            {
                bin = float.Parse(textBox5.Text);
            }
            catch
            {
                bin = 1000 / thfactor; //quanti ms sono una serie di spikes
            }

            String add_to_open = Directory.GetParent(form.experiments2[0]).ToString();
            Process.Start(add_to_open);
        }

        /// <summary>
        /// Shows the box for n, the standard-deviation multiplier, only while the threshold option
        /// is checked.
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
        /// Shows the shuffling inputs, surrogate count, jitter width and alpha, only while
        /// shuffling is checked.
        /// </summary>
        private void checkBox3_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox3.Checked == true)
            {
                textBox1.Visible = true; label2.Visible = true;
                textBox3.Visible = true; label5.Visible = true;
                textBox13.Visible = true; label19.Visible = true;
            }
            else
            {
                textBox1.Visible = false; label2.Visible = false;
                textBox3.Visible = false; label5.Visible = false;
                textBox13.Visible = false; label19.Visible = false;
            }
        }
        /// <summary>
        /// Shows the two tail-filter percentages only while the filter is checked.
        /// </summary>
        private void checkBox4_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox4.Checked == true)
            {
                textBox14.Visible = true;
                textBox9.Visible = true;
                label12.Visible = true;
                label15.Visible = true;

            }
            else
            {
                textBox14.Visible = false;
                textBox9.Visible = false;
                label12.Visible = false;
                label15.Visible = false;
            }
        }

        /// <summary>
        /// Disposes the designer's component container, if any, before the form itself.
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
        /// Builds the controls. Defaults parsed by DoWork: sampling frequency 10000, window 150.0,
        /// MFR 0.1, peak range 1, n 0, surrogates 100, jitter width 20, alpha 0.05, tail 25 and
        /// central window 50. The bin box starts empty, so the one-sample bin applies. The worker
        /// allows cancellation and is tied to DoWork and RunWorkerCompleted.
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
            this.checkBox4 = new System.Windows.Forms.CheckBox();
            this.textBox9 = new System.Windows.Forms.TextBox();
            this.textBox14 = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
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
            // checkBox4
            // 
            this.checkBox4.AutoSize = true;
            this.checkBox4.Location = new System.Drawing.Point(344, 122);
            this.checkBox4.Margin = new System.Windows.Forms.Padding(4);
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.Size = new System.Drawing.Size(171, 21);
            this.checkBox4.TabIndex = 134;
            this.checkBox4.Text = "Post filter for tail effect";
            this.checkBox4.UseVisualStyleBackColor = true;
            this.checkBox4.CheckedChanged += new System.EventHandler(this.checkBox4_CheckedChanged);
            // 
            // textBox9
            // 
            this.textBox9.Location = new System.Drawing.Point(734, 122);
            this.textBox9.Margin = new System.Windows.Forms.Padding(4);
            this.textBox9.Name = "textBox9";
            this.textBox9.Size = new System.Drawing.Size(167, 22);
            this.textBox9.TabIndex = 136;
            this.textBox9.Text = "50";
            this.textBox9.Visible = false;
            // 
            // textBox14
            // 
            this.textBox14.Location = new System.Drawing.Point(522, 122);
            this.textBox14.Margin = new System.Windows.Forms.Padding(4);
            this.textBox14.Name = "textBox14";
            this.textBox14.Size = new System.Drawing.Size(167, 22);
            this.textBox14.TabIndex = 135;
            this.textBox14.Text = "25";
            this.textBox14.Visible = false;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.label12.Location = new System.Drawing.Point(731, 96);
            this.label12.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(172, 17);
            this.label12.TabIndex = 138;
            this.label12.Text = "% window for recomputing";
            this.label12.Visible = false;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.label15.Location = new System.Drawing.Point(519, 96);
            this.label15.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(130, 17);
            this.label15.TabIndex = 137;
            this.label15.Text = "% window tail effect";
            this.label15.Visible = false;
            // 
            // CC_time_domain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightSkyBlue;
            this.ClientSize = new System.Drawing.Size(1479, 864);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.textBox9);
            this.Controls.Add(this.textBox14);
            this.Controls.Add(this.checkBox4);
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
            this.Name = "CC_time_domain";
            this.Text = "CC_time_domain";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CC_time_domain_FormClosed);
            this.Load += new System.EventHandler(this.CC_time_domain_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Thresholded CM option: applies the mean plus n SD cut to the matrices.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        /// <summary>
        /// Sampling frequency in Hz.
        /// </summary>
        private System.Windows.Forms.TextBox textBox7;
        /// <summary>
        /// Bin size in ms; empty means one sample.
        /// </summary>
        private System.Windows.Forms.TextBox textBox5;
        /// <summary>
        /// Correlation window in ms, turned into L bins.
        /// </summary>
        private System.Windows.Forms.TextBox textBox4;
        /// <summary>
        /// Minimum mean firing rate in spikes/s, below which an electrode is silent; distinct from
        /// the main window's textBox2.
        /// </summary>
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label13;
        /// <summary>
        /// End time, set each time a compute method finishes a folder.
        /// </summary>
        private System.Windows.Forms.TextBox textBox10;
        private System.Windows.Forms.Label label11;
        /// <summary>
        /// Start time of the run.
        /// </summary>
        private System.Windows.Forms.TextBox textBox8;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Runs DoWork off the UI thread; cancellation is polled through CancellationPending.
        /// </summary>
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.Label Totalexp;
        private System.Windows.Forms.Label procsingleexp;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Overall percentage over all sets, beside progressBar3.
        /// </summary>
        public System.Windows.Forms.TextBox perc3;
        private System.Windows.Forms.ProgressBar progressBar3;
        private System.Windows.Forms.Button button2;
        /// <summary>
        /// Progress within a set: the outer electrode loop, or the finished folders when shuffling.
        /// </summary>
        public System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Percentage beside progressBar1.
        /// </summary>
        public System.Windows.Forms.TextBox perc;
        private System.Windows.Forms.Label label17;
        /// <summary>
        /// n, the standard-deviation multiplier of the threshold.
        /// </summary>
        private System.Windows.Forms.TextBox textBox12;
        private System.Windows.Forms.Label label6;
        /// <summary>
        /// Peak search range in ms.
        /// </summary>
        private System.Windows.Forms.TextBox textBox6;
        /// <summary>
        /// Correlograms option: writes each pair's 2L + 1 values to the r*.txt files.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label label19;
        /// <summary>
        /// Significance level alpha for the surrogate p-values.
        /// </summary>
        private System.Windows.Forms.TextBox textBox13;
        private System.Windows.Forms.Label label18;
        /// <summary>
        /// Surrogate generation percentage.
        /// </summary>
        private System.Windows.Forms.TextBox textBox11;
        private System.Windows.Forms.Label label16;
        /// <summary>
        /// Surrogate generation progress.
        /// </summary>
        private System.Windows.Forms.ProgressBar progressBar4;
        private System.Windows.Forms.Label label5;
        /// <summary>
        /// Jitter width in ms for the surrogates.
        /// </summary>
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Number of surrogates; distinct from the main window's textBox1.
        /// </summary>
        private System.Windows.Forms.TextBox textBox1;
        /// <summary>
        /// Shuffling option: generate surrogates and mask entries by p-value.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBox3;
        /// <summary>
        /// Tail-filter option, used by compute_cross_time_2 and _3.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBox4;
        /// <summary>
        /// Central re-search window half-width, as a percentage of L.
        /// </summary>
        private System.Windows.Forms.TextBox textBox9;
        /// <summary>
        /// Tail width, as a percentage of L.
        /// </summary>
        private System.Windows.Forms.TextBox textBox14;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label15;
    }
}
