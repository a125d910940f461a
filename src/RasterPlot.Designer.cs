using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Remoting;
using System.Windows.Forms.DataVisualization.Charting;

namespace ToolConnect
{
    public partial class RasterPlot : Form
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new MenuStrip();
            this.openToolStripMenuItem = new ToolStripMenuItem(); this.openToolStripMenuItem1 = new ToolStripMenuItem();
            this.optionsToolStripMenuItem = new ToolStripMenuItem(); this.colorToolStripMenuItem = new ToolStripMenuItem();
            this.markerStyleToolStripMenuItem = new ToolStripMenuItem(); this.markerSizeToolStripMenuItem = new ToolStripMenuItem();
            this.blackToolStripMenuItem = new ToolStripMenuItem(); this.redToolStripMenuItem = new ToolStripMenuItem();
            this.blueToolStripMenuItem = new ToolStripMenuItem(); this.cyanToolStripMenuItem = new ToolStripMenuItem();
            this.circleToolStripMenuItem = new ToolStripMenuItem(); this.triangleToolStripMenuItem = new ToolStripMenuItem();
            this.starToolStripMenuItem = new ToolStripMenuItem(); this.squareToolStripMenuItem = new ToolStripMenuItem();
            this.size1ToolStripMenuItem = new ToolStripMenuItem(); this.size2ToolStripMenuItem = new ToolStripMenuItem();
            this.size3ToolStripMenuItem = new ToolStripMenuItem(); this.analysisToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuRaster = new ToolStripMenuItem(); this.bursAnalysisToolStripMenuItem = new ToolStripMenuItem();
            this.splitPhasesToolStripMenuItem = new ToolStripMenuItem(); this.saveToolStripMenuItem = new ToolStripMenuItem();
            this.exportSetupToolStripMenuItem = new ToolStripMenuItem(); this.autoToolStripMenuItem = new ToolStripMenuItem();
            this.manualToolStripMenuItem = new ToolStripMenuItem();
            this.saveFileDialog1 = new SaveFileDialog();
            this.backgroundWorker1 = new BackgroundWorker(); this.backgroundWorker2 = new BackgroundWorker(); this.backgroundWorker3 = new BackgroundWorker();
            this.progressBar1 = new ProgressBar(); this.progressBar2 = new ProgressBar();
            this.checkBox1 = new CheckBox();
            this.button1 = new Button(); this.button2 = new Button(); this.button3 = new Button(); this.button4 = new Button();
            this.button5 = new Button(); this.button8 = new Button(); this.button9 = new Button();
            this.chart1 = new Chart(); this.chart2 = new Chart(); this.chart_isi = new Chart(); this.bursts = new Chart(); this.ibi = new Chart();
            Label[] labels = new Label[40];
            for (int i = 1; i < labels.Length; i++)
                labels[i] = new Label { AutoSize = true, Visible = false };
            label1 = labels[1]; label2 = labels[2]; label3 = labels[3]; label4 = labels[4]; label5 = labels[5]; label6 = labels[6];
            label7 = labels[7]; label8 = labels[8]; label9 = labels[9]; label10 = labels[10]; label11 = labels[11]; label12 = labels[12];
            label13 = labels[13]; label14 = labels[14]; label15 = labels[15]; label16 = labels[16]; label17 = labels[17]; label18 = labels[18];
            label19 = labels[19]; label20 = labels[20]; label21 = labels[21]; label22 = labels[22]; label23 = labels[23]; label24 = labels[24];
            label25 = labels[25]; label26 = labels[26]; label27 = labels[27]; label28 = labels[28]; label29 = labels[29]; label30 = labels[30];
            label31 = labels[31]; label32 = labels[32]; label33 = labels[33]; label34 = labels[34]; label35 = labels[35]; label36 = labels[36];
            label37 = labels[37]; label38 = labels[38]; label39 = labels[39];
            TextBox[] boxes = new TextBox[35];
            for (int i = 1; i < boxes.Length; i++)
                boxes[i] = new TextBox { Size = new Size(90, 22), Visible = false };
            textBox1 = boxes[1]; textBox2 = boxes[2]; textBox3 = boxes[3]; textBox4 = boxes[4]; textBox5 = boxes[5]; textBox6 = boxes[6];
            textBox7 = boxes[7]; textBox8 = boxes[8]; textBox9 = boxes[9]; textBox10 = boxes[10]; textBox11 = boxes[11]; textBox12 = boxes[12];
            textBox13 = boxes[13]; textBox14 = boxes[14]; textBox15 = boxes[15]; textBox16 = boxes[16]; textBox17 = boxes[17]; textBox18 = boxes[18];
            textBox19 = boxes[19]; textBox20 = boxes[20]; textBox21 = boxes[21]; textBox22 = boxes[22]; textBox23 = boxes[23]; textBox24 = boxes[24];
            textBox25 = boxes[25]; textBox26 = boxes[26]; textBox27 = boxes[27]; textBox28 = boxes[28]; textBox29 = boxes[29]; textBox30 = boxes[30];
            textBox31 = boxes[31]; textBox32 = boxes[32]; textBox33 = boxes[33]; textBox34 = boxes[34];
            this.SuspendLayout();
            // 
            // menuStrip1: Open Folder; the analyses; Options
            // 
            this.menuStrip1.BackColor = Color.FloralWhite;
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.openToolStripMenuItem, this.analysisToolStripMenuItem, this.optionsToolStripMenuItem });
            this.openToolStripMenuItem.Text = "Open";
            this.openToolStripMenuItem.DropDownItems.Add(this.openToolStripMenuItem1);
            this.openToolStripMenuItem1.Text = "Open Folder";
            this.openToolStripMenuItem1.Click += new EventHandler(this.openToolStripMenuItem1_Click);
            this.analysisToolStripMenuItem.Text = "Analysis";
            this.analysisToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.toolStripMenuRaster, this.bursAnalysisToolStripMenuItem, this.splitPhasesToolStripMenuItem });
            this.toolStripMenuRaster.Checked = true;
            this.toolStripMenuRaster.CheckOnClick = true;
            this.toolStripMenuRaster.Text = "Raster Plot";
            this.bursAnalysisToolStripMenuItem.Text = "Burst Analysis";
            this.bursAnalysisToolStripMenuItem.Click += new EventHandler(this.bursAnalysisToolStripMenuItem_Click);
            this.splitPhasesToolStripMenuItem.Text = "Split Phases";
            this.splitPhasesToolStripMenuItem.Click += new EventHandler(this.splitPhasesToolStripMenuItem_Click);
            this.optionsToolStripMenuItem.Text = "Options";
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.colorToolStripMenuItem, this.markerStyleToolStripMenuItem, this.markerSizeToolStripMenuItem, this.exportSetupToolStripMenuItem, this.saveToolStripMenuItem });
            this.colorToolStripMenuItem.Text = "Color";
            this.colorToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.blackToolStripMenuItem, this.redToolStripMenuItem, this.blueToolStripMenuItem, this.cyanToolStripMenuItem });
            this.blackToolStripMenuItem.Text = "Black";
            this.blackToolStripMenuItem.Click += new EventHandler(this.blackToolStripMenuItem_Click);
            this.redToolStripMenuItem.Text = "Red";
            this.redToolStripMenuItem.Click += new EventHandler(this.redToolStripMenuItem_Click);
            this.blueToolStripMenuItem.Checked = true;
            this.blueToolStripMenuItem.Text = "Blue";
            this.blueToolStripMenuItem.Click += new EventHandler(this.blueToolStripMenuItem_Click);
            this.cyanToolStripMenuItem.Text = "Cyan";
            this.cyanToolStripMenuItem.Click += new EventHandler(this.cyanToolStripMenuItem_Click);
            this.markerStyleToolStripMenuItem.Text = "Marker Style";
            this.markerStyleToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.circleToolStripMenuItem, this.triangleToolStripMenuItem, this.starToolStripMenuItem, this.squareToolStripMenuItem });
            this.circleToolStripMenuItem.Checked = true;
            this.circleToolStripMenuItem.Text = "Circle";
            this.circleToolStripMenuItem.Click += new EventHandler(this.circleToolStripMenuItem_Click);
            this.triangleToolStripMenuItem.Text = "Triangle";
            this.triangleToolStripMenuItem.Click += new EventHandler(this.triangleToolStripMenuItem_Click);
            this.starToolStripMenuItem.Text = "Star";
            this.starToolStripMenuItem.Click += new EventHandler(this.starToolStripMenuItem_Click);
            this.squareToolStripMenuItem.Text = "Square";
            this.squareToolStripMenuItem.Click += new EventHandler(this.squareToolStripMenuItem_Click);
            this.markerSizeToolStripMenuItem.Text = "Marker Size";
            this.markerSizeToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.size1ToolStripMenuItem, this.size2ToolStripMenuItem, this.size3ToolStripMenuItem });
            this.size1ToolStripMenuItem.Text = "1";
            this.size1ToolStripMenuItem.Click += new EventHandler(this.toolStripMenuItem2_Click);
            this.size2ToolStripMenuItem.Checked = true;
            this.size2ToolStripMenuItem.Text = "2";
            this.size2ToolStripMenuItem.Click += new EventHandler(this.toolStripMenuItem3_Click);
            this.size3ToolStripMenuItem.Text = "3";
            this.size3ToolStripMenuItem.Click += new EventHandler(this.toolStripMenuItem4_Click);
            this.exportSetupToolStripMenuItem.Text = "Export Resolution Setup";
            this.exportSetupToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.autoToolStripMenuItem, this.manualToolStripMenuItem });
            this.autoToolStripMenuItem.Checked = true;
            this.autoToolStripMenuItem.Text = "Auto";
            this.autoToolStripMenuItem.Click += new EventHandler(this.autoToolStripMenuItem_Click);
            this.manualToolStripMenuItem.Text = "Manual";
            this.manualToolStripMenuItem.Click += new EventHandler(this.manualToolStripMenuItem_Click);
            this.saveToolStripMenuItem.Text = "Save";
            this.saveToolStripMenuItem.Click += new EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // the folder and the parameters of the analysis
            // 
            Place(this.label1, this.textBox1, "Folder", "", 20, 35, true);
            this.textBox1.Location = new Point(20, 58);
            this.textBox1.Size = new Size(330, 22);
            this.textBox1.ReadOnly = true;
            Place(this.label8, this.textBox6, "Sampling frequency (Hz)", "10000", 20, 90, true);
            Place(this.label9, this.textBox7, "MFR threshold (spikes/s)", "0.1", 20, 120, true);
            Place(this.label2, this.textBox2, "From / to (ms, 0 = end)", "0", 20, 150, true);
            Place(this.label20, this.textBox3, "", "0", 20, 150, true);
            this.textBox2.Size = this.textBox3.Size = new Size(60, 22);
            this.textBox2.Location = new Point(220, 150);
            Place(this.label28, this.textBox26, "ISI histogram bin (ms)", "5", 20, 180, true);
            Place(this.label27, this.textBox9, "ISI histogram max (ms)", "100", 20, 210, true);
            this.checkBox1.Location = new Point(20, 240);
            this.checkBox1.Size = new Size(300, 24);
            this.checkBox1.Text = "Instantaneous firing rate";
            Place(this.label39, this.textBox34, "IFR window (ms)", "1000", 20, 268, true);
            Place(this.label36, this.textBox32, "Silence electrodes (e.g. 12,34)", "", 20, 298, true);
            this.button3.Location = new Point(260, 326);
            this.button3.Size = new Size(90, 26);
            this.button3.Text = "SILENCE";
            this.button3.Click += new EventHandler(this.button3_Click);
            this.button1.BackColor = Color.LightSkyBlue;
            this.button1.Location = new Point(20, 362);
            this.button1.Size = new Size(330, 35);
            this.button1.Text = "COMPUTE";
            this.button1.Click += new EventHandler(this.button1_Click);
            this.progressBar1.Location = new Point(20, 405);
            this.progressBar1.Size = new Size(260, 20);
            this.progressBar1.Visible = false;
            Place(this.label7, this.textBox10, "Processing...", "", 20, 430, false);
            this.textBox10.Location = new Point(290, 405);
            this.textBox10.Size = new Size(60, 22);
            // 
            // results of the analysis, shown by the worker
            // 
            Place(this.label4, this.textBox5, "Mean firing rate (spikes/s)", "", 20, 460, false);
            Place(this.label3, this.textBox4, "SD firing rate (spikes/s)", "", 20, 490, false);
            Place(this.label10, this.textBox11, "Mean ISI (s)", "", 20, 520, true);
            Place(this.label11, this.textBox12, "SD ISI (s)", "", 20, 550, true);
            Place(this.label12, this.textBox13, "SD / mean ISI", "", 20, 580, true);
            Place(this.label13, this.textBox14, "Mean ISI / expected ISI", "", 20, 610, true);
            Place(this.label14, this.textBox15, "SD ISI / expected ISI", "", 20, 640, true);
            foreach (TextBox result in new[] { this.textBox4, this.textBox5, this.textBox10, this.textBox11, this.textBox12, this.textBox13, this.textBox14, this.textBox15 }) {
                result.ReadOnly = true;
                result.Visible = false;
            }
            this.label6.Location = new Point(20, 670);
            this.button2.Location = new Point(20, 700);
            this.button2.Size = new Size(330, 30);
            this.button2.Text = "ISI HISTOGRAM";
            this.button2.Visible = false;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // Split Phases
            // 
            Place(this.label38, this.textBox33, "Phase length (minutes)", "10", 20, 150, false);
            this.button5.Location = new Point(20, 185);
            this.button5.Size = new Size(330, 30);
            this.button5.Text = "SPLIT";
            this.button5.Visible = false;
            this.button5.Click += new EventHandler(this.button5_Click);
            this.progressBar2.Location = new Point(20, 225);
            this.progressBar2.Size = new Size(330, 20);
            this.progressBar2.Visible = false;
            // 
            // Burst Analysis: its controls stay above the electrode grid, which the window places
            // at half its height (340 at the main window's start size under Xvfb).
            // 
            Place(this.label16, this.textBox16, "Max ISI in a burst (ms)", "100", 20, 118, false);
            Place(this.label17, this.textBox17, "Min spikes in a burst", "3", 20, 144, false);
            Place(this.label18, this.textBox18, "IBI histogram max (ms)", "100", 20, 170, false);
            Place(this.label19, this.textBox19, "IBI histogram bin (ms)", "5", 20, 196, false);
            Place(this.label21, this.textBox20, "Burst duration bin (ms)", "5", 20, 222, false);
            Place(this.label22, this.textBox21, "MFR threshold (spikes/s)", "0.1", 20, 248, false);
            Place(this.label5, this.textBox24, "(#electrode)", "", 20, 310, false);
            this.label5.Size = new Size(80, 20);
            this.textBox24.Location = new Point(100, 310);
            this.textBox24.Size = new Size(60, 22);
            this.textBox24.TextChanged += new EventHandler(this.textBox24_TextChanged);
            this.button8.Location = new Point(20, 276);
            this.button8.Size = new Size(240, 28);
            this.button8.Text = "BURST ANALYSIS";
            this.button8.Click += new EventHandler(this.button8_Click);
            this.button9.Location = new Point(165, 308);
            this.button9.Text = "SHOW";
            this.button9.Click += new EventHandler(this.button9_Click);
            this.button4.Location = new Point(260, 308);
            this.button4.Text = "EXPORT";
            this.button4.Click += new EventHandler(this.button4_Click);
            foreach (Button button in new[] { this.button8, this.button9, this.button4 })
                button.Visible = false;
            this.button9.Size = this.button4.Size = new Size(90, 28);
            this.label31.Location = new Point(270, 282);
            this.label31.Text = "Exported";
            this.Controls.Add(this.label31);
            // 
            // charts: raster, instantaneous firing rate, ISI histogram, burst and IBI histograms
            // 
            foreach (Chart chart in new[] { this.chart1, this.chart2, this.chart_isi, this.bursts, this.ibi }) {
                ((ISupportInitialize)chart).BeginInit();
                chart.ChartAreas.Add(new ChartArea("ChartArea1"));
                chart.Visible = false;
                chart.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                this.Controls.Add(chart);
            }
            this.chart1.Series.Add(new Series("Raster") { ChartType = SeriesChartType.Point, MarkerStyle = MarkerStyle.Circle, MarkerSize = 2, Color = Color.Blue });
            this.chart2.Series.Add(new Series("IFR") { ChartType = SeriesChartType.Line, Color = Color.Blue });
            this.chart1.Location = this.chart_isi.Location = new Point(380, 35);
            this.chart1.Size = this.chart_isi.Size = new Size(1250, 560);
            this.chart2.Location = new Point(380, 600);
            this.chart2.Size = new Size(1250, 260);
            this.bursts.Location = new Point(380, 600);
            this.ibi.Location = new Point(1010, 600);
            this.bursts.Size = this.ibi.Size = new Size(620, 260);
            // 
            // the workers
            // 
            this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            this.backgroundWorker2.WorkerSupportsCancellation = true;
            this.backgroundWorker2.DoWork += new DoWorkEventHandler(this.backgroundWorker2_DoWork);
            this.backgroundWorker2.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker2_RunWorkerCompleted);
            this.backgroundWorker3.DoWork += new DoWorkEventHandler(this.backgroundWorker3_DoWork);
            this.backgroundWorker3.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker3_RunWorkerCompleted);
            // 
            // RasterPlot
            // 
            this.BackColor = Color.FloralWhite;
            this.ClientSize = new Size(1650, 880);
            this.Controls.AddRange(new Control[] { this.checkBox1, this.button1, this.button2, this.button3, this.button4, this.button5, this.button8, this.button9,
                this.progressBar1, this.progressBar2, this.label6, this.menuStrip1 });
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "RasterPlot";
            this.Text = "Dynamics Analysis";
            this.Load += new EventHandler(this.raster_load);
            foreach (Chart chart in new[] { this.chart1, this.chart2, this.chart_isi, this.bursts, this.ibi })
                ((ISupportInitialize)chart).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>A label and its text box on one row of a column.</summary>
        private void Place(Label label, TextBox box, string text, string value, int x, int y, bool visible)
        {
            label.Location = new Point(x, y + 3);
            label.AutoSize = false;
            label.Size = new Size(200, 20);
            label.Text = text;
            label.Visible = visible;
            box.Location = new Point(x + 270, y);
            box.Text = value;
            box.Visible = visible;
            this.Controls.Add(label);
            this.Controls.Add(box);
        }

        private void button3_Click(object sender, EventArgs e)
        {
            LibraryRalmetec.add_on_function aof = new LibraryRalmetec.add_on_function();
            string x = textBox32.Text;
            char[] arr = new char[x.Length];
            for (int i = 0; i < x.Length; i++)
                if (x[i] != ',')
                    arr[i] = x[i];
            arr = aof.nonzeros(arr);

            string[] arr2 = new string[(int)(arr.Length / 2)];
            int j = 0;
            for (int i = 0; i < arr2.Length; i++)
            {
                arr2[i] = arr[j] + "" + arr[j + 1];
                j = j + 2;
            }

            int c = 0;
            string[] files = Directory.GetFiles(address_files);
            nr_channels = files.Length;

            int n = 0;

            if (spike_files_format == "txt")
            {
                FileStream fe = new FileStream(files[0], FileMode.Open);
                StreamReader re = new StreamReader(fe);
                n_samples = int.Parse(re.ReadLine());
                re.Dispose();
                fe.Close();
                for (int i = 0; i < nr_channels; i++)
                {
                    FileStream fe2 = new FileStream(files[i], FileMode.Open);
                    StreamReader re2 = new StreamReader(fe2);
                    re2.ReadLine();
                    n = int.Parse(re2.ReadLine());
                    for (int j1 = 0; j1 < arr2.Length; j1++)
                    {
                        if (Path.GetFileName(files[i]).Contains(arr2[j1]))
                        {
                            c = 1;
                        }
                    }
                    re2.Dispose();
                    fe2.Close();
                    if (c == 1)
                    {
                        FileStream fe1 = new FileStream(files[i], FileMode.Create);
                        StreamWriter wr = new StreamWriter(fe1);
                        wr.WriteLine(n_samples);
                        wr.WriteLine("0");
                        wr.WriteLine("0");
                        wr.Dispose();
                        fe1.Close();
                    }
                    c = 0;
                }
            }
            else if (spike_files_format == "bin")
            {
                FileStream fe = new FileStream(files[0], FileMode.Open);
                BinaryReader re = new BinaryReader(fe);
                n_samples = re.ReadInt32();
                re.Dispose();
                fe.Close();
                for (int i = 0; i < nr_channels; i++)
                {
                    for (int j1 = 0; j1 < arr2.Length; j1++)
                    {
                        if (Path.GetFileName(files[i]).Contains(arr2[j1]))
                        {
                            c = 1;
                        }
                    }
                    if (c == 1)
                    {
                        FileStream fe1 = new FileStream(files[i], FileMode.Open);
                        BinaryWriter wr = new BinaryWriter(fe1);
                        wr.Write(n_samples);
                        wr.Write(0);
                        wr.Write(0);
                        wr.Dispose();
                        fe1.Close();
                    }
                    c = 0;
                }
            }
        }     

        private void splitPhasesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            chart2.Visible = false;
            checkBox1.Visible = false;
            textBox33.Visible = true;
            label38.Visible = true;
            label38.Visible = false;
            label39.Visible = false;
            textBox34.Visible = false;
            button5.Visible = true;
            label27.Visible = false;
            label28.Visible = false;
            progressBar2.Visible = true;
            textBox26.Visible = false;
            textBox9.Visible = false;
            label2.Visible = false;
            label8.Visible = true;
            label9.Visible = false;
            textBox2.Visible = false;
            textBox3.Visible = false;
            textBox6.Visible = true;
            textBox7.Visible = false;
            button1.Visible = false;
            button8.Visible = false;
            label16.Visible = false;
            label17.Visible = false;
            label18.Visible = false;
            label19.Visible = false;
            textBox20.Visible = false;
            textBox16.Visible = false;
            textBox17.Visible = false;
            textBox18.Visible = false;
            textBox19.Visible = false;
            label21.Visible = false;
            label22.Visible = false;
            textBox20.Visible = false;
            textBox21.Visible = false;
            label34.Visible = false;
            label35.Visible = false;
            textBox29.Visible = false;
            label32.Visible = false;
            textBox30.Visible = false;
            label33.Visible = false;
        }

        private void button5_Click(object sender, EventArgs e)
        {
            // A second click while the phases are still written is ignored.
            if (backgroundWorker3.IsBusy) return;
            backgroundWorker3.RunWorkerAsync();
            Upprogressbar_marquee(progressBar2, true);
        }

        private void backgroundWorker3_DoWork(object sender, DoWorkEventArgs e)
        {
            int w = 1;
            int minutes = 1;
            try
            {
                w = int.Parse(textBox33.Text);
                minutes = int.Parse(textBox33.Text);
            }
            catch
            {
                MessageBox.Show("enter the temporal dimension for splitting", "Data entry error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            float y = float.Parse(textBox6.Text);

            w = (int)(w * 60 * y);
            string[] files = new string[0];
            try
            {
                files = Directory.GetFiles(address_files);
            }
            catch
            {
                MessageBox.Show("You must select a folder before splitting", "Folder selection error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            nr_channels = files.Length;

            int n = 0;
            int count = 0;
            LibraryRalmetec.add_on_function aof = new LibraryRalmetec.add_on_function();

            for (int i = 0; i < nr_channels; i++)
            {
                // Samples, spike count, the spikes, in either format; the first file's length
                // is taken for all.
                int[] values = aof.read_spike_file(files[i]);
                if (i == 0) n_samples = values[0];
                n = n_samples / w;
                count = values[1];
                int c = 2;

                for (int z = 1; z < n+1; z++)
                {
                    // <experiment>_splitted/<minutes>minutes_phases/peak/<z>/ beside the experiment
                    // that holds the open set folder.
                    string address1 = Path.Combine(Directory.GetParent(Path.GetDirectoryName(files[i])).Parent.FullName + "_splitted", minutes + "minutes_phases", "peak", z.ToString());
                    Directory.CreateDirectory(address1);
                    // Phase z holds samples w * (z - 1) + 1 to w * z, counted from its start.
                    System.Collections.Generic.List<int> arr = new System.Collections.Generic.List<int>();
                    while (c < count + 2 && values[c] <= w * z)
                    {
                        arr.Add(values[c] - w * (z - 1));
                        c++;
                    }
                    int[] phase = new[] { w, arr.Count }.Concat(arr).Concat(new[] { 0 }).ToArray();
                    string name = Path.Combine(address1, Path.GetFileName(files[i]));
                    if (spike_files_format == "txt")
                        File.WriteAllLines(name, phase.Select(v => v.ToString()));
                    else
                        using (BinaryWriter wr = new BinaryWriter(File.Create(name)))
                            foreach (int v in phase) wr.Write(v);
                }
            }
        }

        private void backgroundWorker3_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Upprogressbar_marquee(progressBar2, false);
        }
        private void textBox24_TextChanged(object sender, EventArgs e)
        {
            foreach (CheckBox i in check_array.Controls.OfType<CheckBox>())
            {
                if (textBox24.Text == i.Name)
                {
                    i.CheckedChanged -= new EventHandler(this.electrode_CheckedChanged);
                    i.Checked = true;
                    i.FlatAppearance.BorderColor = System.Drawing.Color.Red;
                    i.CheckedChanged += new System.EventHandler(this.electrode_CheckedChanged);
                }
            }
        }
        
        protected override void WndProc(ref Message m)
        {
            if (!Form_main.is_move(m))
                base.WndProc(ref m);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
