/*
 * Lets the user choose a connectivity matrix file, an electrode count, measures and a
 * random-network count, then computes the chosen measures off the UI thread. button1_Click checks
 * the inputs, copies the path into address and starts the worker with the channel count. The
 * worker reads the matrix with read_matrix, calls statistic_computing and stores its output in
 * results and degree_distribution. RunWorkerCompleted runs only after that, so it can safely read
 * those fields to fill the text box and the chart.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using LibraryRalmetec;
using MathNet.Numerics.LinearAlgebra.Double;

namespace ToolConnect
{
    /// <summary>
    /// Graph measures of a thresholded connectivity matrix (the TCM_n=&lt;n&gt;.bin or .txt that
    /// Compute/Thresh CM writes, n x n, row = source): clustering coefficient, path length, active
    /// neurons, links, degree distribution, small-world index and hubs, computed by
    /// add_on_function.statistic_computing, which writes Degree.txt, Hub.txt and Path_Length.bin
    /// beside the file.
    /// </summary>
    public class Graph_Theory : Form
    {
        /// <summary>
        /// Used here only for apply_layout in the load and close handlers.
        /// </summary>
        public Form_main form = new Form_main();
        private string address = "";
        /// <summary>
        /// Filled by the worker and indexed 0 to 6 through names in RunWorkerCompleted.
        /// </summary>
        private double[] results;
        /// <summary>
        /// Null unless Degree Distribution or Hubs was checked. Otherwise it is indexed by degree k
        /// for the chart.
        /// </summary>
        private double[] degree_distribution;

        private MenuStrip menuStrip1;
        private ToolStripMenuItem openFileToolStripMenuItem;
        private TextBox textBox1;
        private Label label1;
        private TextBox textBox2;
        private Label label2;
        private TextBox textBox3;
        private CheckBox[] checkBoxes;
        private Button button1;
        private ProgressBar progressBar1;
        private Label label6;
        private TextBox textBox4;
        private Chart chart1;
        private BackgroundWorker backgroundWorker1;

        /// <summary>
        /// Checkbox i shows measures[i]. The worker's chosen[0..6] and the shown table both rely on
        /// this order, so reordering the array breaks both.
        /// </summary>
        private static readonly string[] measures = { "Clustering Coefficient", "Path Length", "Number of Active Neurons", "Number of Links",
            "Degree Distribution", "Small-World Index", "Hubs" };

        public Graph_Theory()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.menuStrip1 = new MenuStrip();
            this.openFileToolStripMenuItem = new ToolStripMenuItem();
            this.textBox1 = new TextBox();
            this.label1 = new Label();
            this.textBox2 = new TextBox();
            this.label2 = new Label();
            this.textBox3 = new TextBox();
            this.button1 = new Button();
            this.progressBar1 = new ProgressBar();
            this.label6 = new Label();
            this.textBox4 = new TextBox();
            this.chart1 = new Chart();
            this.backgroundWorker1 = new BackgroundWorker();
            ((ISupportInitialize)(this.chart1)).BeginInit();
            this.SuspendLayout();
            this.menuStrip1.Items.Add(this.openFileToolStripMenuItem);
            this.openFileToolStripMenuItem.Text = "Open File";
            this.openFileToolStripMenuItem.Click += new EventHandler(this.openFileToolStripMenuItem_Click);
            this.textBox1.Location = new Point(20, 40);
            this.textBox1.Size = new Size(460, 22);
            this.textBox1.ReadOnly = true;
            this.label1.Location = new Point(20, 78);
            this.label1.Size = new Size(200, 20);
            this.label1.Text = "Number of electrodes";
            this.textBox2.Location = new Point(230, 75);
            this.textBox2.Size = new Size(60, 22);
            this.textBox2.Text = "60";
            this.checkBoxes = new CheckBox[measures.Length];
            for (int i = 0; i < measures.Length; i++) {
                this.checkBoxes[i] = new CheckBox();
                this.checkBoxes[i].Location = new Point(20, 110 + 28 * i);
                this.checkBoxes[i].Size = new Size(220, 24);
                this.checkBoxes[i].Text = measures[i];
                this.checkBoxes[i].Checked = true;
                this.Controls.Add(this.checkBoxes[i]);
            }
            this.label2.Location = new Point(250, 281);
            this.label2.Size = new Size(130, 20);
            this.label2.Text = "Random networks";
            this.textBox3.Location = new Point(390, 278);
            this.textBox3.Size = new Size(60, 22);
            this.textBox3.Text = "10";
            this.button1.BackColor = Color.LightSkyBlue;
            this.button1.Location = new Point(20, 320);
            this.button1.Size = new Size(460, 35);
            this.button1.Text = "COMPUTE";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.progressBar1.Location = new Point(20, 365);
            this.progressBar1.Size = new Size(460, 20);
            this.progressBar1.Style = ProgressBarStyle.Marquee;
            this.progressBar1.Visible = false;
            this.label6.AutoSize = true;
            this.label6.Location = new Point(20, 392);
            this.label6.Text = "Work Finished!";
            this.label6.Visible = false;
            this.textBox4.Location = new Point(20, 415);
            this.textBox4.Multiline = true;
            this.textBox4.ReadOnly = true;
            this.textBox4.Size = new Size(460, 150);
            ChartArea area = new ChartArea("ChartArea1");
            area.AxisX.Title = "degree";
            area.AxisY.Title = "nodes";
            this.chart1.ChartAreas.Add(area);
            this.chart1.Location = new Point(500, 40);
            this.chart1.Size = new Size(600, 525);
            this.chart1.Visible = false;
            this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            this.BackColor = Color.FloralWhite;
            this.ClientSize = new Size(1120, 585);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.textBox4);
            this.Controls.Add(this.chart1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Graph_Theory";
            this.Text = "Graph Theory Analysis";
            this.Load += new EventHandler(this.Graph_Theory_Load);
            this.FormClosed += new FormClosedEventHandler(this.Graph_Theory_FormClosed);
            ((ISupportInitialize)(this.chart1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void Graph_Theory_Load(object sender, EventArgs e)
        {
            form.apply_layout(e);
        }

        private void Graph_Theory_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing runs the load handler again, so apply_layout is called with the close event
            // args too.
            Graph_Theory_Load(sender, e);
        }

        protected override void WndProc(ref Message m)
        {
            // Messages that Form_main.is_move flags are dropped and never reach the base handler.
            if (!Form_main.is_move(m))
                base.WndProc(ref m);
        }

        private void openFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog open = new OpenFileDialog();
            open.Filter = "Connectivity matrix|*.bin;*.txt";
            if (open.ShowDialog() == DialogResult.OK)
                textBox1.Text = open.FileName;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            int channels;
            if (textBox1.Text == "" || !File.Exists(textBox1.Text)) {
                MessageBox.Show("You must choose a connectivity matrix: use Open File from the menu", "File Selection Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Fewer than 2 electrodes is refused. read_matrix then needs channels x channels
            // values.
            if (!int.TryParse(textBox2.Text, out channels) || channels < 2) {
                MessageBox.Show("Write the number of electrodes", "Parameters not valid", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // RunWorkerAsync throws if the worker is already busy, so a repeated click is ignored
            // instead.
            if (backgroundWorker1.IsBusy)
                return;
            address = textBox1.Text;
            label6.Visible = false;
            button1.Visible = false;
            progressBar1.Visible = true;
            // The channel count is boxed into the worker argument and unboxed in DoWork.
            backgroundWorker1.RunWorkerAsync(channels);
        }

        /// <summary>The matrix, row-major: .bin doubles, or text with tab-separated rows.</summary>
        private SparseMatrix read_matrix(string file, int channels)
        {
            double[] values;
            if (file.EndsWith(".bin")) {
                byte[] bytes = File.ReadAllBytes(file);
                // Every 8 bytes become one double in the machine's byte order, and leftover bytes
                // are dropped. For example, 60 electrodes need 3600 doubles, or 28800 bytes.
                values = Enumerable.Range(0, bytes.Length / 8).Select(i => BitConverter.ToDouble(bytes, 8 * i)).ToArray();
            } else
                values = File.ReadAllText(file).Split(new[] { '\t', '\n', '\r', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            SparseMatrix TCM = new SparseMatrix(channels, channels);
            // Row-major: element (i, j) is value i x channels + j, so with 60 channels (2, 5) is
            // value 125. Too few values throws, and extra values are ignored.
            for (int i = 0; i < channels; i++)
                for (int j = 0; j < channels; j++)
                    TCM[i, j] = values[i * channels + j];
            return TCM;
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            int channels = (int)e.Argument;
            bool[] chosen = checkBoxes.Select(c => c.Checked).ToArray();
            // The small-world index needs the clustering coefficient, the path length and the links.
            bool sw = chosen[5];
            add_on_function library = new add_on_function();
            // The random-network count goes through int.Parse, so a non-number throws here and is
            // reported as e.Error.
            results = library.statistic_computing(address, read_matrix(address, channels), channels, chosen[0] || sw, chosen[1] || sw, chosen[2],
                chosen[3] || sw, chosen[4], sw, chosen[6], int.Parse(textBox3.Text));
            // Only degree or hub runs fetch the distribution; otherwise the field stays null.
            degree_distribution = chosen[4] || chosen[6] ? library.getDegreeDistibution() : null;
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            progressBar1.Visible = false;
            button1.Visible = true;
            // Exceptions thrown in DoWork arrive here instead of crashing the form.
            if (e.Error != null) {
                MessageBox.Show("The measures could not be computed: " + e.Error.Message, "Graph Theory Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            string[] names = { "Mean clustering coefficient", "Mean path length", "Number of links", "Active neurons",
                "Mean clustering coefficient (nodes with triangles)", "Small-world index", "Hubs per active neuron" };
            // Maps each measure to the result indices it shows. Clustering shows 0 and 4, and
            // Degree Distribution shows none (it is chart only). Active neurons (measure 2) reads
            // result 3, and links (measure 3) reads result 2.
            int[][] shown = { new[] { 0, 4 }, new[] { 1 }, new[] { 3 }, new[] { 2 }, new int[0], new[] { 5 }, new[] { 6 } };
            // Values are printed with '.' decimals whatever the system culture.
            textBox4.Text = string.Join(Environment.NewLine, Enumerable.Range(0, measures.Length).Where(m => checkBoxes[m].Checked)
                .SelectMany(m => shown[m]).Select(r => names[r] + ": " + results[r].ToString(System.Globalization.CultureInfo.InvariantCulture)));
            chart1.Series.Clear();
            if (checkBoxes[4].Checked) {
                Series series = chart1.Series.Add("Degree Distribution");
                series.ChartType = SeriesChartType.Column;
                // x is the degree k and y is degree_distribution[k].
                for (int k = 0; k < degree_distribution.Length; k++)
                    series.Points.AddXY(k, degree_distribution[k]);
                chart1.Visible = true;
            }
            label6.Visible = true;
        }
    }
}
