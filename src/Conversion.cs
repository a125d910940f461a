/*
 * Converts spike-train .mat files under a chosen root folder into per-channel .bin files in a
 * sibling tree whose root name gains "_bin". On load the form starts its BackgroundWorker. DoWork
 * walks every experiment folder, takes the first sorted subfolder and calls conversion once per
 * phase folder inside it. conversion picks one of three layouts from the variable count of the
 * first file or from the number of files. Each output file holds an int32 sample count, an int32
 * spike count, the spike positions as int32 and a trailing 0, and when several inputs feed one
 * file its header is overwritten with totals after the last one. Progress reaches the bar and text
 * box through Invoke, and the shared field flag, set when a branch finishes, decides which message
 * appears when the worker completes and closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using csmatio;
using csmatio.io;
using csmatio.types;
using HDF5DotNet;
using MathNet.Numerics.LinearAlgebra;
using System.Globalization;

namespace ToolConnect
{
    public partial class Conversion : Form
    {
        #region Inization

        /// <summary>
        /// Progress counter shared by every call to conversion and by the parallel channel workers.
        /// It is only incremented under lock(this), and the single-file cell branch resets it to 0
        /// so that its percentage counts the channels of one file.
        /// </summary>
        int step = 0;
        /// <summary>
        /// Supplies the root folder path (namefile_check) and receives flag_conv = 1 when the form
        /// closes after a successful run.
        /// </summary>
        public Form_main form = new Form_main();
        /// <summary>
        /// Set to 1 by whichever conversion branch finishes. DoWork resets it to 0 for each
        /// experiment, so after the loop it reflects the last experiment, and Conversion_FormClosed
        /// reads it to choose its message.
        /// </summary>
        int flag = 0;
        /// <summary>
        /// Running total of samples over the phases of a joined experiment. Each phase adds its own
        /// count before writing, so samples_join - samples is the offset of the current phase.
        /// </summary>
        double samples_join = 0;                     //*** JOINED FILE VARIABLE
        /// <summary>
        /// Per-channel spike totals summed across joined phases and written into each header after
        /// the last phase. DoWork replaces it with a fresh zeroed array for each joined experiment,
        /// which gives 5000 channel positions.
        /// </summary>
        int[] dimensions2 = new int[5000];           //*** JOINED FILE VARIABLE
        /// <summary>
        /// Sample count used by the single-file cell layout when the file holds no double array or
        /// cannot be read.
        /// </summary>
        int samples_def_other_setup = 3700000;
        #endregion
        public Conversion()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Sets a text box from any thread. Off the UI thread it calls itself again through Invoke,
        /// which blocks the worker until the UI thread has applied the text.
        /// </summary>
        private void updatetextbox(string newText, TextBox textbox)
        {
            if (InvokeRequired)
                Invoke(new updateTextbox(updatetextbox), new object[] { newText, textbox });
            else
                textbox.Text = newText;
        }
        /// <summary>
        /// Same pattern for the progress bar. A value outside the bar's range makes the Value
        /// setter throw, and Invoke carries that exception back to the worker, where the callers'
        /// catch blocks receive it.
        /// </summary>
        private void updateProgressbar(int step, ProgressBar progressbar)
        {
            if (InvokeRequired)
                Invoke(new updateprogressbar(updateProgressbar), new object[] { step, progressbar });
            else
                progressbar.Value = step;
        }
        /// <summary>
        /// The conversion starts as soon as the form loads. The worker's completion handler closes
        /// the form.
        /// </summary>
        private void Conversion_Load(object sender, EventArgs e)
        {
            backgroundWorker1.RunWorkerAsync();
        }
        /// <summary>
        /// Runs on the worker thread and expects the layout root\experiment\subfolder\phase
        /// folders\.mat files.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Setting for decimal separator
            System.Globalization.CultureInfo customCulture = new System.Globalization.CultureInfo("en-US");
            System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;


            // Each direct subfolder of this root is treated as one experiment.
            String namefile_check = form.namefile_check;
            double exp_detected = Directory.GetDirectories(namefile_check).Length;
            // The first pass only sizes the progress denominator: steps becomes the count of files
            // in all phase folders of every experiment. Two experiments with 3 phase folders of 60
            // files each give steps = 360.
            double steps = 0;
            // Define steps
            for (int exp = 0; exp < exp_detected; exp++)
            {
                String exp2 = Directory.GetDirectories(namefile_check)[exp];
                String peak_det = Directory.GetDirectories(exp2)[0];
                for (int l = 0; l < Directory.GetDirectories(peak_det).Length; l++)
                {
                    steps = steps + Directory.GetFiles(Directory.GetDirectories(peak_det)[l]).Length;
                }
            }
            // The second pass does the conversion, with one conversion call per phase folder.
            for (int exp = 0; exp < exp_detected; exp++)
            {
                // Reset for each experiment, so only a branch that finishes in this experiment can
                // set it back to 1.
                flag = 0;
                Boolean join_separate_phases = false;
                String exp2 = Directory.GetDirectories(namefile_check)[exp];
                // The first entry after Form_main.sorted is the folder whose subfolders are the
                // phases.
                String peak_det = Form_main.sorted(Directory.GetDirectories(exp2))[0];
                // Join mode appends all phases of this experiment into one output file per channel
                // instead of writing one folder per phase. The check is case-sensitive: "join" is
                // matched on the phase parent and "Join" or "JOIN" on the experiment path.
                if (peak_det.Contains("join") || exp2.Contains("Join") || exp2.Contains("JOIN"))
                    join_separate_phases = true;

                if (join_separate_phases == false)
                {
                    for (int l = 0; l < Directory.GetDirectories(peak_det).Length; l++)
                    {
                        // flag and steps go by reference, so flag inside conversion is this same
                        // field.
                        conversion(exp2, peak_det, l, join_separate_phases, e, ref flag, ref steps);
                    }
                }
                else
                {
                    // Joined totals start afresh for each experiment because both fields live on
                    // the form and outlast a single experiment.
                    samples_join = 0;
                    dimensions2 = new int[5000];
                    for (int l = 0; l < Directory.GetDirectories(peak_det).Length; l++)
                    {
                        conversion(exp2, peak_det, l, join_separate_phases, e, ref flag, ref steps);
                    }
                 }
            }
        }
        /// <summary>
        /// Converts phase folder number l of peak_det. The first file decides the layout: grid
        /// channels in one file, one channel per file, or a cell array of channels in a single
        /// file.
        /// </summary>
        private void conversion(String exp2, String peak_det, int l, Boolean join_separate_phases,
                            DoWorkEventArgs e, ref int flag, ref double steps)
        {
            // Setting for decimal separator
            System.Globalization.CultureInfo customCulture = new System.Globalization.CultureInfo("en-US");
            System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;


            // Index l refers to the sorted order, the same order DoWork's loop assumes.
            String dir = Form_main.sorted(Directory.GetDirectories(peak_det))[l];
            // The files are sorted because position i later names channels and indexes
            // dimensions2, so the order must be stable across phases.
            string[] namefile_check = Form_main.sorted(Directory.GetFiles(dir));
            int file_to_check = namefile_check.Length;
            // Walks up from the phase folder. Each name keeps its leading separator, so joining
            // them rebuilds the tree under a sibling "_bin" root. Example: root\E1\P\Ph1\x.mat
            // gives set_name "\Ph1", block_name "\P" and experiment_name "\E1", and the output lands in
            // root_bin\E1\P\Ph1.
            String FileLocation = Directory.GetParent(namefile_check[0]).ToString();
            String set_name = FileLocation.Substring(FileLocation.LastIndexOf(Path.DirectorySeparatorChar));
            FileLocation = Directory.GetParent(FileLocation).ToString();
            String block_name = FileLocation.Substring(FileLocation.LastIndexOf(Path.DirectorySeparatorChar));
            FileLocation = Directory.GetParent(FileLocation).ToString();
            // FileLocation stays at the experiment folder. The output paths take its parent, the
            // root, and append "_bin".
            String experiment_name = FileLocation.Substring(FileLocation.LastIndexOf(Path.DirectorySeparatorChar));

            // Only the first file is probed to classify the whole folder.
            byte[] data = System.IO.File.ReadAllBytes(namefile_check[0]);
            int num_variables = 0;
            int read_through_csmatio = 0;
            try
            {
                // The walk starts at a fixed offset of the first file. It repeatedly reads a
                // 4-byte length, then skips an 8-byte tag, that many bytes and the padding up to a
                // multiple of 8, counting one variable per step.
                int z = 132;
                int padding = 0;
                while (z < data.Length)
                {
                    int value = System.BitConverter.ToInt32(new byte[] { data[z], data[z + 1], data[z + 2], data[z + 3] }, 0);
                    // A length of 13 gives padding 3 and advances z by 8 + 13 + 3 = 24. A length
                    // of 16 gives no padding and also advances z by 24.
                    if (value % 8 == 0)
                        padding = 0;
                    else
                        padding = 8 - (value % 8);
                    z = z + 8 + value + padding;
                    num_variables++;
                }
            }
            catch
            {
                // If the walk throws, for example because a length points the 4-byte read past the
                // end of the array, the file is probed with csmatio instead.
                try
                {
                    //adding to avoid error with MATLAB dll:
                    // The reader runs on its own thread, so its errors are caught there: a file it
                    // cannot read counts as no variable.
                    Thread read = new Thread(delegate () {
                        try
                        {
                            MatFileFilter filter = new MatFileFilter();
                            // The probe looks only for the array named Ch01_02. Finding it sets
                            // the count to 4095, which selects the grid branch below.
                            filter.AddArrayName("Ch01_02");
                            MatFileReader matreader = new MatFileReader(namefile_check[0], filter);
                            var Ch01_02 = matreader.GetMLArray("Ch01_02");

                            if (Ch01_02 != null)
                                num_variables = 4095;
                            else
                                num_variables = 0;
                        }
                        catch
                        {
                            num_variables = 0;
                        }
                    });
                    // Lancio il thread 
                    read.Start();
                    // Join waits for the probe, so num_variables is final before the branch choice
                    // below.
                    read.Join();
                    // The grid branch then reads the channels through csmatio instead of the raw bytes.
                    read_through_csmatio = 1;
                }
                catch
                {
                    num_variables = 0;
                }
            }
            // With several files, the file count replaces the variable count unless the first file
            // counted exactly 4098, so a folder of 60 files goes to the per-file branch. A single
            // file keeps its own count, such as 4098 for the grid branch or 2 for the cell branch.
            // Counts from 4 to 10, or above 4098, match no branch, write nothing and leave flag
            // unchanged.
            if (file_to_check != 1 && num_variables != 4098)
                num_variables = file_to_check;

            #region setup_3
            // ======================================================= SETUP1 ====================================================================
            if (num_variables >= 4095 && num_variables <= 4098)
            {
                // Per-channel spike counts summed over all files in the folder, indexed by poz-1
                // in grid order.
                int[] dimensions = new int[4095];
                // Each file's own sample count is added before its spikes are written, so
                // samples_fin - samples is the offset of that file.
                Double samples_fin = 0;

                // Each file is one consecutive segment, and all of them are appended into the same
                // 4095 channel files.
                for (int i = 0; i < file_to_check; i++)
                {
                    // Only a count of exactly 4098 proceeds. Counts from 4095 to 4097 show the
                    // message and return with flag unchanged.
                    if (num_variables != 4098)
                    {
                        MessageBox.Show("error: for APS setup the number of channels variables in the file must be 4095!", "Conversion Error",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        if (backgroundWorker1.CancellationPending)
                        {
                            e.Cancel = true;
                        }
                        return;
                    }
                    String output_folder = "";
                    // With several files the folder name gains the file count. Three files give
                    // ...\Ph1_JOIN_ptrain_phases3.
                    if (file_to_check > 1)
                        output_folder = Directory.GetParent(FileLocation) + "_bin" + experiment_name + block_name + set_name + "_JOIN_ptrain_phases" + file_to_check;
                    else output_folder = Directory.GetParent(FileLocation) + "_bin" + experiment_name + block_name + set_name;

                    // The folder is created once, and later files append to the channel files
                    // already there.
                    if (i == 0)
                        Directory.CreateDirectory(
                        output_folder);
                    Byte[] data1 = new Byte[0];
                    int[] val = new int[0];
                    int spikes = 0;
                    Byte[] spikes_str = new Byte[8];
                    Byte[] spikeval;
                    // z points just past the first element's length field. Each channel's length
                    // is read from the four bytes before z.
                    int z = 136;

                    int value = 0;
                    int padding = 0;

                    double samples = 0;
                    int poz = 0;
                    if (read_through_csmatio == 0)
                    {
                        // The sample count is the double stored in the file's last 8 bytes. The
                        // loop copies them in their original order.
                        data1 = System.IO.File.ReadAllBytes(namefile_check[i]);
                        int i1 = data1.Length;
                        for (int j = 0; j < 8; j++)
                            spikes_str[7 - j] = data1[i1 - 1 - j];
                        samples = BitConverter.ToDouble(spikes_str, 0);
                    }
                    samples_fin = samples_fin + samples;
                    // A 64 × 64 grid with position (1,1) skipped gives 4095 channels. Row and
                    // column are zero-padded to two digits, so j=3 and j2=12 give Ch_0312.bin and
                    // variable Ch03_12.
                    for (int j = 1; j <= 64; j++)
                    {
                        for (int j2 = 1; j2 <= 64; j2++)
                        {
                            if (j != 1 || j2 != 1)
                            {
                                String fileName = "";
                                String floatname = "";
                                if (j < 10 && j2 < 10)
                                {
                                    fileName = "Ch_" + "0" + j + "0" + j2;
                                    floatname = "Ch" + "0" + j + "_0" + j2;
                                }
                                else if (j < 10 && j2 > 9)
                                {
                                    fileName = "Ch_" + "0" + j + j2;
                                    floatname = "Ch" + "0" + j + "_" + j2;
                                }
                                else if (j > 9 && j2 < 10)
                                {
                                    fileName = "Ch_" + j + "0" + j2;
                                    floatname = "Ch" + j + "_0" + j2;
                                }
                                else if (j > 9 && j2 > 9)
                                {
                                    fileName = "Ch_" + j + j2;
                                    floatname = "Ch" + j + "_" + j2;
                                }
                                String path2 = output_folder + "\\" + fileName + ".bin";
                                // poz is the channel's position, 1 to 4095, in loop order. It must
                                // be incremented before any use of dimensions[poz-1], including
                                // inside the reader threads and the catch block.
                                poz++;                                  //IMPORTANT
                                // Append mode lets each file add its spikes after those of the
                                // previous files.
                                FileStream fws = new FileStream(path2, FileMode.Append);
                                BinaryWriter bw = new BinaryWriter(fws);

                                if (read_through_csmatio == 0)
                                {
                                    try
                                    {
                                        // The element length is padded to 8 bytes. The spike count
                                        // sits 12 bytes past z, and the spike indices start 56
                                        // bytes past z as int32 values.
                                        int value2 = System.BitConverter.ToInt32(new byte[] { data1[z - 4], data1[z - 3], data1[z - 2], data1[z - 1] }, 0);
                                        if (value2 % 8 == 0)
                                            padding = 0;
                                        else
                                            padding = 8 - (value2 % 8);
                                        value = value2 + padding;
                                        spikes = System.BitConverter.ToInt32(new byte[] { data1[z + 12], data1[z + 13], data1[z + 14], data1[z + 15] }, 0);
                                        // For a length of 100, the padding is 4, value is 104, and
                                        // z later advances by 112 to the next channel.
                                        dimensions[poz-1] = dimensions[poz-1] + spikes;
                                        if (i == 0)
                                        {
                                            // The first file writes two int32 zeros as header
                                            // placeholders, which are overwritten with totals
                                            // after the last file.
                                            bw.Write(0);
                                            bw.Write(0);
                                        }

                                        #region samples
                                        // A count of 1 is read through csmatio instead of from the
                                        // raw bytes.
                                        if (spikes == 1)
                                        {
                                            MatFileFilter filter2 = new MatFileFilter();
                                            filter2.AddArrayName(floatname);
                                            MLSparse sparse = new MLSparse("", new int[2], 0, 0);

                                            // The thread writes through bw. Join keeps those
                                            // writes complete before the writer is closed below.
                                            Thread read = new Thread(delegate () {
                                                MatFileReader matreader = new MatFileReader(namefile_check[i], filter2);

                                                // The sparse array is taken from the last element if
                                                // it is sparse, otherwise from the first.
                                                if (matreader.Data.Last().IsSparse)
                                                    sparse = (MLSparse)matreader.Data.Last();
                                                else if (matreader.Data.First().IsSparse)
                                                    sparse = (MLSparse)matreader.Data.First();

                                                val = sparse.IR;
                                                // An all-zero column is stored with nzmax 1 and
                                                // no row index: the channel has no spike.
                                                if (val.Length == 0)
                                                    dimensions[poz-1] = dimensions[poz-1] - 1;
                                                else
                                                    bw.Write(val[0] + 1 + (int)(samples_fin - samples));
                                            });
                                            // Lancio il thread 
                                            read.Start();
                                            read.Join();
                                        }
                                        else
                                        {
                                            int spike_bytes = spikes * 4;
                                            spikeval = new Byte[spike_bytes];
                                            for (int j3 = 0; j3 < spike_bytes; j3++)
                                            {
                                                spikeval[j3] = data1[z + 56 + j3];
                                            }
                                            int l3 = 0;
                                            for (int j2a = 0; j2a < spikes; j2a++)
                                            {
                                                // Each index is made 1-based and shifted by the
                                                // samples of earlier files. If earlier files hold
                                                // 1000 samples and this one 500 (samples_fin 1500),
                                                // a raw index of 4 is written as 4 + 1 + 1000 =
                                                // 1005.
                                                bw.Write(BitConverter.ToInt32(new byte[] { spikeval[l3], spikeval[l3 + 1], spikeval[l3 + 2], spikeval[l3 + 3] }, 0) + 1 + (int)(samples_fin - samples));
                                                l3 = l3 + 4;
                                            }
                                        }
                                        #endregion
                                        z = z + value + 8;
                                    }
                                    catch
                                    {
                                        // On a read failure the offset still advances so the next
                                        // channel can be located. On the last file the header is
                                        // still finalized, and continue skips the common closing
                                        // step below.
                                        z = z + value + 8;
                                        if (i == file_to_check - 1)
                                        {
                                            bw.Write(0);
                                            bw.Flush();
                                            bw.Dispose();
                                            bw.Close();
                                            // Reopening in Open mode and seeking to 0 overwrites
                                            // only the two header ints, leaving the spikes and the
                                            // trailing 0 in place.
                                            fws = new FileStream(path2, FileMode.Open);
                                            BinaryWriter bw2 = new BinaryWriter(fws);
                                            bw2.Seek(0, SeekOrigin.Begin);
                                            bw2.Write((int)samples_fin);
                                            bw2.Write(dimensions[poz-1]);
                                            bw2.Flush();
                                            bw2.Dispose();
                                            bw2.Close();
                                            continue;
                                        }
                                    }
                                }
                                else
                                {
                                    // On the csmatio path, samples comes from the sparse array's
                                    // size, and the channel's count is set rather than summed.
                                    samples = 0;
                                    MatFileFilter filter2 = new MatFileFilter();
                                    filter2.AddArrayName(floatname);
                                    MLSparse sparse = new MLSparse("", new int[2], 0, 0);

                                    Thread read = new Thread(delegate () {
                                        try
                                        {
                                            MatFileReader matreader = new MatFileReader(namefile_check[i], filter2);

                                            if (matreader.Data.Last().IsSparse)
                                                sparse = (MLSparse)matreader.Data.Last();
                                            else if (matreader.Data.First().IsSparse)
                                                sparse = (MLSparse)matreader.Data.First();

                                            val = sparse.IR;
                                            dimensions[poz-1] = val.Length;
                                            samples = sparse.Size;

                                            if (i == 0)
                                            {
                                                bw.Write(0);
                                                bw.Write(0);
                                            }
                                        }
                                        catch
                                        {
                                            val = new int[0];
                                            dimensions[poz-1] = 0;
                                        }
                                        for (int j2a = 0; j2a < val.Length; j2a++)
                                        {
                                            bw.Write(val[j2a] + 1 + (int)(samples_fin - samples));
                                        }
                                    });
                                    // Lancio il thread 
                                    read.Start();
                                    read.Join();
                                }

                                // After the last file the writer adds a trailing 0. The header is
                                // then rewritten with the total samples, cast to int, and the
                                // channel's total spikes.
                                if (i == file_to_check - 1)
                                {
                                    bw.Write(0);
                                    bw.Flush();
                                    bw.Dispose();
                                    bw.Close();
                                    fws = new FileStream(path2, FileMode.Open);
                                    BinaryWriter bw2a = new BinaryWriter(fws);
                                    bw2a.Seek(0, SeekOrigin.Begin);
                                    bw2a.Write((int)samples_fin);
                                    bw2a.Write(dimensions[poz-1]);
                                    bw2a.Flush();
                                    bw2a.Dispose();
                                    bw2a.Close();
                                }
                                else
                                {
                                    // For earlier files the writer is just closed. The next file
                                    // reopens the channel in append mode.
                                    bw.Flush();
                                    bw.Dispose();
                                    bw.Close();
                                }
                            }
                        }
                    }

                    // One progress step is taken per input file. lock(this) serializes step with
                    // the per-file branch's workers, which take the same lock.
                    lock (this)
                    {
                        step++;
                        try
                        {
                            // steps is a double, so the division is not integer division: 45 of
                            // 360 gives 12%.
                            double percentage = (step / steps) * 100;
                            int percent_comp = (int)Math.Floor(percentage);
                            updateProgressbar(percent_comp, progressBar1);
                            updatetextbox(percent_comp + "%", textBox1);
                        }
                        catch
                        {
                            // A failed UI update is ignored unless cancellation is pending.
                            if (backgroundWorker1.CancellationPending)
                            {
                                e.Cancel = true;
                                return;
                            }
                        }
                    }
                }
                lock (this)
                {
                    // Success is marked only after every file of the folder has been written.
                    flag = 1;
                }
            }
            #endregion
            #region setup1_2_4
            // ====================================================== SETUP MCS ===================================================
            else if (num_variables > 10 && num_variables < 4095)
            {
                // Local copy, because the lambda below cannot capture the ref parameter.
                double steps2 = steps;
                String output_folder = "";
                // Without join, each phase gets its own folder. With join, each block gets one
                // folder named with its number of phase folders, created on the first phase only,
                // so a block with 3 phases gives ...\P\JOIN_ptrain_phases3.
                if (join_separate_phases == false)
                {
                    output_folder = Directory.GetParent(FileLocation) + "_bin" + experiment_name + block_name + set_name;
                    Directory.CreateDirectory(output_folder);
                }
                else if (join_separate_phases == true)
                {
                    String path1 = Directory.GetParent(FileLocation) + "_bin" + experiment_name + block_name;
                    String path2 = Directory.GetParent(FileLocation) + experiment_name + block_name;
                    output_folder = path1 + "\\JOIN_ptrain_phases" + Directory.GetDirectories(path2).Length;
                    if (l == 0)
                        Directory.CreateDirectory(output_folder);
                }
                // Fallback used when no file can be read.
                int samples_def = 6000000;
                // Takes the sample count from the first readable file. After a failure it tries
                // the next file, up to index 20, then keeps the default.
                for (int j = 0; j < file_to_check; j++)
                {
                    try
                    {
                        MatFileReader matreader = new MatFileReader(namefile_check[j]);
                        MLSparse sparse;
                        if (matreader.Data.Last().IsSparse)
                            sparse = (MLSparse)matreader.Data.Last();
                        else
                            sparse = (MLSparse)matreader.Data.First();
                        samples_def = sparse.Size;
                        break;
                    }
                    catch
                    {
                        if (j == 20)
                        {
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
                // This phase's samples are added before the writes, so the offset below equals the
                // samples of earlier phases. For phases of 1000 and 1500 samples, samples_join is
                // 2500 in the second phase and each index there is shifted by 1000.
                if (join_separate_phases == true)
                    samples_join = samples_join + samples_def;          //*JOINED FILE VARIABLE*
                // Converts one file per channel in parallel. Each iteration owns its output file,
                // while step and dimensions2 are shared and updated under lock(this).
                Parallel.For(0, file_to_check, i =>
                {
                    MatFileReader matreader2;// file reading channel from files
                    MLSparse sparse = new MLSparse("", new int[2], 0, 0);
                    int[] val = new int[0];
                    // Defaults to samples_def and is replaced by the file's own size if the file
                    // reads.
                    int samples = samples_def;
                    int spikes = 0;
                    String namefile_temp = namefile_check[i];
                    String path4s = namefile_temp.Substring(namefile_temp.LastIndexOf(Path.DirectorySeparatorChar));
                    if (join_separate_phases == true)
                    {
                        // The joined name takes the two characters before ".mat": "\ch_12.mat"
                        // gives channel_JOIN_phases_12.bin, so every phase of a channel lands in
                        // the same file.
                        path4s = output_folder + "\\" + "channel_JOIN_phases_" + path4s.Substring(path4s.Length - 6, 2) + ".bin";
                    }
                    else
                    {
                        // Drops the four-character extension before adding ".bin".
                        path4s = path4s.Substring(0, path4s.Length - 4);
                        path4s = output_folder + path4s + ".bin";
                    }
                    FileStream fs5 = new FileStream(path4s, FileMode.Append);
                    BinaryWriter bw = new BinaryWriter(fs5);
                    //*** try-catch to avoid MATLAB library crash
                    Thread read = new Thread(delegate () {
                        try
                        {
                            matreader2 = new MatFileReader(namefile_temp);
                            if (matreader2.Data.Last().IsSparse)
                                sparse = (MLSparse)matreader2.Data.Last();
                            else if (matreader2.Data.First().IsSparse)
                                sparse = (MLSparse)matreader2.Data.First();
                            val = sparse.IR;
                            spikes = val.Length;
                            samples = sparse.Size;
                        }
                        catch
                        {
                            val = new int[0];
                            spikes = 0;
                        }
                        lock (this)
                        {
                            step++;
                            try
                            {
                                double percentage = (step / steps2) * 100;
                                int percent_comp = (int)Math.Floor(percentage);
                                updateProgressbar(percent_comp, progressBar1);
                                updatetextbox(percent_comp + "%", textBox1);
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
                    });
                    // Lancio il thread 
                    read.Start();
                    read.Join();
                    // The header is written without join or by the first phase only. Later phases
                    // append straight after the previous phase's indices.
                    if (join_separate_phases == false || l == 0)
                    {
                        bw.Write(samples);
                        bw.Write(spikes);
                    }
                    if (join_separate_phases == true)
                    {
                        lock (this)
                        {
                            // Indexed by file position i, so every phase must list its channels in
                            // the same sorted order.
                            dimensions2[i] = dimensions2[i] + spikes;
                        }
                    }
                    int add_previous_samples = 0;
                    if (join_separate_phases == true)
                        add_previous_samples = (int)(samples_join - samples);
                    for (int j2a = 0; j2a < val.Length; j2a++)
                    {
                        bw.Write(val[j2a] + 1 + add_previous_samples);
                    }
                    // Without join, each file ends with 0. Joined files get a single 0 after the
                    // last phase.
                    if (join_separate_phases == false)
                        bw.Write(0);
                    // write samples
                    if (join_separate_phases == true && l == Directory.GetDirectories(peak_det).Length - 1)
                    {
                        bw.Write(0);
                        bw.Flush();
                        bw.Dispose();
                        bw.Close();
                        fs5 = new FileStream(path4s, FileMode.Open);
                        BinaryWriter bw2 = new BinaryWriter(fs5);
                        bw2.Seek(0, SeekOrigin.Begin);
                        bw2.Write((int)samples_join);                  //***write joined file variable***
                        bw2.Write(dimensions2[i]);                   //***write joined file variable***
                        bw2.Flush();
                        bw2.Dispose();
                        bw2.Close();
                    }
                    else
                    {
                        bw.Flush();
                        bw.Dispose();
                        bw.Close();
                    }
                });
                // Parallel.For returns only after all iterations finish, so flag is set once every
                // channel is written.
                flag = 1;
            }
            #endregion
            #region other_setup
            // ======================================  OTHER SETUP (only version single .mat to convert in the previous .pdc format)  =======================
            else if (num_variables == 0 || num_variables <= 3)
            {
                // Reads a single .mat holding a cell array of per-channel spike vectors, plus an
                // optional double giving the sample count.
                MatFileReader matreader;// file reading channel from file

                String output_folder = "";
                if (join_separate_phases == false)
                {
                    output_folder = Directory.GetParent(FileLocation) + "_bin" + experiment_name + block_name + set_name;
                    Directory.CreateDirectory(output_folder);
                }
                else if (join_separate_phases == true)
                {
                    String path1 = Directory.GetParent(FileLocation) + "_bin" + experiment_name + block_name;
                    String path2 = Directory.GetParent(FileLocation) + experiment_name + block_name;
                    output_folder = path1 + "\\JOIN_ptrain_phases" + Directory.GetDirectories(path2).Length;
                    if (l == 0)
                        Directory.CreateDirectory(output_folder);
                }

                // Replaced by the file's cell array if the first or last element is a cell.
                MLCell cell = new MLCell("", new int[10]);
                int samples = samples_def_other_setup;
                Thread read = new Thread(delegate () {
                    try
                    {
                        matreader = new MatFileReader(namefile_check[0]);
                        if (matreader.Data.First().IsCell)
                            cell = (MLCell)matreader.Data.First();
                        else if (matreader.Data.Last().IsCell)
                            cell = (MLCell)matreader.Data.Last();

                        // The sample count is element (0,0) of the first or last double array,
                        // truncated to int. Otherwise samples_def_other_setup stays.
                        if (matreader.Data.First().IsDouble)
                            samples = (int)((MLDouble)matreader.Data.First()).GetReal(0, 0);
                        else if (matreader.Data.Last().IsDouble)
                            samples = (int)((MLDouble)matreader.Data.Last()).GetReal(0, 0);
                    }
                    catch (Exception ex)
                    {
                        // The message is shown from the reader thread, and Join below waits until
                        // it is dismissed.
                        MessageBox.Show("Conversion error:" + ex.ToString(), "Conversion Error",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                });
                // Lancio il thread 
                read.Start();
                read.Join();
                if (join_separate_phases == true)
                    samples_join = samples_join + samples;                      //** JOINED FILE VARIABLE

                // Resets the shared counter so progress here runs channel by channel within this
                // file.
                step = 0;
                int channel_number = cell.Size;
                double channel_numberd = channel_number;
                for (int obs = 0; obs < channel_number; obs++)
                {
                    int spikes = 0;
                    String namefile_temp = namefile_check[0];
                    String path4s = namefile_temp.Substring(namefile_temp.LastIndexOf(Path.DirectorySeparatorChar));
                    if (join_separate_phases == true)
                        path4s = output_folder + "\\" + "channel_JOIN_phases_" + (obs + 1) + ".bin";
                    else
                        path4s = output_folder + "\\" + "channel_" + (obs + 1) + ".bin";
                    FileStream fs5 = new FileStream(path4s, FileMode.Append);
                    BinaryWriter bw = new BinaryWriter(fs5);

                    try
                    {
                        // Each cell must hold a double array, and the spike values come from its
                        // first row. A cell of another type throws, is reported below, and the
                        // loop continues with the next channel.
                        MLDouble spike_elements = (MLDouble)cell.Cells[obs];
                        spikes = spike_elements.Size;
                        double[][] spike = spike_elements.GetArray();

                        if (join_separate_phases == false || l == 0)
                        {
                            bw.Write(samples);
                            bw.Write(spikes);
                        }
                        if (join_separate_phases == true) 
                        {
                            lock (this)
                            {
                                dimensions2[obs] = dimensions2[obs] + spikes;
                            }
                        }
                        int add_previous_samples = 0;
                        if (join_separate_phases == true)
                            add_previous_samples = (int)(samples_join - samples);
                        double spike_val = 0;
                        for (int j2a = 0; j2a < spikes; j2a++)
                        {
                            spike_val = spike[0][j2a];
                            // Values are written as stored plus the phase offset, truncated to
                            // int, with no +1 unlike the other branches.
                            bw.Write((int)(spike_val + add_previous_samples));
                        }
                        if (join_separate_phases == false)
                            bw.Write(0);
                        //write samples
                        if (join_separate_phases == true && l == Directory.GetDirectories(peak_det).Length - 1)
                        {
                            
                            bw.Write(0);
                            bw.Flush();
                            bw.Dispose();
                            bw.Close();
                            fs5 = new FileStream(path4s, FileMode.Open);
                            BinaryWriter bw2 = new BinaryWriter(fs5);
                            bw2.Seek(0, SeekOrigin.Begin);
                            bw2.Write((int)samples_join);  //**** WRITE JOINED FILE VARIABLE****
                            bw2.Write(dimensions2[obs]); //**** WRITE JOINED FILE VARIABLE****
                            bw2.Flush();
                            bw2.Dispose();
                            bw2.Close();
                        }
                        else
                        {
                            bw.Flush();
                            bw.Dispose();
                            bw.Close();
                        }
                        lock (this)
                        {
                            step++;
                            try
                            {
                                // With 16 of 64 channels done, this gives 25%.
                                double percentage = (step / channel_numberd) * 100;
                                int percent_comp = (int)Math.Floor(percentage);
                                updateProgressbar(percent_comp, progressBar1);
                                updatetextbox(percent_comp + "%", textBox1);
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
                    catch (Exception ex)
                    {
                        // The message blocks the worker until it is dismissed. The loop then
                        // continues with the next channel unless cancellation is pending.
                        bw.Dispose();
                        MessageBox.Show("Conversion error:" + ex.ToString(), "Conversion Error",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        if (backgroundWorker1.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
                // A file with no readable cell converts nothing and is not a success.
                if (channel_number > 0)
                    flag = 1;
            }
            #endregion
        }
        /// <summary>
        /// Runs whenever the form closes, including after RunWorkerCompleted calls Close. Any flag
        /// other than 1, such as from an early close by the user or a last experiment matching no
        /// branch, shows the interruption message. Otherwise it reports success and sets
        /// form.flag_conv to 1.
        /// </summary>
        private void Conversion_FormClosed(object sender, FormClosedEventArgs e)
        {
            DoWorkEventArgs e2 = new DoWorkEventArgs(backgroundWorker1);
            if (flag != 1)
            {
                MessageBox.Show("Conversion interrupted by the user!", "Conversion Error",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                if (backgroundWorker1.CancellationPending)
                {
                    e2.Cancel = true;
                }
                return;
            }
            if (flag == 1)
            {
                MessageBox.Show("Conversion completed!", "Operation successfully completed",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                form.flag_conv = 1;
            }
        }

        /// <summary>
        /// Closing here triggers Conversion_FormClosed, which reports the result from flag.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Close();
        }
    }
}
