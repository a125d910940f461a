/*
 * Holds a form's display settings, bitmap buffers and controls, plus helpers that let work running
 * off the UI thread update those controls. Each helper checks InvokeRequired; if it is true, it
 * calls Invoke with a delegate wrapping the same method and the same arguments, so the method runs
 * again on the UI thread and takes the direct branch. The direct branch sets the control's
 * properties. The chart helper rebuilds a line series from a histogram array. The sizing helper
 * places the picture boxes according to the window size and, for pictureBox3, the channel count.
 */
using System;
using System.Windows.Forms;
using csmatio.types;
using csmatio.io;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;


namespace ToolConnect
{
    public partial class Connectivity_Matrix : Form
    {
        private String flag = "";
        private Pen[] pens;
        private Pen[] pens_inib;
        /// <summary>
        /// Starts at 0.05 for every new instance.
        /// </summary>
        private float p_value = 0.05F;
        public double n_dev = 0;
        /// <summary>
        /// Starts as "Winter", the same name as one of the colour-map menu items.
        /// </summary>
        private String map = "Winter";
        public Bitmap prr;
        public int wid = 0;
        public int heig = 0;
        private int flag_Exit = 0;
        public int resolution = 300;
        public int numchannels = 0;
        private int also_Text = 0;
        private int flag2 = 0;
        private float screen_Dpi;
        private Bitmap buffer;
        private Bitmap buffer2;
        private Bitmap buffer_HR;
        private Bitmap buffer2_HR;
        public Bitmap buffer3;
        public Bitmap buffer3_HR;
        private Graphics formGraphics;

        private Label label17;
        private TextBox textBox12;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private Button button1;
        public ProgressBar progressBar1;
        private Label label6;
        private Label label16;
        private TextBox textBox11;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripMenuItem openFileToolStripMenuItem;
        private ToolStripMenuItem colorMapToolStripMenuItem;
        private ToolStripMenuItem springToolStripMenuItem;
        private ToolStripMenuItem summerToolStripMenuItem;
        private ToolStripMenuItem autumnToolStripMenuItem;
        private ToolStripMenuItem coldToolStripMenuItem;
        private ToolStripMenuItem winterToolStripMenuItem;
        private Label label8;
        private TextBox textBox7;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private ToolStripMenuItem exportSetupToolStripMenuItem;
        private ToolStripMenuItem autoToolStripMenuItem;
        private ToolStripMenuItem manualToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private SaveFileDialog saveFileDialog1;
        private Label label4;
        private Label label5;
        private PictureBox pictureBox3;
        private Label label7;
        private CheckBox checkBox2;
        private TextBox textBox1;
        private Label label1;
        private TextBox textBox2;
        private TextBox textBox3;
        private Label label2;
        private Label label3;
        private TextBox textBox4;
        private Label label9;
        private System.Windows.Forms.DataVisualization.Charting.Chart CHART;
        private TextBox textBox5;
        private Label label10;
        private Label label11;
        private TextBox textBox6;
        private Label label12;
        private Label label13;
        private Label label14;
        private TextBox textBox8;
        private TextBox textBox9;
        private ToolStripMenuItem exportFileFormatToolStripMenuItem;
        private ToolStripMenuItem txtToolStripMenuItem;
        private CheckBox checkBox1;
        private CheckBox checkBox3;
        private Label label15;
        private TextBox textBox10;
        private CheckBox checkBox4;
        private TextBox textBox13;
        private Label label18;
        private CheckBox checkBox5;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// A new Form_main is constructed along with every instance of this form.
        /// </summary>
        public Form_main form = new Form_main();

        /// <summary>
        /// The parameters match upLabel, so this delegate can wrap it when calling Invoke.
        /// </summary>
        public delegate void uplabel(Label lab, bool state, Point location);

        public Connectivity_Matrix()
        {
            InitializeComponent();
        }

        

        private String address = "";

        /// <summary>
        /// Changes only Enabled, never Visible.
        /// </summary>
        private void upCheck(CheckBox check, bool state)
        {
            if (InvokeRequired)
                Invoke(new upcheck(this.upCheck), new object[] { check, state });
            else
                check.Enabled = state;
        }

        private void updatetextbox(String newText, TextBox textbox)
        {
            if (InvokeRequired)
                Invoke(new updateTextbox(this.updatetextbox), new object[] { newText, textbox });
            else
                textbox.Text = newText;
        }


        /// <summary>
        /// Replots the chart from a histogram of 2*dim+1 counts. series[i] is drawn at x = (i -
        /// dim) * bin, so the data is centred on zero. For example, with dim = 3 and bin = 2,
        /// indices 0..6 map to x = -6, -4, ..., 6. The X axis runs from min*bin to max*bin.
        /// </summary>
        private void updatechart (System.Windows.Forms.DataVisualization.Charting.Chart ch, int [] series, double bin, double min, double max, int dim)
        {
            if (InvokeRequired)
                Invoke(new updateCHART_CM(this.updatechart), new object[] { ch, series, bin, min, max, dim });
            else
            {

                // Any exception thrown while building the chart is caught and discarded, so the
                // caller gets no error back.
                try
                {
                    ch.Visible = true;

                    // Removing the old series first means index 0 always refers to the series
                    // added on the next line.
                    ch.Series.Clear();
                    ch.Series.Add("Delay Excitatory Conn.");
                    ch.Series[0].IsVisibleInLegend = false;

                    ch.Series[0].ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;

                    ch.ChartAreas[0].BorderColor = Color.Red;

                    ch.ChartAreas[0].AxisX.MajorGrid.Enabled = false;
                    ch.ChartAreas[0].AxisX.Title = "ms";
                    ch.ChartAreas[0].AxisY.Title = "count";

                    // Crossing at 0 draws both axes through the origin instead of along the chart
                    // edges.
                    ch.ChartAreas[0].AxisX.Crossing = 0;
                    ch.ChartAreas[0].AxisY.Crossing = 0;
                    ch.ChartAreas[0].AxisY.MajorGrid.Enabled = false;



                    ch.ChartAreas[0].AxisX.Minimum = min * bin;
                    ch.ChartAreas[0].AxisX.Maximum = max * bin;

                    // series must hold at least 2*dim+1 entries. A shorter array throws here, and
                    // the catch above swallows it.
                    for (int i = 0; i < ((dim) * 2 + 1); i++)
                        ch.Series[0].Points.AddXY((i - dim) * bin, series[i]);

                }
                catch { }

            }

        }

        private void upLabel(Label lab, bool state, Point location)
        {
            if (InvokeRequired)
                Invoke(new uplabel(this.upLabel), new object[] { lab, state, location });
            else
            {
                lab.Visible = state;

                // Builds a new Point from the X and Y of the one passed in.
                lab.Location = new Point(location.X, location.Y);
                
            }

        }

        /// <summary>
        /// Sets Enabled and Visible together in a single UI-thread call.
        /// </summary>
        private void updatetextbox_enable_and_visible(TextBox textbox, bool enabled, bool visible)
        {
            if (InvokeRequired)
                Invoke(new updateTextbox_Enabled(this.updatetextbox_enable_and_visible), new object[] { textbox, enabled, visible });
            else
            {
                textbox.Enabled = enabled;
                textbox.Visible = visible;
            }

        }

        /// <summary>
        /// Despite the parameter name, this sets Visible rather than Enabled.
        /// </summary>
        private void upButton(Button button, bool state)
        {
            if (InvokeRequired)
                Invoke(new upbutton(this.upButton), new object[] { button, state });
            else
                button.Visible = state;
        }

        private void Uppanel(PictureBox panel, Bitmap buffer2)
        {
            if (InvokeRequired)
                Invoke(new uppanel(this.Uppanel), new object[] { panel, buffer2 });
            else
                panel.Image = buffer2;
        }

        /// <summary>
        /// Any panel other than pictureBox1 or pictureBox3 takes the final branch, which places it
        /// left of centre in the lower half. pictureBox1 goes to the right of centre in the lower
        /// half. The positions are offsets from half the form's current Width and Height.
        /// </summary>
        private void Uppanel_size(PictureBox panel, int numchannels)
        {
            if (InvokeRequired)
                Invoke(new uppanel_size(this.Uppanel_size), new object[] { panel, numchannels });
            else
            {
                if (panel == pictureBox1)
                {
                    panel.Location = new Point(this.Width / 2 + 80, this.Height / 2 + 20);
                    panel.Size = new Size(500, 320);
                }
                else if (panel == pictureBox3)
                {
                    // This is true when numchannels is below 60 or equal to 60, 64, 120 or 252.
                    // The checks below can still move the panel afterwards. Worked cases: 32 and
                    // 120 stay at W/2-50, 325x325. 64 passes here, then the else-if moves it to
                    // W/2-375. 300 skips this block and gets 700x700. 100 matches none of the
                    // branches, so its location and size are left as they were.
                    if (!(numchannels >= 60 && numchannels != 60 && numchannels != 120 && numchannels != 252) || numchannels == 64)
                    {
                        panel.Location = new Point(this.Width / 2 - 50, 50);
                        panel.Size = new Size(325, 325);
                    }
                    if (numchannels > 252)
                    {
                        panel.Location = new Point(this.Width / 2 - 375, 50);
                        panel.Size = new Size(700, 700);               
                        // SendToBack puts the enlarged box behind the other controls in z-order.
                        panel.SendToBack();
                    }
                    else if (numchannels == 60 || numchannels == 64)
                    {
                        panel.Location = new Point(this.Width / 2 - 375, 50);
                        panel.Size = new Size(325, 325);
                        panel.SendToBack();
                    }
                }
                else
                {
                    panel.Location = new Point(this.Width / 2 - 450, this.Height / 2 + 20);
                    panel.Size = new Size(500, 320);    
                }
            }


        }

        /// <summary>
        /// Switches to Marquee style on every call, whether state shows or hides the bar.
        /// </summary>
        private void Upprogressbar_marquee(ProgressBar progressbar, bool state)
        {
            if (InvokeRequired)
                Invoke(new upprogressbar_marquee(this.Upprogressbar_marquee), new object[] { progressbar, state });
            else
            {
                progressbar.Style = ProgressBarStyle.Marquee;
                progressbar.Visible = state;
              
            }
        }

        private void upLabel_state(Label lab, bool state)
        {
            if (InvokeRequired)
                Invoke(new uplabel_state(this.upLabel_state), new object[] { lab, state });
            else
                lab.Visible = state;
        }

    }
}
