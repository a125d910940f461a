/*
 * Reads a folder of per-electrode spike files and turns them into spike, ISI, IFR and burst
 * results, which are shown on the form's charts and text boxes and written as text files beside
 * the folder. openToolStripMenuItem1_Click has to run first, because it sets address_files and
 * spike_files_format, and both analyses read them. The spike path goes from button1_Click to
 * backgroundWorker1_DoWork, which fills ISI_all, ISI_mean and mfr_all and sets flag; button2_Click
 * and saveToolStripMenuItem_Click read these afterwards. The burst path goes from button8_Click to
 * backgroundWorker2_DoWork, which fills electrodes_bursts, bursts_times, bursts_durations,
 * nonsilent, cumulative_ibi and samples. When that run completes, the electrode grid is built; its
 * check boxes write textBox24, which button9_Click reads, and button4_Click exports from the same
 * arrays.
 */
using System;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Statistics;
using LibraryRalmetec;
using System.Globalization;
using System.Threading;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;

namespace ToolConnect
{
    /// <summary>
    /// RasterPlot class for the Process section of the NeuroRoots Toolbox, 
    /// this class has the primitives to read data from files 'txt' and 'bin' and perform the basic modules
    /// to get the results of the analysis - the results are saved into txt files.
    /// </summary>
    public partial class RasterPlot : Form
    {

        /// <summary>
        /// Spike analysis, run on the worker thread. A txt file holds one number per line and a bin
        /// file holds Int32 values; either way the order is sample count, spike count, then one
        /// sample index per spike. The sample count of files[0] serves as the recording length for
        /// every channel, and each other file's own count is read and skipped. An invalid setting
        /// or a channel with a single spike ends the run early through return, and flag is then
        /// left unset.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {


            // Setting the culture on the worker thread makes float.Parse and ToString use '.' as
            // the decimal separator, both for the text boxes and for the numbers written to the
            // output files.
            CultureInfo customCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = customCulture;

            upChart(chart1,false);

            string address = address_files;
            // v[0] and v[1] receive the mean and the standard deviation of the active channels'
            // rates, near the end of the method.
            double[] v = new double[2];
            float m = 0;
            float n = 0;
            
            try
            {
                // The four boxes are parsed together, so one bad entry shows the message and stops
                // the run. The message names only two of the fields, but it covers all four.
                fs = float.Parse(textBox6.Text);   //frequency sampling
                mfr = float.Parse(textBox7.Text);  // mean firing rate
                // m and n are turned into samples with fs / 1e3 below, so they are taken in
                // milliseconds when fs is in Hz.
                m = float.Parse(textBox2.Text);    // start second
                n = float.Parse(textBox3.Text);    // end second
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("you must insert the mfr and the frequency sampling", "Insert Data Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }

            // A rate under 100 only warns; the run goes on with the value entered.
            if (fs<100)
            {
                System.Windows.Forms.MessageBox.Show("too small (invalid) frequency of sampling, plese insert a new value!", "Insert Data Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }

             double.TryParse(textBox26.Text, out isi_bin);          
             if (isi_bin < 1000/fs)
             {
                 System.Windows.Forms.MessageBox.Show("too small (invalid) ISI Histogram bin, please insert new value!", "Insert Data Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                 return;
             }

             // A value that does not parse becomes 0, so max_isi_samples is 0 and the check below
             // rejects it.
             double.TryParse(textBox9.Text, out max_isi);

             // Converts the histogram limit from ms to samples, e.g. 100 ms at fs = 10000 gives
             // 1000 samples; fewer than 10 samples is refused.
             int max_isi_samples = (int)(max_isi * (fs/1000));
             if (max_isi_samples<10)
             {
                 System.Windows.Forms.MessageBox.Show("too small ISI Histogram maximum value limit, please insert new value!", "Insert Data Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                 return;
             }
      

            int count_mfr = 0; // counts how many elements have a mfr higher than the threshold image selected
            // Every file in the folder is one channel, silent or not, and files[0] also supplies
            // the recording length used below.
            string[] files = Form_main.sorted(Directory.GetFiles(address)); //address contains the directory provided by the user
            nr_channels = files.Length;         // nr of active electrodes is the total nr of electrodes (active or not) in the dataset
          
            // The rates of the electrodes are kept in mfr_all for ISI_mean_channels.txt.
            double[] fr_single = mfr_all = new double[nr_channels];
 
            int n_spikes = 0;   // number of spikes n

            // n2 is computed from the start value m and n1 from the end value n; e.g. m = 500 ms
            // at fs = 10000 gives n2 = 5000.
            int n2 = (int)Math.Round(m * fs / 1e3);     //first sample 
            int n1 = (int)Math.Round(n * fs / 1e3);     //last sample


            string temp = "";
            string nonsilent_count = "";
            double isi_cum_mean = 0;
            double isi_ste = 0;
            double[] ISI_cv = new double[nr_channels];
            // ISI_mean is kept on the form so that button2_Click can write it to
            // ISI_mean_channels.txt.
            ISI_mean = new double[nr_channels];
  
            // The ISI bin in samples, truncated, e.g. 1 ms at fs = 10000 gives 10 samples; it is
            // the divisor of every histogram index.
            int bin = (int)(isi_bin * (fs / 1000));
            int current_isi = 0;
            int bin_index = 0;

            add_on_function add = new add_on_function();
           

            // Builds the list of silenced ids from textBox32. Each comma is left as a '\0' in
            // silentchar, that array is passed to add.nonzeros, and consecutive pairs of the
            // result become two-character ids. Because of the integer halving, an odd last
            // character is dropped.
            string silent = textBox32.Text;
            char[] silentchar = new char[silent.Length];
            for (int i = 0; i < silent.Length; i++)
            {
                if (silent[i] != ',') silentchar[i] = silent[i];
            }
            silentchar = add.nonzeros(silentchar);
            string[] del_el = new string[silentchar.Length / 2];
            int second_ele = 0;
            for (int k1 = 0; k1 < del_el.Length; k1++)
            {
                del_el[k1] = string.Concat(silentchar[second_ele], silentchar[second_ele + 1]);
                second_ele = second_ele + 2;
            }
            // Set to 1 when the current file name matches a silenced id, and cleared again after
            // that channel's rate is stored.
            int flag_silence = 0;


            // nr_bins is the IFR window length in samples and sliding_window is the number of
            // windows. Both stay 0 and the IFR arrays stay empty when IFR is off.
            int nr_bins = 0;
            int sliding_window = 0;
            double[] IFR = new double[0];
            double[] time_IFR = new double[0];
            IFR = new double[sliding_window];
           
            //flag_silence is used to labels electrodes for which the mfr is below the mfr threshold defined by user
           
            if (checkBox1.Checked == true)
            {
                // With IFR on, the header is read here as well, because the windows have to be
                // sized before the channel loop clamps n1.
                if (spike_files_format == "txt")
                {
                    FileStream fs11 = new FileStream(files[0], FileMode.Open);
                    StreamReader header_reader = new StreamReader(fs11);
                    n_samples = int.Parse(header_reader.ReadLine());
                    header_reader.Dispose();
                    fs11.Close();

                }
                else if (spike_files_format == "bin")
                {
                    FileStream fs11 = new FileStream(files[0], FileMode.Open);
                    BinaryReader header_reader = new BinaryReader(fs11);
                    n_samples = header_reader.ReadInt32();
                    header_reader.Dispose();
                    fs11.Close();
                }

                nr_bins = 0;

                try
                {
                    // The arithmetic is integer and multiplies before it divides, e.g. 300 ms ×
                    // 10000 / 1000 = 3000 samples; fs is truncated to int first. Only a parse
                    // failure reaches the catch.
                    nr_bins = int.Parse(textBox34.Text) * (int)fs / 1000;

                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show("check the inserted value for window size", "Entry data error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }

                // An end time of 0 means up to the end of the recording; an end before the start
                // resets the start to 0, as below.
                if (n1 == 0) n1 = n_samples;
                if (n1 <= n2) n2 = 0;

                // Windows start at n2; the last one holds n1, e.g. (10000 - 0) / 3000 + 1 = 4
                // windows.
                sliding_window = (n1 - n2) / nr_bins + 1;
                // time_IFR holds each window's start in ms, counted from n2. E.g. nr_bins = 3000,
                // fs = 10000 and n2 = 5000 give window 1 a start of 300 + 500 = 800 ms.
                time_IFR = new double[sliding_window];
                IFR = new double[sliding_window];
                for (int k1 = 0; k1 < sliding_window; k1++)
                {
                    time_IFR[k1] = k1 * (nr_bins / fs) * 1000 + (n2 / fs) * 1000;
                }


            }




            // Text format. The header is read again here because this branch also runs when IFR is
            // off.
            if (spike_files_format == "txt")
            {

                FileStream fs11 = new FileStream(files[0], FileMode.Open);
                StreamReader header_reader = new StreamReader(fs11);
                n_samples = int.Parse(header_reader.ReadLine());
                header_reader.Dispose();
                fs11.Close();

                // Clamps the window to the recording; an end of 0 means the last sample, and if the
                // end is not after the start, the start resets to 0.
                if (n1 >= n_samples) n1 = n_samples - 1;
                if (n1 == 0) n1 = n_samples - 1;
                if (n1 <= n2) n2 = 0;

                // Keeps the histogram range within the recording, so ISI_all is never longer than
                // the data allows.
                if (max_isi_samples > n_samples) max_isi_samples = n_samples - 1;

                // The number of bins is the limit divided by the bin width, rounded up, e.g. 1000
                // / 10 = 100 or 1005 / 10 → 101. Any index current_isi / bin with current_isi <
                // max_isi_samples stays inside the array. ISI_all is pooled over all channels and
                // kept for button2_Click.
                ISI_all = new double[((int)Math.Ceiling((double)max_isi_samples / (double)bin))];
                


                for (int k = 0; k < nr_channels; k++)
                {
                    FileStream fs1 = new FileStream(files[k], FileMode.Open);
                    StreamReader spike_reader = new StreamReader(fs1);
                    // Skips this file's own sample count; the count taken from files[0] applies to
                    // every channel.
                    spike_reader.ReadLine();
                    // The spike count gives the rate below in spikes per second, e.g. 600 spikes
                    // in 600000 samples at fs = 10000 is 600 / 60 s = 10.
                    n_spikes = int.Parse(spike_reader.ReadLine());

                    for (int j = 0; j < del_el.Length; j++)
                    {
                        // A channel is silenced when its file name contains any listed id as a
                        // substring, so a short id can match several file names.
                        if (Path.GetFileName(files[k]).Contains(del_el[j]))
                        {
                            flag_silence = 1;
                        }
                    }

                    // FR per electrode (k-th)
                    if (flag_silence == 0) fr_single[k] = n_spikes / (n_samples / fs);
                    // Clears the flag so that the silencing applies to this channel alone. A
                    // silenced channel keeps the 0 its rate had when the array was allocated.
                    flag_silence = 0;
                    // Only channels at or above the rate threshold are read beyond the header; a
                    // silenced channel or one with no spikes has rate 0 and is left out even with
                    // mfr at 0.
                    if (fr_single[k] >= mfr && fr_single[k] > 0)
                    {
                        // spikes_elektrode holds the spike sample indices. Since the rate is above
                        // 0, n_spikes is at least 1, so element 0 exists; supp receives the
                        // n_spikes − 1 intervals in seconds.
                        int[] spikes_elektrode = new int[n_spikes];

                        spikes_elektrode[0] = int.Parse(spike_reader.ReadLine());
                        double[] supp = new double[n_spikes - 1];

                        for (int spike = 1; spike < n_spikes; spike++)
                        {
                            spikes_elektrode[spike] = int.Parse(spike_reader.ReadLine());
                            // Spikes are read in file order, so current_isi is the gap to the
                            // previous spike in samples.
                            current_isi = spikes_elektrode[spike] - spikes_elektrode[spike - 1];
                            // Dividing by fs gives seconds, e.g. 250 samples at 10000 is 0.025 s.
                            supp[spike - 1] = current_isi / fs;
                            // An interval at or over the limit is left out of the histogram but
                            // still counts in supp and its mean.
                            if (current_isi < max_isi_samples)
                            {
                                // The bin index is the integer quotient, e.g. 253 samples with bin
                                // = 10 falls in bin 25, which covers 250–259 samples.
                                bin_index = current_isi / bin;
                                ISI_all[bin_index] = ISI_all[bin_index] + 1;

                            }

                        }
                        double supp_mean = 0;
                        // A channel with exactly one spike has an empty supp, and Average throws
                        // on it; the message then ends the whole run, with no output files and
                        // flag still unset.
                        try
                        {
                            supp_mean = supp.Average();
                        }
                        catch
                        {
                            System.Windows.Forms.MessageBox.Show("please, try to increase the mfr threshold, no ISI were found on some channels", "ISI computation Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            return;                          
                        }

                        // The sum of the per-channel means is divided later by count_mfr to give
                        // the mean ISI shown in textBox11.
                        isi_cum_mean = isi_cum_mean + supp_mean;
                        ISI_mean[k] = supp_mean;
                        // n_samples / n_spikes is integer division, e.g. 600000 / 700 = 857
                        // samples, and dividing by fs gives 0.0857 s. That is the mean interval
                        // expected from the spike count alone, so a value of 1 means the channel's
                        // mean ISI matches it.
                        ISI_cv[k] = supp_mean / (n_samples / n_spikes / fs);
                        isi_ste = isi_ste + supp.StandardDeviation();


   
                        // count_mfr counts the active channels and is the divisor for the IFR
                        // normalisation and for the summary values.
                        count_mfr = count_mfr + 1;
                        if (checkBox1.Checked == true)
                        {
                            // Linear search for the first spike at or after n2. If every spike
                            // lies before it, start_index stays n_spikes and the loop below does
                            // nothing.
                            int start_index = n_spikes;
                            int j = 0;

                            while (j < n_spikes)
                            {
                                if (spikes_elektrode[j] >= n2)    // now we are in the second part of the second, exit the while loop
                                {
                                    start_index = j;
                                    break;
                                }
                                j++;
                            }

                            for (int h = start_index; h < n_spikes; h++)
                            {

                                // Spikes come in order, so the first one past n1 ends the window
                                // count for this channel.
                                if (spikes_elektrode[h] > n1) break;

                                // The window index counts from n2, e.g. spike 7500 with
                                // 3000-sample windows and n2 = 3000 gives 1.
                                IFR[(spikes_elektrode[h] - n2) / nr_bins]++;
                            }

                        }

                        

                        // The raster is drawn channel by channel while the files are read, with n1
                        // + 1 passed as the end of the shown range.
                        if (toolStripMenuRaster.Checked == true)
                        {
                            upChartprocess(chart1, spikes_elektrode, k, n2, n1 + 1, fs, nr_channels, n_spikes);
                        }
                    }




                    // Each channel's file is closed before the next one is opened.
                    spike_reader.Dispose();
                    fs1.Close();
                    // Progress is reported every tenth channel and on the last one, e.g. with 60
                    // channels at k = 0, 10, …, 50 and 59, where (59 + 1) / 60 gives 100%. Any
                    // failure of these form updates is swallowed, so it cannot stop the analysis.
                    if ((k % 10 == 0) || (k == nr_channels - 1))
                    {
                        try
                        {

                            double perc = ((k + 1.0) / nr_channels) * 100.0;
                            int proc = (int)Math.Floor(perc);
                          
                            updateProgressbar(proc, progressBar1);
                            this.updatetextbox(proc.ToString() + "%", textBox10);


                        }
                        catch { }

                    }

                }
                              

                if (checkBox1.Checked == true)    // prepare everithing for the IFR
                {
                    // IFR normalization according to the mfr and the number of mea active electrodes                

                    for (int k = 0; k < sliding_window; k++)
                    {
                        // Turns counts into spikes per second per active channel, e.g. 90 spikes
                        // over 30 channels in a 0.3 s window gives 10.
                        IFR[k] = (IFR[k] / count_mfr) / (nr_bins / fs);
                    }
                    upChartprocess2(chart2, time_IFR, IFR, n2, n1 + 1, fs, nr_channels, n_spikes);
                    upChartprocessfinal2(chart2, colorss, IFR.Max(), n2, n1 + 1, fs, markerstyle, sizepointer);
                    upChart(chart2,true);

                    // The IFR file goes into the parent directory, named as the folder with
                    // IFR.txt appended, and FileMode.Create overwrites an earlier run.
                    FileStream fs23 = new FileStream(Directory.GetParent(address_files) + "/" + Path.GetFileName(address_files) + "IFR" + ".txt", FileMode.Create);
                    StreamWriter sw1 = new StreamWriter(fs23);
                    sw1.WriteLine("time" + '\t' + "IFR");
                    for (int j = 0; j < IFR.Length; j++)
                    {

                        // Each row holds the window start in seconds and its rate, separated by a
                        // tab.
                        sw1.WriteLine((time_IFR[j] / 1000).ToString() + '\t' + IFR[j]);

                    }
                    sw1.Dispose();
                    fs23.Close();
               
                }
                        

            }
            else  if (spike_files_format == "bin")
            {

                // Binary format: the same steps as the text branch, with each value read as an
                // Int32 instead of a line.
                FileStream fs111 = new FileStream(files[0], FileMode.Open);
                BinaryReader header_reader = new BinaryReader(fs111);
                n_samples = header_reader.ReadInt32();
                header_reader.Dispose();
                fs111.Close();

                if (n1 >= n_samples) n1 = n_samples - 1;
                if (n1 == 0) n1 = n_samples - 1;
                if (n1 <= n2) n2 = 0;

                if (max_isi_samples > n_samples) max_isi_samples = n_samples - 1;

                ISI_all = new double[((int)Math.Ceiling((double)max_isi_samples / (double)bin))];

                FileStream fs1 = null;
                BinaryReader spike_reader = null;

                for (int k = 0; k < nr_channels; k++)
                {
                    fs1 = new FileStream(files[k], FileMode.Open);
                    spike_reader = new BinaryReader(fs1);
                    // Skips this file's own sample count; the count taken from files[0] applies to
                    // every channel.
                    spike_reader.ReadInt32();
                    n_spikes = spike_reader.ReadInt32();
                    for (int j = 0; j < del_el.Length; j++)
                    {
                        if (Path.GetFileName(files[k]).Contains(del_el[j]))
                        {
                            flag_silence = 1;
                        }
                    }

                    // FR per electrode (k-th)
                    if (flag_silence == 0) fr_single[k] = n_spikes / (n_samples / fs);

                    flag_silence = 0;
                    // Same test as the text branch: only channels with a rate at or above mfr, and
                    // above 0, are read past the header.
                    if (fr_single[k] >= mfr && fr_single[k] > 0)
                    {

                        int[] spikes_elektrode = new int[n_spikes];

                        spikes_elektrode[0] = spike_reader.ReadInt32();
                        double[] supp = new double[n_spikes - 1];

                        for (int spike = 1; spike < n_spikes; spike++)
                        {
                            spikes_elektrode[spike] = spike_reader.ReadInt32();
                            current_isi = spikes_elektrode[spike] - spikes_elektrode[spike - 1];
                            // Interval in seconds for the channel's mean and spread; the sample
                            // gap itself feeds the histogram below.
                            supp[spike - 1] = current_isi / fs;
                            if (current_isi < max_isi_samples)
                            {
                                bin_index = current_isi / bin;
                                ISI_all[bin_index] = ISI_all[bin_index] + 1;

                            }

                        }
                        double supp_mean = 0;

                        // A channel with a single spike leaves supp empty; Average then throws and
                        // the run ends here too.
                        try
                        {
                            supp_mean = supp.Average();
                        }
                        catch
                        {
                            System.Windows.Forms.MessageBox.Show("please, try to increase the mfr threshold, no ISI were found on some channels", "ISI computation Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            return;
                        }

                        isi_cum_mean = isi_cum_mean + supp_mean;
                        ISI_mean[k] = supp_mean;
                        // The same integer-divided expected interval as in the text branch.
                        ISI_cv[k] = supp_mean / (n_samples / n_spikes / fs);
                        isi_ste = isi_ste + supp.StandardDeviation();

                        count_mfr = count_mfr + 1;
                        if (checkBox1.Checked == true)
                        {

                            int start_index = n_spikes;
                            int j = 0;

                            while (j < n_spikes)
                            {
                                if (spikes_elektrode[j] >= n2)    // now we are in the second part of the second, exit the while loop
                                {
                                    start_index = j;
                                    break;
                                }
                                j++;
                            }

                            for (int h = start_index; h < n_spikes; h++)
                            {

                                if (spikes_elektrode[h] > n1) break;
                                // The window index counts from n2, as in the text branch.
                                IFR[(spikes_elektrode[h] - n2) / nr_bins]++;
                            }

                        }

                        if (toolStripMenuRaster.Checked == true)
                        {
                            upChartprocess(chart1, spikes_elektrode, k, n2, n1 + 1, fs, nr_channels, n_spikes);

                        }

                    }

                    // The reader and stream are closed per channel, whether or not the channel was
                    // active.
                    spike_reader.Dispose();
                    fs1.Close();

                    if ((k % 10 == 0) || (k == nr_channels - 1))
                    {
                        try
                        {

                            double perc = ((k + 1.0) / nr_channels) * 100.0;
                            int proc = (int)Math.Floor(perc);
                            updateProgressbar(proc, progressBar1);
                            this.updatetextbox(proc.ToString() + "%", textBox10);

                        }
                        catch { }

                    }

                }

    

                if (checkBox1.Checked == true)    // prepare everithing for the IFR
                {
                    // IFR normalization according to the mfr and the number of mea active electrodes

                    for (int k = 0; k < sliding_window; k++)
                    {
                        // Spikes per second per active channel, as in the text branch.
                        IFR[k] = (IFR[k] / count_mfr) / (nr_bins / fs);

                    }
                    upChartprocess2(chart2, time_IFR, IFR, n2, n1 + 1, fs, nr_channels, n_spikes);
                    upChartprocessfinal2(chart2, colorss, IFR.Max(), n2, n1 + 1, fs, markerstyle, sizepointer);
                    upChart(chart2, true);

                    // Written beside the folder with IFR.txt appended to its name, overwriting an
                    // earlier file.
                    FileStream fs23 = new FileStream(Directory.GetParent(address_files) + "/" + Path.GetFileName(address_files) + "IFR" + ".txt", FileMode.Create);
                    StreamWriter sw1 = new StreamWriter(fs23);
                    sw1.WriteLine("time" + '\t' + "IFR");
                    for (int j = 0; j < IFR.Length; j++)
                        sw1.WriteLine((time_IFR[j] / 1000).ToString() + '\t' + IFR[j]);

                    sw1.Dispose();
                    fs23.Close();
               
                }
                
            }
            else       // if files are in mat or by defaults 
            {
                // Any other format ends the run before charts or files are produced.
                System.Windows.Forms.MessageBox.Show("not supported files formatin input (txt or bin files allowed)", "Files Selection Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }

            if (toolStripMenuRaster.Checked == true)
            {
                // The raster is finalised once all channels have been drawn.
                upChartprocessfinal(chart1, colorss, n2, n1 + 1, fs, nr_channels, markerstyle, sizepointer);
                upChart(chart1, true);
            }

     
            // These averages divide by the active channels, the ones whose ISI were summed.
            temp = ((isi_cum_mean / (double)count_mfr)).ToString();
            // Truncates rather than rounds, e.g. "0.123456" becomes "0.123" and "12345.6" becomes
            // "12345".
            if (temp.Length > 5) temp = temp.Substring(0, 5);
            this.updatetextbox(temp,textBox11,true);
       
            // The mean of the per-channel ISI standard deviations.
            temp = ((isi_ste / count_mfr)).ToString();
            if (temp.Length > 5) temp = temp.Substring(0, 5);
            this.updatetextbox(temp, textBox12, true);
           
            // The summed spreads over the summed means; count_mfr cancels out, so this equals the
            // ratio of the two averages above.
            temp = ((isi_ste / isi_cum_mean)).ToString();
            if (temp.Length > 5) temp = temp.Substring(0, 5);
            this.updatetextbox(temp, textBox13,true);

            // Averages over every channel, so the zeros of inactive channels pull the mean down.
            temp = (ISI_cv.Average()).ToString();
            if (temp.Length > 5) temp = temp.Substring(0, 5);
            this.updatetextbox(temp, textBox14,true);
           
            temp = (ISI_cv.StandardDeviation()).ToString();
            if (temp.Length > 5) temp = temp.Substring(0, 5);
            this.updatetextbox(temp, textBox15, true);

            // The array holds the count_mfr active channels (rate >= mfr, above 0).
            double[] mfr_mea = new double[count_mfr];
            // The fill uses the same condition as the channel loop, and fr_single has not changed
            // since, so count_active ends at count_mfr and the array is filled exactly.
            int count_active = 0;
            for (int k = 0; k < nr_channels; k++)
            {

                if (fr_single[k] >= mfr && fr_single[k] > 0)
                {
                    mfr_mea[count_active] = fr_single[k];
                    count_active++;
                }
            }
            // The mean and standard deviation of the active channels' rates, from MathNet.
            v[0] = MathNet.Numerics.Statistics.Statistics.Mean(mfr_mea);
            v[1] = MathNet.Numerics.Statistics.Statistics.StandardDeviation(mfr_mea);
            // Spikes.txt is written beside the folder and holds one header line and one value
            // line.
            FileStream fs4 = new FileStream(Directory.GetParent(address_files) + "/" + Path.GetFileName(address_files) + "Spikes" + ".txt", FileMode.Create);
            StreamWriter sw2 = new StreamWriter(fs4);

            sw2.WriteLine("mfr" + '\t' + "std_fr" + '\t' + "isi" + '\t' + "std_isi" + '\t');


            // The spread goes to textBox4 and the mean to textBox5, each truncated to five
            // characters.
            temp = (v[1]).ToString();
            if (temp.Length > 5) temp = temp.Substring(0, 5);
            this.updatetextbox(temp, textBox4, true);

            temp = (v[0]).ToString(); 
            if (temp.Length > 5) temp = temp.Substring(0, 5);
            this.updatetextbox(temp, textBox5, true);
            // now, you can print this info to file
            upLabel(label3,true);
            upLabel(label4,true);

            
            // The values are taken from the text boxes, so they carry the 5-character truncation.
            sw2.WriteLine(textBox5.Text + '\t' + textBox4.Text + '\t' + textBox11.Text + '\t' + textBox12.Text + '\t');
       
            // Closing the writer flushes the row before the stream is closed.
            sw2.Dispose();
            fs4.Close();


            // nonsilent_count starts empty, so it holds just the count of active channels.
            nonsilent_count = nonsilent_count + count_mfr.ToString();
            upLabel(label6, true, "(#nonsilent electrodes: " + nonsilent_count + ")");


            // flag = 1 lets saveToolStripMenuItem_Click save the raster; the early returns above
            // never reach this line.
            flag = 1;



        }



        /// <summary>
        /// visuzlization of the electrodes map based on the number of electrodes 
        /// </summary>
        void visualize_selection()
        {

            // Only 60 channels get the clickable grid. With 4095 channels, textBox24 gets a sample
            // "14,10" and a (row,col) label; any other count gets "1" and an electrode label. In
            // both of those cases the method returns before building anything.
            if (nr_channels == 60)
            {
                this.updatetextbox("",textBox24);
                upLabel(label5,true,"(#electrode)");  
            }
            else if (nr_channels == 4095)
            {
                this.updatetextbox("14,10",textBox24);
                upLabel(label5,true,"(row,col)");  
                return;
            }
            else
            {
                this.updatetextbox("1",textBox24);
                upLabel(label5,true,"(#electrode)");  
                return;
            }

            // Clears any earlier grid and places check_array by the form's wid and heig, at about
            // half the height and a fifth of the width wide.
            check_array.Controls.Clear();
            check_array.Visible = true;
            int wid1 = wid;
            check_array.TabIndex = 22;
            this.Controls.Add(check_array);
            check_array.Location = new Point((int)Math.Round(wid1 / 200.0), (int)Math.Round((heig / 2.0)));

            check_array.Size = new Size((int)Math.Round(wid1 / 4.9, MidpointRounding.AwayFromZero), (int)Math.Round(heig / 3.3, MidpointRounding.AwayFromZero));



            check_array.BackColor = System.Drawing.Color.Empty;

            check_array.MouseMove += new MouseEventHandler(this.check_array_MouseMove);


            // temp is the hover tag that shows an electrode's name; it stays hidden until
            // check_array_MouseMove finds a box.
            temp.BackColor = System.Drawing.Color.LightBlue;


            temp.Font = new System.Drawing.Font("Microsoft Sans Serif", 5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            temp.Name = "temp";
            temp.TabIndex = 14;
            temp.Visible = false;
            check_array.Controls.Add(temp);




            string[] files = Directory.GetFiles(address_files); //address contieni la directory inserita dall'utente
            // One check box per electrode of the 60-electrode layout.
            CheckBox[] mea60 = new CheckBox[nr_channels];

            if (nr_channels == 60)   // create the (dynamic) array of CheckBox items to enable the temple check_array over the raster plot
            {

                string current = "";
                int ones = 0;
                int n_ele = 0;
                // Centres the 8 rows of 20 px each vertically: the height minus 160, halved.
                int up_down = (int)Math.Round((check_array.Size.Height - 160) / 2.0); // common for both the two parts of the file

                // The 8 × 8 positions minus the four corners give 60 boxes, created row by row.
                for (int i = 0; i < 8; i++)
                {
                    for (int j = 0; j < 8; j++)
                    {
                        if ((i == 0) && (j == 0 || j == 7) || (i == 7) && (j == 0 || j == 7))
                        {
                            // ones counts the positions passed in the row, corners included, so
                            // the x offset keeps the columns aligned.
                            ones++;       // just count the number of the missing electrodes up to now
                        }
                        else
                        {
                            mea60[n_ele] = new CheckBox();
                            // x is the column position × 20 plus a margin that centres 160 px
                            // horizontally.
                            mea60[n_ele].Location = new Point(ones * 20 + (int)Math.Round((check_array.Size.Width - 160) / 2.0), up_down);       // equal for both the topographies
                            mea60[n_ele].Size = new System.Drawing.Size(5, 5);

                            // The name is the 1-based column followed by the row, e.g. i = 0, j =
                            // 1 gives "21", the first box (n_ele 0), and the last box is "78"
                            // (n_ele 59). inverse_mea_electrodes maps that number back to the box
                            // index for button9_Click.
                            current = (j + 1).ToString() + (i + 1).ToString();   // id from rows, columns
                            mea60[n_ele].Name = current;
                            inverse_mea_electrodes[int.Parse(current)] = n_ele;
                            mea60[n_ele].Appearance = System.Windows.Forms.Appearance.Button;
                            mea60[n_ele].FlatStyle = FlatStyle.Flat;
                            mea60[n_ele].FlatAppearance.BorderSize = 1;
                            // electrodes_bursts[n_ele] is the spike list of the electrode
                            // backgroundWorker2_DoWork placed at this grid position, so this is
                            // its rate in spikes per second. Below mfr, the box is drawn white and
                            // disabled, so it cannot be selected.
                            if (electrodes_bursts[n_ele].Length / (samples / fc) < mfr)
                            {
                                mea60[n_ele].BackColor = System.Drawing.Color.White;
                                mea60[n_ele].Enabled = false;
                            }
                            else mea60[n_ele].BackColor = System.Drawing.Color.Black;      // BACK COLOR
                            mea60[n_ele].CheckedChanged += new EventHandler(this.electrode_CheckedChanged);
                            check_array.Controls.Add(mea60[n_ele]);
                            check_array.BringToFront();
                            n_ele++;             // do the sum of the current electrode to series
                            ones++;              // do the sum of the current electrode to series
                        }
                    }
                    // Starts the next row: the column counter is reset and the row moves down 20
                    // px.
                    ones = 0;
                    up_down = up_down + 20;


                }


            }
        }

        private void check_array_MouseMove(object sender, MouseEventArgs e)
        {



           // Reads the cursor position in check_array coordinates. The 3 × 3 pixels around it are
           // probed so that a cursor near the 5 px boxes still finds one.
           Point mousePos = check_array.PointToClient(System.Windows.Forms.Cursor.Position);

            Control c;
            int[] x_c = new int[] { -1, 0, 1 };
            int[] y_c = new int[] { -1, 0, 1 };

            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                     c = check_array.GetChildAtPoint(new Point(mousePos.X + x_c[j], mousePos.Y + y_c[i]));

                     if (c != null)
                     {
                         if (c.GetType() == typeof(CheckBox))
                         {
                             // The first box found shows its name in the tag 25 px up and left of
                             // the cursor, and the handler returns.
                             temp.Location = new Point(mousePos.X - 25, mousePos.Y - 25);
                             temp.BackColor = System.Drawing.Color.LightBlue;

                             temp.Text = c.Name;
                             temp.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.1F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                             temp.Size = new System.Drawing.Size(20, 15);

                             check_array.Controls.Add(temp);
                             temp.Visible = true;
                             temp.BringToFront();

                             this.Refresh();
                             return;

                         }
                     }
                }
                // After a row of three probes with no hit, the tag is removed; a hit in a later
                // row adds it back.
                check_array.Controls.Remove(temp);

            }

        }


        private void electrode_CheckedChanged(object sender, EventArgs e)
        {

            // Keeps at most one electrode selected and mirrors the selection into textBox24.
            CheckBox b = sender as CheckBox;              //sender rappresent your checkbox

            if (b.Checked == true)
            {

                foreach (CheckBox mea in check_array.Controls.OfType<CheckBox>())
                {
                    if (mea != b)
                    {
                        if (mea.Checked == true)
                        {
                            // The handler is detached while Checked changes, so the change does
                            // not re-enter this method, and attached again afterwards.
                            mea.CheckedChanged -= this.electrode_CheckedChanged;
                            mea.Checked = false;
                            mea.FlatAppearance.BorderColor = System.Drawing.Color.Black;
                            mea.CheckedChanged += this.electrode_CheckedChanged;
                        }
                    }
                    else    // si fa la replica dell'indirizzo sulla relativa casella
                    {
                        // textBox24_TextChanged is detached while the name is written, so writing
                        // the text does not trigger it. The selected box gets a red border and the
                        // others black.
                        textBox24.TextChanged -= this.textBox24_TextChanged;
                        textBox24.Text = b.Name;
                        textBox24.TextChanged += this.textBox24_TextChanged;
                        mea.CheckedChanged -= this.electrode_CheckedChanged;
                        mea.FlatAppearance.BorderColor = System.Drawing.Color.Red;
                        mea.Checked = true;
                        mea.CheckedChanged += this.electrode_CheckedChanged;

                    }


                }
            }
            else
            {
                // Unchecking resets the border and clears textBox24, so button9_Click then finds
                // no electrode.
                b.CheckedChanged -= this.electrode_CheckedChanged;
                b.FlatAppearance.BorderColor = System.Drawing.Color.Black;
                b.Checked = false;
                b.CheckedChanged += this.electrode_CheckedChanged;
                
                
               
                    textBox24.TextChanged -= this.textBox24_TextChanged;
                    textBox24.Text = "";
                    textBox24.TextChanged += this.textBox24_TextChanged;
                


            }


        }








        /// <summary>
        /// COMPUTE: needs an open folder; clears the previous plots, shows the progress and starts
        /// the analysis.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Without an open folder nothing is cleared or started.
            if (!folder_open()) return;
            chart1.Series[0].Points.Clear();
            chart2.Series[0].Points.Clear();
            chart2.Visible = false;
            progressBar1.Value = 0;
            progressBar1.Visible = true;
            textBox10.Visible = true;
            label7.Visible = true;
            // RunWorkerAsync throws InvalidOperationException while the previous spike run is
            // still busy.
            backgroundWorker1.RunWorkerAsync();
        }

        private bool folder_open()
        {
            // An empty address_files means no folder has been opened yet; the warning is shown and
            // false returned.
            if (address_files == "")
                System.Windows.Forms.MessageBox.Show("You must open a folder of spike files before", "Folder selection error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            return address_files != "";
        }

        /// <summary>
        /// Burst Analysis: shows the burst parameters and its start button in place of the spike
        /// analysis and the phase split.
        /// </summary>
        private void bursAnalysisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Hides the spike-analysis inputs, results and charts.
            foreach (Control c in new Control[] { label9, textBox7, label2, label20, textBox2, textBox3, label27, textBox9, label28, textBox26, checkBox1, label39, textBox34,
                label36, textBox32, button3, button1, button2, label38, textBox33, button5, progressBar2, chart1, chart2, chart_isi, label3, textBox4, label4, textBox5,
                label10, textBox11, label11, textBox12, label12, textBox13, label13, textBox14, label14, textBox15, label6 })
                c.Visible = false;
            // Shows the burst parameter boxes textBox16 to textBox21, read by
            // backgroundWorker2_DoWork, and button8, which starts it.
            foreach (Control c in new Control[] { label16, textBox16, label17, textBox17, label18, textBox18, label19, textBox19, label21, textBox20, label22, textBox21, button8 })
                c.Visible = true;
        }

        private void button8_Click(object sender, EventArgs e)
        {
            // label31 stays hidden until button4_Click has written the burst files.
            if (!folder_open()) return;
            label31.Visible = false;
            progressBar1.Visible = true;
            Upprogressbar_marquee(progressBar1, true);
            // The marquee bar runs until backgroundWorker2_RunWorkerCompleted stops it.
            backgroundWorker2.RunWorkerAsync();
        }

        /// <summary>
        /// Burst detection. For each electrode at or above mfr a burst is a run of at least
        /// min_nr_spikes spikes whose intervals are at most max_isi ms; its start is the first
        /// spike's sample and its duration runs to the last spike, in samples. The interval between
        /// two bursts runs from the end of one to the start of the next, in ms. The duration and IBI
        /// histograms gather the bursts of every electrode.
        /// </summary>
        private void backgroundWorker2_DoWork(object sender, DoWorkEventArgs e)
        {
            // Fixes '.' as the decimal separator for the parses below on the worker thread.
            CultureInfo customCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = customCulture;
            add_on_function add = new add_on_function();
            try
            {
                // fs and fc both take the sampling rate. The other boxes give max_isi and max_ibi
                // in ms, the minimum spike count, the IBI and duration bin widths in ms, and the
                // rate threshold.
                fs = fc = double.Parse(textBox6.Text);
                max_isi = double.Parse(textBox16.Text);
                min_nr_spikes = int.Parse(textBox17.Text);
                max_ibi = double.Parse(textBox18.Text);
                ibi_bin = double.Parse(textBox19.Text);
                BD_bin = double.Parse(textBox20.Text);
                mfr = float.Parse(textBox21.Text);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("check the inserted values of the burst parameters", "Entry data error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                // Setting Cancel marks the run as cancelled, and the completion handler then
                // returns without drawing anything.
                e.Cancel = true;
                return;
            }

            string[] files = Form_main.sorted(Directory.GetFiles(address_files));
            nr_channels = files.Length;
            // visualize_selection walks the 60-electrode grid row by row and names each place
            // column then row; the electrodes are taken in that order, so place n is electrode n.
            if (nr_channels == 60)
                files = (from i in Enumerable.Range(1, 8) from j in Enumerable.Range(1, 8) where !((i == 1 || i == 8) && (j == 1 || j == 8))
                         select files[add.electrode_find_file_position(files, j.ToString() + i.ToString())]).ToArray();

            // Every per-electrode array has one entry for each file, indexed in the order of files
            // after the 60-electrode reordering.
            electrodes_bursts = new int[nr_channels][];
            electrodes_ibi = new double[nr_channels][];
            bursts_times = new double[nr_channels][];
            bursts_durations = new double[nr_channels][];
            nonsilent = new int[nr_channels];
            // The number of IBI bins is max_ibi divided by ibi_bin, rounded up, e.g. 1000 / 100 =
            // 10.
            cumulative_ibi = new double[(int)Math.Ceiling(max_ibi / ibi_bin)];
            // durations gathers the burst lengths in ms from every electrode for the pooled
            // histogram.
            System.Collections.Generic.List<double> durations = new System.Collections.Generic.List<double>();
            // The largest gap within a burst, in samples, truncated, e.g. 100 ms at 10000 is 1000.
            int max_isi_samples = (int)(max_isi * fc / 1000);

            for (int k = 0; k < nr_channels; k++)
            {
                // values[0] is used as the sample count, values[1] as the spike count, and the
                // values after them as the spike samples.
                int[] values = add.read_spike_file(files[k]);
                // samples is overwritten for each electrode, so the last file's value is the one
                // used later for rates and time ranges.
                samples = values[0];
                electrodes_bursts[k] = values.Skip(2).Take(values[1]).ToArray();
                int[] s = electrodes_bursts[k];
                System.Collections.Generic.List<double> starts = new System.Collections.Generic.List<double>(), lengths = new System.Collections.Generic.List<double>(), ibis = new System.Collections.Generic.List<double>();
                // Electrodes under the mfr rate get no bursts and keep nonsilent at 0.
                if (s.Length / (samples / fc) >= mfr)
                {
                    nonsilent[k] = 1;
                    // Each pass extends last while the next gap is within max_isi_samples, then
                    // resumes after last. E.g. spikes 0, 500, 900, 5000 with max 1000 and min 3
                    // give one burst from 0 of 900 samples, and 5000 alone is skipped.
                    for (int first = 0, last = 0; first < s.Length; first = last + 1)
                    {
                        last = first;
                        while (last + 1 < s.Length && s[last + 1] - s[last] <= max_isi_samples) last++;
                        if (last - first + 1 < min_nr_spikes) continue;
                        // The IBI runs from the previous burst's end (its start plus length) to
                        // this start, in ms, e.g. (5000 − 0 − 900) / 10000 × 1000 = 410 ms.
                        if (starts.Count > 0) ibis.Add((s[first] - starts.Last() - lengths.Last()) / fc * 1000);
                        starts.Add(s[first]);
                        // Lengths stay in samples for button4_Click and the chart; durations gets
                        // the same length in ms.
                        lengths.Add(s[last] - s[first]);
                        durations.Add((s[last] - s[first]) / fc * 1000);
                    }
                }
                // IBIs at or over max_ibi are dropped. The others fall in bin interval / ibi_bin,
                // e.g. 410 ms with 100 ms bins goes to bin 4, always below the array length.
                foreach (double interval in ibis)
                    if (interval < max_ibi) cumulative_ibi[(int)(interval / ibi_bin)]++;
                // A zero start closes each list, as Manage_electrode_burstCHART and button4 expect.
                bursts_times[k] = starts.Concat(new[] { 0.0 }).ToArray();
                // The durations get the same closing 0, so an electrode without bursts holds just
                // {0}.
                bursts_durations[k] = lengths.Concat(new[] { 0.0 }).ToArray();
                electrodes_ibi[k] = ibis.ToArray();
            }

            // One bin more than the longest duration's index, e.g. a 340 ms maximum with 50 ms
            // bins gives 7 bins covering 0–350 ms. With no bursts there is one empty bin.
            int nr_bins = (int)((durations.Count > 0 ? durations.Max() : 0) / BD_bin) + 1;
            double[] durations_hist = new double[nr_bins];
            foreach (double duration in durations) durations_hist[(int)(duration / BD_bin)]++;
            // Bars sit at the bin centres, BD_bin × i + BD_bin / 2, over a range from 0 to the end
            // of the last bin.
            Manage_bursts_histCHART(bursts, Enumerable.Range(0, nr_bins).Select(i => BD_bin * i + BD_bin / 2).ToArray(), durations_hist, 0, BD_bin * nr_bins);
            // The IBI histogram uses the same centres over its fixed 0 to max_ibi range.
            Manage_ibi_histCHART(ibi, Enumerable.Range(0, cumulative_ibi.Length).Select(i => ibi_bin * i + ibi_bin / 2).ToArray(), cumulative_ibi, 0, max_ibi);
        }

        /// <summary>
        /// Draws the grid and the bursts of the first active electrode, and offers the electrode
        /// choice and the export.
        /// </summary>
        private void backgroundWorker2_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The bar is stopped before the checks, so it never keeps running after a cancelled or
            // failed run.
            Upprogressbar_marquee(progressBar1, false);
            progressBar1.Visible = false;
            if (e.Cancelled || e.Error != null) return;
            // The grid needs electrodes_bursts, samples, fc and mfr from the run just finished.
            visualize_selection();
            textBox24.Visible = button9.Visible = button4.Visible = true;
            // If no electrode reached mfr, no burst chart is drawn.
            int first = Array.IndexOf(nonsilent, 1);
            if (first >= 0)
                Manage_electrode_burstCHART(chart_isi, bursts_times[first], bursts_durations[first], electrodes_bursts[first], 0, samples / fc);
        }

        /// <summary>
        /// Draws the bursts of the electrode picked on the grid or typed in textBox24: its name on
        /// the 60-electrode grid, "row,col" for 4095 electrodes, else its place from 1.
        /// </summary>
        private void button9_Click(object sender, EventArgs e)
        {
            int k;
            try
            {
                // For 60 electrodes the name maps back through the grid, e.g. "21" gives 0. For
                // 4095, "14,10" gives 13 × 64 + 9 = 841; otherwise the place counts from 1.
                string[] row_col = textBox24.Text.Split(',');
                k = nr_channels == 60 ? inverse_mea_electrodes[int.Parse(textBox24.Text)]
                    : nr_channels == 4095 ? (int.Parse(row_col[0]) - 1) * 64 + int.Parse(row_col[1]) - 1 : int.Parse(textBox24.Text) - 1;
                // The chart spans the whole recording in seconds, using the sample count of the
                // last file read.
                Manage_electrode_burstCHART(chart_isi, bursts_times[k], bursts_durations[k], electrodes_bursts[k], 0, samples / fc);
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException)
            {
                System.Windows.Forms.MessageBox.Show("choose an electrode on the map, or type it", "Electrode selection error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Saves the raster at resolution dpi, as Plot Correlogram saves its chart; it needs a
        /// finished analysis (flag 1).
        /// </summary>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // flag is set only at the end of a completed spike analysis.
            if (flag != 1)
            {
                MessageBox.Show("you must run the analysis before", "No raster to save", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            saveFileDialog1.Filter = plot_Correlogram.picture_filter;
            if (saveFileDialog1.ShowDialog() == DialogResult.Cancel) return;
            // The file type follows the filter index picked in the dialog.
            plot_Correlogram.save_chart(chart1, resolution, saveFileDialog1.FileName, saveFileDialog1.FilterIndex);
        }

        private void autoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Auto mode saves at a fixed 300 dpi.
            autoToolStripMenuItem.Checked = true;
            manualToolStripMenuItem.Checked = false;
            resolution = 300;
        }

        private void manualToolStripMenuItem_Click(object sender, EventArgs e)
        {
            autoToolStripMenuItem.Checked = false;
            manualToolStripMenuItem.Checked = true;
            // ShowDialog blocks until the resolution dialog is closed; the dialog is handed this
            // form as plot.
            new Choose_resolution_Raster { plot = this }.ShowDialog();
        }

        /// <summary>
        /// open folder with files to process
        /// </summary>
        private void openToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog FBD = new FolderBrowserDialog();    //new directory where the files should be saved
            if (FBD.ShowDialog() != DialogResult.Cancel)
            {
                // The path is stored and shown before its files are checked below.
                address_files = FBD.SelectedPath;                       //get file path
                textBox1.Text = address_files;
            }
            else
            {
                return; // out if the user press cancel
            }

            string[] files = Directory.GetFiles(address_files);
            // The format is taken from the first file's extension alone; mixed formats in one
            // folder are not detected, and an empty folder is refused below.
            string first_file = files.Length > 0 ? files[0] : "";
            // EndsWith is case-sensitive, so an upper-case extension falls to the error branch.
            if (first_file.EndsWith("txt"))
            {
                spike_files_format = "txt";
            }
            else if (first_file.EndsWith("bin"))
            {
                spike_files_format = "bin";
            }
            else if (first_file.EndsWith("mat"))
            {
                System.Windows.Forms.MessageBox.Show("Matlab files are not supported (only 'txt' or 'bin' files allowed): Run Conversion Procedure!", "Files Selection Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Folder selection error, or not supported files in input: txt or bin files allowed!", "Files Selection Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }

        }

        private void button2_Click(object sender, EventArgs e)
        {

            // Layout is suspended while controls switch, and it is resumed on every exit of the
            // method.
            this.SuspendLayout();

            progressBar1.Visible = false;
            label7.Visible = false;
            textBox10.Visible = false;
            ibi.Visible = false;
            bursts.Visible = false;
            chart1.Visible = false;
            chart_isi.Visible = true;


            int posizione_ultimo = 0;
            // Scans from the end down to index 1 for the last nonzero bin, so posizione_ultimo is
            // either 0 or at least 2. The check below therefore refuses a histogram that has
            // counts in bin 0 alone.
            for (int i = ISI_all.Length - 1; i > 0; i--)
            {
                if (ISI_all[i] != 0)
                {
                    posizione_ultimo = i + 1; // first interval = 0 to 1, 2nd = 1-2
                    break;
                }
            }
            if (posizione_ultimo < 2)
            {

                System.Windows.Forms.MessageBox.Show("the ISI Histogram has non elements for the current bin/limit selection", "No elements", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                this.ResumeLayout();
                return;
            }

            double[] ISI_all_plot = new double[posizione_ultimo];

            for (int i = 0; i < posizione_ultimo; i++)
            {
                // Bar positions are the bin centres in ms, e.g. 0.5, 1.5, … for 1 ms bins.
                ISI_all_plot[i] = ((double)isi_bin * (i) + (double)isi_bin / 2.0);
            }
            // Dividing by the total turns counts into fractions that sum to 1. A second click
            // divides by a sum of about 1, which leaves the fractions as they are.
            double rejected = ISI_all.Sum();

            for (int i = 0; i < ISI_all.Length; i++) ISI_all[i] = ISI_all[i] / rejected;

            // The x axis ends at the upper edge of the last nonzero bin.
            Manage_isi_histCHART(chart_isi, ISI_all_plot, ISI_all, 0, ISI_all_plot[posizione_ultimo - 1] + (double)isi_bin / 2.0);

            // The file name carries the bin and limit, as the folder name followed by
            // ISI_bin=…ms_max=…ms.txt.
            FileStream fs = new FileStream(Directory.GetParent(address_files) + "/" + Path.GetFileName(address_files) + "ISI_bin=" + isi_bin.ToString() + "ms_max=" + max_isi.ToString()+ "ms"  + ".txt", FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);

            sw.WriteLine("bin(from t-1[ms] to t[ms]):" + '\t' + "occurences count:" + "\n");
            for (int k = 0; k < ISI_all.Length; k++)
            {

                // Every bin is written, labelled by its upper edge in ms, with its fraction rather
                // than its count.
                sw.WriteLine((isi_bin* (k + 1)).ToString() + "\t\t\t" + ISI_all[k].ToString());

            }
            sw.Close();
            fs.Dispose();

            // One row per channel in file order: its number from 1, its rate (0 when silenced) and
            // its mean ISI in seconds (0 when inactive), each rounded to three places.
            FileStream fs1 = new FileStream(Directory.GetParent(address_files) + "/" + Path.GetFileName(address_files) + "ISI_mean_channels" + ".txt", FileMode.Create);
            StreamWriter sw1 = new StreamWriter(fs1);

            sw1.WriteLine("channel" + "\t" + "FR" + "\t" + "ISI_mean [s]" + "\n");
            for (int k = 0; k < ISI_mean.Length; k++)
            {

                sw1.WriteLine((k + 1).ToString() + "\t\t" + Math.Round(mfr_all[k], 3).ToString() + "\t\t" + Math.Round(ISI_mean[k], 3).ToString());

            }
            sw1.Close();
            fs1.Dispose();

           this.ResumeLayout();

            
        }




        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread once DoWork returns, including after its early returns.
            button2.Visible = true;
            chart_isi.Visible = false;
        }







        private void button4_Click(object sender, EventArgs e)
        {
            // Exports the burst results of the last backgroundWorker2 run.
            this.SuspendLayout();
            CultureInfo customCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = customCulture;
            add_on_function add = new add_on_function();

            //calculate IBI    
            FileStream fs = new FileStream(Directory.GetParent(address_files) + "/" + Path.GetFileName(address_files) + "IBI_bin=" + ibi_bin.ToString() + "ms_max=" + max_ibi.ToString() + "ms" + ".txt", FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);
            sw.WriteLine("bin(from t-1[ms] to t[ms]):" + '\t' + "occurences count:" + "\n");
            for (int k = 0; k < cumulative_ibi.Length; k++)
            {

                sw.WriteLine((ibi_bin * (k + 1)).ToString() + "\t\t\t" + cumulative_ibi[k].ToString());

            }
            sw.Close();
            fs.Dispose();

            //calculate mean burst rate and duration 

            FileStream fs1 = new FileStream(Directory.GetParent(address_files) + "\\" + Path.GetFileName(address_files) + "MBR_MBD" + ".txt", FileMode.Create);
            StreamWriter sw1 = new StreamWriter(fs1);
            sw1.WriteLine("channel_id" + "\t" + "flag_silent" + "\t" + "MBR [bursts/s]" + "\t" + "Mean_Burst_Duration [ms]" + "\n");
            double mbr = 0;
            double mbd = 0;
            double temp_duration = 0;
            int bursts_single = 0;


            for (int k = 0; k < nr_channels; k++)
            {
                mbd = 0;
                double[] temp_times = bursts_times[k];
                double[] temp_durations = bursts_durations[k];

                // The closing 0 adds nothing to the sum of burst lengths in samples.
                temp_duration = temp_durations.Sum();
                bursts_single = add.nonzeros(temp_times).Length;


                // Bursts per second over the recording, e.g. 30 bursts in 60 s is 0.5.
                mbr = Math.Round(bursts_single / (samples / fc), 3);

                // Without bursts the mean duration stays 0.
                if (bursts_single != 0)
                {

                    // Mean length in samples converted to ms, e.g. 27000 / 30 = 900 samples at
                    // 10000 is 90 ms.
                    mbd = temp_duration / bursts_single * (1000.0 / fc);
                    mbd = Math.Round(mbd, 3);
                }

                // flag_silent holds the nonsilent value, 1 for an electrode at or above mfr.
                sw1.WriteLine((k + 1).ToString() + "\t\t" + nonsilent[k].ToString() + "\t\t" + mbr.ToString() + "\t\t" + mbd.ToString());

            }
            sw1.Close();
            fs.Dispose();



            // Shows label31 again, which button8_Click hid when the run started.
            label31.Visible = true;
            this.ResumeLayout();
        }



    }
}
