using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using LibraryRalmetec;
using System.Drawing.Imaging;
using System.Windows.Forms.DataVisualization.Charting;
using System.IO;
using MathNet.Numerics.Statistics;
using System.Threading;
using System.ComponentModel;
using System.Globalization;

namespace ToolConnect
{
    public partial class Connectivity_Matrix : Form
    {
        /// <summary>
        /// The 1-based place on the ind2sub grid of a 0-based channel. The 60 channels fill the
        /// 8x8 grid in column order without its four corners, as the map draws them.
        /// </summary>
        private int grid_index(int channel)
        {
            // For any other channel count the result is the 1-based channel number, which matches
            // the one-column shape that ix gives those counts: channel 0 becomes place 1 and
            // channel 9 place 10.
            if (numchannels != 60)
                return channel + 1;
            // In column order on the 8x8 grid the corners are places 1, 8, 57 and 64. Channels 0
            // to 5 land on places 2 to 7, channel 6 skips place 8 and lands on 9, channel 53 lands
            // on 56, channel 54 skips place 57 too and lands on 58, and channel 59 ends on 63.
            return channel + 2 + (channel >= 6 ? 1 : 0) + (channel >= 54 ? 1 : 0);
        }

        /// <summary>
        /// Does the whole run on the worker thread in one fixed order. Later steps read the ranges,
        /// index arrays and counters that earlier steps leave behind, so steps cannot be reordered
        /// freely. A read failure of the matrix or delay file shows a message, sets flag_Exit to 1
        /// and returns before any heatmap is drawn or any output file is written.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            upCheck(checkBox2, false);
            // flag_Exit starts each run at 0. Only the four read-failure returns below set it to
            // 1.
            flag_Exit = 0;
            Upprogressbar_marquee(progressBar1, true);
            // The worker thread switches to en-US, so double.Parse reads the text boxes and text
            // matrices with a point as decimal separator. Numbers turned into text by ToString or
            // string concatenation are also written with a point.
            CultureInfo culture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = culture;
            upLabel_state(label6, true);
            add_on_function k = new add_on_function();
            // n_dev is the number of standard deviations above the mean used for limit1. For
            // nonzero values with mean 0.2 and standard deviation 0.05, an n_dev of 2 gives a
            // limit1 of 0.3.
            n_dev = double.Parse(textBox12.Text);

            ColorMap C = new ColorMap();
            // Each colour map has 256 rows. Columns 0 to 3 of a row are passed to Color.FromArgb
            // as alpha, red, green and blue, so row 0 colours the lowest value of a range and row
            // 255 the highest.
            int[,] colormap = new int[256, 4];

            // map picks the colour map for excitatory cells and links. Inhibitory cells use
            // colormap3, set further down.
            switch (map)
            {
                case "Spring": colormap = C.Spring(); break;
                case "Winter": colormap = C.Winter(); break;
                case "Autumn": colormap = C.Autumn(); break;
                case "Summer": colormap = C.Summer(); break;
                case "Cool": colormap = C.Cool(); break;
            }
            // numchannels fixes the length of every flat matrix (numchannels squared entries). It
            // also decides which electrode layout is drawn at the end and whether lengths can be
            // computed on a grid.
            numchannels = Int32.Parse(textBox11.Text);
            Uppanel_size(pictureBox1, numchannels);
            Uppanel_size(pictureBox2, numchannels);
            Uppanel_size(pictureBox3, numchannels);
            // The screen bitmaps take the sizes that Uppanel_size has just given the three picture
            // boxes.
            buffer = new Bitmap(pictureBox2.Width, pictureBox2.Height);
            buffer2 = new Bitmap(pictureBox1.Width, pictureBox1.Height);
            buffer3 = new Bitmap(pictureBox3.Width, pictureBox3.Height);

            // A Graphics of the form is created only to read the screen DPI. screen_Dpi then
            // scales every high-resolution size, pen width, font and offset below.
            Graphics controlGraphics = this.CreateGraphics();
            screen_Dpi = controlGraphics.DpiX;
            // High-resolution sizes are screen sizes scaled by resolution over the screen DPI. At
            // resolution 300 and 96 DPI, 400 by 320 becomes 1250 by 1000 pixels.
            buffer_HR = new Bitmap((int)(400 * resolution / controlGraphics.DpiX), (int)(320 * resolution / controlGraphics.DpiY));
            buffer2_HR = new Bitmap((int)(400 * resolution / controlGraphics.DpiX), (int)(320 * resolution / controlGraphics.DpiY));
            buffer3_HR = new Bitmap((int)(400 * resolution / controlGraphics.DpiX), (int)(325 * resolution / controlGraphics.DpiY));
            // SetResolution changes only the DPI stored in the screen bitmaps, not their pixel
            // size.
            buffer.SetResolution(300, 300);
            buffer2.SetResolution(300, 300);
            buffer3.SetResolution(300, 300);
            buffer_HR = new Bitmap((int)(400 * resolution / controlGraphics.DpiX), (int)(320 * resolution / controlGraphics.DpiY));
            buffer2_HR = new Bitmap((int)(400 * resolution / controlGraphics.DpiX), (int)(320 * resolution / controlGraphics.DpiY));
            // The graph bitmap keeps the small square base of 325 by 325 for 64 channels, for
            // every count up to 60, and for 120 and 252 (1015 pixels square at 300 and 96 DPI).
            // Any other count above 60, 4095 included, gets the 850 by 700 base used by the large
            // ring and the 64x64 grid, which is 2656 by 2187 pixels at 300 and 96 DPI.
            if (!(numchannels > 60 && numchannels != 60 && numchannels != 120 && numchannels != 252) || numchannels == 64)
            {
                buffer3_HR = new Bitmap((int)(325 * resolution / controlGraphics.DpiX), (int)(325 * resolution / controlGraphics.DpiY));
            }
            else
            {
                buffer3_HR = new Bitmap((int)(850 * resolution / controlGraphics.DpiX), (int)(700 * resolution / controlGraphics.DpiY));
            }
            controlGraphics.Dispose();

            // TCM holds the matrix in row-major order: the value from channel row to channel col
            // is at row * numchannels + col. TCM1 stays all zero unless a CC binary file has
            // negative values, and delay_one stays all zero unless Delay.bin is read.
            double[] TCM = new double[numchannels * numchannels];
            double[] TCM1 = new double[numchannels * numchannels];
            double[] delay_one = new double[numchannels * numchannels];
            FileStream file;


            // The matrix file is first opened for binary reading. The text branches close this
            // stream again and read the file by its path.
            file = new FileStream(address, FileMode.Open);
            BinaryReader f = new BinaryReader(file);
            // distance stores link lengths at row + col * numchannels, the transpose of the TCM
            // layout. The writer near the end reads it back so that Distance.bin comes out
            // row-major.
            double[] distance = new double[numchannels * numchannels];

            int w;
            double electrode_spacing;

            // Only paths containing CC or delay load delays. Delay.bin must sit in the same folder
            // and hold at least numchannels squared 32-bit integers, in bins and in the same cell
            // order as the matrix. A shorter or absent file ends the run through the catch.
            if (address.Contains("CC") || address.Contains("delay"))
            {
                FileStream file_delay = null;
                try
                {
                    file_delay = new FileStream(Directory.GetParent(address).ToString() + "\\Delay.bin", FileMode.Open);
                    BinaryReader f_delay = new BinaryReader(file_delay);
                    for (w = 0; w < numchannels * numchannels; w++)
                    {
                        delay_one[w] = f_delay.ReadInt32();
                    }
                    f_delay.Close();
                    file_delay.Dispose();
                }
                catch
                {
                    f.Dispose();
                    file.Close();
                    file_delay?.Close();

                    MessageBox.Show("Error in reading the TCM file, please check the inserted values");
                    flag_Exit = 1;
                    return;
                }
            }

            // The electrode spacing stays 0 when checkBox4 is off, and then every computed distance is 0.
            electrode_spacing = 0;
            if (checkBox4.Checked == true)
            {

                electrode_spacing = double.Parse(textBox13.Text);
            }
            // A path that contains .bin anywhere is read as raw doubles. Any other path is read as
            // tab-separated text.
            if (address.Contains(".bin"))
            {
                try
                {
                    // For CC files each negative value is moved into TCM1 as a magnitude and
                    // zeroed in TCM, so a cell is nonzero in at most one of the two: -0.3 gives
                    // TCM 0 and TCM1 0.3, while 0.4 stays in TCM. TCM1 is filled nowhere else, so
                    // every later test on the nonzero count of TCM1 can only pass for CC binary
                    // files.
                    if (address.Contains("CC"))
                    {
                        for (w = 0; w < numchannels * numchannels; w++)
                        {
                            TCM[w] = f.ReadDouble();
                            if (TCM[w] < 0)
                            {

                                TCM1[w] = -TCM[w]; TCM[w] = 0;

                            }

                        }
                        f.Dispose();
                        file.Close();
                    }
                    else
                    {
                        // Other binary files are copied cell by cell in file order.
                        for (w = 0; w < (numchannels * numchannels); w++)
                        {
                            TCM[w] = f.ReadDouble();

                        }
                        f.Dispose();
                        file.Close();
                    }
                }
                catch
                {
                    // ReadDouble throws at the end of a file holding fewer than numchannels
                    // squared doubles, and the run ends here without drawing or writing.
                    f.Dispose();
                    file.Close();

                    MessageBox.Show("Error in reading the TCM file, please check the inserted values");
                    flag_Exit = 1;
                    return;
                }

            }
            else
            {
                // JE text files may hold the word Inf, which is read as positive infinity. Those
                // infinities are replaced by the largest finite value once reading is done.
                if (address.Contains("JE"))
                {
                    try
                    {

                        // The stream opened above has read-write access, so it is closed before
                        // File.ReadAllLines opens the same file again.
                        f.Dispose();
                        file.Close();
                        string[] y;
                        y = File.ReadAllLines(address);
                        f.Dispose();
                        file.Close();
                        for (int iAy = 0; iAy < numchannels; iAy++)
                        {
                            // Text line iAy fills TCM[iAy*numchannels + jAy], row-major as the .bin
                            // files. The file must have at least numchannels lines with
                            // numchannels tab-separated values each.
                            string[] values = y[iAy].Split('\t');
                            for (int jAy = 0; jAy < numchannels; jAy++)
                            {
                                if (values[jAy] == "Inf")
                                    TCM[iAy * numchannels + jAy] = Double.PositiveInfinity;
                                else
                                    TCM[iAy * numchannels + jAy] = double.Parse(values[jAy]);

                            }
                        }
                    }
                    catch
                    {
                        // A line with fewer than numchannels tab-separated values, too few lines,
                        // or a value double.Parse cannot read all end the run here.
                        f.Dispose();
                        string[] y;
                        y = File.ReadAllLines(address);
                        file.Close();

                        MessageBox.Show("Error in reading the TCM file, please check the inserted values");
                        flag_Exit = 1;
                        return;
                    }
                }

                else
                {
                    // Any other text file must hold plain numbers only. A token that double.Parse
                    // cannot read, Inf included, ends the run through the catch.
                    try
                    {

                        f.Dispose();
                        file.Close();
                        string[] y;
                        y = File.ReadAllLines(address);

                        f.Dispose();
                        file.Close();

                        // Each of the first numchannels lines must split on tabs into at least
                        // numchannels values. Extra values and extra lines are ignored.
                        for (int iA = 0; iA < numchannels; iA++)
                        {
                            string[] values = y[iA].Split('\t');
                            for (int jA = 0; jA < numchannels; jA++)
                            {
                                TCM[iA * numchannels + jA] = double.Parse(values[jA]);

                            }
                        }

                    }
                    catch
                    {

                        f.Dispose();
                        string[] y;
                        y = File.ReadAllLines(address);
                        file.Close();

                        MessageBox.Show("Error in reading the TCM file, please check the inserted values");
                        flag_Exit = 1;
                        return;
                    }
                }
            }

            add_on_function k1 = new add_on_function();

            double[] nonz = k1.nonzeros(TCM);

            // limit1 starts as mean plus n_dev standard deviations over the nonzero TCM values.
            // MathNet's StandardDeviation is the sample estimate, with n - 1 in its denominator.
            // Only the plain threshold pass at the end of the excitatory branch uses this first
            // value; the JE and speed-filtered passes compute their own.
            double limit1 = Statistics.Mean(nonz) + n_dev * Statistics.StandardDeviation(nonz);
            // limit11 is the inhibitory threshold. It stays 0 when TCM1 has three or fewer nonzero
            // values, since no inhibitory pass runs then.
            double limit11 = 0;

            // r and c hold each cell's row and column, and r_inh and c_inh do the same for TCM1.
            // ov and ov_inh hold a kept cell's own flat index. The passes below set them to -1 for
            // rejected cells, except that the JE threshold pass keeps row and column for rejected
            // cells as well.
            int[] r = new int[numchannels * numchannels];
            int[] c = new int[numchannels * numchannels];
            int[] r_inh = new int[numchannels * numchannels];
            int[] c_inh = new int[numchannels * numchannels];
            int[] ov = new int[numchannels * numchannels];
            int[] ov_inh = new int[numchannels * numchannels];

            // Infinities in a JE matrix become the largest finite value, so the range and colour
            // scaling below stay finite. The index i + j * numchannels still visits every cell
            // exactly once.
            if (address.Contains("JE"))
            {
                double[] nextt = k1.nonINFINITE(TCM);
                double max = nextt.Max();
                for (int i = 0; i < numchannels; i++)
                    for (int j = 0; j < numchannels; j++)
                        if (TCM[i + j * numchannels] == Double.PositiveInfinity)
                            TCM[i + j * numchannels] = max;
            }

            // These give the colour range for the raw heatmap: the overall maximum and the
            // smallest nonzero value. A cell's colour row is (value - min) * 255 / (max - min).
            // With min 0.1 and max 0.5, the value 0.3 gives 127.5, which is truncated to row 127.
            double nonzTCM_max = TCM.Max();
            double nonzTCM_min = k.nonzeros(TCM).Min();

            int nonz_first_elems = 0;
            // binwidth is the screen size of one cell, so the matrix always spans 300 pixels: 60
            // channels give 5-pixel cells. binwidth_dev is the high-resolution cell: at resolution
            // 300 and 96 DPI it is 60 * 15.625 / 60, so 15.625 pixels, and the matrix spans 937.5.
            float binwidth = (float)300 / numchannels;
            float binwidth_dev = 60 * (resolution * 5 / screen_Dpi) / numchannels;
            // dthresh and dis hold nine legend ticks each, for the excitatory and the inhibitory
            // scale. Entry 0 is the minimum, and entries 1 to 8 are the values at colour rows 31,
            // 63, and so on up to 255.
            double[] dthresh = new double[9];
            double[] dis = new double[9];
            // dMax and dMin are the inhibitory colour range. They are set only when TCM1 has more
            // than three nonzero values.
            double dMax = 0;
            double dMin = 0;

            // colormap3 colours the inhibitory cells and is Spring whatever map says. map3 names
            // it for the second legend.
            int[,] colormap3 = C.Spring();
            string map3 = "Spring";

            // More than three nonzero TCM1 values switch on the two-scale drawing and the
            // inhibitory pass. Here limit11 takes its count of standard deviations from textBox10,
            // independent of n_dev.
            if (k.nonzeros(TCM1).Length > 3)
            {
                if (map == "Spring")
                {
                    colormap3 = C.Spring();
                    map3 = "Spring";
                }

                double[] nextg = k1.nonzeros(TCM1);
                double n_dev_inhibitory = double.Parse(textBox10.Text);
                limit11 = Statistics.Mean(nextg) + n_dev_inhibitory * Statistics.StandardDeviation(nextg);
                // The inhibitory range runs from the smallest nonzero magnitude to the largest.
                dMax = TCM1.Max();
                dMin = k.nonzeros(TCM1).Min();
            }

            // Below 400 channels each cell is painted as a rectangle. Larger matrices are drawn
            // one pixel per cell and then scaled to the buffer sizes.
            if (numchannels < 400)
            {
                // formGraphics is a field, and the using block disposes it at the block's end.
                // formGraphics2 paints the same cells into buffer_HR at the binwidth_dev scale.
                using (formGraphics = Graphics.FromImage(buffer))
                {
                    Graphics formGraphics2 = Graphics.FromImage(buffer_HR);
                    formGraphics.Clear(Color.White);
                    formGraphics2.Clear(Color.White);
                    if (k.nonzeros(TCM1).Length > 3)
                    {
                        // Matrix row fl is drawn as the column at x = fl * binwidth, and matrix
                        // column w at y = w * binwidth, so source channels run along the
                        // horizontal axis.
                        for (int fl = 0; fl < numchannels; fl++)
                        {
                            for (w = 0; w < numchannels; w++)
                            {
                                // An excitatory value takes its colour from colormap. Otherwise an
                                // inhibitory value takes one from colormap3 on its own range.
                                // Since a cell is nonzero in at most one of TCM and TCM1, the
                                // order of the two tests decides nothing.
                                if (TCM[w + fl * numchannels] != 0)
                                {
                                    nonz_first_elems = (int)((TCM[w + fl * numchannels] - nonzTCM_min) * 255 / (nonzTCM_max - nonzTCM_min));

                                    Brush brush_cell = new SolidBrush(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]));
                                    formGraphics.FillRectangle(brush_cell, new RectangleF(fl * binwidth, w * binwidth, binwidth, binwidth));
                                    formGraphics2.FillRectangle(brush_cell, new RectangleF(fl * binwidth_dev, w * binwidth_dev, binwidth_dev, binwidth_dev));
                                }
                                else if (TCM1[w + fl * numchannels] != 0)
                                {
                                    nonz_first_elems = (int)((TCM1[w + fl * numchannels] - dMin) * 255 / (dMax - dMin));

                                    Brush brush_cell = new SolidBrush(Color.FromArgb(colormap3[nonz_first_elems, 0], colormap3[nonz_first_elems, 1], colormap3[nonz_first_elems, 2], colormap3[nonz_first_elems, 3]));
                                    formGraphics.FillRectangle(brush_cell, new RectangleF(fl * binwidth, w * binwidth, binwidth, binwidth));
                                    formGraphics2.FillRectangle(brush_cell, new RectangleF(fl * binwidth_dev, w * binwidth_dev, binwidth_dev, binwidth_dev));
                                }
                                else
                                {
                                    // In the two-scale heatmap an empty cell is painted with row 0
                                    // of colormap, the same colour as the smallest excitatory
                                    // value. The one-scale heatmap below leaves empty cells white
                                    // instead.
                                    nonz_first_elems = 0;

                                    Brush brush_cell = new SolidBrush(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]));
                                    formGraphics.FillRectangle(brush_cell, new RectangleF(fl * binwidth, w * binwidth, binwidth, binwidth));
                                    formGraphics2.FillRectangle(brush_cell, new RectangleF(fl * binwidth_dev, w * binwidth_dev, binwidth_dev, binwidth_dev));
                                }

                            }
                        }
                        // For fs = 0 maxbin is 31, so the tick lies 31/255 of the way up the
                        // range; for fs = 7 maxbin is 255 and the tick is the maximum. With a
                        // range from 0.1 to 0.5, the first tick is 0.1 + 0.4 * 31 / 255, about
                        // 0.149.
                        for (int fs = 0; fs < 8; fs++)
                        {
                            int maxbin = ((fs + 1) * 32) - 1;
                            // TCM.Max() equals nonzTCM_max at this point, because TCM has not
                            // changed since the range was taken.
                            dthresh[fs + 1] = (TCM.Max() - nonzTCM_min) * maxbin / 255 + nonzTCM_min;
                            dis[fs + 1] = (dMax - dMin) * maxbin / 255 + dMin;
                        }
                        dthresh[0] = nonzTCM_min;
                        // Each legend starts at the right edge of the matrix, numchannels *
                        // binwidth, which is 300 on screen. The HR versions use the
                        // high-resolution edge with a spacing of 5 instead of 10.
                        draw_legend(numchannels, map, formGraphics, numchannels * binwidth, 10, 255, dthresh);
                        draw_legend_HR(numchannels, map, formGraphics2, numchannels * binwidth_dev, 5, 255, dthresh);
                        draw_legend2(numchannels, map3, formGraphics, numchannels * binwidth, 10, 255, dis);
                        draw_legend_HR2(numchannels, map3, formGraphics2, numchannels * binwidth_dev, 5, 255, dis);
                    }
                    else
                    {
                        // In the one-scale heatmap only nonzero cells are painted, so empty cells
                        // keep the white background.
                        for (int fl = 0; fl < numchannels; fl++)
                        {
                            for (w = 0; w < numchannels; w++)
                            {
                                if (TCM[w + fl * numchannels] != 0)
                                {
                                    nonz_first_elems = (int)((TCM[w + fl * numchannels] - nonzTCM_min) * 255 / (nonzTCM_max - nonzTCM_min));

                                    Brush brush_cell = new SolidBrush(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]));
                                    formGraphics.FillRectangle(brush_cell, new RectangleF(fl * binwidth, w * binwidth, binwidth, binwidth));
                                    formGraphics2.FillRectangle(brush_cell, new RectangleF(fl * binwidth_dev, w * binwidth_dev, binwidth_dev, binwidth_dev));

                                }
                            }
                        }
                        for (int fs = 0; fs < 8; fs++)
                        {
                            int maxbin = ((fs + 1) * 32) - 1;
                            dthresh[fs + 1] = (nonzTCM_max - nonzTCM_min) * maxbin / 255 + nonzTCM_min;
                        }
                        dthresh[0] = nonzTCM_min;
                        draw_legend(numchannels, map, formGraphics, numchannels * binwidth, 10, 255, dthresh);
                        draw_legend_HR(numchannels, map, formGraphics2, numchannels * binwidth_dev, 5, 255, dthresh);

                    }
                }
            }
            else
            {
                // draw fills a numchannels by numchannels bitmap, one pixel per cell, and also
                // gets TCM1 when that has more than three nonzero values. ResizeImage then scales
                // the bitmap to 400 by 320 at 96 DPI for the screen and to the buffer_HR size at
                // resolution.
                Bitmap bmp = new Bitmap(numchannels, numchannels, PixelFormat.Format32bppArgb);
                if (k.nonzeros(TCM1).Length > 3)
                {
                    draw(bmp, TCM, TCM1);
                }
                else
                {
                    draw(bmp, TCM);
                }
                buffer = ResizeImage(bmp, 400, 320, 96);
                buffer_HR = ResizeImage(bmp, buffer_HR.Width, buffer_HR.Height, resolution);
            }
            Uppanel(pictureBox2, buffer);

            // label4 is placed 20 pixels above pictureBox2, with its left edge at the box's
            // horizontal centre.
            upLabel(label4, true, new Point(pictureBox2.Location.X + (int)Math.Truncate((double)pictureBox2.Size.Width / 2), pictureBox2.Location.Y - 20));

            // bin_ms converts delay bins to time. It is used as |delay|*bin_ms/1000 in the speed
            // ratio and as sum*bin_ms for mean delays.
            double bin_ms = double.Parse(textBox5.Text);
            // prop_sign and prop_length are the percentages of inhibitory and excitatory links
            // dropped by the speed filter. MPL counts the links a threshold keeps, and
            // links_examined counts the links the filter looks at.
            float prop_sign, prop_length;
            prop_length = 0;
            prop_sign = 0;
            int links_filtered = 0;
            int MPL = 0;
            int links_examined = 0;
            double link_length = 0;
            int exp2 = 0;
            // exp2 is the largest delay magnitude in whole bins, truncated toward zero: delays
            // from -5 to 3 give exp2 = 5. With no Delay.bin every delay is 0, so exp2 is 0 and
            // each histogram has a single bin.
            if (delay_one.Max() > Math.Abs(delay_one.Min()))
            {
                exp2 = (int)delay_one.Max();
            }
            else
            {
                exp2 = (int)Math.Abs(delay_one.Min());
            }
            // profile (excitatory) and profile_pos (inhibitory) are delay histograms centred on
            // zero. Delay d goes to bin d + exp2, so with exp2 = 5 the 11 bins cover -5 to 5 and a
            // zero delay lands in bin 5.
            int[] profile = new int[2 * exp2 + 1];
            int[] profile_pos = new int[2 * exp2 + 1];
            // Sum_del_ex and Sum_del add up the lengths of kept excitatory and inhibitory links.
            // sum_del2 adds up absolute delays in bins, first for the inhibitory pass and, after a
            // reset, for the excitatory one.
            double Sum_del_ex = 0;
            double Sum_del = 0;
            double sum_del2 = 0;
            double mean_length_ex = 0;
            // ix is the electrode grid shape passed to ind2sub: 64x64 for 4095 channels and 8x8
            // for 60. Any other count has no grid: its electrodes stand in one column.
            int[] ix = new int[] { numchannels, 1 };
            if (numchannels == 4095)
            {
                ix = new int[] { 64, 64 };
            }
            else if (numchannels == 60)
            {
                ix = new int[] { 8, 8 };
            }
            // mat receives grid coordinates from ind2sub. r1 and c1 are those of the source
            // channel, and es and q those of the target.
            double prop_ratio = 0;
            int[] mat;
            int r1, c1, es, q;

            if (k.nonzeros(TCM1).Length > 3)
            {
                // The length and speed tests need grid coordinates and delays. They therefore run
                // only for the 60-channel and 4095-channel grids, and only for CC or delay paths.
                if ((numchannels == 60 || numchannels == 4095) && (address.Contains("CC") || address.Contains("delay")))
                {
                    for (w = 0; w < numchannels * numchannels; w++)
                    {
                        if (TCM1[w] != 0)
                        {
                            links_examined = links_examined + 1;
                            // Row and column come from the flat index. With 60 channels, w = 125
                            // gives row 2 and column 5.
                            r_inh[w] = (int)(w / numchannels); c_inh[w] = (int)(w - r_inh[w] * numchannels);
                            // ind2sub takes the channel's 1-based place on the grid and returns
                            // its grid coordinates.
                            mat = k.ind2sub(ix, grid_index(r_inh[w]));
                            r1 = mat[0];
                            c1 = mat[1];
                            mat = k.ind2sub(ix, grid_index(c_inh[w]));
                            es = mat[0];
                            q = mat[1];
                            // With checkBox4 off no link is filtered and no distance is stored.
                            // links_examined still counts every nonzero link, so the dropped share
                            // comes out as 0.
                            if (checkBox4.Checked == true)
                            {
                                // The length is the Euclidean grid distance times
                                // electrode_spacing. Electrodes at grid coordinates (2, 3) and (5,
                                // 7) are 5 steps apart, which is 1000 with a spacing of 200.
                                link_length = Math.Sqrt((q - c1) * (q - c1) + (es - r1) * (es - r1)) * electrode_spacing;
                                // prop_ratio is length divided by delay time in seconds. For
                                // example, length 1000 with delay 10 and bin_ms 0.1 gives
                                // 1000/0.001 = 1e6. Links faster than 400 are dropped and counted
                                // in links_filtered.
                                prop_ratio = link_length / (Math.Abs(delay_one[w]) * bin_ms / 1000);
                                // A delay of 0 makes the ratio infinite, so a link of nonzero
                                // length with zero delay is dropped. A link of length 0 gives a
                                // ratio of 0, or NaN when its delay is 0, and both fail the test,
                                // so such a link stays.
                                if (prop_ratio > 400)
                                {
                                    TCM1[w] = 0; r_inh[w] = -1; c_inh[w] = -1; links_filtered = links_filtered + 1; ov_inh[w] = -1;
                                }
                                else
                                { distance[r_inh[w] + c_inh[w] * numchannels] = link_length; }
                            }
                        }
                    }

                    // The threshold is recomputed over the values that passed the filter, with the
                    // count of deviations from textBox10. limit_up lies ten deviations above the
                    // mean: with mean 0.2 and deviation 0.05 it is 0.7, so only values strictly
                    // between limit11 and 0.7 are kept.
                    nonz = k.nonzeros(TCM1);
                    double n_dev_inhibitory = double.Parse(textBox10.Text);
                    limit11 = Statistics.Mean(nonz) + n_dev_inhibitory * Statistics.StandardDeviation(nonz);
                    double limit_up = Statistics.Mean(nonz) + 10 * Statistics.StandardDeviation(nonz);

                    for (int i = 0; i < numchannels * numchannels; i++)
                    {
                        // Both bounds are strict, so a value equal to either limit is rejected and
                        // zeroed.
                        if (TCM1[i] > limit11 && TCM1[i] < limit_up)
                        {
                            ov_inh[i] = i;
                            MPL = MPL + 1;
                            mat = k.ind2sub(ix, grid_index(r_inh[i]));
                            r1 = mat[0];
                            c1 = mat[1];
                            mat = k.ind2sub(ix, grid_index(c_inh[i]));
                            es = mat[0];
                            q = mat[1];
                            link_length = Math.Sqrt((q - c1) * (q - c1) + (es - r1) * (es - r1)) * electrode_spacing;

                            sum_del2 += Math.Abs(delay_one[i]);
                            Sum_del += link_length;
                            // The kept link's delay is counted in the inhibitory histogram at bin
                            // delay + exp2.
                            profile_pos[(int)delay_one[i] + exp2] = profile_pos[(int)delay_one[i] + exp2] + 1;
                        }
                        else { TCM1[i] = 0; r_inh[i] = -1; c_inh[i] = -1; ov_inh[i] = -1; }
                    }
                }
                else
                {
                    // Without the speed filter, inhibitory links are kept on limit11 alone; links_examined and
                    // MPL count them.
                    for (w = 0; w < numchannels * numchannels; w++)
                    {
                        // Here limit11 is still the value computed from all nonzero TCM1 values,
                        // and there is no upper bound.
                        if (TCM1[w] > limit11)
                        {
                            r_inh[w] = (int)(w / numchannels);
                            c_inh[w] = (int)(w - r_inh[w] * numchannels);
                            ov_inh[w] = w;
                            links_examined = links_examined + 1;
                            MPL = MPL + 1;
                            sum_del2 += Math.Abs(delay_one[w]);
                            profile_pos[(int)delay_one[w] + exp2] = profile_pos[(int)delay_one[w] + exp2] + 1;
                        }
                        else { TCM1[w] = 0; r_inh[w] = -1; c_inh[w] = -1; ov_inh[w] = -1; }
                    }
                }
                // The inhibitory colour range is narrowed to the surviving links, so the
                // thresholded drawings spread them over the whole colour scale.
                dMin = k.nonzeros(TCM1).Min();
                dMax = k.nonzeros(TCM1).Max();
            }

            // This is the percentage of inhibitory links dropped by the speed filter. The counters
            // are reset on the next line so the excitatory pass can reuse them.
            // With no link examined or kept the shares and means are 0, not 0/0.
            prop_sign = links_examined > 0 ? (float)links_filtered / (float)links_examined * 100 : 0;
            // The mean inhibitory delay is converted to time units by bin_ms.
            mean_length_ex = MPL > 0 ? sum_del2 / MPL * bin_ms : 0;
            Sum_del = MPL > 0 ? Sum_del / MPL : 0;
            links_filtered = 0; MPL = 0; links_examined = 0; sum_del2 = 0;

            // This is the excitatory pass. JE matrices keep a cell whose value is below the
            // threshold; every other kind of matrix keeps a cell whose value is above it.
            if (address.Contains("JE"))
            {
                // With checkBox5 off, JE cells are kept by limit1. With checkBox5 on, they are
                // kept by the integers in p_value.bin instead.
                if (checkBox5.Checked == false)
                {
                    // This speed filter has no channel-count test. For counts other than 60 and
                    // 4095, lengths come from the one-column shape in ix.
                    for (w = 0; w < numchannels * numchannels; w++)
                    {
                        links_examined = links_examined + 1;
                        r[w] = (int)(w / numchannels); c[w] = (int)(w - r[w] * numchannels);
                        mat = k.ind2sub(ix, grid_index(r[w]));
                        r1 = mat[0];
                        c1 = mat[1];
                        mat = k.ind2sub(ix, grid_index(c[w]));
                        es = mat[0];
                        q = mat[1];
                        if (checkBox4.Checked == true)
                        {
                            link_length = Math.Sqrt((q - c1) * (q - c1) + (es - r1) * (es - r1)) * electrode_spacing;
                            prop_ratio = link_length / (Math.Abs(delay_one[w]) * bin_ms / 1000);
                            // Dropped JE cells become positive infinity, which keeps them out of
                            // the statistics on the next step and makes them fail the < limit1
                            // test. A delay whose magnitude is 0 or 1 bin drops the link as well.
                            if (prop_ratio > 400 || Math.Abs(delay_one[w]) <= 1) { TCM[w] = Double.PositiveInfinity; r[w] = -1; c[w] = -1; links_filtered = links_filtered + 1; ov[w] = -1; }
                            else
                            { distance[r[w] + c[w] * numchannels] = link_length; }
                        }
                    }

                    // limit1 is recomputed over the finite values only, because the infinities set
                    // by the filter would make the mean infinite.
                    limit1 = Statistics.Mean(k.nonINFINITE(TCM)) + n_dev * Statistics.StandardDeviation(k.nonINFINITE(TCM));

                    for (int i = 0; i < numchannels * numchannels; i++)
                    {
                        // A JE link is kept when its value is nonzero and below limit1. Zero cells
                        // count as absent.
                        if (TCM[i] < limit1 && TCM[i] != 0)
                        {
                            r[i] = (int)(i / numchannels);
                            c[i] = (int)(i - r[i] * numchannels);
                            ov[i] = i;
                        }
                        else
                        {
                            // Rejected JE cells become the matrix maximum, or limit1 when the
                            // maximum is kept, so the marker stays above every kept cell. Later,
                            // nonMAX drops them from the range, the drawing skips them, and they
                            // are written out as 0.
                            TCM[i] = Math.Max(nonzTCM_max, limit1);
                            r[i] = (int)(i / numchannels);
                            c[i] = (int)(i - r[i] * numchannels);
                            ov[i] = -1;
                        }
                    }
                }
                else
                {

                    // p_value.bin sits beside the input and holds one 32-bit integer per cell, in
                    // matrix order. With p_value fixed at 0.01 and speccy at 100, ret is 100 - 1 =
                    // 99, so a cell is kept only when its integer is 99 or more.
                    FileStream file3 = new FileStream(Directory.GetParent(address).ToString() + "\\p_value.bin", FileMode.Open);
                    p_value = 0.01f;
                    int speccy = 100;
                    int ret = 100 - (int)(speccy * p_value);


                    BinaryReader f4 = new BinaryReader(file3);
                    int vale = 0;
                    // valMax equals nonzTCM_max here, because TCM has not changed since the range
                    // was taken. Rejected cells take that value, the marker that the later JE
                    // steps leave out.
                    double valMax = TCM.Max();
                    if (checkBox4.Checked == true)
                    {
                        for (w = 0; w < numchannels * numchannels; w++)
                        {
                            vale = f4.ReadInt32();
                            if (vale >= ret)
                            {
                                // A cell that passed the integer test but has zero delay is
                                // rejected before any ratio is taken.
                                if (delay_one[w] != 0)
                                {
                                    r[w] = (int)(w / numchannels);
                                    c[w] = (int)(w - r[w] * numchannels);
                                    ov[w] = w;
                                    mat = k.ind2sub(ix, grid_index(r[w]));
                                    r1 = mat[0];
                                    c1 = mat[1];
                                    mat = k.ind2sub(ix, grid_index(c[w]));
                                    es = mat[0];
                                    q = mat[1];

                                    link_length = Math.Sqrt((q - c1) * (q - c1) + (es - r1) * (es - r1)) * electrode_spacing;
                                    prop_ratio = link_length / (Math.Abs(delay_one[w]) * bin_ms / 1000);
                                    if (prop_ratio > 400)
                                    { TCM[w] = valMax; r[w] = -1; c[w] = -1; links_filtered = links_filtered + 1; ov[w] = -1; }
                                    else
                                    { distance[r[w] + c[w] * numchannels] = link_length; }
                                }
                                else
                                {
                                    TCM[w] = nonzTCM_max;
                                    r[w] = -1;
                                    c[w] = -1;
                                    ov[w] = -1;
                                }
                            }
                            else { TCM[w] = nonzTCM_max; r[w] = -1; c[w] = -1; ov[w] = -1; }
                        }
                    }
                    else
                    {
                        // Without checkBox4 only the integer test applies, and no lengths are
                        // stored.
                        for (w = 0; w < numchannels * numchannels; w++)
                        {
                            vale = f4.ReadInt32();
                            if (vale >= ret)
                            {
                                r[w] = (int)(w / numchannels);
                                c[w] = (int)(w - r[w] * numchannels);
                                ov[w] = w;
                            }
                            else { TCM[w] = nonzTCM_max; r[w] = -1; c[w] = -1; ov[w] = -1; }
                        }
                    }
                    f4.Close();
                    file3.Close();
                }

            }
            else
            {
                // For non-JE matrices the speed filter runs only for the 60 and 4095 grids with CC
                // or delay paths, as in the inhibitory pass. Dropped cells are set to 0, so the
                // statistics below skip them.
                if ((numchannels == 60 || numchannels == 4095) && (address.Contains("CC") || address.Contains("delay")))
                {
                    for (w = 0; w < numchannels * numchannels; w++)
                    {

                        // links_examined counts every cell here, zeros included, so prop_length is
                        // a share of all numchannels squared cells. With 60 channels the base is
                        // 3600 cells, and 36 dropped links give 1 percent.
                        links_examined = links_examined + 1;
                        r[w] = (int)(w / numchannels); c[w] = (int)(w - r[w] * numchannels);
                        mat = k.ind2sub(ix, grid_index(r[w]));
                        r1 = mat[0];
                        c1 = mat[1];
                        mat = k.ind2sub(ix, grid_index(c[w]));
                        es = mat[0];
                        q = mat[1];
                        if (checkBox4.Checked == true)
                        {
                            link_length = Math.Sqrt((q - c1) * (q - c1) + (es - r1) * (es - r1)) * electrode_spacing;
                            prop_ratio = link_length / (Math.Abs(delay_one[w]) * bin_ms / 1000);
                            // Besides the ratio test, a delay of magnitude 0 or 1 bin drops the
                            // link; a zero delay would also make the ratio infinite.
                            if (prop_ratio > 400 || Math.Abs(delay_one[w]) <= 1) { TCM[w] = 0; r[w] = -1; c[w] = -1; links_filtered = links_filtered + 1; ov[w] = -1; }
                            else
                            { distance[r[w] + c[w] * numchannels] = link_length; }
                        }
                    }

                    // limit1 and the ten-deviation upper bound are recomputed with n_dev over the
                    // cells that survived the filter.
                    nonz = k.nonzeros(TCM);
                    limit1 = Statistics.Mean(nonz) + n_dev * Statistics.StandardDeviation(nonz);
                    double limit_up = Statistics.Mean(nonz) + 10 * Statistics.StandardDeviation(nonz);

                    for (int i = 0; i < numchannels * numchannels; i++)
                    {
                        // The bounds are strict again, so a value equal to limit1 or limit_up is
                        // dropped and zeroed.
                        if (TCM[i] > limit1 && TCM[i] < limit_up)
                        {
                            ov[i] = i;
                            MPL = MPL + 1;
                            sum_del2 += Math.Abs(delay_one[i]);
                            mat = k.ind2sub(ix, grid_index(r[i]));
                            r1 = mat[0];
                            c1 = mat[1];
                            mat = k.ind2sub(ix, grid_index(c[i]));
                            es = mat[0];
                            q = mat[1];
                            link_length = Math.Sqrt((q - c1) * (q - c1) + (es - r1) * (es - r1)) * electrode_spacing;
                            // The length is stored again for kept links. With checkBox4 on, cells
                            // that passed the filter but failed the threshold keep the length the
                            // filter loop stored, so Distance.bin covers every link that passed
                            // the speed test.
                            distance[r[i] + c[i] * numchannels] = link_length;
                            Sum_del_ex += link_length;
                            // Each kept excitatory link adds one to the histogram bin of its
                            // delay.
                            profile[(int)delay_one[i] + exp2] = profile[(int)delay_one[i] + exp2] + 1;

                        }
                        else { TCM[i] = 0; r[i] = -1; c[i] = -1; ov[i] = -1; }
                    }

                }
                else
                {
                    // This plain threshold uses the first limit1, taken from all nonzero values.
                    // It has no upper bound and stores no lengths, and links_examined equals MPL,
                    // so no share is reported as filtered.
                    for (w = 0; w < numchannels * numchannels; w++)
                    {

                        if (TCM[w] > limit1)
                        {
                            r[w] = (int)(w / numchannels);
                            c[w] = (int)(w - r[w] * numchannels);
                            ov[w] = w;
                            links_examined = links_examined + 1;
                            MPL = MPL + 1;
                            sum_del2 += Math.Abs(delay_one[w]);
                            profile[(int)delay_one[w] + exp2] = profile[(int)delay_one[w] + exp2] + 1;
                        }
                        else { TCM[w] = 0; r[w] = -1; c[w] = -1; ov[w] = -1; }
                    }
                }

            }

            // The range is refreshed from the surviving links, so the filtered heatmap uses its
            // full colour scale. With no excitatory link kept the range stays as it was.
            bool excitatory = k.nonzeros(TCM).Length > 0 && (!address.Contains("JE") || k.nonMAX(TCM).Length > 0);
            if (excitatory)
            {
                nonzTCM_min = k.nonzeros(TCM).Min();
                nonzTCM_max = k.nonzeros(TCM).Max();
            }

            if (address.Contains("JE") && excitatory)
            {
                nonzTCM_min = k.nonMAX(TCM).Min();
                nonzTCM_max = k.nonMAX(TCM).Max();
            }

            FileStream file_tcm;
            // The output name carries the threshold, so an n_dev of 2.5 writes TCM_n=2.5.bin, with
            // a point because the culture is en-US. With checkBox5 on, the name carries p_value
            // instead, which is 0.01 after the JE shuffling branch has run.
            if (checkBox5.Checked == false)
            {
                file_tcm = new FileStream(Directory.GetParent(address).ToString() + "\\TCM" + "_n=" + n_dev.ToString() + ".bin", FileMode.Create);
            }
            else
            {
                file_tcm = new FileStream(Directory.GetParent(address).ToString() + "\\shuffling" + "_p_value=" + p_value.ToString() + ".bin", FileMode.Create);
            }
            BinaryWriter f_tcm = new BinaryWriter(file_tcm);
            // For CC files three matrices are written as doubles in row-major order: the combined
            // one with inhibitory cells negated back (a TCM1 of 0.3 is written as -0.3), the
            // excitatory TCM, and the inhibitory magnitudes in TCM1.
            if (address.Contains("CC"))
            {
                FileStream file_inh = new FileStream(Directory.GetParent(address).ToString() + "\\TCM_inh" + "_n=" + n_dev.ToString() + ".bin", FileMode.Create);
                BinaryWriter f_inh = new BinaryWriter(file_inh);
                FileStream file_exc = new FileStream(Directory.GetParent(address).ToString() + "\\TCM_exc" + "_n=" + n_dev.ToString() + ".bin", FileMode.Create);
                BinaryWriter f_exc = new BinaryWriter(file_exc);
                for (int row = 0; row < numchannels; row++)
                {
                    for (int col = 0; col < numchannels; col++)
                    {
                        if (TCM1[row * numchannels + col] != 0)
                            f_tcm.Write(-TCM1[row * numchannels + col]);
                        else
                            f_tcm.Write(TCM[row * numchannels + col]);
                        f_exc.Write(TCM[row * numchannels + col]);
                        f_inh.Write(TCM1[row * numchannels + col]);
                    }
                }
                f_tcm.Dispose();
                file_tcm.Close();
                f_inh.Dispose();
                file_inh.Close();
                f_exc.Dispose();
                file_exc.Close();
                // An also_Text of 1 adds tab-separated text copies with one matrix row per line
                // and a tab after every value. Any comma is turned into a point.
                if (also_Text == 1)
                {
                    FileStream s_tcm = new FileStream(Directory.GetParent(address).ToString() + "\\TCM" + "_n=" + n_dev.ToString() + ".txt", FileMode.Create);
                    StreamWriter sw_tcm = new StreamWriter(s_tcm);
                    FileStream s_inh = new FileStream(Directory.GetParent(address).ToString() + "\\TCM_inh" + "_n=" + n_dev.ToString() + ".txt", FileMode.Create);
                    StreamWriter sw_inh = new StreamWriter(s_inh);
                    FileStream s_exc = new FileStream(Directory.GetParent(address).ToString() + "\\TCM_exc" + "_n=" + n_dev.ToString() + ".txt", FileMode.Create);
                    StreamWriter sw_exc = new StreamWriter(s_exc);
                    for (int row = 0; row < numchannels; row++)
                    {
                        for (int col = 0; col < numchannels; col++)
                        {
                            if (TCM1[row * numchannels + col] != 0)
                                sw_tcm.Write((-TCM1[row * numchannels + col] + "\t").Replace(",", "."));
                            else
                                sw_tcm.Write((TCM[row * numchannels + col] + "\t").Replace(",", "."));
                            sw_inh.Write((TCM1[row * numchannels + col] + "\t").Replace(",", "."));
                            sw_exc.Write((TCM[row * numchannels + col] + "\t").Replace(",", "."));
                        }
                        sw_tcm.WriteLine();
                        sw_inh.WriteLine();
                        sw_exc.WriteLine();
                    }
                    sw_tcm.Dispose();
                    s_tcm.Close();
                    sw_exc.Dispose();
                    s_exc.Close();
                    sw_inh.Dispose();
                    s_inh.Close();
                }
            }
            else
            {
                if (!address.Contains("JE"))
                {
                    for (int row = 0; row < numchannels; row++)
                    {
                        for (int col = 0; col < numchannels; col++)
                        {
                            f_tcm.Write(TCM[row * numchannels + col]);
                        }
                    }
                    f_tcm.Dispose();
                    file_tcm.Close();
                }
                else
                {
                    double max_je = TCM.Max();
                    for (int row = 0; row < numchannels; row++)
                    {
                        for (int col = 0; col < numchannels; col++)
                        {
                            if (TCM[row * numchannels + col] != max_je)
                                f_tcm.Write(TCM[row * numchannels + col]);
                            else
                                f_tcm.Write(0d);
                        }
                    }
                    f_tcm.Dispose();
                    file_tcm.Close();
                }
                // The text copy is always named TCM_n=..., also when checkBox5 gave the binary
                // file the shuffling name.
                if (also_Text == 1)
                {
                    FileStream s_tcm = new FileStream(Directory.GetParent(address).ToString() + "\\TCM" + "_n=" + n_dev.ToString() + ".txt", FileMode.Create);
                    StreamWriter sw_tcm = new StreamWriter(s_tcm);
                    // The text copy holds what the .bin holds: 0 for the JE rejection markers.
                    double marker = address.Contains("JE") ? TCM.Max() : double.NaN;
                    for (int row = 0; row < numchannels; row++)
                    {
                        for (int col = 0; col < numchannels; col++)
                        {
                            sw_tcm.Write(((TCM[row * numchannels + col] == marker ? 0d : TCM[row * numchannels + col]) + "\t").Replace(",", "."));
                        }
                        sw_tcm.WriteLine();
                    }
                    sw_tcm.Dispose();
                    s_tcm.Close();
                }
            }

            FileStream file2;
            // Distance.bin is created (truncated) only here, where it is written, so an early
            // return leaves no file open.
            file2 = new FileStream(Directory.GetParent(address).ToString() + "\\Distance.bin", FileMode.Create);
            BinaryWriter f2 = new BinaryWriter(file2);
            // Lengths were stored at row + col * numchannels, so reading that index with row in
            // the outer loop writes Distance.bin row-major: position row * numchannels + col holds
            // the length from channel row to channel col. Cells never given a length are written
            // as 0.
            for (int row = 0; row < numchannels; row++)
            {
                for (int col = 0; col < numchannels; col++)
                {
                    f2.Write(distance[row + col * numchannels]);
                }
            }
            f2.Dispose();
            file2.Close();

            // This is the percentage of excitatory links dropped by the speed filter. links_examined counts
            // every cell examined in that pass.
            prop_length = links_examined > 0 ? (float)links_filtered / (float)links_examined * 100 : 0;
            // The excitatory mean delay is the mean absolute delay in bins times bin_ms, and the
            // mean distance is the mean length of the kept links. A mean of 3 bins with a bin_ms
            // of 0.05 gives 0.15.
            sum_del2 = MPL > 0 ? sum_del2 / MPL * bin_ms : 0;
            Sum_del_ex = MPL > 0 ? Sum_del_ex / MPL : 0;

            // The delay and distance boxes appear only for the two grid layouts that yield
            // lengths.
            if (numchannels == 4095 || numchannels == 60)
            {
                updatetextbox_enable_and_visible(textBox3, true, true);
                updatetextbox_enable_and_visible(textBox4, true, true);
                updatetextbox_enable_and_visible(textBox9, true, true);
                upLabel_state(label3, true);
                upLabel_state(label9, true);
                upLabel_state(label12, true);
                upLabel_state(label14, true);
            }

            // par_func_analyis.txt is rewritten on every run as pairs of lines: a label, then its
            // value as shown in the form.
            FileStream file21 = new FileStream(Directory.GetParent(address).ToString() + "\\par_func_analyis" + ".txt", FileMode.Create);

            StreamWriter sw2 = new StreamWriter(file21);
            string gt2 = "";
            if (address.Contains("CC"))
            {
                upLabel_state(label11, true);
                updatetextbox_enable_and_visible(textBox6, true, true);
                upLabel_state(label13, true);
                updatetextbox_enable_and_visible(textBox8, true, true);
                upLabel_state(label2, true);
                updatetextbox_enable_and_visible(textBox2, true, true);
                // porcen is the inhibitory share of all nonzero cells left after thresholding. For
                // example, 30 inhibitory and 70 excitatory cells give 30 percent.
                double porcen = (float)k.nonzeros(TCM1).Length / (float)(k.nonzeros(TCM).Length + k.nonzeros(TCM1).Length) * 100d;
                string a2 = porcen.ToString();
                // Values are cut, not rounded, to their first five characters, so 12.345678 is
                // shown as 12.34.
                if (a2.Length > 5)
                {
                    a2 = a2.Substring(0, 5);
                }
                updatetextbox(a2, textBox1);
                gt2 = prop_sign.ToString();
                if (gt2.Length > 5)
                {
                    gt2 = gt2.Substring(0, 5);
                }
                updatetextbox(gt2, textBox2);
                sw2.Write("Inhibition links filtered"); sw2.WriteLine();
                sw2.Write(gt2); sw2.WriteLine();
                gt2 = mean_length_ex.ToString();
                if (gt2.Length > 5)
                {
                    gt2 = gt2.Substring(0, 5);
                }
                updatetextbox(gt2, textBox6);
                sw2.Write("Mean_delay_Inh"); sw2.WriteLine();
                sw2.Write(gt2); sw2.WriteLine();
                gt2 = Sum_del.ToString();
                if (gt2.Length > 5)
                {
                    gt2 = gt2.Substring(0, 5);
                }
                updatetextbox(gt2, textBox8);
                sw2.Write("mean distance Inh"); sw2.WriteLine();
                sw2.Write(gt2); sw2.WriteLine();
            }
            // The excitatory filter share, mean delay and mean distance are reported only for the
            // 60 and 4095 grids.
            if (numchannels == 60 || numchannels == 4095)
            {
                gt2 = prop_length.ToString();
                if (gt2.Length > 5)
                {
                    gt2 = gt2.Substring(0, 5);
                }
                updatetextbox(gt2, textBox3);
                sw2.Write("Excitation links filtered"); sw2.WriteLine();
                sw2.Write(gt2); sw2.WriteLine();
                gt2 = sum_del2.ToString();
                if (gt2.Length > 5)
                {
                    gt2 = gt2.Substring(0, 5);
                }
                updatetextbox(gt2, textBox4);
                sw2.Write("Mean_delay_exc"); sw2.WriteLine();
                sw2.Write(gt2); sw2.WriteLine();
                gt2 = Sum_del_ex.ToString();
                if (gt2.Length > 5)
                {
                    gt2 = gt2.Substring(0, 5);
                }
                updatetextbox(gt2, textBox9);
                sw2.Write("mean distance Exc"); sw2.WriteLine();
                sw2.Write(gt2); sw2.WriteLine();
            }
            sw2.Dispose();
            file21.Close();

            // When the mean excitatory delay in time units exceeds 1, a zero-delay bin above 1000
            // is scaled down before charting. Integer division brings it near 200: 1500 becomes
            // 1500 / 7 = 214, and 2500 becomes 2500 / 12 = 208.
            if (profile[exp2] > 1000 && sum_del2 > 1)
            {
                profile[exp2] = profile[exp2] / (profile[exp2] / 200);
            }

            // The chart gets only the excitatory histogram, together with bin_ms and the delay
            // range in bins.
            updatechart(CHART, profile, bin_ms, delay_one.Min(), delay_one.Max(), exp2);

            // Equal maximum and minimum mean no excitatory link survived the threshold: with no
            // inhibitory link either, nothing is drawn.
            if (TCM.Max() == TCM.Min() && k.nonzeros(TCM1).Length == 0)
            {
                MessageBox.Show("You should change the value for threshold, current TCM is empty", "Value for threshold too high",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {

                // The thresholded heatmap is drawn into buffer2 and buffer2_HR, built like the raw
                // one but from the filtered matrices and their narrowed ranges.
                if (numchannels < 400)
                {
                    using (formGraphics = Graphics.FromImage(buffer2))
                    {
                        Graphics formGraphics2 = Graphics.FromImage(buffer2_HR);

                        formGraphics.Clear(Color.White);
                        formGraphics2.Clear(Color.White);

                        // This two-scale branch can only run for CC binary files, because they are
                        // the only files that fill TCM1.
                        if (k.nonzeros(TCM1).Length > 3)
                        {
                            add_on_function k2 = new add_on_function();
                            Graphics controlGraphics2 = this.CreateGraphics();
                            // For the two-scale heatmap, the high-resolution thresholded buffer is
                            // widened to 450 to make room for the second legend, and drawn into.
                            buffer2_HR = new Bitmap((int)(450 * resolution / controlGraphics2.DpiX), (int)(320 * resolution / controlGraphics2.DpiY));
                            formGraphics2 = Graphics.FromImage(buffer2_HR);
                            formGraphics2.Clear(Color.White);
                            // When excitatory links survive, the range is taken from them again;
                            // otherwise the previous range stays.
                            if (excitatory)
                            {
                                nonzTCM_max = k2.nonzeros(TCM).Max();
                                nonzTCM_min = k2.nonzeros(TCM).Min();
                            }
                            for (int fl = 0; fl < numchannels; fl++)
                            {
                                for (w = 0; w < numchannels; w++)
                                {
                                    // The <= nonzTCM_max test leaves out cells above the range,
                                    // such as JE rejection markers.
                                    if (TCM[w + fl * numchannels] != 0 && TCM[w + fl * numchannels] <= nonzTCM_max)
                                    {
                                        nonz_first_elems = (int)((TCM[w + fl * numchannels] - nonzTCM_min) * 255 / (nonzTCM_max - nonzTCM_min));
                                        Brush brush_cell = new SolidBrush(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]));
                                        formGraphics.FillRectangle(brush_cell, new RectangleF(fl * binwidth, w * binwidth, binwidth, binwidth));
                                        formGraphics2.FillRectangle(brush_cell, new RectangleF(fl * binwidth_dev, w * binwidth_dev, binwidth_dev, binwidth_dev));
                                    }
                                    else if (TCM1[w + fl * numchannels] != 0)
                                    {
                                        // Inhibitory cells are scaled on dMin and dMax as narrowed
                                        // after the inhibitory threshold.
                                        nonz_first_elems = (int)((TCM1[w + fl * numchannels] - dMin) * 255 / (dMax - dMin));
                                        Brush brush_cell = new SolidBrush(Color.FromArgb(colormap3[nonz_first_elems, 0], colormap3[nonz_first_elems, 1], colormap3[nonz_first_elems, 2], colormap3[nonz_first_elems, 3]));
                                        formGraphics.FillRectangle(brush_cell, new RectangleF(fl * binwidth, w * binwidth, binwidth, binwidth));
                                        formGraphics2.FillRectangle(brush_cell, new RectangleF(fl * binwidth_dev, w * binwidth_dev, binwidth_dev, binwidth_dev));
                                    }
                                    else
                                    {
                                        nonz_first_elems = 0;
                                        Brush brush_cell = new SolidBrush(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]));
                                        formGraphics.FillRectangle(brush_cell, new RectangleF(fl * binwidth, w * binwidth, binwidth, binwidth));
                                        formGraphics2.FillRectangle(brush_cell, new RectangleF(fl * binwidth_dev, w * binwidth_dev, binwidth_dev, binwidth_dev));
                                    }
                                }
                            }
                            // The ticks are recomputed from the filtered ranges, in the same way
                            // as for the raw heatmap.
                            for (int fs = 0; fs < 8; fs++)
                            {
                                int maxbin = ((fs + 1) * 32) - 1;
                                dthresh[fs + 1] = (nonzTCM_max - nonzTCM_min) * maxbin / 255 + nonzTCM_min;
                                dis[fs + 1] = (dMax - dMin) * maxbin / 255 + dMin;
                            }
                            dthresh[0] = nonzTCM_min;
                            draw_legend(numchannels, map, formGraphics, numchannels * binwidth, 10, 255, dthresh);
                            draw_legend_HR(numchannels, map, formGraphics2, numchannels * binwidth_dev, 5, 255, dthresh);
                            draw_legend2(numchannels, map3, formGraphics, numchannels * binwidth, 10, 255, dis);
                            draw_legend_HR2(numchannels, map3, formGraphics2, numchannels * binwidth_dev, 5, 255, dis);
                        }
                        else
                        {
                            // Without inhibitory values only excitatory cells inside the range are
                            // painted, so empty cells and marker cells stay white.
                            for (int fl = 0; fl < numchannels; fl++)
                            {
                                for (w = 0; w < numchannels; w++)
                                {
                                    if (TCM[w + fl * numchannels] != 0 && TCM[w + fl * numchannels] <= nonzTCM_max)
                                    {
                                        nonz_first_elems = (int)((TCM[w + fl * numchannels] - nonzTCM_min) * 255 / (nonzTCM_max - nonzTCM_min));
                                        Brush brush_cell = new SolidBrush(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]));

                                        formGraphics.FillRectangle(brush_cell, new RectangleF(fl * binwidth, w * binwidth, binwidth, binwidth));
                                        formGraphics2.FillRectangle(brush_cell, new RectangleF(fl * binwidth_dev, w * binwidth_dev, binwidth_dev, binwidth_dev));

                                    }
                                }
                            }
                            for (int fs = 0; fs < 8; fs++)
                            {
                                int maxbin = ((fs + 1) * 32) - 1;
                                dthresh[fs + 1] = (nonzTCM_max - nonzTCM_min) * maxbin / 255 + nonzTCM_min;
                            }
                            dthresh[0] = nonzTCM_min;
                            draw_legend(numchannels, map, formGraphics, numchannels * binwidth, 10, 255, dthresh);
                            draw_legend_HR(numchannels, map, formGraphics2, numchannels * binwidth_dev, 5, 255, dthresh);

                        }
                    }
                }
                else
                {
                    Bitmap bmp = new Bitmap(numchannels, numchannels, PixelFormat.Format32bppArgb);

                    // pens and pens_inib get one slot per nonzero cell of each matrix. The 4095
                    // graph later fills them with one pen per kept link, in index order.
                    pens = new Pen[k.nonzeros(TCM).Length];
                    pens_inib = new Pen[k.nonzeros(TCM1).Length];

                    if (k.nonzeros(TCM1).Length > 3)
                    {
                        // The HR bitmap is widened to a base of 450 for the second legend. Only
                        // its size matters here, because the resize below replaces its contents.
                        Graphics gt = this.CreateGraphics();
                        buffer2_HR = new Bitmap((int)(450 * resolution / gt.DpiX), (int)(320 * resolution / gt.DpiY));
                        draw(bmp, TCM, TCM1, ref pens, ref pens_inib);

                    }

                    else
                    {
                        draw(bmp, TCM);

                    }
                    // Both thresholded images are resized from the same one-pixel-per-cell bitmap.
                    buffer2 = ResizeImage(bmp, 400, 320, 96);
                    buffer2_HR = ResizeImage(bmp, buffer2_HR.Width, buffer2_HR.Height, resolution);


                }

                // The arrays are compacted to their surviving entries. The graph loops below pair
                // TCM[il] with ov[il] by position, so both must keep the same index order; the
                // layouts that walk the cells read TCM_cells.
                double[] TCM_cells = TCM;
                // JE matrices stay full size, and their kept values are found through ov. Other
                // matrices shrink to their nonzero values, which are the kept links in index
                // order.
                if (!address.Contains("JE"))
                {
                    TCM = k.nonzeros(TCM);
                }
                r = k.nonzeros(r);
                c = k.nonzeros(c);
                // ov keeps only the flat indices of kept links, in increasing order, so ov[il]
                // names the cell whose value TCM[il] holds.
                ov = k.nonminusone(ov);
                // The thresholded heatmap is shown in pictureBox1, with label5 placed above it
                // like label4.
                Uppanel(pictureBox1, buffer2);

                upLabel(label5, true, new Point(pictureBox1.Location.X + (int)Math.Truncate((double)pictureBox1.Size.Width / 2), pictureBox1.Location.Y - 20));

                // With 60 channels the layout is an 8x8 grid of 40-pixel circles without its four
                // corners, with links drawn as arrows between circle centres.
                if (numchannels == 60)
                {
                    // TCM1 is compacted so that TCM1[il] pairs with ov_inh[il] once ov_inh is
                    // compacted below.
                    TCM1 = k.nonzeros(TCM1);
                    Font drawFont;
                    drawFont = new Font("Microsoft Sans Serif", 4, FontStyle.Regular, GraphicsUnit.Point, 0);

                    SolidBrush drawBrush = new SolidBrush(Color.Black);
                    Font drawFont2;
                    // High-resolution font sizes at 96 DPI are 4 * 300 / 96 = 12.5, cut to 12, at
                    // resolution 300; 1600 / 96, cut to 16, at 600; and 2000 / 96, cut to 20,
                    // otherwise.
                    if (resolution == 300)
                        drawFont2 = new Font("Microsoft Sans Serif", (int)(4 * resolution / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);
                    else if (resolution == 600)
                        drawFont2 = new Font("Microsoft Sans Serif", (int)(1600 / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);
                    else
                        drawFont2 = new Font("Microsoft Sans Serif", (int)(2000 / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);

                    using (formGraphics = Graphics.FromImage(buffer3))
                    {
                        Graphics formGraphics2 = Graphics.FromImage(buffer3_HR);
                        formGraphics2.Clear(Color.White);
                        add_on_function k2 = new add_on_function();

                        formGraphics.Clear(Color.White);
                        Pen p6 = new Pen(drawBrush);
                        // p7 is the high-resolution outline pen, resolution / screen_Dpi wide,
                        // which is 3 pixels at 300 and 96 DPI (3.125 truncated).
                        Pen p7 = new Pen(drawBrush, (int)(resolution / screen_Dpi));
                        // step_HR is the high-resolution circle size, 40 * 300 / 96 = 125 pixels.
                        // offset_HR, added to link ends on the HR image, is 50, 100 or 250 for a
                        // resolution of 300, 600 or anything else.
                        int step_HR = (int)(40 * resolution / screen_Dpi);
                        int offset_HR = resolution == 300 ? 50 : (resolution == 600 ? 100 : 250);
                        int count_r = 0;

                        // With checkBox2 off the circles are numbered 1 to 60 column by column,
                        // top to bottom, skipping corners. With it on, each circle shows its
                        // column number followed by its row number, so the circle in column 2, row
                        // 1 reads 21.
                        if (checkBox2.Checked == false)
                        {
                            for (int fs = 0; fs < 8; fs++)
                                for (int fd = 0; fd < 8; fd++)
                                {
                                    bool corner = (fs == 0 || fs == 7) && (fd == 0 || fd == 7);
                                    if (!corner)
                                    {
                                        formGraphics.DrawEllipse(p6, new Rectangle(fs * 40, fd * 40, 40, 40));
                                        formGraphics2.DrawEllipse(p7, new Rectangle(fs * step_HR, fd * step_HR, step_HR, step_HR));
                                        count_r = count_r + 1;

                                        formGraphics2.DrawString(count_r.ToString(), drawFont2, drawBrush, new Point(fs * step_HR + 5, fd * step_HR + 10));
                                        formGraphics.DrawString(count_r.ToString(), drawFont, drawBrush, new Point(fs * 40 + 5, fd * 40 + 10));
                                    }
                                }
                        }
                        else
                        {
                            for (int id1 = 0; id1 < 8; id1++)
                                for (int id2 = 0; id2 < 8; id2++)
                                {
                                    bool corner = (id1 == 0 || id1 == 7) && (id2 == 0 || id2 == 7);
                                    if (!corner)
                                    {
                                        formGraphics.DrawEllipse(p6, new Rectangle(id1 * 40, id2 * 40, 40, 40));
                                        formGraphics2.DrawEllipse(p7, new Rectangle(id1 * step_HR, id2 * step_HR, step_HR, step_HR));
                                        string sbstr = (id2 + 1).ToString() + (id1 + 1).ToString();
                                        formGraphics.DrawString(sbstr, drawFont, drawBrush, new Point(id2 * 40 + 5, id1 * 40 + 10));
                                        formGraphics2.DrawString(sbstr, drawFont2, drawBrush, new Point(id2 * step_HR + 10, id1 * step_HR + 15));
                                    }
                                }
                        }

                        // des lists the two-digit names of the 60 circles, column digit first.
                        // Sorted, they run 12 to 17, then 21 to 28, and so on up to 82 to 87, so
                        // channel i sits at des[i], in the same order as grid_index. Channel 0 is
                        // 12, column 1 row 2, and channel 6 is 21, the top of column 2.
                        int[] des = new int[numchannels];
                        int np = 0;
                        int[] size_vec = new int[] { numchannels, numchannels };
                        if (numchannels == 60)
                        {
                            for (int id1 = 0; id1 < 8; id1++)
                                for (int id2 = 0; id2 < 8; id2++)
                                {
                                    bool corner = (id1 == 0 || id1 == 7) && (id2 == 0 || id2 == 7);
                                    if (!corner)
                                    {
                                        des[np] = int.Parse((id2 + 1).ToString() + (id1 + 1).ToString());
                                        np = np + 1;
                                    }
                                }
                            Array.Sort(des);
                        }

                        // JE links are found by scanning the full TCM, which was not compacted.
                        if (address.Contains("JE"))
                        {
                            for (int fl = 0; fl < numchannels; fl++)
                            {
                                for (w = 0; w < numchannels; w++)
                                {
                                    if (TCM[w + fl * numchannels] != 0)
                                    {
                                        // ind2sub on the square shape splits the 1-based flat
                                        // index into two channel numbers: mat[1] becomes xw, the
                                        // arrow's start, and mat[0] becomes yw, its end. Both
                                        // index des, so both must lie in 0 to numchannels - 1.
                                        mat = k2.ind2sub(size_vec, w + fl * numchannels + 1);
                                        int xw = mat[1];
                                        int yw = mat[0];
                                        // The first digit of the name gives the 0-based column t1
                                        // and the second the 0-based row t2. des 21 gives column 1
                                        // and row 0, so the screen centre is at (60, 20).
                                        int t1 = int.Parse(des[xw].ToString().Substring(0, 1)) - 1;
                                        int t2 = int.Parse(des[xw].ToString().Substring(1, 1)) - 1;
                                        int x2 = int.Parse(des[yw].ToString().Substring(0, 1)) - 1; int y2 = int.Parse(des[yw].ToString().Substring(1, 1)) - 1;
                                        // Self links and JE rejection markers (the matrix maximum,
                                        // above the kept values) are not drawn.
                                        if (xw != yw && TCM[w + fl * numchannels] <= nonzTCM_max)
                                        {
                                            nonz_first_elems = (int)((TCM[w + fl * numchannels] - nonzTCM_min) * 255 / (nonzTCM_max - nonzTCM_min));
                                            // Screen arrows are 1.2 pixels wide. HR arrows are 1.2
                                            // times resolution over screen DPI, truncated to whole
                                            // pixels, which is 3 at 300 and 96 DPI.
                                            Pen pen_link = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]), (float)1.2);
                                            Pen pen_link_HR = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]), (int)(1.2f * resolution / screen_Dpi));
                                            pen_link.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                                            pen_link_HR.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;

                                            // Arrow ends sit at circle centres: 40 * column + 20
                                            // on screen, and column * step_HR + offset_HR on the
                                            // HR image.
                                            formGraphics.DrawLine(pen_link, new Point(40 * t1 + 20, 40 * t2 + 20), new Point(40 * x2 + 20, 40 * y2 + 20));
                                            formGraphics2.DrawLine(pen_link_HR, new Point(t1 * step_HR + offset_HR, t2 * step_HR + offset_HR), new Point(x2 * step_HR + offset_HR, y2 * step_HR + offset_HR));
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // checkBox1 turns the excitatory arrows on, and checkBox3 the
                            // inhibitory ones.
                            if (checkBox1.Checked)
                            {
                                // The loop runs over the compacted TCM and takes each link's cell
                                // from ov[il] at the same position.
                                for (int il = 0; il < TCM.Length; il++)
                                {
                                    mat = k2.ind2sub(size_vec, ov[il] + 1);
                                    int xw = mat[1];
                                    int yw = mat[0];
                                    int t1 = int.Parse(des[xw].ToString().Substring(0, 1)) - 1;
                                    int t2 = int.Parse(des[xw].ToString().Substring(1, 1)) - 1;
                                    int x2 = int.Parse(des[yw].ToString().Substring(0, 1)) - 1; int y2 = int.Parse(des[yw].ToString().Substring(1, 1)) - 1;
                                    if (xw != yw)
                                    {
                                        nonz_first_elems = (int)((TCM[il] - nonzTCM_min) * 255 / (nonzTCM_max - nonzTCM_min));
                                        Pen pen_link = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]), (float)1.2);
                                        Pen pen_link_HR = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]), (int)(1.2f * resolution / screen_Dpi));
                                        pen_link.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                                        pen_link_HR.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;

                                        formGraphics.DrawLine(pen_link, new Point(40 * t1 + 20, 40 * t2 + 20), new Point(40 * x2 + 20, 40 * y2 + 20));
                                        formGraphics2.DrawLine(pen_link_HR, new Point(t1 * step_HR + offset_HR, t2 * step_HR + offset_HR), new Point(x2 * step_HR + offset_HR, y2 * step_HR + offset_HR));
                                    }
                                }
                            }

                            // Inhibitory arrows use Spring on their own range from dMin to dMax.
                            // colormap then stays Spring for the rest of the run.
                            colormap = C.Spring();

                            ov_inh = k.nonminusone(ov_inh);
                            if (checkBox3.Checked)
                                for (int il = 0; il < TCM1.Length; il++)
                                {
                                    mat = k2.ind2sub(size_vec, ov_inh[il] + 1);
                                    int xw = mat[1];
                                    int yw = mat[0];
                                    int t1 = int.Parse(des[xw].ToString().Substring(0, 1)) - 1;
                                    int t2 = int.Parse(des[xw].ToString().Substring(1, 1)) - 1;
                                    int x2 = int.Parse(des[yw].ToString().Substring(0, 1)) - 1; int y2 = int.Parse(des[yw].ToString().Substring(1, 1)) - 1;
                                    if (xw != yw)
                                    {
                                        nonz_first_elems = (int)((TCM1[il] - dMin) * 255 / (dMax - dMin));
                                        Pen pen_link = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]), (float)1.2);
                                        Pen pen_link_HR = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]), (int)(1.2f * resolution / screen_Dpi));
                                        pen_link.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                                        pen_link_HR.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;

                                        formGraphics.DrawLine(pen_link, new Point(40 * t1 + 20, 40 * t2 + 20), new Point(40 * x2 + 20, 40 * y2 + 20));
                                        formGraphics2.DrawLine(pen_link_HR, new Point(t1 * step_HR + offset_HR, t2 * step_HR + offset_HR), new Point(x2 * step_HR + offset_HR, y2 * step_HR + offset_HR));
                                    }
                                }
                        }
                    }
                    // The graph is shown in pictureBox3, and label7 is centred 20 pixels above it
                    // using its own width.
                    Uppanel(pictureBox3, buffer3);
                    upLabel(label7, true, new Point(pictureBox3.Location.X + (int)Math.Truncate((double)(pictureBox3.Width - label7.Size.Width) / 2), pictureBox3.Location.Y - 20));
                }

                // With 64 channels the layout is the full 8x8 grid with no corners removed, and
                // only excitatory arrows are drawn.
                if (numchannels == 64)
                {
                    Font drawFont = new Font("Microsoft Sans Serif", 4, FontStyle.Regular, GraphicsUnit.Point, 0);
                    Font drawFont2;
                    if (resolution == 300)
                        drawFont2 = new Font("Microsoft Sans Serif", (int)(4 * resolution / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);
                    else if (resolution == 600)
                        drawFont2 = new Font("Microsoft Sans Serif", (int)(1600 / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);
                    else
                        drawFont2 = new Font("Microsoft Sans Serif", (int)(2000 / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);

                    using (formGraphics = Graphics.FromImage(buffer3))
                    {
                        Graphics formGraphics2 = Graphics.FromImage(buffer3_HR);
                        formGraphics2.Clear(Color.White);
                        add_on_function k2 = new add_on_function();
                        formGraphics.Clear(Color.White);
                        SolidBrush drawBrush = new SolidBrush(Color.Black);
                        Pen p6 = new Pen(drawBrush);
                        Pen p7 = new Pen(drawBrush, (int)(resolution / screen_Dpi));
                        int step_HR = (int)(40 * resolution / screen_Dpi);
                        int offset_HR = resolution == 300 ? 50 : (resolution == 600 ? 100 : 250);
                        int count_r = 0;
                        // With checkBox2 off the circles are numbered 1 to 64 column by column.
                        // With it on, each circle shows its column digit and then its row digit.
                        if (checkBox2.Checked == false)
                        {
                            for (int fs = 0; fs < 8; fs++)
                                for (int fd = 0; fd < 8; fd++)
                                {
                                    formGraphics.DrawEllipse(p6, new Rectangle(fs * 40, fd * 40, 40, 40));
                                    formGraphics2.DrawEllipse(p7, new Rectangle(fs * step_HR, fd * step_HR, step_HR, step_HR));
                                    count_r = count_r + 1;
                                    formGraphics2.DrawString(count_r.ToString(), drawFont2, drawBrush, new Point(fs * step_HR + 5, fd * step_HR + 10));
                                    formGraphics.DrawString(count_r.ToString(), drawFont, drawBrush, new Point(fs * 40 + 5, fd * 40 + 10));
                                }
                        }
                        else
                        {
                            for (int id1 = 0; id1 < 8; id1++)
                                for (int id2 = 0; id2 < 8; id2++)
                                {
                                    formGraphics.DrawEllipse(p6, new Rectangle(id1 * 40, id2 * 40, 40, 40));
                                    formGraphics2.DrawEllipse(p7, new Rectangle(id1 * step_HR, id2 * step_HR, step_HR, step_HR));
                                    string sbbstr = (id2 + 1).ToString() + (id1 + 1).ToString();
                                    formGraphics.DrawString(sbbstr, drawFont, drawBrush, new Point(id2 * 40 + 5, id1 * 40 + 10));
                                    formGraphics2.DrawString(sbbstr, drawFont2, drawBrush, new Point(id2 * step_HR + 10, id1 * step_HR + 15));
                                }
                        }

                        // des holds 11 to 88 already in order, so channel i sits in column i / 8 +
                        // 1 and row i % 8 + 1. Channel 9 is 22, which is column 2, row 2.
                        int[] des = new int[numchannels];
                        int np = 0;
                        int[] size_vec = new int[] { numchannels, numchannels };
                        if (numchannels == 64)
                        {
                            for (int id1 = 0; id1 < 8; id1++)
                                for (int id2 = 0; id2 < 8; id2++)
                                {
                                    des[np] = int.Parse((id1 + 1).ToString() + (id2 + 1).ToString());
                                    np = np + 1;
                                }
                            Array.Sort(des);
                        }

                        if (address.Contains("JE"))
                        {
                            // For JE the kept links come from the compacted ov, and their values
                            // are read from the full TCM at each kept index.
                            for (int il = 0; il < ov.Length; il++)
                            {
                                mat = k2.ind2sub(size_vec, ov[il] + 1);
                                int xw = mat[1];
                                int yw = mat[0];
                                int t1 = int.Parse(des[xw].ToString().Substring(0, 1)) - 1;
                                int t2 = int.Parse(des[xw].ToString().Substring(1, 1)) - 1;
                                int x2 = int.Parse(des[yw].ToString().Substring(0, 1)) - 1; int y2 = int.Parse(des[yw].ToString().Substring(1, 1)) - 1;
                                if (xw != yw && TCM[ov[il]] <= nonzTCM_max)
                                {
                                    nonz_first_elems = (int)((TCM[ov[il]] - nonzTCM_min) * 255 / (nonzTCM_max - nonzTCM_min));
                                    Pen pen_link = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]), (float)1.2);
                                    Pen pen_link_HR = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]), (int)(1.2f * resolution / screen_Dpi));
                                    pen_link.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                                    pen_link_HR.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;

                                    formGraphics.DrawLine(pen_link, new Point(40 * t1 + 20, 40 * t2 + 20), new Point(40 * x2 + 20, 40 * y2 + 20));
                                    formGraphics2.DrawLine(pen_link_HR, new Point(t1 * step_HR + offset_HR, t2 * step_HR + offset_HR), new Point(x2 * step_HR + offset_HR, y2 * step_HR + offset_HR));
                                }
                            }
                        }
                        else
                        {
                            // Other matrices pair the compacted TCM with ov by position. No
                            // inhibitory arrows are drawn on this layout, and ov_inh is only
                            // compacted.
                            for (int il = 0; il < TCM.Length; il++)
                            {
                                mat = k2.ind2sub(size_vec, ov[il] + 1);
                                int xw = mat[1];
                                int yw = mat[0];
                                int t1 = int.Parse(des[xw].ToString().Substring(0, 1)) - 1;
                                int t2 = int.Parse(des[xw].ToString().Substring(1, 1)) - 1;
                                int x2 = int.Parse(des[yw].ToString().Substring(0, 1)) - 1; int y2 = int.Parse(des[yw].ToString().Substring(1, 1)) - 1;
                                if (xw != yw)
                                {
                                    nonz_first_elems = (int)((TCM[il] - nonzTCM_min) * 255 / (nonzTCM_max - nonzTCM_min));
                                    Pen pen_link = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]), (float)1.2);
                                    Pen pen_link_HR = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]), (int)(1.2f * resolution / screen_Dpi));
                                    pen_link.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                                    pen_link_HR.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;

                                    formGraphics.DrawLine(pen_link, new Point(40 * t1 + 20, 40 * t2 + 20), new Point(40 * x2 + 20, 40 * y2 + 20));
                                    formGraphics2.DrawLine(pen_link_HR, new Point(t1 * step_HR + offset_HR, t2 * step_HR + offset_HR), new Point(x2 * step_HR + offset_HR, y2 * step_HR + offset_HR));
                                }
                            }
                            colormap = C.Spring();
                            ov_inh = k.nonminusone(ov_inh);
                        }
                    }
                    Uppanel(pictureBox3, buffer3);
                    upLabel(label7, true, new Point(pictureBox3.Location.X + (int)Math.Truncate((double)(pictureBox3.Width - label7.Size.Width) / 2), pictureBox3.Location.Y - 20));
                }

                // With 120 channels the layout is a 12x12 grid of 26-pixel circles with rounded
                // corners.
                if (numchannels == 120)
                {
                    Font drawFont;
                    // Screen labels are 2.5 points for the two-digit names and 3.5 points for the
                    // running numbers.
                    if (checkBox2.Checked)
                        drawFont = new Font("Microsoft Sans Serif", 2.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
                    else
                        drawFont = new Font("Microsoft Sans Serif", 3.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
                    Font drawFont2;
                    // At 96 DPI the HR labels are 3 * 300 / 96 = 9.375, cut to 9 points, at
                    // resolution 300; 900 / 96, also 9, at 600; and 1200 / 96, cut to 12,
                    // otherwise.
                    if (resolution == 300)
                        drawFont2 = new Font("Microsoft Sans Serif", (int)(3 * resolution / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);
                    else if (resolution == 600)
                        drawFont2 = new Font("Microsoft Sans Serif", (int)(900 / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);
                    else
                        drawFont2 = new Font("Microsoft Sans Serif", (int)(1200 / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);

                    using (formGraphics = Graphics.FromImage(buffer3))
                    {
                        Graphics formGraphics2 = Graphics.FromImage(buffer3_HR);
                        formGraphics2.Clear(Color.White);
                        add_on_function k2 = new add_on_function();
                        formGraphics.Clear(Color.White);
                        SolidBrush drawBrush = new SolidBrush(Color.Black);
                        Pen p6 = new Pen(drawBrush);
                        Pen p7 = new Pen(drawBrush, (int)(resolution / screen_Dpi));
                        int step_HR = (int)(26 * resolution / screen_Dpi);
                        // names lists the used cells with um as the outer loop, each written as
                        // column_row in 1-based numbers. Channel 0 is therefore 4_1, column 4 of
                        // the first row.
                        string[] names = new string[120];
                        int count_r = 0;
                        for (int um = 0; um < 12; um++)
                        {
                            for (int un = 0; un < 12; un++)
                            {
                                // Rows 0 and 11 lose their first and last three cells, rows 1 and
                                // 10 lose two at each end, and rows 2 and 9 lose one. That removes
                                // 24 cells and leaves 120.
                                bool outside = (um == 0 || um == 11) && (un <= 2 || un >= 9)
                                    || (um == 1 || um == 10) && (un <= 1 || un >= 10)
                                    || (um == 2 || um == 9) && (un == 0 || un == 11);
                                if (!outside)
                                {
                                    names[count_r] = (un + 1).ToString() + "_" + (um + 1).ToString();
                                    count_r = count_r + 1;
                                }
                            }
                        }
                        // With checkBox2 off the screen labels count 1 to 120 row by row. With it
                        // on they show the digits of us + 1 followed by those of ur + 1.
                        count_r = 0;
                        for (int ur = 0; ur < 12; ur++)
                        {
                            for (int us = 0; us < 12; us++)
                            {
                                bool outside = (ur == 0 || ur == 11) && (us <= 2 || us >= 9)
                                    || (ur == 1 || ur == 10) && (us <= 1 || us >= 10)
                                    || (ur == 2 || ur == 9) && (us == 0 || us == 11);
                                if (!outside)
                                {
                                    formGraphics.DrawEllipse(p6, new Rectangle(ur * 26, us * 26, 26, 26));
                                    formGraphics2.DrawEllipse(p7, new Rectangle(ur * step_HR, us * step_HR, step_HR, step_HR));
                                    if (checkBox2.Checked == false)
                                    {
                                        count_r = count_r + 1;
                                        formGraphics.DrawString(count_r.ToString(), drawFont, drawBrush, new Point(us * 26, ur * 26));
                                        formGraphics2.DrawString(count_r.ToString(), drawFont2, drawBrush, new Point(ur * step_HR, us * step_HR));
                                    }
                                    else
                                    {
                                        formGraphics.DrawString((us + 1).ToString() + (ur + 1).ToString(), drawFont, drawBrush, new Point(us * 26, ur * 26));
                                        formGraphics2.DrawString((us + 1).ToString() + (ur + 1).ToString(), drawFont2, drawBrush, new Point(ur * step_HR, us * step_HR));
                                    }
                                }
                            }
                        }
                        int[] size_vec = new int[] { numchannels, numchannels };
                        // step_HR is 26 * 300 / 96 = 81 pixels at 300 and 96 DPI. offset_HR is 30,
                        // 60 or 120 for a resolution of 300, 600 or anything else.
                        int offset_HR = resolution == 300 ? 30 : (resolution == 600 ? 60 : 120);
                        for (int fl = 0; fl < numchannels; fl++)
                        {
                            for (w = 0; w < numchannels; w++)
                            {
                                // The full matrix TCM_cells is scanned, so this layout serves JE
                                // and compacted matrices alike. Zero cells and cells above
                                // nonzTCM_max are skipped.
                                if (TCM_cells[w + fl * numchannels] != 0 && TCM_cells[w + fl * numchannels] <= nonzTCM_max)
                                {
                                    mat = k2.ind2sub(size_vec, w + fl * numchannels + 1);
                                    int xw = mat[1];
                                    int yw = mat[0];
                                    // Column and row are taken from the text on either side of the
                                    // underscore, so two-digit numbers such as 10_12 parse whole.
                                    int t1 = int.Parse(names[xw].Substring(0, names[xw].LastIndexOf("_"))) - 1;
                                    int t2 = int.Parse(names[xw].Substring(names[xw].LastIndexOf("_") + 1)) - 1;
                                    int x2 = int.Parse(names[yw].Substring(0, names[yw].LastIndexOf("_"))) - 1;
                                    int y2 = int.Parse(names[yw].Substring(names[yw].LastIndexOf("_") + 1)) - 1;
                                    if (xw != yw)
                                    {
                                        nonz_first_elems = (int)((TCM_cells[w + fl * numchannels] - nonzTCM_min) * 255 / (nonzTCM_max - nonzTCM_min));
                                        Pen pen_link = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]));
                                        Pen pen_link_HR = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]), (int)(1.2f * resolution / screen_Dpi));
                                        pen_link.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                                        pen_link_HR.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                                        formGraphics.DrawLine(pen_link, new Point(t1 * 26 + 13, t2 * 26 + 13), new Point(x2 * 26 + 13, y2 * 26 + 13));
                                        // At resolution 300 the 1-pixel screen pen also draws the
                                        // HR link.
                                        Pen pen_used = resolution == 300 ? pen_link : pen_link_HR;
                                        formGraphics2.DrawLine(pen_used, new Point(t1 * step_HR + offset_HR, t2 * step_HR + offset_HR), new Point(x2 * step_HR + offset_HR, y2 * step_HR + offset_HR));
                                    }
                                }
                            }
                        }
                    }
                    Uppanel(pictureBox3, buffer3);
                    upLabel(label7, true, new Point(pictureBox3.Location.X + (int)Math.Truncate((double)(pictureBox3.Width - label7.Size.Width) / 2), pictureBox3.Location.Y - 20));
                }

                // With 252 channels the layout is a 16x16 grid of 20-pixel circles without its
                // four corners: 256 - 4 = 252.
                if (numchannels == 252)
                {
                    Font drawFont = new Font("Microsoft Sans Serif", 2.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
                    Font drawFont2;
                    // At 96 DPI the HR labels are 3 * 300 / 96, cut to 9 points, at resolution
                    // 300; 600 / 96, cut to 6, at 600; and 900 / 96, cut to 9, otherwise.
                    if (resolution == 300)
                        drawFont2 = new Font("Microsoft Sans Serif", (int)(3 * resolution / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);
                    else if (resolution == 600)
                        drawFont2 = new Font("Microsoft Sans Serif", (int)(600 / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);
                    else
                        drawFont2 = new Font("Microsoft Sans Serif", (int)(900 / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);
                    string[] names = new string[numchannels];
                    int count_r = 0;
                    int[] size_vec = new int[] { numchannels, numchannels };
                    for (int vx = 0; vx < 16; vx++)
                    {
                        for (int vy = 0; vy < 16; vy++)
                        {
                            bool corner = (vx == 0 || vx == 15) && (vy == 0 || vy == 15);
                            if (!corner)
                            {
                                names[count_r] = (vy + 1).ToString() + "_" + (vx + 1).ToString();
                                count_r = count_r + 1;
                            }
                        }
                    }
                    // After Array.Sort, channel i is placed at the cell named by names[i], read as
                    // column then row around the underscore.
                    Array.Sort(names);
                    using (formGraphics = Graphics.FromImage(buffer3))
                    {
                        Graphics formGraphics2 = Graphics.FromImage(buffer3_HR);
                        formGraphics2.Clear(Color.White);
                        add_on_function k2 = new add_on_function();
                        formGraphics.Clear(Color.White);
                        SolidBrush drawBrush = new SolidBrush(Color.Black);
                        Pen p6 = new Pen(drawBrush);
                        Pen p7 = new Pen(drawBrush, (int)(resolution / screen_Dpi));
                        // step_HR is 20 * 300 / 96 = 62 pixels at 300 and 96 DPI. The circle
                        // labels count 1 to 252.
                        int step_HR = (int)(20 * resolution / screen_Dpi);
                        count_r = 0;
                        for (int wi = 0; wi < 16; wi++)
                        {
                            for (int wj = 0; wj < 16; wj++)
                            {
                                bool corner = (wi == 0 || wi == 15) && (wj == 0 || wj == 15);
                                if (!corner)
                                {
                                    formGraphics.DrawEllipse(p6, new Rectangle(wi * 20, wj * 20, 20, 20));
                                    formGraphics2.DrawEllipse(p7, new Rectangle(wi * step_HR, wj * step_HR, step_HR, step_HR));
                                    count_r = count_r + 1;
                                    formGraphics.DrawString(count_r.ToString(), drawFont, drawBrush, new Point(wj * 20 + 1, wi * 20 + 3));
                                    formGraphics2.DrawString(count_r.ToString(), drawFont2, drawBrush, new Point(wj * step_HR, wi * step_HR));
                                }
                            }
                        }
                        // offset_HR is 13, 26 or 52 for a resolution of 300, 600 or anything else.
                        int offset_HR = resolution == 300 ? 13 : (resolution == 600 ? 26 : 52);
                        for (int fl = 0; fl < numchannels; fl++)
                        {
                            for (w = 0; w < numchannels; w++)
                            {
                                if (TCM_cells[w + fl * numchannels] != 0 && TCM_cells[w + fl * numchannels] <= nonzTCM_max)
                                {
                                    mat = k2.ind2sub(size_vec, w + fl * numchannels + 1);
                                    int xw = mat[1];
                                    int yw = mat[0];
                                    int t1 = int.Parse(names[xw].Substring(0, names[xw].LastIndexOf("_"))) - 1;
                                    int t2 = int.Parse(names[xw].Substring(names[xw].LastIndexOf("_") + 1)) - 1;
                                    int x2 = int.Parse(names[yw].Substring(0, names[yw].LastIndexOf("_"))) - 1;
                                    int y2 = int.Parse(names[yw].Substring(names[yw].LastIndexOf("_") + 1)) - 1;
                                    if (xw != yw)
                                    {
                                        nonz_first_elems = (int)((TCM_cells[w + fl * numchannels] - nonzTCM_min) * 255 / (nonzTCM_max - nonzTCM_min));
                                        Pen pen_link = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]));
                                        Pen pen_link_HR = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]), (int)(1.2f * resolution / screen_Dpi));
                                        pen_link.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                                        pen_link_HR.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                                        formGraphics.DrawLine(pen_link, new Point(t1 * 20 + 13, t2 * 20 + 13), new Point(x2 * 20 + 13, y2 * 20 + 13));
                                        formGraphics2.DrawLine(pen_link_HR, new Point(t1 * step_HR + offset_HR, t2 * step_HR + offset_HR), new Point(x2 * step_HR + offset_HR, y2 * step_HR + offset_HR));
                                    }
                                }
                            }
                        }
                    }
                    Uppanel(pictureBox3, buffer3);
                    upLabel(label7, true, new Point(pictureBox3.Location.X + (int)Math.Truncate((double)(pictureBox3.Width - label7.Size.Width) / 2), pictureBox3.Location.Y - 20));
                }

                // With 4095 channels the layout is a 64x64 grid of 25-pixel circles in a 2000 by
                // 1600 bitmap. One pen per kept link is built before any drawing.
                if (numchannels == 4095)
                {
                    double[] colour_rgb = new double[3];
                    ColorMap C2 = new ColorMap();
                    double value_col = 0;
                    if (!address.Contains("JE"))
                    {
                        // value_col maps the kept range onto -1 to 1 (the minimum to -1, the
                        // maximum to 1) for GetColour2. The pen width grows from 2 to 5 pixels
                        // with the value and is 3.5 at mid-range.
                        for (int xt = 0; xt < TCM.Length; xt++)
                        {
                            value_col = 2 * (TCM[xt] - nonzTCM_min) / (nonzTCM_max - nonzTCM_min) - 1;
                            colour_rgb = C2.GetColour2(value_col, -1, 1);
                            pens[xt] = new Pen(Color.FromArgb(255, (int)(255 * colour_rgb[0]), (int)(255 * colour_rgb[1]), (int)(255 * colour_rgb[2])), (float)(3 * (TCM[xt] - nonzTCM_min) / (nonzTCM_max - nonzTCM_min) + 2));
                            pens[xt].StartCap = System.Drawing.Drawing2D.LineCap.Round;
                            pens[xt].EndCap = System.Drawing.Drawing2D.LineCap.Round;
                        }
                    }
                    else
                    {
                        // JE values first drop their markers and then their zeros, so TCM shrinks
                        // to the kept values before the pens are built.
                        add_on_function k3 = new add_on_function();
                        TCM = k3.nonMAX(TCM);
                        TCM = k3.nonzeros(TCM);
                        for (int xt = 0; xt < TCM.Length; xt++)
                        {
                            value_col = 2 * (TCM[xt] - nonzTCM_min) / (nonzTCM_max - nonzTCM_min) - 1;
                            value_col = 1 - value_col;
                            colour_rgb = C2.GetColour2(value_col, -1, 1);
                            pens[xt] = new Pen(Color.FromArgb(255, (int)(255 * colour_rgb[0]), (int)(255 * colour_rgb[1]), (int)(255 * colour_rgb[2])), (float)(3 * (TCM[xt] - nonzTCM_min) / (nonzTCM_max - nonzTCM_min) + 2));
                            pens[xt].StartCap = System.Drawing.Drawing2D.LineCap.Round;
                            pens[xt].EndCap = System.Drawing.Drawing2D.LineCap.Round;
                        }
                    }
                    if (TCM1.Length > 3)
                    {
                        // TCM1 is compacted so that pens_inib[xz] pairs with ov_inh[xz] once
                        // ov_inh is compacted below. GetColour gives the inhibitory colours on the
                        // range from dMin to dMax.
                        TCM1 = k.nonzeros(TCM1);
                        for (int xz = 0; xz < TCM1.Length; xz++)
                        {
                            value_col = 2 * (TCM1[xz] - dMin) / (dMax - dMin) - 1;
                            colour_rgb = C2.GetColour(value_col, -1, 1);
                            pens_inib[xz] = new Pen(Color.FromArgb(255, (int)(255 * colour_rgb[0]), (int)(255 * colour_rgb[1]), (int)(255 * colour_rgb[2])), (float)(3 * (TCM1[xz] - dMin) / (dMax - dMin) + 2));
                            pens_inib[xz].StartCap = System.Drawing.Drawing2D.LineCap.Round;
                            pens_inib[xz].EndCap = System.Drawing.Drawing2D.LineCap.Round;
                        }
                    }
                    // Sixty-four circles of 25 pixels span 1600 pixels in each direction.
                    Bitmap big_map = new Bitmap(2000, 1600);
                    using (Graphics graphics_map = Graphics.FromImage(big_map))
                    {
                        int[] pos_x = new int[numchannels];
                        int[] pos_y = new int[numchannels];
                        int pos = 0;
                        add_on_function k4 = new add_on_function();
                        graphics_map.Clear(Color.White);
                        SolidBrush brush_node = new SolidBrush(Color.Black);
                        Pen pen_node = new Pen(brush_node, 2.5f);
                        // pos_x and pos_y give each channel's 1-based grid cell, skipping cell (1,
                        // 1). Channel p sits at cell number p + 1, counted with yq as the outer
                        // loop, so channel 0 is at (1, 2) and channel 63 at (2, 1).
                        for (int yq = 0; yq < 64; yq++)
                        {
                            for (int yr = 0; yr < 64; yr++)
                            {
                                if (yq != 0 || yr != 0)
                                {
                                    pos_x[pos] = yq + 1;
                                    pos_y[pos] = yr + 1;
                                    pos = pos + 1;
                                }
                            }
                        }
                        // All 4096 circles are drawn, including the unused first cell.
                        for (int yv = 0; yv < 64; yv++)
                        {
                            for (int yw = 0; yw < 64; yw++)
                            {
                                graphics_map.DrawEllipse(pen_node, new Rectangle(yv * 25, yw * 25, 25, 25));
                            }
                        }
                        // checkBox1 gates the excitatory lines, and checkBox3 the inhibitory ones
                        // further down.
                        if (checkBox1.Checked)
                        {
                            for (int za = 0; za < TCM.Length; za++)
                            {
                                // From the row-major index, node_from is the row and node_to the
                                // column. With 4095 channels, ov 8191 gives node_from 2 and
                                // node_to 1.
                                int node_from = ov[za] / numchannels;
                                int node_to = ov[za] - node_from * numchannels;
                                if (node_from != node_to)
                                {
                                    // Line ends are placed at (cell - 1) * 25 + 15 in each
                                    // direction.
                                    graphics_map.DrawLine(pens[za], new Point((pos_x[node_from] - 1) * 25 + 15, (pos_y[node_from] - 1) * 25 + 15), new Point((pos_x[node_to] - 1) * 25 + 15, (pos_y[node_to] - 1) * 25 + 15));
                                }
                            }
                        }
                        // The inhibitory index arrays are compacted so that ov_inh[ze] pairs with
                        // pens_inib[ze].
                        c_inh = k4.nonminusone(c_inh);
                        r_inh = k4.nonminusone(r_inh);
                        ov_inh = k4.nonminusone(ov_inh);
                        if (checkBox3.Checked)
                        {
                            for (int ze = 0; ze < TCM1.Length; ze++)
                            {
                                int node_from = ov_inh[ze] / numchannels;
                                int node_to = ov_inh[ze] - node_from * numchannels;
                                if (node_from != node_to)
                                {
                                    graphics_map.DrawLine(pens_inib[ze], new Point((pos_x[node_from] - 1) * 25 + 15, (pos_y[node_from] - 1) * 25 + 15), new Point((pos_x[node_to] - 1) * 25 + 15, (pos_y[node_to] - 1) * 25 + 15));
                                }
                            }
                        }
                        graphics_map.InterpolationMode = InterpolationMode.High;
                        graphics_map.CompositingQuality = CompositingQuality.HighQuality;
                        graphics_map.SmoothingMode = SmoothingMode.AntiAlias;
                    }
                    // prr is the screen copy, scaled to pictureBox3. buffer3_HR is replaced by a
                    // resize of the same bitmap to its own size at resolution.
                    prr = new Bitmap(ResizeImage(big_map, pictureBox3.Width, pictureBox3.Height, (int)screen_Dpi));
                    buffer3_HR = ResizeImage(big_map, buffer3_HR.Width, buffer3_HR.Height, resolution);
                    Uppanel(pictureBox3, prr);
                }

                // Any other channel count is drawn as a ring of numbered nodes. The radius depends
                // on the count: 50 below 20 channels, 150 from 20 to 59, and 320 above that.
                if (numchannels != 60 && numchannels != 120 && numchannels != 252 && numchannels != 4095 && numchannels != 64)
                {
                    if (numchannels < 20)
                    {
                        using (formGraphics = Graphics.FromImage(buffer3))
                        {
                            Graphics formGraphics2 = Graphics.FromImage(buffer3_HR);
                            formGraphics2.Clear(Color.White);
                            add_on_function k2 = new add_on_function();
                            formGraphics.Clear(Color.White);
                            SolidBrush drawBrush = new SolidBrush(Color.Black);
                            Pen p6 = new Pen(drawBrush);
                            Pen p7 = new Pen(drawBrush, (int)(resolution / screen_Dpi));
                            float radius = 50;
                            float radius_HR = radius * resolution / screen_Dpi;
                            float circumference_HR = 6.2831855f * radius_HR;
                            float circumference = 6.2831855f * radius;
                            // Node i sits at angle (i + 1) * 2π / numchannels, at x = centre +
                            // r·sin and y = centre + r·cos. With 10 nodes and radius 50, node 0 is
                            // at about (191.9, 202.9) and node 9 at (162.5, 212.5), straight below
                            // the centre.
                            float angle = 6.2831855f / numchannels;
                            PointF center = new PointF(162.5f, 162.5f);
                            PointF center_HR = new PointF(162.5f * resolution / screen_Dpi, 162.5f * resolution / screen_Dpi);
                            // The node radius is π r / numchannels, half of each node's share of
                            // the circumference: 15.7 pixels for radius 50 and 10 nodes.
                            float node_radius = circumference / (numchannels * 2f);
                            float node_radius_HR = circumference_HR / (numchannels * 2f);
                            // shift_x_HR and shift_y_HR move the control point of curved HR links
                            // away from the chord's midpoint.
                            float shift_x_HR = 50;
                            float shift_y_HR = 40;
                            Font drawFont = new Font("Microsoft Sans Serif", 2, FontStyle.Regular, GraphicsUnit.Point, 0);
                            Font drawFont2;
                            // At 96 DPI the HR labels are 6 points at resolution 300 and at 600,
                            // and 800 / 96, cut to 8, otherwise.
                            if (resolution == 300)
                                drawFont2 = new Font("Microsoft Sans Serif", (int)(2 * resolution / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);
                            else if (resolution == 600)
                                drawFont2 = new Font("Microsoft Sans Serif", (int)(600 / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);
                            else
                                drawFont2 = new Font("Microsoft Sans Serif", (int)(800 / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);
                            for (int node = 0; node < numchannels; node++)
                            {
                                float xn = radius * (float)Math.Sin((double)angle * (node + 1)) + center.X;
                                float yn = radius * (float)Math.Cos((double)angle * (node + 1)) + center.Y;
                                float xn_HR = radius_HR * (float)Math.Sin((double)angle * (node + 1)) + center_HR.X;
                                float yn_HR = radius_HR * (float)Math.Cos((double)angle * (node + 1)) + center_HR.Y;
                                formGraphics.DrawEllipse(p6, new RectangleF(xn - node_radius, yn - node_radius, 2 * node_radius, 2 * node_radius));
                                formGraphics2.DrawEllipse(p7, new RectangleF(xn_HR - node_radius_HR, yn_HR - node_radius_HR, 2 * node_radius_HR, 2 * node_radius_HR));
                                formGraphics.DrawString((node + 1).ToString(), drawFont, drawBrush, new PointF(xn, yn));
                                formGraphics2.DrawString((node + 1).ToString(), drawFont2, drawBrush, new PointF(xn_HR, yn_HR));
                            }
                            int[] size_vec = new int[] { numchannels, numchannels };
                            for (int fl = 0; fl < numchannels; fl++)
                            {
                                for (w = 0; w < numchannels; w++)
                                {
                                    if (TCM_cells[w + fl * numchannels] != 0 && TCM_cells[w + fl * numchannels] <= nonzTCM_max)
                                    {
                                        mat = k2.ind2sub(size_vec, w + fl * numchannels + 1);
                                        int xw = mat[1];
                                        int yw = mat[0];
                                        if (xw != yw)
                                        {
                                            nonz_first_elems = (int)((TCM_cells[w + fl * numchannels] - nonzTCM_min) * 255 / (nonzTCM_max - nonzTCM_min));
                                            Pen pen_link = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]));
                                            Pen pen_link_HR = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]), (int)(1.2f * resolution / screen_Dpi));
                                            pen_link.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                                            pen_link_HR.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                                            PointF p_from = new PointF(radius * (float)Math.Sin((double)angle * (xw + 1)) + center.X, radius * (float)Math.Cos((double)angle * (xw + 1)) + center.Y);
                                            PointF p_to = new PointF(radius * (float)Math.Sin((double)angle * (yw + 1)) + center.X, radius * (float)Math.Cos((double)angle * (yw + 1)) + center.Y);
                                            PointF p_from_HR = new PointF(radius_HR * (float)Math.Sin((double)angle * (xw + 1)) + center_HR.X, radius_HR * (float)Math.Cos((double)angle * (xw + 1)) + center_HR.Y);
                                            PointF p_to_HR = new PointF(radius_HR * (float)Math.Sin((double)angle * (yw + 1)) + center_HR.X, radius_HR * (float)Math.Cos((double)angle * (yw + 1)) + center_HR.Y);
                                            // Links between nodes at most three indices apart
                                            // become three-point curves, and all others straight
                                            // lines.
                                            if (Math.Abs(xw - yw) > 3)
                                            {
                                                formGraphics.DrawLine(pen_link, p_from, p_to);
                                                formGraphics2.DrawLine(pen_link_HR, p_from_HR, p_to_HR);
                                            }
                                            else
                                            {
                                                PointF[] curve = new PointF[3];
                                                PointF[] curve_HR = new PointF[3];
                                                curve[0] = p_from;
                                                curve_HR[0] = p_from_HR;
                                                // The control point is the midpoint moved 50 pixels
                                                // sideways and 40 vertically. It moves up when
                                                // either end lies below the centre and down
                                                // otherwise, and left when either end lies right of
                                                // the centre and right otherwise.
                                                if (curve[0].Y > center.Y || p_to.Y > center.Y)
                                                {
                                                    if (curve[0].X > center.X || p_to.X > center.X)
                                                        curve[1] = new PointF((curve[0].X + p_to.X) / 2f - 50f, (curve[0].Y + p_to.Y) / 2f - 40f);
                                                    else
                                                        curve[1] = new PointF((curve[0].X + p_to.X) / 2f + 50f, (curve[0].Y + p_to.Y) / 2f - 40f);
                                                }
                                                else
                                                {
                                                    if (curve[0].X > center.X || p_to.X > center.X)
                                                        curve[1] = new PointF((curve[0].X + p_to.X) / 2f - 50f, (curve[0].Y + p_to.Y) / 2f + 40f);
                                                    else
                                                        curve[1] = new PointF((curve[0].X + p_to.X) / 2f + 50f, (curve[0].Y + p_to.Y) / 2f + 40f);
                                                }
                                                if (curve_HR[0].Y > center_HR.Y || p_to_HR.Y > center_HR.Y)
                                                {
                                                    if (curve_HR[0].X > center_HR.X || p_to_HR.X > center_HR.X)
                                                        curve_HR[1] = new PointF((curve_HR[0].X + p_to_HR.X) / 2f - shift_x_HR, (curve_HR[0].Y + p_to_HR.Y) / 2f - shift_y_HR);
                                                    else
                                                        curve_HR[1] = new PointF((curve_HR[0].X + p_to_HR.X) / 2f + shift_x_HR, (curve_HR[0].Y + p_to_HR.Y) / 2f - shift_y_HR);
                                                }
                                                else
                                                {
                                                    if (curve_HR[0].X > center_HR.X || p_to_HR.X > center_HR.X)
                                                        curve_HR[1] = new PointF((curve_HR[0].X + p_to_HR.X) / 2f - shift_x_HR, (curve_HR[0].Y + p_to_HR.Y) / 2f + shift_y_HR);
                                                    else
                                                        curve_HR[1] = new PointF((curve_HR[0].X + p_to_HR.X) / 2f + shift_x_HR, (curve_HR[0].Y + p_to_HR.Y) / 2f + shift_y_HR);
                                                }
                                                curve[2] = p_to;
                                                curve_HR[2] = p_to_HR;
                                                // DrawCurve with tension 1 draws a smooth curve
                                                // through the two ends and the control point.
                                                formGraphics.DrawCurve(pen_link, curve, 1f);
                                                formGraphics2.DrawCurve(pen_link_HR, curve_HR, 1f);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        Uppanel(pictureBox3, buffer3);
                        upLabel(label7, true, new Point(pictureBox3.Location.X + (int)Math.Truncate((double)(pictureBox3.Width - label7.Size.Width) / 2), pictureBox3.Location.Y - 20));
                    }
                    else if (numchannels < 60 && numchannels >= 20)
                    {
                        using (formGraphics = Graphics.FromImage(buffer3))
                        {
                            Graphics formGraphics2 = Graphics.FromImage(buffer3_HR);
                            formGraphics2.Clear(Color.White);
                            add_on_function k2 = new add_on_function();
                            formGraphics.Clear(Color.White);
                            SolidBrush drawBrush = new SolidBrush(Color.Black);
                            Pen p6 = new Pen(drawBrush);
                            Pen p7 = new Pen(drawBrush, (int)(resolution / screen_Dpi));
                            // This branch draws the same way with radius 150. Curves are used up
                            // to six indices apart, and the HR control-point shift scales with
                            // resolution.
                            float radius = 150;
                            float radius_HR = radius * resolution / screen_Dpi;
                            float circumference_HR = 6.2831855f * radius_HR;
                            float circumference = 6.2831855f * radius;
                            float angle = 6.2831855f / numchannels;
                            PointF center = new PointF(162.5f, 162.5f);
                            PointF center_HR = new PointF(162.5f * resolution / screen_Dpi, 162.5f * resolution / screen_Dpi);
                            float node_radius = circumference / (numchannels * 2f);
                            float node_radius_HR = circumference_HR / (numchannels * 2f);
                            float shift_x_HR = 50 * resolution / screen_Dpi;
                            float shift_y_HR = 40 * resolution / screen_Dpi;
                            Font drawFont = new Font("Microsoft Sans Serif", 2, FontStyle.Regular, GraphicsUnit.Point, 0);
                            Font drawFont2;
                            if (resolution == 300)
                                drawFont2 = new Font("Microsoft Sans Serif", (int)(2 * resolution / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);
                            else if (resolution == 600)
                                drawFont2 = new Font("Microsoft Sans Serif", (int)(800 / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);
                            else
                                drawFont2 = new Font("Microsoft Sans Serif", (int)(1000 / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);
                            for (int node = 0; node < numchannels; node++)
                            {
                                float xn = radius * (float)Math.Sin((double)angle * (node + 1)) + center.X;
                                float yn = radius * (float)Math.Cos((double)angle * (node + 1)) + center.Y;
                                float xn_HR = radius_HR * (float)Math.Sin((double)angle * (node + 1)) + center_HR.X;
                                float yn_HR = radius_HR * (float)Math.Cos((double)angle * (node + 1)) + center_HR.Y;
                                formGraphics.DrawEllipse(p6, new RectangleF(xn - node_radius, yn - node_radius, 2 * node_radius, 2 * node_radius));
                                formGraphics2.DrawEllipse(p7, new RectangleF(xn_HR - node_radius_HR, yn_HR - node_radius_HR, 2 * node_radius_HR, 2 * node_radius_HR));
                                formGraphics.DrawString((node + 1).ToString(), drawFont, drawBrush, new PointF(xn, yn));
                                // HR labels are moved up and left by node_radius_HR / 1.2 and /
                                // 1.6 from the node centre.
                                formGraphics2.DrawString((node + 1).ToString(), drawFont2, drawBrush, new PointF(xn_HR - node_radius_HR / 1.2f, yn_HR - node_radius_HR / 1.6f));
                            }
                            int[] size_vec = new int[] { numchannels, numchannels };
                            for (int fl = 0; fl < numchannels; fl++)
                            {
                                for (w = 0; w < numchannels; w++)
                                {
                                    if (TCM_cells[w + fl * numchannels] != 0 && TCM_cells[w + fl * numchannels] <= nonzTCM_max)
                                    {
                                        mat = k2.ind2sub(size_vec, w + fl * numchannels + 1);
                                        int xw = mat[1];
                                        int yw = mat[0];
                                        if (xw != yw)
                                        {
                                            nonz_first_elems = (int)((TCM_cells[w + fl * numchannels] - nonzTCM_min) * 255 / (nonzTCM_max - nonzTCM_min));
                                            Pen pen_link = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]));
                                            Pen pen_link_HR = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]), (int)(1.2f * resolution / screen_Dpi));
                                            pen_link.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                                            pen_link_HR.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                                            PointF p_from = new PointF(radius * (float)Math.Sin((double)angle * (xw + 1)) + center.X, radius * (float)Math.Cos((double)angle * (xw + 1)) + center.Y);
                                            PointF p_to = new PointF(radius * (float)Math.Sin((double)angle * (yw + 1)) + center.X, radius * (float)Math.Cos((double)angle * (yw + 1)) + center.Y);
                                            PointF p_from_HR = new PointF(radius_HR * (float)Math.Sin((double)angle * (xw + 1)) + center_HR.X, radius_HR * (float)Math.Cos((double)angle * (xw + 1)) + center_HR.Y);
                                            PointF p_to_HR = new PointF(radius_HR * (float)Math.Sin((double)angle * (yw + 1)) + center_HR.X, radius_HR * (float)Math.Cos((double)angle * (yw + 1)) + center_HR.Y);
                                            if (Math.Abs(xw - yw) > 6)
                                            {
                                                formGraphics.DrawLine(pen_link, p_from, p_to);
                                                formGraphics2.DrawLine(pen_link_HR, p_from_HR, p_to_HR);
                                            }
                                            else
                                            {
                                                PointF[] curve = new PointF[3];
                                                PointF[] curve_HR = new PointF[3];
                                                curve[0] = p_from;
                                                curve_HR[0] = p_from_HR;
                                                if (curve[0].Y > center.Y || p_to.Y > center.Y)
                                                {
                                                    if (curve[0].X > center.X || p_to.X > center.X)
                                                        curve[1] = new PointF((curve[0].X + p_to.X) / 2f - 50f, (curve[0].Y + p_to.Y) / 2f - 40f);
                                                    else
                                                        curve[1] = new PointF((curve[0].X + p_to.X) / 2f + 50f, (curve[0].Y + p_to.Y) / 2f - 40f);
                                                }
                                                else
                                                {
                                                    if (curve[0].X > center.X || p_to.X > center.X)
                                                        curve[1] = new PointF((curve[0].X + p_to.X) / 2f - 50f, (curve[0].Y + p_to.Y) / 2f + 40f);
                                                    else
                                                        curve[1] = new PointF((curve[0].X + p_to.X) / 2f + 50f, (curve[0].Y + p_to.Y) / 2f + 40f);
                                                }
                                                if (curve_HR[0].Y > center_HR.Y || p_to_HR.Y > center_HR.Y)
                                                {
                                                    if (curve_HR[0].X > center_HR.X || p_to_HR.X > center_HR.X)
                                                        curve_HR[1] = new PointF((curve_HR[0].X + p_to_HR.X) / 2f - shift_x_HR, (curve_HR[0].Y + p_to_HR.Y) / 2f - shift_y_HR);
                                                    else
                                                        curve_HR[1] = new PointF((curve_HR[0].X + p_to_HR.X) / 2f + shift_x_HR, (curve_HR[0].Y + p_to_HR.Y) / 2f - shift_y_HR);
                                                }
                                                else
                                                {
                                                    if (curve_HR[0].X > center_HR.X || p_to_HR.X > center_HR.X)
                                                        curve_HR[1] = new PointF((curve_HR[0].X + p_to_HR.X) / 2f - shift_x_HR, (curve_HR[0].Y + p_to_HR.Y) / 2f + shift_y_HR);
                                                    else
                                                        curve_HR[1] = new PointF((curve_HR[0].X + p_to_HR.X) / 2f + shift_x_HR, (curve_HR[0].Y + p_to_HR.Y) / 2f + shift_y_HR);
                                                }
                                                curve[2] = p_to;
                                                curve_HR[2] = p_to_HR;
                                                formGraphics.DrawCurve(pen_link, curve, 1f);
                                                formGraphics2.DrawCurve(pen_link_HR, curve_HR, 1f);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        Uppanel(pictureBox3, buffer3);
                        upLabel(label7, true, new Point(pictureBox3.Location.X + (int)Math.Truncate((double)(pictureBox3.Width - label7.Size.Width) / 2), pictureBox3.Location.Y - 20));
                    }
                    else
                    {
                        // The range is recomputed from the compacted TCM before drawing the
                        // large-circle graph. A JE matrix is not compacted: its rejection markers
                        // (the maximum) stay out of the range.
                        nonzTCM_max = address.Contains("JE") ? k.nonMAX(TCM).Max() : TCM.Max();
                        add_on_function k5 = new add_on_function();
                        nonzTCM_min = k5.nonzeros(TCM).Min();
                        using (formGraphics = Graphics.FromImage(buffer3))
                        {
                            Graphics formGraphics2 = Graphics.FromImage(buffer3_HR);
                            formGraphics2.Clear(Color.White);
                            add_on_function k2 = new add_on_function();
                            formGraphics.Clear(Color.White);
                            SolidBrush drawBrush = new SolidBrush(Color.Black);
                            Pen p6 = new Pen(drawBrush);
                            Pen p7 = new Pen(drawBrush, (int)(resolution / screen_Dpi));
                            // Radius 320 around (350, 350) goes with the 850 by 700 base that
                            // buffer3_HR received at the start for these counts. Curves are used
                            // up to twelve indices apart.
                            float radius = 320;
                            float radius_HR = radius * resolution / screen_Dpi;
                            float circumference_HR = 6.2831855f * radius_HR;
                            float circumference = 6.2831855f * radius;
                            float angle = 6.2831855f / numchannels;
                            PointF center = new PointF(350f, 350f);
                            PointF center_HR = new PointF(350f * resolution / screen_Dpi, 350f * resolution / screen_Dpi);
                            float node_radius = circumference / (numchannels * 2f);
                            float node_radius_HR = circumference_HR / (numchannels * 2f);
                            float shift_x_HR = 50;
                            float shift_y_HR = 40;
                            Font drawFont = new Font("Microsoft Sans Serif", 3, FontStyle.Regular, GraphicsUnit.Point, 0);
                            Font drawFont2;
                            if (resolution == 300)
                                drawFont2 = new Font("Microsoft Sans Serif", (int)(3 * resolution / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);
                            else if (resolution == 600)
                                drawFont2 = new Font("Microsoft Sans Serif", (int)(900 / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);
                            else
                                drawFont2 = new Font("Microsoft Sans Serif", (int)(1200 / screen_Dpi), FontStyle.Regular, GraphicsUnit.Point, 0);
                            for (int node = 0; node < numchannels; node++)
                            {
                                float xn = radius * (float)Math.Sin((double)angle * (node + 1)) + center.X;
                                float yn = radius * (float)Math.Cos((double)angle * (node + 1)) + center.Y;
                                float xn_HR = radius_HR * (float)Math.Sin((double)angle * (node + 1)) + center_HR.X;
                                float yn_HR = radius_HR * (float)Math.Cos((double)angle * (node + 1)) + center_HR.Y;
                                formGraphics.DrawEllipse(p6, new RectangleF(xn - node_radius, yn - node_radius, 2 * node_radius, 2 * node_radius));
                                formGraphics2.DrawEllipse(p7, new RectangleF(xn_HR - node_radius_HR, yn_HR - node_radius_HR, 2 * node_radius_HR, 2 * node_radius_HR));
                                // Screen labels are shifted half a node radius toward the upper
                                // left of the node centre.
                                formGraphics.DrawString((node + 1).ToString(), drawFont, drawBrush, new PointF(xn - node_radius / 2f, yn - node_radius / 2f));
                                formGraphics2.DrawString((node + 1).ToString(), drawFont2, drawBrush, new PointF(xn_HR, yn_HR));
                            }
                            int[] size_vec = new int[] { numchannels, numchannels };
                            // ov holds the flat indices of the kept links; TCM_cells is not
                            // compacted, so it serves JE matrices too.
                            for (int il = 0; il < ov.Length; il++)
                            {
                                mat = k2.ind2sub(size_vec, ov[il] + 1);
                                int xw = mat[1];
                                int yw = mat[0];
                                if (xw != yw)
                                {
                                    // Colours read the full matrix at each kept index, scaled on
                                    // the range just recomputed.
                                    nonz_first_elems = (int)((TCM_cells[ov[il]] - nonzTCM_min) * 255 / (nonzTCM_max - nonzTCM_min));
                                    Pen pen_link = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]));
                                    Pen pen_link_HR = new Pen(Color.FromArgb(colormap[nonz_first_elems, 0], colormap[nonz_first_elems, 1], colormap[nonz_first_elems, 2], colormap[nonz_first_elems, 3]), (int)(1.2f * resolution / screen_Dpi));
                                    pen_link.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                                    pen_link_HR.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                                    PointF p_from = new PointF(radius * (float)Math.Sin((double)angle * (xw + 1)) + center.X, radius * (float)Math.Cos((double)angle * (xw + 1)) + center.Y);
                                    PointF p_to = new PointF(radius * (float)Math.Sin((double)angle * (yw + 1)) + center.X, radius * (float)Math.Cos((double)angle * (yw + 1)) + center.Y);
                                    PointF p_from_HR = new PointF(radius_HR * (float)Math.Sin((double)angle * (xw + 1)) + center_HR.X, radius_HR * (float)Math.Cos((double)angle * (xw + 1)) + center_HR.Y);
                                    PointF p_to_HR = new PointF(radius_HR * (float)Math.Sin((double)angle * (yw + 1)) + center_HR.X, radius_HR * (float)Math.Cos((double)angle * (yw + 1)) + center_HR.Y);
                                    if (Math.Abs(xw - yw) > 12)
                                    {
                                        formGraphics.DrawLine(pen_link, p_from, p_to);
                                        formGraphics2.DrawLine(pen_link_HR, p_from_HR, p_to_HR);
                                    }
                                    else
                                    {
                                        PointF[] curve = new PointF[3];
                                        PointF[] curve_HR = new PointF[3];
                                        curve[0] = p_from;
                                        curve_HR[0] = p_from_HR;
                                        if (curve[0].Y > center.Y || p_to.Y > center.Y)
                                        {
                                            if (curve[0].X > center.X || p_to.X > center.X)
                                                curve[1] = new PointF((curve[0].X + p_to.X) / 2f - 50f, (curve[0].Y + p_to.Y) / 2f - 40f);
                                            else
                                                curve[1] = new PointF((curve[0].X + p_to.X) / 2f + 50f, (curve[0].Y + p_to.Y) / 2f - 40f);
                                        }
                                        else
                                        {
                                            if (curve[0].X > center.X || p_to.X > center.X)
                                                curve[1] = new PointF((curve[0].X + p_to.X) / 2f - 50f, (curve[0].Y + p_to.Y) / 2f + 40f);
                                            else
                                                curve[1] = new PointF((curve[0].X + p_to.X) / 2f + 50f, (curve[0].Y + p_to.Y) / 2f + 40f);
                                        }
                                        if (curve_HR[0].Y > center_HR.Y || p_to_HR.Y > center_HR.Y)
                                        {
                                            if (curve_HR[0].X > center_HR.X || p_to_HR.X > center_HR.X)
                                                curve_HR[1] = new PointF((curve_HR[0].X + p_to_HR.X) / 2f - shift_x_HR, (curve_HR[0].Y + p_to_HR.Y) / 2f - shift_y_HR);
                                            else
                                                curve_HR[1] = new PointF((curve_HR[0].X + p_to_HR.X) / 2f + shift_x_HR, (curve_HR[0].Y + p_to_HR.Y) / 2f - shift_y_HR);
                                        }
                                        else
                                        {
                                            if (curve_HR[0].X > center_HR.X || p_to_HR.X > center_HR.X)
                                                curve_HR[1] = new PointF((curve_HR[0].X + p_to_HR.X) / 2f - shift_x_HR, (curve_HR[0].Y + p_to_HR.Y) / 2f + shift_y_HR);
                                            else
                                                curve_HR[1] = new PointF((curve_HR[0].X + p_to_HR.X) / 2f + shift_x_HR, (curve_HR[0].Y + p_to_HR.Y) / 2f + shift_y_HR);
                                        }
                                        curve[2] = p_to;
                                        curve_HR[2] = p_to_HR;
                                        formGraphics.DrawCurve(pen_link, curve, 1f);
                                        formGraphics2.DrawCurve(pen_link_HR, curve_HR, 1f);
                                    }
                                }
                            }
                        }
                        Uppanel(pictureBox3, buffer3);
                    }
                }
                // flag2 is set to 1 only after the thresholded heatmap and the graph have been
                // drawn. The empty-threshold warning path leaves it unchanged.
                flag2 = 1;
            }
        }
    }
}
