using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Remoting;

namespace ToolConnect
{
    public partial class RasterPlot : Form
    {
        private void InitializeComponent()
        {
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
                        if (files[i].Contains(arr2[j1]))
                        {
                            c = 1;
                        }
                    }
                    if (c == 1)
                    {
                        FileStream fe1 = new FileStream(files[i], FileMode.CreateNew);
                        StreamWriter wr = new StreamWriter(fe1);
                        wr.WriteLine(n_samples);
                        wr.WriteLine("0");
                        wr.WriteLine("0");
                    }
                    c = 0;
                    re2.Dispose();
                    fe2.Close();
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
                        if (files[i].Contains(arr2[j1]))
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
            if (spike_files_format == "txt")
            {
            FileStream fe = new FileStream(files[0], FileMode.Open);
            StreamReader re = new StreamReader(fe);
            n_samples = int.Parse(re.ReadLine());
            re.Dispose();
            fe.Close();
            n = n_samples / w;
            LibraryRalmetec.add_on_function aof = new LibraryRalmetec.add_on_function();

            for (int i = 0; i < nr_channels; i++)
            {
                FileStream fe1 = new FileStream(files[i], FileMode.Open);
                StreamReader re1 = new StreamReader(fe1);
                re1.ReadLine();
                count = int.Parse(re1.ReadLine());
                int c = 1;

                for (int z = 1; z < n+1; z++)
                {
                    //modifica path
                    string address1 = files[i].Substring(0, files[i].LastIndexOf(@"\") + 1);
                    address1 = address1.Substring(0, address1.LastIndexOf(@"\"));
                    address1 = address1.Substring(0, address1.LastIndexOf(@"\"));
                    address1 = address1.Substring(0, address1.LastIndexOf(@"\"));
                    string aa = address1;
                    address1 = address1.Substring(0, address1.LastIndexOf(@"\") + 1) + @"\" + aa.Substring(aa.LastIndexOf(@"\")) + "_splitted" + @"\" + minutes + "minutes_phases" + @"\peak\" + z;
                    Directory.CreateDirectory(address1);
                    FileStream fs1 = new FileStream(address1 + "\\" + files[i].Substring(files[i].LastIndexOf(@"\")), FileMode.Create);
                    StreamWriter wr = new StreamWriter(fs1);
                    int[] arr = new int[n_samples];
                    while (arr[c - 1] < w * z && c < count)
                    {
                        arr[c] = int.Parse(re1.ReadLine());
                        c++;
                    }

                    arr = aof.nonzeros(arr);

                    wr.WriteLine(w);
                    wr.WriteLine(arr.Length);
                    for (int k = 0; k < arr.Length; k++)
                    {
                        wr.WriteLine(arr[k]);
                    }

                    wr.Dispose();
                    fs1.Close();

                }
                re1.Dispose();
                fe1.Close();
            }
            }
            else
            {
                FileStream fe = new FileStream(files[0], FileMode.Open);
                BinaryReader re = new BinaryReader(fe);
                n_samples = re.ReadInt32();
                re.Dispose();
                fe.Close();
                n = n_samples / w;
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
                if (textBox23.Text == i.Name)
                {
                    i.CheckedChanged -= new EventHandler(this.checkBox1_CheckedChanged);
                    i.Checked = true;
                    i.FlatAppearance.BorderColor = System.Drawing.Color.Red;
                    i.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
                }
            }
        }
        
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x112 && m.WParam.ToInt32() == 0xF010) return;
            if (m.Msg == 0xA1 && m.WParam.ToInt32() == 2) return;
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
