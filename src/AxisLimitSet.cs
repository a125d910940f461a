using System;
using System.Drawing;
using System.Windows.Forms;

namespace ToolConnect
{
    /// <summary>
    /// Sets the axis limits of Plot Correlogram; an empty box leaves that limit on auto. The next
    /// Plot applies them.
    /// </summary>
    public class AxisLimitSet : Form
    {
        public plot_Correlogram plot;
        private TextBox[] boxes = new TextBox[4];
        private Button button1;

        public AxisLimitSet()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            string[] names = { "X min", "X max", "Y min", "Y max" };
            for (int i = 0; i < 4; i++) {
                Label label = new Label();
                label.Text = names[i];
                label.Location = new Point(12, 15 + 32 * i);
                label.Size = new Size(60, 20);
                boxes[i] = new TextBox();
                boxes[i].Location = new Point(80, 12 + 32 * i);
                boxes[i].Size = new Size(100, 22);
                this.Controls.Add(label);
                this.Controls.Add(boxes[i]);
            }
            this.button1 = new Button();
            this.button1.Location = new Point(105, 142);
            this.button1.Size = new Size(75, 28);
            this.button1.Text = "OK";
            this.button1.Click += new EventHandler(this.button1_Click);
            this.Controls.Add(this.button1);
            this.AcceptButton = this.button1;
            this.ClientSize = new Size(196, 182);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Axis Limits";
            this.Load += new EventHandler(this.AxisLimitSet_Load);
        }

        private void AxisLimitSet_Load(object sender, EventArgs e)
        {
            boxes[0].Text = plot.x_lim_min;
            boxes[1].Text = plot.x_lim_max;
            boxes[2].Text = plot.y_lim_min;
            boxes[3].Text = plot.y_lim_max;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            double value;
            foreach (TextBox box in boxes)
                if (box.Text.Trim() != "" && !double.TryParse(box.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value)) {
                    MessageBox.Show("Write numbers with '.' as the decimal separator", "Axis limits not valid", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            plot.x_lim_min = boxes[0].Text.Trim();
            plot.x_lim_max = boxes[1].Text.Trim();
            plot.y_lim_min = boxes[2].Text.Trim();
            plot.y_lim_max = boxes[3].Text.Trim();
            Close();
        }
    }
}
