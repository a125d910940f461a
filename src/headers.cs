using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace ToolConnect
{
    /// <summary>
    /// Delegates such as this one let background work pass chart, control and data to a method run
    /// on the UI thread, since Windows Forms controls must be updated from the thread that created
    /// them.
    /// </summary>
    public delegate void chart_electrode_burst(Chart CHART, double[] y, double[] z, int[] spike_data,double min,double max);
    public delegate void chart_ibi_hist(Chart CHART, double[] x, double[] y, double min, double max);
    public delegate void chart_spikes_bursts_hist(Chart CHART, double[] x, double[] y, double min, double max);

    /// <summary>
    /// Sequential layout with Pack = 1 keeps fields in declared order with no padding, so the
    /// struct matches a byte-packed record read field by field; reordering or adding fields breaks
    /// that match.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct info_channel
    {
        public int channelID;
        public int rowId;
        public int groupId;
        /// <summary>
        /// VariableLengthString fields hold a reference rather than inline characters, so the
        /// struct size does not depend on text length.
        /// </summary>
        public VariableLengthString label;
        public VariableLengthString data_type;
        public VariableLengthString unit;
        /// <summary>
        /// The value scaled by conversion_factor is read in units of 10^exponent; with exponent -3
        /// the unit is milli.
        /// </summary>
        public int exponent;// E.g. if Exponent = -3 the unit is mili unit e.g. mV.
        public int AD;
        /// <summary>
        /// Tick is the sample period in microseconds, so the rate is 1e6 / tick; 83 gives about
        /// 12048 samples per second.
        /// </summary>
        public ulong tick; // The sample period (1/SampleRate) in microsecond time. E.g. 83 microseconds ~ 12000 samples/sec
        public ulong conversion_factor; // The conversion factor to make the digitised AD value to a measurement to the Exponent unit.
        public int adc_bits; // The number of Analog to Digital (AD) bits that was used to describe the value J was a 32 bit integer and adc_bits is 16, then the AD value would be in the range of -32768 to 32767.
        public VariableLengthString hpf;// The high pass filtering(HPF) that was applied.  This is normally just a string e.g. Off.
        public VariableLengthString hpf2;
        public int hpf_order;
        public VariableLengthString lpf;//The low pass filtering(LPF) that was applied.  This is normally just a string  e.g. Off.
        public VariableLengthString lpf2;
        public int lpf_order;
        
    }


    /// <summary>
    /// An HDF5 variable-length string as a compound record holds it: the pointer to its characters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct VariableLengthString
    {
        public System.IntPtr pointer;

        public override string ToString()
        {
            return Marshal.PtrToStringAnsi(pointer);
        }
    }

    public delegate void processCHART(Chart CHART, int[] x, int k, int beginning, int standing, double fs, int number_electrodes, int dim);
    public delegate void processCHART2(Chart CHART, double[] x, double[] k, double beginning, double standing, double fs, int number_electrodes, int dim);
    public delegate void processCHARTfinal(Chart CHART, Color colorss, int beginning,int standing,double fs,int number_electrodes,string markerstyle, int sizepointer);
    public delegate void processCHARTfinal2(Chart CHART, Color colorss,double y_max, double beginning, double standing, double fs,string markerstyle, int sizepointer);
    public delegate void upbutton(Button button, bool state);
    public delegate void updateCHART(Chart CHART,bool state);
    public delegate void updateProgressbar2(bool state, ProgressBar progressbar);
    public delegate void updateTextbox(string str,TextBox textbox);
    public delegate void updateTextboxstate(string str, TextBox textbox,bool state);
    public delegate void update_textbox(TextBox textbox,bool state);
    public delegate void updateprogressbar(int step, ProgressBar progressbar);
    public delegate void updatetextbox(bool state, TextBox textbox);
    public delegate void uplabel(Label lab, bool state);
    public delegate void uplabel2(Label lab,bool state, string text);
    public delegate void upprogressbar_marquee(ProgressBar progressbar, bool state);
    public delegate void upcheck(CheckBox check, bool state);
    public delegate void updateCHART_CM(Chart ch, int[] series, double bin, double min, double max, int dim);
    public delegate void updateTextbox_Enabled(TextBox textbox, bool enabled, bool visible);
    public delegate void uppanel(PictureBox panel, Bitmap buffer2);
    public delegate void uppanel_size(PictureBox panel, int numchannels);
    public delegate void uplabel_state(Label lab, bool state);
  

}
