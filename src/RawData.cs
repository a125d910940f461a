/*
 * button1_Click parses the threshold and dead time into fields, hides the button and starts the
 * worker. The worker collects HDF5 recordings under the main window's folder and passes each one
 * to convert. convert reads channel metadata with read_info and the sample matrix, then runs scale
 * and detect on every channel before writing the spike file. Progress goes to the UI thread
 * through updateProgressbar. Once done, the completion handler shows the button again and puts the
 * output root into the main window's textBox6.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using HDF5DotNet;

namespace ToolConnect
{
    /// <summary>
    /// Converts the HDF5 raw recordings (Multi Channel Systems analog streams) under the folder
    /// chosen in the main window into spike files: each channel is scaled with its InfoChannel
    /// record, its spikes are detected (a negative threshold in multiples of the channel's standard
    /// deviation, then a dead time), and one binary spike file per channel is written to
    /// &lt;parent&gt;_bin/&lt;experiment&gt;/&lt;block&gt;/&lt;set&gt;/. The main window then goes on from that folder.
    /// </summary>
    public class RawData : Form
    {
        /// <summary>
        /// Not created here, so the creator must assign it before Load: the load handler, the
        /// worker and the completion handler all use it.
        /// </summary>
        public Form_main form;
        private Label label1;
        private Label label2;
        private TextBox textBox1;
        private TextBox textBox2;
        private Button button1;
        private ProgressBar progressBar1;
        private Label label6;
        private BackgroundWorker backgroundWorker1;
        /// <summary>
        /// Multiples of the SD, set on the UI thread before the worker starts and read by convert.
        /// </summary>
        private double threshold;
        /// <summary>
        /// Milliseconds, turned into samples in convert through each channel's sampling rate.
        /// </summary>
        private double dead_time;

        /// <summary>
        /// Path prefix shared by the ChannelData and InfoChannel datasets.
        /// </summary>
        private const string stream = "/Data/Recording_0/AnalogStream/Stream_0/";

        /// <summary>The InfoChannel fields that info_channel holds, by name, in its order.</summary>
        private static readonly string[,] fields = {
            { "channelID", "ChannelID" }, { "rowId", "RowIndex" }, { "groupId", "GroupID" }, { "label", "Label" },
            { "data_type", "RawDataType" }, { "unit", "Unit" }, { "exponent", "Exponent" }, { "AD", "ADZero" },
            { "tick", "Tick" }, { "conversion_factor", "ConversionFactor" }, { "adc_bits", "ADCBits" },
            { "hpf", "HighPassFilterType" }, { "hpf2", "HighPassFilterCutOffFrequency" }, { "hpf_order", "HighPassFilterOrder" },
            { "lpf", "LowPassFilterType" }, { "lpf2", "LowPassFilterCutOffFrequency" }, { "lpf_order", "LowPassFilterOrder" } };

        /// <summary>
        /// Lets upButton re-invoke itself on the UI thread.
        /// </summary>
        public delegate void upbutton(Button button, bool state);
        /// <summary>
        /// Lets updateProgressbar re-invoke itself on the UI thread.
        /// </summary>
        public delegate void updateprogressbar(int step, ProgressBar progressbar);

        public RawData()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.textBox1 = new TextBox();
            this.textBox2 = new TextBox();
            this.button1 = new Button();
            this.progressBar1 = new ProgressBar();
            this.label6 = new Label();
            this.backgroundWorker1 = new BackgroundWorker();
            this.SuspendLayout();
            this.label1.Location = new Point(20, 23);
            this.label1.Size = new Size(220, 20);
            this.label1.Text = "Threshold (x SD)";
            this.textBox1.Location = new Point(250, 20);
            this.textBox1.Size = new Size(60, 22);
            this.textBox1.Text = "5";
            this.label2.Location = new Point(20, 58);
            this.label2.Size = new Size(220, 20);
            this.label2.Text = "Dead time (ms)";
            this.textBox2.Location = new Point(250, 55);
            this.textBox2.Size = new Size(60, 22);
            this.textBox2.Text = "1";
            this.button1.BackColor = Color.LightSkyBlue;
            this.button1.Location = new Point(20, 95);
            this.button1.Size = new Size(290, 35);
            this.button1.Text = "COMPUTE";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.progressBar1.Location = new Point(20, 145);
            this.progressBar1.Size = new Size(290, 23);
            this.progressBar1.Visible = false;
            this.label6.AutoSize = true;
            this.label6.Location = new Point(20, 180);
            this.label6.Text = "Work Finished!";
            this.label6.Visible = false;
            this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            this.BackColor = Color.FloralWhite;
            this.ClientSize = new Size(330, 210);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label6);
            this.Name = "RawData";
            this.Text = "Raw Data: Spike Detection";
            this.Load += new EventHandler(this.RawData_Load);
            this.FormClosed += new FormClosedEventHandler(this.RawData_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void RawData_Load(object sender, EventArgs e)
        {
            form.apply_layout(e);
        }

        private void RawData_FormClosed(object sender, FormClosedEventArgs e)
        {
            RawData_Load(sender, e);
        }

        protected override void WndProc(ref Message m)
        {
            if (!Form_main.is_move(m))
                base.WndProc(ref m);
        }

        private void upButton(Button button, bool state)
        {
            // From the worker, Invoke blocks until the UI thread has applied the change.
            if (InvokeRequired)
                Invoke(new upbutton(upButton), new object[] { button, state });
            else
                button.Visible = state;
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
            // Both values use '.' as the decimal point, so "0,5" fails and "5" parses to 5.
            if (!double.TryParse(textBox1.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out threshold) ||
                !double.TryParse(textBox2.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dead_time)) {
                MessageBox.Show("Write the threshold and the dead time as numbers, with '.' as the decimal separator", "Parameters not valid", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            label6.Visible = false;
            upButton(button1, false);
            // Reset so a second run starts the bar at 0.
            progressBar1.Value = 0;
            progressBar1.Visible = true;
            backgroundWorker1.RunWorkerAsync();
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            string parent = form.namefile_check;
            // Takes the set folders that Form_main.sets_of returns for the parent's sorted
            // subfolders, then their sorted files. It keeps only files that H5F.is_hdf5 accepts.
            string[] recordings = (from set in Form_main.sets_of(Form_main.sorted(Directory.GetDirectories(parent)))
                                   from file in Form_main.sorted(Directory.GetFiles(set))
                                   where H5F.is_hdf5(file)
                                   select file).ToArray();
            for (int r = 0; r < recordings.Length; r++) {
                // Three folder levels up from the file give set, block and experiment. So
                // parent/exp/blk/set/rec.h5 is written to parent_bin/exp/blk/set.
                string set = Path.GetDirectoryName(recordings[r]);
                string block = Path.GetDirectoryName(set);
                string experiment = Path.GetDirectoryName(block);
                string destination = Path.Combine(parent + "_bin", Path.GetFileName(experiment), Path.GetFileName(block), Path.GetFileName(set));
                // Does nothing if the folder already exists.
                Directory.CreateDirectory(destination);
                convert(recordings[r], destination);
                // With 3 recordings, the bar goes to 33, then 66, then 100. With none, the loop is
                // skipped and only the result is set.
                updateProgressbar((int)(100.0 * (r + 1) / recordings.Length), progressBar1);
            }
            e.Result = parent + "_bin";
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            progressBar1.Visible = false;
            button1.Visible = true;
            if (e.Error != null) {
                MessageBox.Show("The recordings could not be read: " + e.Error.Message, "Raw Data Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            label6.Visible = true;
            // The main window takes over from the output root.
            form.textBox6.Text = (string)e.Result;
        }

        /// <summary>Writes one spike file per channel of the recording into destination.</summary>
        private void convert(string recording, string destination)
        {
            H5FileId file = H5F.open(recording, H5F.OpenMode.ACC_RDONLY);
            // The finally block closes the file even when reading or writing throws.
            try {
                info_channel[] channels = read_info(file);
                H5DataSetId dataset = H5D.open(file, stream + "ChannelData");
                H5DataSpaceId space = H5D.getSpace(dataset);
                long[] dims = H5S.getSimpleExtentDims(space);
                H5S.close(space);
                // dims[0] counts rows and dims[1] counts samples per row. Each channel's rowId
                // picks its row.
                int samples = (int)dims[1];
                // The whole matrix is read into memory in one call.
                int[] raw = new int[dims[0] * dims[1]];
                H5DataTypeId type = H5T.getNativeType(H5D.getType(dataset), H5T.Direction.DEFAULT);
                // The native type is resized to 4 bytes so each sample lands in one int.
                H5T.setSize(type, sizeof(int));
                H5D.read(dataset, type, new H5Array<int>(raw));
                H5D.close(dataset);

                string name = Path.GetFileNameWithoutExtension(recording);
                foreach (info_channel channel in channels) {
                    double[] values = new double[samples];
                    for (int i = 0; i < samples; i++)
                        values[i] = scale(channel, raw[(long)channel.rowId * samples + i]);
                    // tick is treated as microseconds: a tick of 40 gives 25000 Hz.
                    double fs = 1e6 / channel.tick;
                    // Dead time in samples: 1 ms at 25000 Hz rounds to 25.
                    int[] spikes = detect(values, threshold, (int)Math.Round(dead_time * fs / 1000));
                    // File.Create overwrites an existing file of the same name.
                    using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(destination, name + "_" + channel.label + ".bin")))) {
                        // Layout, all 4-byte ints: sample count, spike count, each 1-based spike
                        // sample, then a closing 0.
                        writer.Write(samples);
                        writer.Write(spikes.Length);
                        foreach (int spike in spikes)
                            writer.Write(spike);
                        writer.Write(0);
                    }
                }
            } finally {
                H5F.close(file);
            }
        }

        /// <summary>The InfoChannel records, read field by field into info_channel by name.</summary>
        private static info_channel[] read_info(H5FileId file)
        {
            H5DataSetId dataset = H5D.open(file, stream + "InfoChannel");
            H5DataTypeId fileType = H5D.getType(dataset);
            // Compound memory type sized to the info_channel struct, so each record is read
            // straight into it.
            H5DataTypeId memType = H5T.create(H5T.CreateClass.COMPOUND, Marshal.SizeOf(typeof(info_channel)));
            for (int f = 0; f < fields.GetLength(0); f++) {
                // The member is looked up by its name in the file, so the order of members in the
                // file does not matter.
                H5DataTypeId member = H5T.getMemberType(fileType, H5T.getMemberIndex(fileType, fields[f, 1]));
                Type field = typeof(info_channel).GetField(fields[f, 0]).FieldType;
                H5DataTypeId memMember;
                // Strings keep the file's own type, and every other member is resized to the
                // struct field's size.
                if (field == typeof(VariableLengthString))
                    memMember = H5T.copy(member);
                else {
                    memMember = H5T.getNativeType(member, H5T.Direction.DEFAULT);
                    H5T.setSize(memMember, Marshal.SizeOf(field));
                }
                // The offset comes from the struct layout, so the HDF5 members line up with
                // info_channel's fields.
                H5T.insert(memType, fields[f, 1], (int)Marshal.OffsetOf(typeof(info_channel), fields[f, 0]), memMember);
            }
            H5DataSpaceId space = H5D.getSpace(dataset);
            // One record per entry in the dataset's first dimension.
            info_channel[] channels = new info_channel[H5S.getSimpleExtentDims(space)[0]];
            H5S.close(space);
            H5D.read(dataset, memType, new H5Array<info_channel>(channels));
            H5D.close(dataset);
            return channels;
        }

        /// <summary>value = (raw - AD zero) x conversion factor x 10^exponent.</summary>
        public static double scale(info_channel channel, int raw)
        {
            // Example: raw 2100, AD 2048, factor 5 and exponent -3 give 52 x 5 x 0.001 = 0.26.
            return (raw - channel.AD) * (double)channel.conversion_factor * Math.Pow(10, channel.exponent);
        }

        /// <summary>
        /// The 1-based samples where the signal first falls below mean - threshold x SD, each
        /// followed by dead_samples in which no other spike is taken.
        /// </summary>
        public static int[] detect(double[] values, double threshold, int dead_samples)
        {
            // An empty array makes Average throw InvalidOperationException.
            double mean = values.Average();
            // Population SD, dividing by N rather than N - 1.
            double sd = Math.Sqrt(values.Sum(v => (v - mean) * (v - mean)) / values.Length);
            System.Collections.Generic.List<int> spikes = new System.Collections.Generic.List<int>();
            for (int i = 0; i < values.Length; i++)
                if (values[i] < mean - threshold * sd) {
                    spikes.Add(i + 1);
                    // With the loop's i++, the next sample checked is i + dead_samples + 1. So a
                    // spike at index 10 with 25 dead samples is written as 11, and checking
                    // resumes at 36. A dead time of 0 counts every sample below the threshold.
                    i += dead_samples;
                }
            return spikes.ToArray();
        }
    }
}
