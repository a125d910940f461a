/*
 * Checks the conversion of HDF5 recordings into spike files and two helpers the conversion relies
 * on. The first test copies a recording into raw/exp1/block1/set1 and points the main window at
 * the raw folder. It presses the RawData window's button1 and waits for label6. It then reads each
 * output file as sample count, spike count, sample indices and a trailing 0. The second test calls
 * scale and detect directly on a made-up channel and signal.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ToolConnect.Tests
{
    public class RawDataTests
    {
        [Fact]
        public void HDF5_recordings_become_spike_files_and_the_grid_opens_on_them()
        {
            string root = SpikeData.NewRoot();
            string set = Path.Combine(root, "raw", "exp1", "block1", "set1");
            Directory.CreateDirectory(set);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "h5", "recording.h5"), Path.Combine(set, "recording.h5"));
            Ui.Run(() => {
                // The Select_experiments dialog that appears during the run would otherwise be
                // closed by the default handler, so its button1 is pressed instead.
                Ui.OnDialog = dialog => {
                    if (dialog is Select_experiments)
                        Ui.Get<Button>(dialog, "button1").PerformClick();
                };
                Form_main main = Ui.Start();
                main.textBox6.Text = Path.Combine(root, "raw");
                RawData raw = main.MdiChildren.OfType<RawData>().Single();
                Ui.Get<Button>(raw, "button1").PerformClick();
                Ui.WaitFor(() => Ui.Get<Label>(raw, "label6").Visible);

                string output = Path.Combine(root, "raw_bin", "exp1", "block1", "set1");
                Assert.Equal(new[] { 2000, 3, 101, 901, 1501, 0 }, SpikeData.Read(Path.Combine(output, "recording_12.bin")));
                Assert.Equal(new[] { 2000, 2, 301, 1201, 0 }, SpikeData.Read(Path.Combine(output, "recording_13.bin")));
                Assert.Equal(new[] { 2000, 1, 51, 0 }, SpikeData.Read(Path.Combine(output, "recording_21.bin")));
                Assert.Equal(new[] { 2000, 0, 0 }, SpikeData.Read(Path.Combine(output, "recording_22.bin")));
                // After conversion, the main window points at raw_bin and at the converted set
                // rather than the raw one.
                Assert.Equal(Path.Combine(root, "raw_bin"), main.textBox6.Text);
                Assert.Equal(output, main.textBox1.Text);
                Assert.Equal(1, main.correct_folder_selected);
            });
        }

        [Fact]
        public void Channels_are_scaled_by_AD_zero_conversion_factor_and_exponent_and_spikes_keep_a_dead_time()
        {
            info_channel channel = new info_channel { AD = 1000, conversion_factor = 59605, exponent = -12 };
            // Worked number: 600 minus the AD of 1000 gives -400, times 59605e-12, about
            // -2.384e-8, compared to 15 decimals.
            Assert.Equal(-400 * 59605e-12, RawData.scale(channel, 600), 15);

            double[] values = Enumerable.Repeat(0.0, 100).ToArray();
            values[10] = values[14] = values[30] = -50;
            // Indices come back 1-based, so sample 10 becomes 11. With a last argument of 5, the
            // dip at 14, four samples after 10, is dropped; with 3 it is kept.
            Assert.Equal(new[] { 11, 31 }, RawData.detect(values, 3, 5));
            Assert.Equal(new[] { 11, 15, 31 }, RawData.detect(values, 3, 3));
        }
    }
}
