/*
 * Draws connectivity matrices and their colour-bar legends for the form, and handles its menus,
 * buttons and window events. The draw overloads lock a bitmap and write one pixel per matrix
 * entry. Each non-zero value is mapped onto a ColorMap scale, and zeros are painted grey. The
 * draw_legend family paints matching vertical colour bars with numeric ticks, either at screen
 * size or scaled by resolution and screen_Dpi for export. button1_Click starts backgroundWorker1
 * after checking the chosen file and electrode count; its completion handler hands control back to
 * the inputs and opens a CM_threshed window. Menu handlers keep the user's choices in shared
 * fields such as map, address, flag, resolution and also_Text, and the save handler writes the
 * high-resolution buffers and the chart to four files.
 */
using System;
using System.Linq;
using System.Threading;
using System.Reflection;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;
using LibraryRalmetec;
using System.Windows.Forms.DataVisualization.Charting;
using MathNet.Numerics;


namespace ToolConnect
{
    public partial class Connectivity_Matrix : Form
    {
        
        /// <summary>
        /// Draws a 1001-step vertical colour bar with a tick and label every 50 steps. Strips are
        /// filled from the top, where k = 0 has colour value +1. Ticks and labels are placed from
        /// the bottom, where the label value k*(max-min)/1000+min starts at min, so the high end of
        /// the bar lines up with the high end of the range. checkBox1 and checkBox3 override the
        /// flag argument before use; only when both are checked does the caller's value survive,
        /// and only "0", "1" and "2" draw anything.
        /// </summary>
        public void draw_legend3(String flag, int numchannels, String color_map, Graphics graphics, float width, float height, int alphavalue,double max,double min,double max2, double min2)
        {
            ColorMap colormap = new ColorMap();
            int[,] color = new int[500,4];
            SolidBrush brush = new SolidBrush(Color.Black);
            // With checkBox1 cleared, the bar always uses the GetColour scale with labels from
            // max2 and min2.
            if (!checkBox1.Checked)
                flag = "1";
            // checkBox1 without checkBox3 selects the GetColour2 scale and relabels it with the
            // first range, by copying max and min over max2 and min2.
            if (checkBox1.Checked && !checkBox3.Checked)
            {
                flag = "2";
                max2 = max;
                min2 = min;
            }
            // Every x position below is measured back from this reduced right edge.
            width = width - 50;
            Font font = new Font("Microsoft Sans Serif", 20, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            // Each of the 1001 strips is height/1000 tall, so a height of 2000 gives 2-pixel
            // strips and a bar about 2002 pixels long.
            float num_of_couples = (float)(height/1000);
            double[] index_colors = new double [3];
            double[] index_colors2 = new double[3];
            SolidBrush brush2;
            Pen line = new Pen(Color.Black);
            double col = 0;
            for (int k = 0; k < 1001; k++)
            {
                // col falls linearly from +1 at k = 0 to -1 at k = 1000; for k = 250 it is
                // 2*750/1000 - 1 = 0.5.
                col = 2 *(double) (1000-k)/ (double)1000-1;
               
                // Flag "0" draws the GetColour2 bar further right than the other two flags, with
                // its ticks at width-80 and its labels at width-50.
                if (flag == "0")
                {
                    index_colors = colormap.GetColour2(col, -1, 1);
                   
                    brush2 = new SolidBrush(Color.FromArgb(255, (int)(255 * index_colors[0]), (int)(255 * index_colors[1]), (int)(255 * index_colors[2])));
                    graphics.FillRectangle(brush2, new RectangleF((float)width - 120, num_of_couples * k, 50, num_of_couples));
                }
                if (flag == "2")
                {
                    index_colors = colormap.GetColour2(col, -1, 1);
                    brush2 = new SolidBrush(Color.FromArgb(255, (int)(255 * index_colors[0]), (int)(255 * index_colors[1]), (int)(255 * index_colors[2])));
                    graphics.FillRectangle(brush2, new RectangleF((float)width - 300, num_of_couples * k, 50, num_of_couples));
                }
                // Flags "1" and "2" share one position and differ only in the scale: "1" uses
                // GetColour and "2" uses GetColour2.
                if (flag == "1")
                {
                   
                    index_colors2 = colormap.GetColour(col, -1, 1);
                    brush2 = new SolidBrush(Color.FromArgb(255, (int)(255 * index_colors2[0]), (int)(255 * index_colors2[1]), (int)(255 * index_colors2[2])));
                    graphics.FillRectangle(brush2, new RectangleF((float)width - 300, num_of_couples * k, 50, num_of_couples));
                }
                // 1001 - k is a multiple of 50 for k = 1, 51, ..., 951, giving 20 ticks; the k = 1
                // tick sits one strip above the bottom and is labelled min + (max-min)/1000.
                if ((1000 - k + 1) % 50 == 0)
                {
                    

                    if (flag == "0")
                        graphics.DrawLine(line, new PointF((float)width - 80, (float)height - num_of_couples * k), new PointF((float)width - 70, (float)height - num_of_couples * k));
                    if (flag == "1" || flag == "2")
                        graphics.DrawLine(line, new PointF((float)width - 230, (float)height - num_of_couples * k), new PointF((float)width - 250, (float)height - num_of_couples * k));
                    try
                    {


                        if (flag =="0")
                        {
                            // Labels are cut from the value's string. In exponent form they take
                            // the first four characters plus everything from the last "E";
                            // otherwise they take the first six characters. A string shorter than
                            // that makes Substring throw.
                            if (max.ToString().Contains("E"))
                               graphics.DrawString((k * (max - min) / 1000 + (double)min).ToString().Substring(0, 4) + (k * (max - min) / 1000 + (double)min).ToString().Substring((k * (max - min) / 1000 + (double)min).ToString().LastIndexOf("E")), font, brush, new PointF((float)width - 50, (float)height - num_of_couples * k));
                            else
                                graphics.DrawString((k * (max - min) / 1000 + (double)min).ToString().Substring(0, 6), font, brush, new PointF((float)width - 50, (float)height - num_of_couples * k));

                        }
                        if ( flag == "1" || flag =="2")
                        {
                            // The exponent check looks at max2 but the label is built from the
                            // current value, so a value printed without "E" makes LastIndexOf
                            // return -1 and Substring throw, which falls into the catch.
                            if (max2.ToString().Contains("E"))
                               graphics.DrawString((k * (max2 - min2) / 1000 + (double)min2).ToString().Substring(0, 4) + (k * (max2 - min2) / 1000 + (double)min2).ToString().Substring((k * (max2 - min2) / 1000 + (double)min2).ToString().LastIndexOf("E")), font, brush, new PointF((float)width - 220, (float)height - num_of_couples * k));
                            else
                            {
                                     graphics.DrawString((k * (max2 - min2) / 1000 + (double)min2).ToString().Substring(0, 6), font, brush, new PointF((float)width - 220, (float)height - num_of_couples * k));
                            }
                        }
                    }
                    catch
                    {
                        // Only flags "1" and "2" have a fallback, which prints the full value at x
                        // = 70 rather than beside the bar; for flag "0" a label that fails is left
                        // out.
                        if (flag == "1" || flag == "2")
                        {
                            graphics.DrawString((k * (max2 - min2) / 1000 + (double)min2).ToString(), font, brush, new PointF((float)70, (float)height - num_of_couples * k));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Starts the background computation only when a file has been chosen, the electrode count
        /// parses as an integer and backgroundWorker1 is idle; a second click while it runs does
        /// nothing.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            checkBox2.Visible = false;
            // Switching the UI thread to en-US fixes the point as the decimal separator for number
            // parsing and formatting on this thread, whatever the system locale.
            System.Globalization.CultureInfo customCulture = new System.Globalization.CultureInfo("en-US");
            System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
            // Layout is resumed only on the start path; after either warning it stays suspended
            // until CM_Resize resumes it.
            this.SuspendLayout();
            if (address != "")
            {
                try
                {
                    // The worker reads the electrode count for any file: a non-numeric count
                    // throws here and shows the warning.
                    int.Parse(textBox11.Text);
                    if (!backgroundWorker1.IsBusy)
                    {
                        textBox12.Enabled = false;
                        button1.Visible = false;
                        progressBar1.Visible = true; 
                        this.ResumeLayout();
                        // flag2 = 0 marks the result as not ready, so the save handler refuses to
                        // write until flag2 is 1 again.
                        flag2 = 0;
                        backgroundWorker1.RunWorkerAsync();
                    }
                }
                catch
                {
                    MessageBox.Show("Insert the number of Electrodes", "Missing data error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                MessageBox.Show("You must choose a folder data: use Open Files from the menu", "Folder Selection Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }
        }
        /// <summary>
        /// After disposing the form, reapplies the main form's window arrangement from form.flag
        /// and then brings the main form to the front.
        /// </summary>
        private void CM_FormClosed(object sender, FormClosedEventArgs e)
        {
            base.Dispose();
            Form_main formmain = form;
            // form.flag 0 or 3 selects full-window mode, 1 selects vertical tiling and 2 selects
            // horizontal tiling; any other value leaves the arrangement as it is.
            if (form.flag == 0 || form.flag == 3)
            {
                form.fullWindowToolStripMenuItem_CheckedChanged(form, e);
            }

            else if (form.flag == 1)
            {
                form.tileVerticallyToolStripMenuItem_Click(form, e);
            }
            else if (form.flag == 2)
            {
                form.tileHorizzontallyToolStripMenuItem_Click(form, e);
            }
            formmain.Activate();
        }
        /// <summary>
        /// Runs on the UI side when the worker finishes. It passes the finished state to the up*
        /// helpers for checkBox2, label6, progressBar1, button1 and the four input text boxes
        /// before deciding whether to open the next window.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            upCheck(checkBox2, true);
            upLabel_state(label6, false);
            Upprogressbar_marquee(progressBar1, false);
                upButton(button1, true);
                updatetextbox_enable_and_visible(textBox12, true, true);
                updatetextbox_enable_and_visible(textBox5, true, true);
                updatetextbox_enable_and_visible(textBox11, true, true);
                updatetextbox_enable_and_visible(textBox7, true, true);
            // A non-zero flag_Exit skips the follow-up window; otherwise a modeless CM_threshed
            // form is opened with this form stored in thr.form.
            if (flag_Exit == 0)
            {
                CM_threshed thr = new CM_threshed();
                thr.form = this;
                thr.Show();
            }
        }
        /// <summary>
        /// Blocks both ways of moving the window by hand, so the form keeps the position given by
        /// the main form's arrangement; every other message goes to the default handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Suppress moving from the system menu
            if (m.Msg == 0x112 && m.WParam.ToInt32() == 0xF010) return;
            // Suppress dragging by the title bar
            if (m.Msg == 0xA1 && m.WParam.ToInt32() == 2) return;
            base.WndProc(ref m);
        }

        /// <summary>
        /// Applies the same dispatch on form.flag as CM_FormClosed, so the new window is fitted
        /// into the main form's layout as soon as it loads.
        /// </summary>
        private void CM_Load(object sender, EventArgs e)
        {
            if (form.flag == 0 || form.flag == 3)
            {
                form.fullWindowToolStripMenuItem_CheckedChanged(form, e);
            }

            else if (form.flag == 1)
            {
                form.tileVerticallyToolStripMenuItem_Click(form, e);
            }
            else if (form.flag == 2)
            {
                form.tileHorizzontallyToolStripMenuItem_Click(form, e);
            }
        }

        /// <summary>
        /// Resumes the layout that button1_Click suspends, including the case where it only showed
        /// a warning.
        /// </summary>
        private void CM_Resize(object sender, EventArgs e)
        {
            this.ResumeLayout();
        }


        /// <summary>
        /// Draws a 256-step colour bar from the named map, with nine labels taken from
        /// index_colors: index 0 at the bottom step, and index (k+1)/32 at k = 31, 63, ..., 255.
        /// index_colors therefore needs at least nine values. The bar is drawn upward from the
        /// passed height, which is first moved down by the bar's full length.
        /// </summary>
        public void draw_legend(int numchannels, String color_map, Graphics graphics, float width, float height, int alphavalue, double[] index_colors)
        {
            ColorMap colormap = new ColorMap(256, alphavalue);
            int[,] color = new int[256, 4];
            SolidBrush brush = new SolidBrush(Color.Black);
            Font font = new Font("Microsoft Sans Serif", 4, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                // A name outside these five leaves color all zero, so every strip gets alpha 0 and
                // the bar is invisible; the names match those the colour-menu handlers store in
                // map.
                switch (color_map)
                {
                    case "Spring":
                        color = colormap.Spring();
                        break;
                    case "Winter":
                        color = colormap.Winter();
                        break;
                    case "Autumn":
                        color = colormap.Autumn();
                        break;
                    case "Summer":
                        color = colormap.Summer();
                        break;
                    case "Cool":
                        color = colormap.Cool();
                        break;
                }
                // numchannels cancels out: num_of_couples2 = numchannels*(300/numchannels)/256 =
                // 300/256, about 1.17 pixels per step, so the bar is always about 300 pixels tall.
                float num_of_couples = 300/(float)numchannels;
                float num_of_couples2 = (float)(numchannels * num_of_couples / 256);
                height += num_of_couples2 * 256;
                for (int k = 0; k < 256; k++)
                {
                    // The floor of k*255/255 is k itself, so step k uses row k of the colour
                    // table.
                    int index = Convert.ToInt32(Math.Floor(k * (255) / (float)(255)));
                    SolidBrush brush2 = new SolidBrush(Color.FromArgb(color[index, 0], color[index, 1], color[index, 2], color[index, 3]));
                    graphics.FillRectangle(brush2, new RectangleF(width + 40, height - num_of_couples2 * k, 15, num_of_couples2));
                    Pen line = new Pen(Color.Black);
                    if (k == 0)
                    {
                        graphics.DrawLine(line, new PointF((float)width + 52, (float)height - num_of_couples2 * k), new PointF((float)width + 58, (float)height - num_of_couples2 * k));
                        // The format gives a mantissa with two or three decimals and a signed
                        // two-digit exponent; for example, 0.01234 becomes 1.234E-02 and 0.5
                        // becomes 5.00E-01.
                        String s = string.Format("{0:0.00#E+00}", index_colors[0]);
                        graphics.DrawString(s, font, brush, new PointF((float)width + 58, (float)height - num_of_couples2 * k-10));
                    }
                    if ((k+1) % 32 == 0)
                    {
                        graphics.DrawLine(line, new PointF((float)width + 52, (float)height - num_of_couples2 * k), new PointF((float)width + 58, (float)height - num_of_couples2 * k));
                        try
                        {
                            String s = string.Format("{0:0.00#E+00}", index_colors[(int)(k + 1) / 32]);
                            graphics.DrawString(s, font, brush, new PointF((float)width + 58, (float)height - num_of_couples2 * k-10));
                        }
                        catch
                        {
                            String s = string.Format("{0:0.00#E+00}", index_colors[(int)(k + 1) / 32]);
                            graphics.DrawString(index_colors[(int)(k + 1) / 32].ToString(), font, brush, new PointF((float)width + 58, (float)height - num_of_couples2* k-10));
                        }
                    }
                }
        }
        /// <summary>
        /// High-resolution form of draw_legend for export. Font size, strip width, bar length and
        /// label offset all scale with resolution/screen_Dpi, and labels are plain ToString text
        /// cut to eight characters.
        /// </summary>
        public void draw_legend_HR(int numchannels, String color_map, Graphics graphics, float width, float height, int alphavalue, double[] index_colors)
        {
            ColorMap colormap = new ColorMap(256, alphavalue);
            int[,] color = new int[256, 4];
            SolidBrush brush = new SolidBrush(Color.Black);
            int font_size;
            // The font factor depends on the export resolution: 4 for 300, 2.5 for 600 and 1
            // otherwise; with screen_Dpi 96, a resolution of 600 gives 600*2.5/96 = 15.6,
            // truncated to a 15-point font.
            if (resolution == 300)
                font_size = (int)((resolution * 4) / screen_Dpi);
            else if (resolution == 600)
                font_size = (int)((resolution * 2.5) / screen_Dpi);
            else
                font_size = (int)(resolution / screen_Dpi);
            Font font = new Font("Microsoft Sans Serif", font_size, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            switch (color_map)
            {
                case "Spring":
                    color = colormap.Spring();
                    break;
                case "Winter":
                    color = colormap.Winter();
                    break;
                case "Autumn":
                    color = colormap.Autumn();
                    break;
                case "Summer":
                    color = colormap.Summer();
                    break;
                case "Cool":
                    color = colormap.Cool();
                    break;
            }
            // As in draw_legend, the numchannels factors cancel, so each of the 256 steps is
            // 60*(resolution*5/screen_Dpi)/256 tall and the whole bar is
            // 60*(resolution*5/screen_Dpi) tall.
            float num_of_couples2 = 60* (resolution * 5 / screen_Dpi) / numchannels ;
            float num_of_couples = (float)(numchannels * num_of_couples2 / 256);
            height += num_of_couples * 256;
            for (int k = 0; k < 256; k++)
            {
                int index = Convert.ToInt32(Math.Floor(k * (255) / (float)(255)));
                SolidBrush brush2 = new SolidBrush(Color.FromArgb(color[index, 0], color[index, 1], color[index, 2], color[index, 3]));
                graphics.FillRectangle(brush2, new RectangleF(width + 40, height - num_of_couples * k, (int)((15 * resolution) / screen_Dpi), num_of_couples));
                Pen line = new Pen(Color.Black);
                // dif is where tick lines end and labels begin: the scaled strip width plus 60, so
                // labels move right as the strip widens.
                float dif = (int)((15 * resolution) / screen_Dpi) + 60;
                if (k == 0)
                {
                    graphics.DrawLine(line, new PointF((float)width + 55, (float)height - num_of_couples * k), new PointF((float)width + dif, (float)height - num_of_couples * k));
                    graphics.DrawString(index_colors[0].ToString(), font, brush, new PointF((float)width + dif, (float)height - num_of_couples * k-10));
                }
                if ((k + 1) % 32 == 0)
                {
                    graphics.DrawLine(line, new PointF((float)width + 55, (float)height - num_of_couples * k), new PointF((float)width + dif, (float)height - num_of_couples * k));
                    try
                    {   
                       // Substring(0, 8) throws for values whose text is shorter than eight
                       // characters, such as 0.5, and the catch then prints the text whole.
                       String s = index_colors[(int)(k + 1) / 32].ToString().Substring(0, 8);
                       graphics.DrawString(s, font, brush, new PointF((float)width + dif, (float)height - num_of_couples * k - 10)); 
                    }
                    catch
                    {
                        graphics.DrawString(index_colors[(int)(k + 1) / 32].ToString(), font, brush, new PointF((float)width + dif, (float)height - num_of_couples * k-10));
                    }
                 }
            }
        }
        /// <summary>
        /// Same bar as draw_legend moved 60 pixels further right. Labels are printed by ToString
        /// and cut to four characters, so 0.123456 shows as 0.12; the bottom label is not cut.
        /// </summary>
        public void draw_legend2(int numchannels, String color_map, Graphics graphics, float width, float height, int alphavalue, double[] index_colors)
        {
            ColorMap colormap = new ColorMap(256, alphavalue);
            int[,] color = new int[256, 4];
            SolidBrush brush = new SolidBrush(Color.Black);
            Font font = new Font("Microsoft Sans Serif", 4, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            switch (color_map)
            {
                case "Spring":
                    color = colormap.Spring();
                    break;
                case "Winter":
                    color = colormap.Winter();
                    break;
                case "Autumn":
                    color = colormap.Autumn();
                    break;
                case "Summer":
                    color = colormap.Summer();
                    break;
                case "Cool":
                    color = colormap.Cool();
                    break;
            }
            float num_of_couples = 300/(float)numchannels;
            float num_of_couples2 = (float)(numchannels * num_of_couples / 256);
            height += num_of_couples2 * 256;
            for (int k = 0; k < 256; k++)
            {
                int index = Convert.ToInt32(Math.Floor(k * (255) / (float)(255)));
                SolidBrush brush2 = new SolidBrush(Color.FromArgb(color[index, 0], color[index, 1], color[index, 2], color[index, 3]));
                graphics.FillRectangle(brush2, new RectangleF(width + 100, height - num_of_couples2 * k, 15, num_of_couples2));
                Pen line = new Pen(Color.Black);
                if (k == 0)
                {
                    graphics.DrawLine(line, new PointF((float)width +112, (float)height - num_of_couples2 * k), new PointF((float)width+118, (float)height - num_of_couples2 * k));
                    graphics.DrawString(index_colors[0].ToString(), font, brush, new PointF((float)width +118, (float)height - num_of_couples2 * k-10));
                }
                if ((k+1) % 32 == 0)
                {
                    graphics.DrawLine(line, new PointF((float)width + 112, (float)height - num_of_couples2 * k), new PointF((float)width + 118, (float)height - num_of_couples2 * k));
                    try
                    {
                        graphics.DrawString(index_colors[(int)(k + 1) / 32].ToString().Substring(0,4), font, brush, new PointF((float)width + 118, (float)height - num_of_couples2 * k - 10));
                    }
                    catch
                    {
                        graphics.DrawString(index_colors[(int)(k + 1) / 32].ToString(), font, brush, new PointF((float)width+ 118, (float)height - num_of_couples2 * k-10));
                    }
                }
            }
        }
        /// <summary>
        /// Same scaled bar as draw_legend_HR moved 40 pixels further right, with dif 40 pixels
        /// larger and labels cut to four characters instead of eight.
        /// </summary>
        public void draw_legend_HR2(int numchannels, String color_map, Graphics graphics, float width, float height, int alphavalue, double[] index_colors)
        {
            ColorMap colormap = new ColorMap(256, alphavalue);
            int[,] color = new int[256, 4];
            SolidBrush brush = new SolidBrush(Color.Black);
            int font_size;
            if (resolution == 300)
                font_size = (int)((resolution * 4) / screen_Dpi);
            else if (resolution == 600)
                font_size = (int)((resolution * 2.5) / screen_Dpi);
            else
                font_size = (int)(resolution/ screen_Dpi);
            Font font = new Font("Microsoft Sans Serif", font_size, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            switch (color_map)
            {
                case "Spring":
                    color = colormap.Spring();
                    break;
                case "Winter":
                    color = colormap.Winter();
                    break;
                case "Autumn":
                    color = colormap.Autumn();
                    break;
                case "Summer":
                    color = colormap.Summer();
                    break;
                case "Cool":
                    color = colormap.Cool();
                    break;
            }
            float num_of_couples2 =60*(resolution*5/screen_Dpi) / numchannels;
            float num_of_couples = (float)(numchannels * num_of_couples2 / 256);
            height += num_of_couples * 256;
            for (int k = 0; k < 256; k++)
            {
                int index = Convert.ToInt32(Math.Floor(k * (255) / (float)(255)));
                SolidBrush brush2 = new SolidBrush(Color.FromArgb(color[index, 0], color[index, 1], color[index, 2], color[index, 3]));
                graphics.FillRectangle(brush2, new RectangleF(width + 80, height - num_of_couples * k, (int)((15* resolution)/screen_Dpi), num_of_couples));
                Pen line = new Pen(Color.Black);
                float dif = (int)((15 * resolution) / screen_Dpi) +100;
                if (k == 0)
                {
                    graphics.DrawLine(line, new PointF((float)width + 95, (float)height - num_of_couples * k), new PointF((float)width + dif, (float)height - num_of_couples * k));
                    graphics.DrawString(index_colors[0].ToString(), font, brush, new PointF((float)width + dif, (float)height - num_of_couples * k -10));
                }
                if ((k+1) % 32 == 0)
                {
                    graphics.DrawLine(line, new PointF((float)width + 95, (float)height - num_of_couples * k), new PointF((float)width + dif, (float)height - num_of_couples * k));
                    try
                    {
                        graphics.DrawString(index_colors[(int)(k + 1) / 32].ToString().Substring(0, 4), font, brush, new PointF((float)width + dif, (float)height - num_of_couples * k - 10)); 
                    }
                    catch
                    {
                        graphics.DrawString(index_colors[(int)(k + 1) / 32].ToString(), font, brush, new PointF((float)width+dif, (float)height - num_of_couples * k-10));
                    }
                }
            }
        }
        /// <summary>
        /// Each colour-map handler stores in map one of the five names that draw_legend recognises
        /// and ticks only its own menu item, so exactly one item stays checked; the cold item
        /// stores "Cool".
        /// </summary>
        private void springToolStripMenuItem_Click(object sender, EventArgs e)
        {
            map = "Spring";
            summerToolStripMenuItem.Checked = false;
            winterToolStripMenuItem.Checked = false;
            coldToolStripMenuItem.Checked = false;
            autumnToolStripMenuItem.Checked = false;
            springToolStripMenuItem.Checked = true;
        }

        private void summerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            map = "Summer";
            springToolStripMenuItem.Checked = false;
            summerToolStripMenuItem.Checked = true;
            winterToolStripMenuItem.Checked = false;
            coldToolStripMenuItem.Checked = false;
            autumnToolStripMenuItem.Checked = false;
        }

        private void autumnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            map = "Autumn";
            summerToolStripMenuItem.Checked = false;
            autumnToolStripMenuItem.Checked = true;
            winterToolStripMenuItem.Checked = false;
            coldToolStripMenuItem.Checked = false;
            springToolStripMenuItem.Checked = false;
        }

        private void coldToolStripMenuItem_Click(object sender, EventArgs e)
        {
            map = "Cool";
            summerToolStripMenuItem.Checked = false;
            winterToolStripMenuItem.Checked = false;
            coldToolStripMenuItem.Checked = true;
            springToolStripMenuItem.Checked = false;
            autumnToolStripMenuItem.Checked = false;
        }

        /// <summary>
        /// Choosing a file records its path in address, switches option controls by substrings of
        /// the name, and clears every previous image, chart and result label; cancelling leaves the
        /// form unchanged.
        /// </summary>
        private void openFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog open = new OpenFileDialog();
            // The CM_existent flag marks that a computed file was loaded. File names containing
            // "FCCH" enable the second-scale controls.
            if (open.ShowDialog() != DialogResult.Cancel)
            {
                address = open.FileName.ToString();
                // checkBox5 is offered only for names containing "JE" and is cleared otherwise, so
                // a hidden box never stays ticked.
                checkBox5.Visible = address.Contains("JE");
                if (!address.Contains("JE"))
                    checkBox5.Checked = false;
                if (address.Contains("FCCH"))
                {

                    checkBox1.Visible = true;
                    checkBox3.Visible = true;
                    label15.Visible = true;
                    textBox10.Visible = true;
                }
                else
                {
                    checkBox1.Visible = false;
                    checkBox3.Visible = false;
                    label15.Visible = false;
                    textBox10.Visible = false;
                }
                label7.Visible = false;
                label4.Visible = false;
                textBox7.Enabled = true;
                label5.Visible = false;
                flag = "CM_existent";
                pictureBox1.Image = null;
                pictureBox2.Image = null;
                pictureBox3.Image = null;
                CHART.Visible = false;
                textBox2.Visible = false;
                textBox3.Visible = false;
                textBox4.Visible = false;
                label2.Visible = false;
                label3.Visible = false;
                label9.Visible = false;
                label12.Visible = false;
            }
        }

        private void winterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            map = "Winter";
            winterToolStripMenuItem.Checked = true;
            summerToolStripMenuItem.Checked = false;
            springToolStripMenuItem.Checked = false;
            coldToolStripMenuItem.Checked = false;
            autumnToolStripMenuItem.Checked = false;

        }

        /// <summary>
        /// Ticks manual and opens the modal Choose_resolution_CM dialog with this form in res.plot;
        /// the tick is set before the dialog opens, whatever is chosen there.
        /// </summary>
        private void manualToolStripMenuItem_Click(object sender, EventArgs e)
        {
            autoToolStripMenuItem.Checked = false; manualToolStripMenuItem.Checked = true;
            Choose_resolution_CM res = new Choose_resolution_CM();
            res.plot = this;
            res.ShowDialog();
        }
        /// <summary>
        /// Copies image into a new bitmap of width by height pixels, stamped with resolution as its
        /// DPI; the caller owns the returned bitmap and must dispose it.
        /// </summary>
        public static Bitmap ResizeImage(Image image, int width, int height, int resolution)
        {
            Rectangle destRect = new Rectangle(0, 0, width, height);
            var destImage = new Bitmap(width, height);


            // SetResolution changes only the DPI metadata, not the pixel size.
            destImage.SetResolution(resolution, resolution);

            using (var graphics = Graphics.FromImage(destImage))
            {
                // SourceCopy writes source pixels over the destination, alpha included, instead of
                // blending them.
                graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                // Nearest-neighbour sampling copies each source pixel as a solid block, so matrix
                // cells keep hard edges when enlarged.
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                using (var wrapMode = new System.Drawing.Imaging.ImageAttributes())
                {
                    // TileFlipXY mirrors the image past its borders, so edge pixels sampled
                    // outside the source do not fade into the transparent background.
                    wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                    graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
                }
            }
            return destImage;
        }

        /// <summary>
        /// Auto mode clears the manual size by setting wid and heig to 0, and resets the export
        /// resolution to 300.
        /// </summary>
        private void autoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            manualToolStripMenuItem.Checked = false; autoToolStripMenuItem.Checked = true;
            wid = heig = 0;
            resolution = 300;
        }

        /// <summary>
        /// Saves the four result images under names derived from the one chosen; this works only
        /// when flag2 is 1.
        /// </summary>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {

            if (flag2 == 1)
                {
                    System.Drawing.Imaging.ImageFormat formt = System.Drawing.Imaging.ImageFormat.Bmp;
                    saveFileDialog1.Filter = "Bitmap Image|*.bmp|JPeg Image|*.jpg|Gif Image|*.gif|Emf Image|*.Emf|Tiff Image|*.tiff|Png Image|*.png| Wmf Image|.Wmf";
                    DialogResult save = saveFileDialog1.ShowDialog();
                    // FilterIndex is 1-based and follows the order of the Filter string, so the
                    // Filter entries and these cases must change together.
                    switch (saveFileDialog1.FilterIndex)
                    {
                        case 1:
                            formt = System.Drawing.Imaging.ImageFormat.Bmp;
                            break;
                        case 2:
                            formt = System.Drawing.Imaging.ImageFormat.Jpeg;
                            break;
                        case 3:
                            formt = System.Drawing.Imaging.ImageFormat.Gif;
                            break;
                        case 4:
                            formt = System.Drawing.Imaging.ImageFormat.Emf;
                            break;
                        case 5:
                            formt = System.Drawing.Imaging.ImageFormat.Tiff;
                            break;
                        case 6:
                            formt = System.Drawing.Imaging.ImageFormat.Png;
                            break;
                        case 7:
                            formt = System.Drawing.Imaging.ImageFormat.Wmf;
                            break;


                    }
                    if (save != DialogResult.Cancel)
                    {
                        String filename = saveFileDialog1.FileName;
                        // Each extra name inserts a suffix before the last dot: result.png gives
                        // result_thresh.png, result_Connectivity_Map.png and
                        // result_Delay_Histogram.png, so the chosen name needs an extension.
                        string filename_2 = saveFileDialog1.FileName.Substring(0, saveFileDialog1.FileName.LastIndexOf(".")) + "_thresh" + saveFileDialog1.FileName.Substring(saveFileDialog1.FileName.LastIndexOf("."), saveFileDialog1.FileName.Length - saveFileDialog1.FileName.LastIndexOf("."));
                        string filename_1 = saveFileDialog1.FileName.Substring(0, saveFileDialog1.FileName.LastIndexOf(".")) + "_Connectivity_Map" + saveFileDialog1.FileName.Substring(saveFileDialog1.FileName.LastIndexOf("."), saveFileDialog1.FileName.Length - saveFileDialog1.FileName.LastIndexOf("."));
                        string filename_3 = saveFileDialog1.FileName.Substring(0, saveFileDialog1.FileName.LastIndexOf(".")) + "_Delay_Histogram" + saveFileDialog1.FileName.Substring(saveFileDialog1.FileName.LastIndexOf("."), saveFileDialog1.FileName.Length - saveFileDialog1.FileName.LastIndexOf("."));
                      
                        // buffer_HR goes to the chosen name, buffer2_HR to the _thresh name,
                        // buffer3_HR to the _Connectivity_Map name and the chart to the
                        // _Delay_Histogram name, all in the same format.
                        buffer_HR.Save(filename, formt);
                        buffer2_HR.Save(filename_2, formt);
                        buffer3_HR.Save(filename_1, formt);
                        CHART.SaveImage(filename_3, formt);
                    }
                    else
                        return;
                }
            else
            {
                MessageBox.Show("you must compute or thresh a CM before saving", "No CM to save", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// also_Text mirrors the menu check as 1 or 0.
        /// </summary>
        private void txtToolStripMenuItem_Click(object sender, EventArgs e)
        {
                if (txtToolStripMenuItem.Checked)
                    also_Text = 1;
                else
                    also_Text = 0;
        }

         /// <summary>
         /// Paints one pixel per entry of CM, row by row, so CM must hold at least width*height
         /// values in row-major order. Non-zero entries are scaled into -1..1 between the smallest
         /// non-zero value and the maximum, then coloured with GetColour; zeros become mid-grey.
         /// </summary>
         public unsafe void draw(System.Drawing.Bitmap processedBitmap2, double[] CM)
        {

            BitmapData bitmapData = processedBitmap2.LockBits(new Rectangle(0, 0,
            processedBitmap2.Width, processedBitmap2.Height),
            ImageLockMode.ReadWrite, processedBitmap2.PixelFormat);
            // Each pixel gets four bytes written, so the bitmap must use a 32-bit pixel format
            // such as Format32bppArgb.
            int bytesPerPixel = Bitmap.GetPixelFormatSize(processedBitmap2.PixelFormat) / 8;
            int heightInPixels = bitmapData.Height;
            int widthInBytes = bitmapData.Width * bytesPerPixel;
            byte* PtrFirstPixel = (byte*)bitmapData.Scan0;
            // COLORE
            int cost = 0;
            // Zero entries mean no link and are painted grey, so the colour scale starts at the
            // smallest non-zero value instead of at zero; a CM with no non-zero value is all grey.
            add_on_function c1=new add_on_function();
            double min_nozero = c1.nonzeros(CM).DefaultIfEmpty().Min();
            double max_e = CM.Max();
            ColorMap map = new ColorMap();
            double[] normal = { 0.5, 0.5, 0.5 };
            double[] index_colors = { 0, 0, 0 };
            double index = 0;

            for (int y = 0; y < (int)bitmapData.Height; y++)
            {
                // Stride can exceed the row's pixel bytes because of padding, so each row starts
                // from Scan0 plus y*Stride, while cost counts pixels rather than bytes.
                byte* currentLine = PtrFirstPixel + (y * bitmapData.Stride);
                for (int x = 0; x < widthInBytes; x = x + bytesPerPixel)
                {
                    if (CM[cost] != 0)
                    {
                        
                            // With min_nozero 0.2 and max_e 1.0, a value of 0.6 maps to 2*0.4/0.8
                            // - 1 = 0, the middle of the scale; min_nozero maps to -1 and max_e to
                            // +1.
                            index = 2 * (CM[cost] - min_nozero) / (max_e - min_nozero) - 1;
                            index_colors = map.GetColour(index, -1, 1);
                            // GDI+ stores 32-bit pixels as blue, green, red, alpha in memory, so
                            // the colour's third component is written first.
                            currentLine[x] = (byte)((index_colors[2] * 255));
                            currentLine[x + 1] = (byte)((index_colors[1] * 255));
                            currentLine[x + 2] = (byte)((index_colors[0] * 255));
                            currentLine[x + 3] = 255;
                            
                    }
                    else
                    {
                        // 0.5*255 = 127.5 is truncated to 127 by the byte cast, giving grey 127 in
                        // each channel.
                        currentLine[x] = (byte)((normal[2] * 255));
                        currentLine[x + 1] = (byte)((normal[1] * 255));
                        currentLine[x + 2] = (byte)((normal[0] * 255));
                        currentLine[x + 3] = 255;
                        

                    }
                    cost++;
                }
            }
            processedBitmap2.UnlockBits(bitmapData);

        }

         /// <summary>
         /// The extra input in textBox13 and its label are shown only while checkBox4 is ticked.
         /// </summary>
         private void checkBox4_CheckedChanged(object sender, EventArgs e)
         {
             if(checkBox4.Checked)
             {
                 label18.Visible = true;
                 textBox13.Visible = true;
             }
             else
             {
                 label18.Visible = false;
                 textBox13.Visible = false;
             }
         }

         /// <summary>
         /// Any edit clears checkBox2, which is shown only when the electrode count text is exactly
         /// "60"; "060" or " 60" hide it.
         /// </summary>
         private void textBox11_TextChanged(object sender, EventArgs e)
         {
             checkBox2.Checked = false;
            String s =  textBox11.Text;
            if (s == "60")
            { checkBox2.Visible = true; }
            else
            { checkBox2.Visible = false; }
         }

         /// <summary>
         /// Paints CM and INIB into one bitmap. A cell takes CM's GetColour colour where CM is
         /// non-zero, otherwise INIB's GetColour2 colour where INIB is non-zero, otherwise grey.
         /// Both arrays must be at least width*height long and the bitmap 32-bit, as in the
         /// single-array overload.
         /// </summary>
         public unsafe void draw(System.Drawing.Bitmap processedBitmap2, double[] CM, double[] INIB)
         {

             BitmapData bitmapData = processedBitmap2.LockBits(new Rectangle(0, 0,
             processedBitmap2.Width, processedBitmap2.Height),
             ImageLockMode.ReadWrite, processedBitmap2.PixelFormat);
             int bytesPerPixel = Bitmap.GetPixelFormatSize(processedBitmap2.PixelFormat) / 8;
             int heightInPixels = bitmapData.Height;
             int widthInBytes = bitmapData.Width * bytesPerPixel;
             byte* PtrFirstPixel = (byte*)bitmapData.Scan0;
             // COLORE
             int cost = 0;
             add_on_function c1 = new add_on_function();
             ColorMap map = new ColorMap();
             double index = 0;
             // Each array is normalised by its own range, so the two colour scales are not
             // comparable in absolute value. An array with no non-zero entry paints nothing.
             double min_nozero = c1.nonzeros(CM).DefaultIfEmpty().Min();
             double max_e = CM.Max();
             double min_nozero2 = c1.nonzeros(INIB).DefaultIfEmpty().Min();
             double max_e2 = INIB.Max();
             double[] normal = { 0.5, 0.5, 0.5 };
             double[] index_colors;
            
             for (int y = 0; y < (int)bitmapData.Height; y++)
             {
                 byte* currentLine = PtrFirstPixel + (y * bitmapData.Stride);
                 for (int x = 0; x < widthInBytes; x = x + bytesPerPixel)
                 {
                     if (CM[cost] != 0)
                     {
                         
                             index = 2 * (CM[cost] - min_nozero) / (max_e - min_nozero) - 1;
                             index_colors = map.GetColour(index, -1, 1);
                             currentLine[x] = (byte)((index_colors[2] * 255));
                             currentLine[x + 1] = (byte)((index_colors[1] * 255));
                             currentLine[x + 2] = (byte)((index_colors[0] * 255));
                             currentLine[x + 3] = 255;
                        

                     }
                     else if (INIB[cost] != 0)
                     {
                         // INIB is scaled against its own smallest non-zero value and maximum,
                         // with the same -1..1 mapping as CM.
                         index = 2 * (INIB[cost] - min_nozero2) / (max_e2 - min_nozero2) - 1;
                         index_colors = map.GetColour2(index, -1, 1);
                         currentLine[x] = (byte)((index_colors[2] * 255));
                         currentLine[x + 1] = (byte)((index_colors[1] * 255));
                         currentLine[x + 2] = (byte)((index_colors[0] * 255));
                         currentLine[x + 3] = 255;
                     }
                     else
                     {
                         currentLine[x] = (byte)((normal[2] * 255));
                         currentLine[x + 1] = (byte)((normal[1] * 255));
                         currentLine[x + 2] = (byte)((normal[0] * 255));
                         currentLine[x + 3] = 255;

                     }
                     cost++;
                 }
             }
             processedBitmap2.UnlockBits(bitmapData);

         }

         /// <summary>
         /// Paints as draw(bitmap, CM, INIB) does and fills one pen per non-zero link of each
         /// array, coloured and sized by its place in that array's range, for the network map.
         /// </summary>
         public void draw(System.Drawing.Bitmap processedBitmap2, double[] CM, double[] INIB, ref Pen[] pens, ref Pen[] pens_inib)
         {
             // The bitmap is painted first; the pens are then built from the non-zero values of
             // each array, in the order nonzeros returns them.
             draw(processedBitmap2, CM, INIB);
             add_on_function c1 = new add_on_function();
             // Both ref arrays are replaced with new Pen arrays rather than filled, so pens the
             // caller held before are not reused.
             pens = link_pens(c1.nonzeros(CM), true);
             pens_inib = link_pens(c1.nonzeros(INIB), false);
         }

         /// <summary>
         /// Builds one round-capped pen per link, its colour and width set by the link's position
         /// between the smallest and largest value in links. Excitatory links use GetColour2 and
         /// the others GetColour; an empty array gives an empty result.
         /// </summary>
         private Pen[] link_pens(double[] links, bool excitatory)
         {
             ColorMap map = new ColorMap();
             double min = links.DefaultIfEmpty().Min(), max = links.DefaultIfEmpty().Max();
             Pen[] pens = new Pen[links.Length];
             for (int i = 0; i < links.Length; i++)
             {
                 // value runs from 0 to 1, and when all links are equal, including a single link,
                 // each gets 1. For links 0.2, 0.6 and 1.0 the values are 0, 0.5 and 1.
                 double value = max > min ? (links[i] - min) / (max - min) : 1;
                 double[] rgb = excitatory ? map.GetColour2(2 * value - 1, -1, 1) : map.GetColour(2 * value - 1, -1, 1);
                 // Width grows from 2 to 5 pixels, so the example links get widths 2, 3.5 and 5
                 // and colour positions -1, 0 and +1.
                 pens[i] = new Pen(Color.FromArgb(255, (int)(255 * rgb[0]), (int)(255 * rgb[1]), (int)(255 * rgb[2])), (float)(3 * value + 2));
                 pens[i].StartCap = System.Drawing.Drawing2D.LineCap.Round;
                 pens[i].EndCap = System.Drawing.Drawing2D.LineCap.Round;
             }
             return pens;
         }
    }
   
    

}
