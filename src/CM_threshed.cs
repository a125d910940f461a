using System;
using System.Windows.Forms;

namespace ToolConnect
{
    /// <summary>
    /// Shows the thresholded network map that the last run of Compute/Thresh CM left in its public
    /// fields: buffer3, or prr for 4095 electrodes.
    /// </summary>
    public class CM_threshed : Form
    {
        public Connectivity_Matrix form;
        private PictureBox pictureBox1;

        public CM_threshed()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.pictureBox1 = new PictureBox();
            this.pictureBox1.Dock = DockStyle.Fill;
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(700, 700);
            this.Controls.Add(this.pictureBox1);
            this.Text = "Thresholded Connectivity Map";
            this.Load += new EventHandler(this.CM_threshed_Load);
        }

        private void CM_threshed_Load(object sender, EventArgs e)
        {
            pictureBox1.Image = form.numchannels == 4095 ? form.prr : form.buffer3;
        }
    }
}
