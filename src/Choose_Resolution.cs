using System;
using System.Windows.Forms;

namespace ToolConnect
{
    /// <summary>
    /// Lets the user choose the export resolution of a picture, in dpi, and hands it to Apply.
    /// </summary>
    public abstract class Resolution_Dialog : Form
    {
        private ComboBox comboBox1;
        private Button button1;

        protected Resolution_Dialog()
        {
            this.comboBox1 = new ComboBox();
            this.button1 = new Button();
            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.Items.AddRange(new object[] { "300", "600", "1200" });
            this.comboBox1.SelectedIndex = 0;
            this.comboBox1.Location = new System.Drawing.Point(12, 12);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(120, 24);
            this.button1.Location = new System.Drawing.Point(140, 10);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 28);
            this.button1.Text = "OK";
            this.button1.Click += new EventHandler(this.button1_Click);
            this.AcceptButton = this.button1;
            this.ClientSize = new System.Drawing.Size(228, 50);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Resolution (dpi)";
        }

        protected abstract void Apply(int resolution);

        private void button1_Click(object sender, EventArgs e)
        {
            Apply(int.Parse((string)comboBox1.SelectedItem));
            Close();
        }
    }

    /// <summary>Sets the export resolution of Plot Correlogram.</summary>
    public class Choose_Resolution : Resolution_Dialog
    {
        public plot_Correlogram plot;

        protected override void Apply(int resolution)
        {
            plot.resolution = resolution;
        }
    }

    /// <summary>Sets the export resolution of Compute/Thresh CM.</summary>
    public class Choose_resolution_CM : Resolution_Dialog
    {
        public Connectivity_Matrix plot;

        protected override void Apply(int resolution)
        {
            plot.resolution = resolution;
        }
    }

    /// <summary>Sets the export resolution of Dynamics Analysis.</summary>
    public class Choose_resolution_Raster : Resolution_Dialog
    {
        public RasterPlot plot;

        protected override void Apply(int resolution)
        {
            plot.resolution = resolution;
        }
    }
}
