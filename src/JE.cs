/*
 * Computes, for each recording set under the experiment folders listed in the object held in the
 * form field, one channels-by-channels matrix of joint entropy and writes it to JE.txt. Each set's
 * per-electrode spike files are loaded into a 0/1 activity matrix, and channels below a minimum
 * firing rate are dropped. The rest are summed into bins, and each ordered pair of kept channels
 * gets the Shannon entropy of its histogram of delays, counted in bins, from a spike on one
 * channel to the next spike on the other. COMPUTE checks state held by that object, locks the
 * inputs and starts the background worker. DoWork does all file and math work and pushes progress
 * to the controls through the Invoke helpers. The completed handler then shows the end time and
 * the results button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using MathNet.Numerics.LinearAlgebra.Double;
using LibraryRalmetec;

namespace ToolConnect
{
    public class JE : Form
    {
        /// <summary>
        /// DoWork sets this to each set folder in turn, so after a run it holds the last set
        /// processed; the log and the results button read it.
        /// </summary>
        string address;

        private Label label12;
        private Label label11;
        private TextBox END_TIME;
        private TextBox START_TIME;
        private Label label3;
        private Label label2;
        private TextBox textBox3;
        private TextBox textBox2;
        private Button button2;
        private Label label6;
        private Label label14;
        private Label label10;
        public TextBox perc;
        private ProgressBar progressBar1;
        private Button button1;
        private BackgroundWorker backgroundWorker1;
        private Label label7;
        private TextBox textBox1;
        private Label label1;
        private TextBox textBox4;
        private Label experiments_progress;
        public TextBox perc2;
        private ProgressBar progressBar2;
        private Label experiments_label;
        public Form_main form = new Form_main();
        /// <summary>
        /// These loop counters are fields, not locals, and DoWork overwrites them on every run.
        /// </summary>
        int num_exp = 0;
        int num_set = 0;      
        /// <summary>
        /// DoWork adds to this total in its first pass; the second progress bar divides the
        /// finished-set count by it.
        /// </summary>
        int total_number_of_experimental_set = 0;

        private IContainer components = null;

        /// <summary>
        /// These delegate types match the four helpers below, so each helper can wrap itself for
        /// Invoke.
        /// </summary>
        public delegate void updateprogressbar(int step, ProgressBar progressbar);
        public delegate void updateTextbox(string str, TextBox textbox);
        public delegate void uplabel(Label lab, bool state);
        public delegate void upbutton(Button button, bool state);


        /// <summary>
        /// When called from the worker thread, Invoke runs this same method again on the UI thread
        /// and blocks the worker until it returns. On the UI thread it sets Visible directly.
        /// </summary>
        private void upLabel(Label lab, bool state)
        {

            if (InvokeRequired)
            {
                Invoke(new uplabel(upLabel), new object[] {lab, state});

            }
            else
                lab.Visible = state;
        }

        /// <summary>
        /// Same marshalling pattern as upLabel, applied to a button's visibility.
        /// </summary>
        private void upButton(Button button, bool state)
        {

            if (InvokeRequired)
            {
                Invoke(new upbutton(upButton), new object[] {button, state});

            }
            else
                button.Visible = state;
        }

        /// <summary>
        /// Same marshalling pattern, setting a text box's text.
        /// </summary>
        private void updatetextbox(string newText, TextBox textbox)
        {

            if (InvokeRequired)
            {
                Invoke(new updateTextbox(updatetextbox), new object[] {newText, textbox});

            }
            else
                textbox.Text = newText;
        }

        /// <summary>
        /// Same marshalling pattern, setting a progress bar value; DoWork only passes floored
        /// percentages from 0 to 100.
        /// </summary>
        private void updateProgressbar(int step, ProgressBar progressbar)
        {
            if (InvokeRequired)
            {
                Invoke(new updateprogressbar(updateProgressbar),
                    new object[] {step, progressbar});

            }
            else
                progressbar.Value = step;

        }

        public JE()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Re-applies a layout on the object in the form field, chosen by its flag: 0 or 3 fill the
        /// window, 1 tiles vertically, 2 tiles horizontally, and any other value does nothing.
        /// </summary>
        private void JE_Load(object sender, EventArgs e)
        {
            if (form.flag == 0 || form.flag == 3)
            {

                form.fullWindowToolStripMenuItem_CheckedChanged(form, e);
            }
            else
            {
                if (form.flag == 1)
                {

                    form.tileVerticallyToolStripMenuItem_Click(form, e);
                }
                else
                {
                    if (form.flag == 2)
                    {

                        form.tileHorizzontallyToolStripMenuItem_Click(form, e);
                    }
                }
            }
        }

        private void JE_FormClosed(object sender, FormClosedEventArgs e)
        {

            // CancelAsync only sets a flag; DoWork checks it once per channel pair and stops at
            // the next check.
            if (backgroundWorker1.IsBusy)
                backgroundWorker1.CancelAsync();
            Dispose();

            // After this form is disposed, the same flag-driven layout choice as on load is run
            // again, and that object is then activated.
            if (form.flag == 0 || form.flag == 3)
            {
                form.fullWindowToolStripMenuItem_CheckedChanged(form, e);
            }
            else
            {
                if (form.flag == 1)
                {
                    form.tileVerticallyToolStripMenuItem_Click(form, e);
                }
                else
                {
                    if (form.flag == 2)
                    {
                        form.tileHorizzontallyToolStripMenuItem_Click(form, e);
                    }
                }
            }
            form.Activate();

        }
        private void button1_Click(object sender, EventArgs e)
        {
            // The object's textBox1 must be non-empty and its textBox2 must hold text; otherwise
            // one of the warnings below is shown, chosen by correct_folder_selected, and nothing
            // starts.
            if(form.textBox1.Text!="")
            { 
            if (form.textBox2.Text == "")
            {
                if (form.correct_folder_selected == 1)
                {
                    MessageBox.Show(
                  @"Select at Least two electrodes in the interface on the bottom left",
                  @"Electrodes Selection Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                }
                else
                {
                    MessageBox.Show(
                   @"Select a folder containing the recording data in the correct format",
                   @"Folder Selection Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    
                }
                return;
            }

            // A correct_folder_selected value of 2 only asks for confirmation; Cancel aborts, and
            // OK continues like any other value.
            if (form.correct_folder_selected == 2)
            {
                if (MessageBox.Show(@"The experimental Set-Up is Unknown, do you want to proceed?",
                    @"Experimental set-up Unknown", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                    return;
            }

                // All parameter boxes are disabled and the progress widgets shown before the
                // worker starts, so the values DoWork parses stay fixed during the run.
                if (!backgroundWorker1.IsBusy)
                {
                    SuspendLayout();
                    perc.Visible = true;
                    label10.Visible = true;
                    progressBar1.Visible = true;
                    button1.Visible = false;
                    label10.Visible = true;
                    label2.Enabled = false;
                    label3.Enabled = false;
                    label6.Visible = true;
                    textBox2.Enabled = false;
                    textBox3.Enabled = false;
                    START_TIME.Enabled = false;
                    END_TIME.Enabled = false;
                    perc.Enabled = false;
                    START_TIME.Visible = true;
                    END_TIME.Visible = true;
                    label12.Visible = true;
                    label11.Visible = true;
                    label7.Enabled = false;
                    label1.Enabled = false;
                    progressBar2.Visible = true;
                    perc2.Visible = true;
                    perc2.Enabled = false;
                    experiments_label.Visible = true;
                    experiments_progress.Visible = true;
                    textBox4.Enabled = false;
                    label11.Enabled = false;
                    label12.Enabled = false;
                    END_TIME.Enabled = false;
                    START_TIME.Enabled = false;
                    DateTime S = DateTime.Now;
                    START_TIME.Text = S.ToString();
                    ResumeLayout();

                    backgroundWorker1.RunWorkerAsync();
                }
            }
            else
                
                MessageBox.Show(@"You must choose a folder data: use Open Files from the menu", @"Folder Selection Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }


       


        /// <summary>
        /// Any parse or file error thrown here ends the run, and the completed handler shows its
        /// message.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // The channel count comes from the object's textBox4, not from the number of files.
            // Only the first channels sorted files are read, and if a set has fewer files,
            // indexing el1 throws.
            int channels = int.Parse(form.textBox4.Text);
            address = form.textBox2.Text;
            // Bin width in ms; if textBox3 does not parse, it falls back to one sample period. For
            // example, at 10000 Hz that is 0.1 ms, which makes k1 = 1 below.
            double frequency_recording = double.Parse(textBox2.Text);
            double[] firing_rate_per_electrode = new double[channels];
            double minimum_mean_firing_rate = double.Parse(textBox1.Text);
            double bin_selected;
            try
            {
                bin_selected = double.Parse(textBox3.Text);
            }
            catch
            {
                bin_selected = 1000 / frequency_recording;
            }
            int k = 0;
            // The first pass only counts sets, one subfolder of the first directory inside each
            // experiment folder, so the overall progress bar has a denominator. Which directory
            // counts as first is the order GetDirectories returns.
            for (num_exp = 0; num_exp < form.number_experiments; num_exp++)
            {
                string add_exp = form.experiments2[num_exp];
                string add_exp1 = Directory.GetDirectories(add_exp)[0];
                string[] experiments = Directory.GetDirectories(add_exp1);
                total_number_of_experimental_set = experiments.Length + total_number_of_experimental_set;

            }

            for (num_exp = 0; num_exp < form.number_experiments; num_exp++)
            {
                string add_exp = form.experiments2[num_exp];
                string add_exp1 = Directory.GetDirectories(add_exp)[0];
                string[] experiments = Directory.GetDirectories(add_exp1);
                int numero_righe = experiments.Length;


                for (num_set = 0; num_set < numero_righe; num_set++)
                {


                    address = experiments[num_set];
                    int Columns;
                    int Rows;
                    string[] el = Directory.GetFiles(address);
                    string[] el1 = new string[el.Length];
                    int [] elnum = new int[el1.Length];
                // The electrode number is the text after the last underscore, without extension:
                // "rec_12.txt" gives "12", then 12. A name without a number there makes int.Parse
                // throw.
                for (int q = 0; q < el1.Length; q++) elnum[q] = (int.Parse((Path.GetFileNameWithoutExtension(el[q].Substring(el[q].LastIndexOf("_") + 1)))));
                Array.Sort(elnum);
                id_el = elnum;
                    add_on_function f = new add_on_function();
                    
                    // el1 is rebuilt in ascending electrode order. If the helper reports -1 for a
                    // number, the unsorted file at the same index is kept instead.
                    for (int all = 0; all < el1.Length; all++)
                    {
                       int position = f.electrode_find_file_position(el, elnum[all].ToString());
                       if (position == -1)
                           el1[all] = el[all];
                       else
                       el1[all] = el[position];
                    }

                    // Only the first sorted file's header is read. Its first value is taken as the
                    // recording length in samples for every file in the set, and "txt" anywhere in
                    // its path selects the text format for all of them.
                    FileStream f_in = new FileStream(el1[0], FileMode.Open);
                    string extension = "";
                    if (el1[0].Contains("txt"))
                        extension = "text";
                    else
                        extension = "bin";
                    // The using statement covers the whole if/else, and disposing the reader also
                    // closes the stream.
                    using (f_in)
                    if (extension == "text")
                    {

                        StreamReader str_R = new StreamReader(f_in);
                       Rows = el1.Length;
                        Columns = int.Parse(str_R.ReadLine());

                        str_R.Dispose();

                    }
                    else
                    {
                        BinaryReader bin = new BinaryReader(f_in);
                       Rows = el1.Length;
                        Columns = bin.ReadInt32();
                        bin.Dispose();
                    }

                    // Rows are channel slots in sorted order, and columns are sample positions.
                    SparseMatrix ActivityMatrix = new SparseMatrix(channels, Columns);

                    int i = 0;

                    // Each file repeats the header: a length, which is skipped, then the spike
                    // count, then that many spike sample numbers, one per line or as 32-bit ints.
                    for (int element = 0; element < channels; element++)
                    {
                        using (FileStream file_In = new FileStream(el1[element], FileMode.Open))
                        if (extension == "text")
                        {

                        StreamReader str_ = new StreamReader(file_In);
                        str_.ReadLine();
                            int totspikes = int.Parse(str_.ReadLine());
                            int[] peakspikestrain = new int[totspikes];


                            for (int j = 0; j < totspikes; j++)
                            {
                                peakspikestrain[j] = int.Parse(str_.ReadLine());
                            }
                        file_In.Close();
                            str_.Dispose();

                            for (int M = 0; M < totspikes; M++)
                            {
                                // Spike sample numbers are treated as 1-based, so a value of 0 or
                                // one above Columns throws.
                                ActivityMatrix[i, peakspikestrain[M] - 1] = 1;

                            }

                        // Spikes per second: for example, 500 spikes over 100000 samples at 10000
                        // Hz (10 s) gives 50.
                        firing_rate_per_electrode[element] = totspikes / (Columns / frequency_recording);
                        i++;
                    }

                        else
                        {
                            BinaryReader Binary_In = new BinaryReader(file_In);
                            Binary_In.ReadInt32();

                            int totspikes = Binary_In.ReadInt32();
                            int[] peakspikestrain = new int[totspikes];


                            for (int j = 0; j < totspikes; j++)
                            {
                                peakspikestrain[j] = Binary_In.ReadInt32();
                            }
                            file_In.Close();
                            Binary_In.Dispose();

                            for (int M = 0; M < totspikes; M++)
                            {
                                ActivityMatrix[i, peakspikestrain[M] - 1] = 1;

                            }

                            firing_rate_per_electrode[element] = totspikes / (Columns / frequency_recording);
                            i++;
                        }
                }
                    int count = 0;
                    for (int all = 0; all < channels; all++)
                    {
                        if (
                            firing_rate_per_electrode[all] >= minimum_mean_firing_rate)
                       
                        count++;
                    }

                    // Channels whose rate equals the threshold count as selected; indices are
                    // stored in ascending order.
                    int[] channelsselected =
                        new int[count];
                    int[] channels_not_selected = new int[channels - count];
                    int ind1 = 0;
                    int ind2 = 0;
                    for (int l = 0; l < channels; l++)
                    { if (firing_rate_per_electrode[l] >= minimum_mean_firing_rate)
                        {

                            channelsselected[ind1] = l;
                            ind1++;
                        }
                        else
                        {


                            channels_not_selected[ind2] = l;
                            ind2++;
                        }
                    }

                SparseMatrix ActivityMatrix_2;

                // Samples per bin. The decimal casts keep 0.3 ms × 10000 Hz / 1000 at exactly 3
                // before truncation.
                int k1 = (int)Math.Truncate((decimal)bin_selected * (decimal)frequency_recording / 1000);
                // Samples left over after the last full bin are dropped: for example, 1000 samples
                // with k1 = 3 give 333 bins, and the last sample is ignored.
                int apply_bin = (int)Math.Truncate((double)Columns / k1);
                ActivityMatrix_2 = new SparseMatrix(channels, apply_bin);

                // Rows of unselected channels stay all zero in the binned matrix.
                for (int all = 0; all < channels; all++)
                    {
                        if (f.contains(channelsselected, all))
                        {

                            for (int y = 0; y < apply_bin; y++)
                            {
                                double somma1 = 0;
                                // A bin holds its number of spikes, so it can exceed 1; later code
                                // only tests it against zero.
                                for (int y1 = y * k1; y1 < (y * k1 + k1); y1++)
                                    somma1 = somma1 + ActivityMatrix[all, y1];
                                ActivityMatrix_2[all, y] = somma1;

                        }
                    }
                    }

                    string je_folder;
                   try
                   {
                        // The folder name keeps the first three characters of the bin text, e.g.
                        // "JE10000Hz-0.3msec". A shorter text such as "1" makes Substring throw,
                        // and the catch then uses the whole text.
                        je_folder = address + "/JE"+frequency_recording.ToString()+@"Hz-"+(bin_selected.ToString()).Substring(0,3)+@"msec";
                   }
                   catch 
                   {
                       je_folder = address + "/JE" + frequency_recording.ToString() + @"Hz-" + bin_selected.ToString() + @"msec";
                   }
                    Directory.CreateDirectory(je_folder);



                    add_on_function z = new add_on_function();

                    double[] cc;
                    // Flat buffer written row by row to JE.txt: file row r holds cells r*channels
                    // through r*channels+channels-1. Diagonal pairs are never assigned and stay 0.
                    cc = new double[channels * channels ];

                    double ShannonEntropy = 0;
                    int n = 0;

                   // Maximum delay in bins, read from this form's textBox4. The histogram has dec
                   // slots, but only slots 0 to dec-2 can be filled.
                   int dec = int.Parse(textBox4.Text);
                    int[] wri = new int[dec];
                    int[] indici1 = new int[2];
                    int[] dim1 = {channels,channels};

                    for (int pair_index = 0; pair_index < channels*channels; pair_index++)
                    {
                        if (backgroundWorker1.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        // The linear pair index is passed to ind2sub as pair_index + 1, not pair_index.
                        // The two results are then used as channel rows of ActivityMatrix_2.
                        indici1 = z.ind2sub(dim1, pair_index + 1);
                        int i2 = indici1[0];
                        int j2 = indici1[1];
                        // A pair with either channel below the firing threshold gets +Infinity,
                        // which is written as "Inf".
                        if (z.contains(channelsselected, j2) && z.contains(channelsselected, i2))
                        {
                            ShannonEntropy = 0;
                            n = 0;


                                if (j2 != i2)
                                {
                                for (int wait_bin = 0; wait_bin < dec; wait_bin++) wri[wait_bin] = 0;
                                        for (int lv = 0; lv < apply_bin; lv++)
                                    {

                                        if (ActivityMatrix_2[j2, lv] != 0)
                                        {
                                            int lv1 = lv;
                                            int lv3 = 0;
                                            // The delay is the number of consecutive zero bins on
                                            // channel i2, starting at the bin where j2 fired. With
                                            // dec = 10, j2 active at bin 5 and i2 first nonzero at
                                            // bin 7 gives lv3 = 2; a spike on i2 in the same bin
                                            // gives 0.
                                            while ((lv1) < apply_bin && ActivityMatrix_2[i2, lv1] == 0 && (lv3)<dec-1)
                                            {
                                                lv3++;
                                                lv1++;
                                            }
                                            // A run that reaches dec-1 bins without a spike on i2
                                            // is not counted. A run cut short by the end of the
                                            // bins is counted at the length it reached.
                                            if (lv3 != dec - 1)
                                            {
                                                wri[lv3]++;
                                                n++;
                                            }

                                        }
                                    }



                                for (int pc = 0; pc < dec; pc++)
                                {                                                                                                      

                                    // H = -Σ p·log2 p with p = wri/n. For example, wri = {2, 2}
                                    // with n = 4 gives 1 bit. When n is 0 every slot is zero, so H
                                    // stays 0.
                                    if (wri[pc] != 0)
                                        ShannonEntropy = ShannonEntropy - (double)wri[pc] / n *
                                                         Math.Log((double)wri[pc] / n, 2);
                                }

                                cc[pair_index] = ShannonEntropy;
                                }
                            }
                            else
                            {
                            cc[pair_index] = double.PositiveInfinity;
                        }






                        try
                        {
                            // Per-set progress over all channels² ordered pairs, floored to a
                            // whole percent.
                            double percentage = ((double)(pair_index + 1) / ((double)channels * channels)) * 100;
                            int perc = (int)Math.Floor(percentage);
                            updateProgressbar(perc, progressBar1);
                            updatetextbox(perc + "%", this.perc);
                        }
                        catch
                        {
                            // If a progress update throws, the run ends only when cancellation was
                            // requested; otherwise the error is ignored and the loop continues.
                            if (backgroundWorker1.CancellationPending)
                            {
                                e.Cancel = true;
                                return;
                            }
                        }

                    }

                    // The JE subfolder is created inside the set folder. Cells are tab-separated,
                    // and each row also ends with a tab.
                    FileStream g = new FileStream(je_folder + "\\JE.txt", FileMode.Create);
                    StreamWriter w = new StreamWriter(g);
                    for (int jk = 0; jk < channels; jk++)
                    {
                        for (int cell = jk * channels; cell < jk * channels + channels; cell++)
                        {                          
                            if (cc[cell] == double.PositiveInfinity)
                                w.Write("Inf" + '\t');
                            else
                            w.Write((cc[cell].ToString() + '\t').Replace(",", "."));
                        }
                        w.WriteLine();
                    }
                    w.Dispose();
                    g.Close();

                    // Sets finished across all experiments, used as the numerator for
                    // progressBar2.
                    k = k + 1;
                    try
                    {
                        double percentage = ((double)k / total_number_of_experimental_set) * 100;
                        int perc = (int)Math.Floor(percentage);
                        updateProgressbar(perc, progressBar2);
                        // The bar takes the floored value, but the text shows the unrounded
                        // percentage.
                        updatetextbox(percentage.ToString() + "%", perc2);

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

           
            // One log for the whole run, written next to the first experiment folder after every
            // set is done.
            string log_folder = Directory.GetParent(form.experiments2[0]).ToString();
            Directory.CreateDirectory(log_folder);
            FileStream f1 = new FileStream(log_folder + @"\Log_JE.txt", FileMode.Create);
            StreamWriter w1 = new StreamWriter(f1);
            w1.WriteLine("Parameters used in the correlation analysis");
            w1.WriteLine();
            try
            {
                // Same three-character truncation as the JE folder name, with the same fallback to
                // the full text.
                w1.WriteLine("Bin size (ms)" + '\t'+'\t'+'\t'+'\t'+ bin_selected.ToString().Substring(0, 3));
            }
            catch
            {
                w1.WriteLine("Bin size (ms)" + '\t'+'\t'+'\t'+'\t'+ bin_selected.ToString());
            }
        
            w1.WriteLine("Sampling Frequency (Hz)" + '\t'+'\t'+'\t' + frequency_recording.ToString());
            w1.WriteLine("minimum mean firing rate (spike/s)" + '\t' + minimum_mean_firing_rate.ToString());
            // This is the last set processed, not every set.
            w1.WriteLine("peak_train_folder"+'\t'+'\t'+'\t' + address);
            w1.WriteLine("Electrodes Selected"+'\n');
            // id_el holds the sorted electrode numbers of the last set processed.
            for (int nt = 0; nt < id_el.Length; nt++)
            {
                w1.WriteLine(id_el[nt].ToString()+'\n');
            }
            w1.Dispose();
            f1.Close();
        }


        /// <summary>
        /// Drops two specific window messages, matched by message code and parameter, before the
        /// base handler sees them; every other message passes through unchanged.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x0112 && m.WParam.ToInt32() == 0xF010)
                return;
            if (m.Msg == 0x00A1 && m.WParam.ToInt32() == 2)
                return;
            base.WndProc(ref m);
        }


        /// <summary>
        /// This handler also runs after cancellation or an exception in DoWork: the end time is
        /// shown then too, but "Work Finished!" and the results button only after a whole run.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker was started from the UI thread, so this handler runs there and the
            // helpers set the controls directly.
            DateTime E = DateTime.Now;
            updatetextbox(E.ToString(), END_TIME);
            upLabel(label6, false);
            if (e.Error != null)
                MessageBox.Show("Joint entropy could not be computed: " + e.Error.Message, "JE Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            if (e.Error != null || e.Cancelled)
                return;
            upLabel(label14, true);
            upButton(button2, true);
        }

        private void JE_Resize(object sender, EventArgs e)
        {
            ResumeLayout();
        }

        /// <summary>
        /// Only the last line has an effect: it opens the folder above the first experiment folder,
        /// where Log_JE.txt is written. The per-set JE folders lie further down that tree.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            string dir_folder = Directory.GetParent(address).ToString();
            string folder = Path.GetFileName(address);

            float fre = float.Parse(textBox2.Text);
            float t_bin;
            try
            {
                t_bin = float.Parse(textBox3.Text);
            }
            catch
            {
                t_bin = 1000 / fre;
            }

            t_bin = (float)Math.Round(t_bin, 3);
            string f = Directory.GetParent(form.experiments2[0]).ToString();
            Process.Start(f);
        }

        /// <summary>
        /// Filled by DoWork for each set and read after the loops when the log is written.
        /// </summary>
        int[] id_el;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The defaults are 10000 Hz, 0.3 ms bins, 0.1 spikes/s and a 10-bin delay range, which
        /// together give k1 = 3. The worker is set to accept cancellation, which the close handler
        /// relies on.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(JE));
            this.label12 = new Label();
            this.label11 = new Label();
            this.END_TIME = new TextBox();
            this.START_TIME = new TextBox();
            this.label3 = new Label();
            this.label2 = new Label();
            this.textBox3 = new TextBox();
            this.textBox2 = new TextBox();
            this.button2 = new Button();
            this.label6 = new Label();
            this.label14 = new Label();
            this.label10 = new Label();
            this.perc = new TextBox();
            this.progressBar1 = new ProgressBar();
            this.button1 = new Button();
            this.backgroundWorker1 = new BackgroundWorker();
            this.label7 = new Label();
            this.textBox1 = new TextBox();
            this.label1 = new Label();
            this.textBox4 = new TextBox();
            this.experiments_progress = new Label();
            this.perc2 = new TextBox();
            this.progressBar2 = new ProgressBar();
            this.experiments_label = new Label();
            this.SuspendLayout();
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.BackColor = SystemColors.ControlLightLight;
            this.label12.Location = new Point(11, 514);
            this.label12.Margin = new Padding(4, 0, 4, 0);
            this.label12.Name = "label12";
            this.label12.Size = new Size(67, 17);
            this.label12.TabIndex = 104;
            this.label12.Text = "End time ";
            this.label12.Visible = false;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.BackColor = SystemColors.ControlLightLight;
            this.label11.Location = new Point(11, 423);
            this.label11.Margin = new Padding(4, 0, 4, 0);
            this.label11.Name = "label11";
            this.label11.Size = new Size(171, 17);
            this.label11.TabIndex = 103;
            this.label11.Text = "Start time of the Algorithm";
            this.label11.Visible = false;
            // 
            // END_TIME
            // 
            this.END_TIME.Location = new Point(12, 545);
            this.END_TIME.Margin = new Padding(4);
            this.END_TIME.Name = "END_TIME";
            this.END_TIME.Size = new Size(167, 22);
            this.END_TIME.TabIndex = 102;
            this.END_TIME.Visible = false;
            // 
            // START_TIME
            // 
            this.START_TIME.Location = new Point(15, 455);
            this.START_TIME.Margin = new Padding(4);
            this.START_TIME.Name = "START_TIME";
            this.START_TIME.Size = new Size(168, 22);
            this.START_TIME.TabIndex = 101;
            this.START_TIME.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = SystemColors.ControlLightLight;
            this.label3.Location = new Point(12, 28);
            this.label3.Name = "label3";
            this.label3.Size = new Size(168, 17);
            this.label3.TabIndex = 100;
            this.label3.Text = "Frequency Sampling (Hz)";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = SystemColors.ControlLightLight;
            this.label2.Location = new Point(12, 94);
            this.label2.Name = "label2";
            this.label2.Size = new Size(60, 17);
            this.label2.TabIndex = 99;
            this.label2.Text = "Bin (ms)";
            // 
            // textBox3
            // 
            this.textBox3.Location = new Point(15, 114);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new Size(165, 22);
            this.textBox3.TabIndex = 98;
            this.textBox3.Text = "0.3";
            // 
            // textBox2
            // 
            this.textBox2.Location = new Point(12, 48);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new Size(168, 22);
            this.textBox2.TabIndex = 97;
            this.textBox2.Text = "10000";
            // 
            // button2
            // 
            this.button2.BackColor = SystemColors.ButtonFace;
            this.button2.DialogResult = DialogResult.Cancel;
            this.button2.Location = new Point(865, 300);
            this.button2.Margin = new Padding(4);
            this.button2.Name = "button2";
            this.button2.Size = new Size(157, 25);
            this.button2.TabIndex = 110;
            this.button2.Text = "Open Results";
            this.button2.UseVisualStyleBackColor = false;
            this.button2.Visible = false;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = Color.SaddleBrown;
            this.label6.Location = new Point(849, 164);
            this.label6.Margin = new Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new Size(195, 17);
            this.label6.TabIndex = 109;
            this.label6.Text = "Processing Single Experiment";
            this.label6.Visible = false;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.BackColor = Color.Yellow;
            this.label14.ForeColor = Color.Red;
            this.label14.Location = new Point(899, 251);
            this.label14.Margin = new Padding(4, 0, 4, 0);
            this.label14.Name = "label14";
            this.label14.Size = new Size(101, 17);
            this.label14.TabIndex = 108;
            this.label14.Text = "Work Finished!";
            this.label14.Visible = false;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.BackColor = Color.Orchid;
            this.label10.Location = new Point(1401, 166);
            this.label10.Margin = new Padding(4, 0, 4, 0);
            this.label10.Name = "label10";
            this.label10.Size = new Size(65, 17);
            this.label10.TabIndex = 107;
            this.label10.Text = "Progress";
            this.label10.Visible = false;
            // 
            // perc
            // 
            this.perc.Location = new Point(1402, 196);
            this.perc.Margin = new Padding(3, 2, 3, 2);
            this.perc.Name = "perc";
            this.perc.Size = new Size(64, 22);
            this.perc.TabIndex = 106;
            this.perc.Visible = false;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new Point(520, 196);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(816, 22);
            this.progressBar1.TabIndex = 105;
            this.progressBar1.Visible = false;
            // 
            // button1
            // 
            this.button1.BackColor = SystemColors.ButtonFace;
            this.button1.DialogResult = DialogResult.Cancel;
            this.button1.Location = new Point(15, 345);
            this.button1.Margin = new Padding(4);
            this.button1.Name = "button1";
            this.button1.Size = new Size(169, 41);
            this.button1.TabIndex = 111;
            this.button1.Text = "COMPUTE";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = SystemColors.ButtonHighlight;
            this.label7.Location = new Point(12, 164);
            this.label7.Margin = new Padding(4, 0, 4, 0);
            this.label7.Name = "label7";
            this.label7.Size = new Size(229, 17);
            this.label7.TabIndex = 113;
            this.label7.Text = "Minimum Mean Firing Rate(spike/s)";
            // 
            // textBox1
            // 
            this.textBox1.Location = new Point(15, 196);
            this.textBox1.Margin = new Padding(4);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(168, 22);
            this.textBox1.TabIndex = 112;
            this.textBox1.Text = "0.1";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = SystemColors.ButtonHighlight;
            this.label1.Location = new Point(13, 251);
            this.label1.Margin = new Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(237, 17);
            this.label1.TabIndex = 115;
            this.label1.Text = "Max range to search for the cISI(bin)";
            // 
            // textBox4
            // 
            this.textBox4.Location = new Point(16, 283);
            this.textBox4.Margin = new Padding(4);
            this.textBox4.Name = "textBox4";
            this.textBox4.Size = new Size(168, 22);
            this.textBox4.TabIndex = 114;
            this.textBox4.Text = "10";
            // 
            // experiments_progress
            // 
            this.experiments_progress.AutoSize = true;
            this.experiments_progress.BackColor = Color.Orchid;
            this.experiments_progress.Location = new Point(1403, 388);
            this.experiments_progress.Margin = new Padding(4, 0, 4, 0);
            this.experiments_progress.Name = "experiments_progress";
            this.experiments_progress.Size = new Size(65, 17);
            this.experiments_progress.TabIndex = 119;
            this.experiments_progress.Text = "Progress";
            this.experiments_progress.Visible = false;
            // 
            // perc2
            // 
            this.perc2.Location = new Point(1404, 418);
            this.perc2.Margin = new Padding(3, 2, 3, 2);
            this.perc2.Name = "perc2";
            this.perc2.Size = new Size(64, 22);
            this.perc2.TabIndex = 118;
            this.perc2.Visible = false;
            // 
            // progressBar2
            // 
            this.progressBar2.Location = new Point(520, 418);
            this.progressBar2.Name = "progressBar2";
            this.progressBar2.Size = new Size(816, 22);
            this.progressBar2.TabIndex = 117;
            this.progressBar2.Visible = false;
            // 
            // experiments_label
            // 
            this.experiments_label.AutoSize = true;
            this.experiments_label.BackColor = Color.SaddleBrown;
            this.experiments_label.Location = new Point(886, 378);
            this.experiments_label.Margin = new Padding(4, 0, 4, 0);
            this.experiments_label.Name = "experiments_label";
            this.experiments_label.Size = new Size(124, 17);
            this.experiments_label.TabIndex = 116;
            this.experiments_label.Text = "Total experiments ";
            this.experiments_label.Visible = false;
            // 
            // JE
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.LightSkyBlue;
            this.ClientSize = new Size(1543, 723);
            this.Controls.Add(this.experiments_progress);
            this.Controls.Add(this.perc2);
            this.Controls.Add(this.progressBar2);
            this.Controls.Add(this.experiments_label);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox4);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.perc);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.END_TIME);
            this.Controls.Add(this.START_TIME);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.textBox2);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "JE";
            this.Text = "JE";
            this.FormClosed += new FormClosedEventHandler(this.JE_FormClosed);
            this.Load += new EventHandler(this.JE_Load);
            this.Resize += new EventHandler(this.JE_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
