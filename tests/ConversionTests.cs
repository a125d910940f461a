/*
 * Drives the main window's conversion of MAT-files into per-train binary files and checks the
 * trains it writes. Each test builds an experiment/block/set folder tree under a fresh root,
 * either by copying prepared files from data/mat or by writing MAT-files byte by byte with NewMat,
 * Tag, Bytes, Ints, WriteSparse and WriteScalar, then assigns the parent folder to the main
 * window. The converted files land in a sibling folder whose name adds "_bin". SpikeData.Read
 * gives each one back as sample count, spike count, the spike times and a closing 0, as the
 * expected arrays show.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace ToolConnect.Tests
{
    public class ConversionTests
    {
        /// <summary>
        /// Prepared input files sit in data/mat beside the test binaries, with one subfolder per
        /// kind ("channels", "cell").
        /// </summary>
        private static readonly string Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "mat");

        /// <summary>Opens the folder in the main window, lets the Conversion dialog run and confirms the experiments.</summary>
        private static Form_main Open(string parent)
        {
            // The hook is set before the folder is assigned, so the experiment selection dialog is
            // confirmed by clicking its button1 when it appears; other dialogs are left alone.
            Ui.OnDialog = dialog => {
                if (dialog is Select_experiments)
                    Ui.Get<Button>(dialog, "button1").PerformClick();
            };
            Form_main main = Ui.Start();
            // Assigning the folder is what starts the conversion: the asserts right after it
            // expect the run to have finished, with flag_conv at 1 and the completion message
            // shown.
            main.textBox6.Text = parent;
            Assert.Equal(1, main.flag_conv);
            Assert.Contains(Ui.Messages, m => m.Contains("Conversion completed!"));
            return main;
        }

        private static void CopyData(string kind, string folder)
        {
            // File.Copy does not overwrite, so the target folder must be new; CreateDirectory
            // makes every missing parent of the set folder.
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(Path.Combine(Data, kind)))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
        }

        [Fact]
        public void One_file_per_channel_is_converted_and_the_grid_opens_on_the_bin_folder()
        {
            string root = SpikeData.NewRoot();
            CopyData("channels", Path.Combine(root, "mats", "exp1", "block1", "set1"));
            Ui.Run(() => {
                Form_main main = Open(Path.Combine(root, "mats"));
                string set = Path.Combine(root, "mats_bin", "exp1", "block1", "set1");
                Assert.Equal(12, Directory.GetFiles(set).Length);
                // Each channel comes out as 3 spikes over 1000 samples; for ch = 2 the expected
                // times are 3, 103 and 505.
                for (int ch = 1; ch <= 12; ch++)
                    Assert.Equal(new[] { 1000, 3, ch + 1, 101 + ch, 501 + 2 * ch, 0 }, SpikeData.Read(Path.Combine(set, "ptrain_" + ch.ToString("00") + ".bin")));
                // After conversion, the main window points at the converted set folder, and the
                // results folder name is built from "mats_bin".
                Assert.Equal(set, main.textBox1.Text);
                // correct_folder_selected is 2 here and 1 after the 4095-channel conversion.
                Assert.Equal(2, main.correct_folder_selected);
                Assert.Contains("mats_bin_Results", main.textBox2.Text);
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void A_cell_file_gives_one_file_per_cell_with_the_sample_count_stored_first_or_last(bool first)
        {
            string root = SpikeData.NewRoot();
            string folder = Path.Combine(root, "c", "exp1", "block1", "set1");
            // The true case writes the "samples" scalar and then a cell array of three double row
            // vectors; the false case copies the prepared cell files instead.
            if (first)
                using (BinaryWriter mat = NewMat(Path.Combine(folder, "spikes.mat"))) {
                    WriteScalar(mat, "samples", 2500);
                    // Array flags class 1 (mxCELL_CLASS), dimensions 1 x 3, name "spikes"; each
                    // cell is an unnamed 1 x n double matrix (class 6) holding its spike times.
                    Tag(mat, 14, Bytes(w => {
                        Tag(w, 6, Ints(1, 0));
                        Tag(w, 5, Ints(1, 3));
                        Tag(w, 1, Encoding.ASCII.GetBytes("spikes"));
                        foreach (double[] train in new[] { new double[] { 5, 50, 500 }, new double[] { 7 }, new double[] { 1, 2, 3, 4 } })
                            Tag(w, 14, Bytes(c => {
                                Tag(c, 6, Ints(6, 0));
                                Tag(c, 5, Ints(1, train.Length));
                                Tag(c, 1, new byte[0]);
                                Tag(c, 9, Bytes(b => { foreach (double t in train) b.Write(t); }));
                            }));
                    }));
                }
            else
                CopyData("cell", folder);
            Ui.Run(() => {
                Open(Path.Combine(root, "c"));
                string set = Path.Combine(root, "c_bin", "exp1", "block1", "set1");
                // Cell times pass through as written, and each file starts with the 2500 samples.
                Assert.Equal(new[] { 2500, 3, 5, 50, 500, 0 }, SpikeData.Read(Path.Combine(set, "channel_1.bin")));
                Assert.Equal(new[] { 2500, 1, 7, 0 }, SpikeData.Read(Path.Combine(set, "channel_2.bin")));
                Assert.Equal(new[] { 2500, 4, 1, 2, 3, 4, 0 }, SpikeData.Read(Path.Combine(set, "channel_3.bin")));
            });
        }

        [Fact]
        public void A_file_that_no_reader_can_read_is_not_reported_as_converted()
        {
            string root = SpikeData.NewRoot();
            string folder = Path.Combine(root, "bad", "exp1", "block1", "set1");
            // One compressed element that does not inflate, then a truncated tag.
            using (BinaryWriter mat = NewMat(Path.Combine(folder, "spikes.mat"))) {
                Tag(mat, 15, Enumerable.Repeat((byte)0xFF, 16).ToArray());
                mat.Write(new byte[5]);
            }
            Ui.Run(() => {
                // Every dialog but Conversion is closed, so the experiment selection is never
                // confirmed this time.
                Ui.OnDialog = dialog => { if (!(dialog is Conversion)) dialog.Close(); };
                Form_main main = Ui.Start();
                main.textBox6.Text = Path.Combine(root, "bad");
                // flag_conv stays 0 and only the error message appears.
                Assert.Equal(0, main.flag_conv);
                Assert.DoesNotContain(Ui.Messages, m => m.Contains("Conversion completed!"));
                Assert.Contains(Ui.Messages, m => m.Contains("Conversion error:"));
            });
        }

        [Fact]
        public void Join_mode_joins_the_phases_of_each_channel_into_one_train()
        {
            string root = SpikeData.NewRoot();
            CopyData("cell", Path.Combine(root, "j", "exp1", "block_join", "phase1"));
            CopyData("cell", Path.Combine(root, "j", "exp1", "block_join", "phase2"));
            Ui.Run(() => {
                Open(Path.Combine(root, "j"));
                // Both phases hold the same trains. Each joined train keeps phase 1's times and
                // adds phase 2's shifted by 2500, one phase's sample count: 5, 50, 500 become
                // 2505, 2550, 3000 over 5000 samples.
                string set = Path.Combine(root, "j_bin", "exp1", "block_join", "JOIN_ptrain_phases2");
                Assert.Equal(3, Directory.GetFiles(set).Length);
                Assert.Equal(new[] { 5000, 6, 5, 50, 500, 2505, 2550, 3000, 0 }, SpikeData.Read(Path.Combine(set, "channel_JOIN_phases_1.bin")));
                Assert.Equal(new[] { 5000, 2, 7, 2507, 0 }, SpikeData.Read(Path.Combine(set, "channel_JOIN_phases_2.bin")));
            });
        }

        [Fact]
        public void The_4095_channel_file_is_read_by_its_byte_offsets()
        {
            string root = SpikeData.NewRoot();
            string folder = Path.Combine(root, "aps", "exp1", "block1", "set1");
            using (BinaryWriter mat = NewMat(Path.Combine(folder, "aps.mat"))) {
                // Every pair j, j2 from 1 to 64 except 1,1 gives 64 · 64 − 1 = 4095 sparse 1000 x
                // 1 variables named ChJJ_KK.
                for (int j = 1; j <= 64; j++)
                    for (int j2 = 1; j2 <= 64; j2++) {
                        if (j == 1 && j2 == 1) continue;
                        // Only 01_02, 10_10 and 64_64 get rows.
                        int[] rows = j == 1 && j2 == 2 ? new[] { 3, 40 } : j == 10 && j2 == 10 ? new[] { 77 } : j == 64 && j2 == 64 ? new[] { 0, 999 } : new int[0];
                        // A silent channel as MATLAB stores it: nzmax 1, no row index.
                        WriteSparse(mat, "Ch" + j.ToString("00") + "_" + j2.ToString("00"), 1000, rows, j == 20 && j2 == 20 ? 1 : rows.Length);
                    }
                WriteScalar(mat, "fs", 10000);
                WriteScalar(mat, "x", 0);
                WriteScalar(mat, "samples", 1000);
            }
            Ui.Run(() => {
                Form_main main = Open(Path.Combine(root, "aps"));
                string set = Path.Combine(root, "aps_bin", "exp1", "block1", "set1");
                Assert.Equal(4095, Directory.GetFiles(set).Length);
                // Zero-based rows come out one higher: rows 3 and 40 of Ch01_02 become 4 and 41,
                // and row 999 of Ch64_64 becomes 1000.
                Assert.Equal(new[] { 1000, 2, 4, 41, 0 }, SpikeData.Read(Path.Combine(set, "Ch_0102.bin")));
                Assert.Equal(new[] { 1000, 1, 78, 0 }, SpikeData.Read(Path.Combine(set, "Ch_1010.bin")));
                Assert.Equal(new[] { 1000, 2, 1, 1000, 0 }, SpikeData.Read(Path.Combine(set, "Ch_6464.bin")));
                // The plain empty channel 30_30 and the nzmax-1 channel 20_20 both give zero
                // spikes.
                Assert.Equal(new[] { 1000, 0, 0 }, SpikeData.Read(Path.Combine(set, "Ch_3030.bin")));
                Assert.Equal(new[] { 1000, 0, 0 }, SpikeData.Read(Path.Combine(set, "Ch_2020.bin")));
                Assert.Equal(1, main.correct_folder_selected);
            });
        }

        /// <summary>A new MAT-file in its folder, its 128-byte header written.</summary>
        private static BinaryWriter NewMat(string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            BinaryWriter mat = new BinaryWriter(File.Create(file));
            // The 128-byte header is 116 bytes of text, 8 zero bytes for the subsystem offset,
            // version 0x0100 and the "IM" endian mark carried by little-endian data.
            mat.Write(Encoding.ASCII.GetBytes("MATLAB 5.0 MAT-file".PadRight(116)));
            mat.Write(new byte[8]);
            mat.Write((short)0x0100);
            mat.Write(Encoding.ASCII.GetBytes("IM"));
            return mat;
        }

        /// <summary>
        /// Writes one full data element: int32 type, int32 byte count, the data, then zero padding
        /// up to the next multiple of 8. The count excludes the padding; the 6-byte name "spikes"
        /// gets 2 padding bytes, and an 8-byte double gets none.
        /// </summary>
        private static void Tag(BinaryWriter w, int type, byte[] data)
        {
            w.Write(type);
            w.Write(data.Length);
            w.Write(data);
            w.Write(new byte[(8 - data.Length % 8) % 8]);
        }

        /// <summary>
        /// Builds an element body in memory so the enclosing Tag can write its byte count first;
        /// padded nested elements written inside are counted whole.
        /// </summary>
        private static byte[] Bytes(Action<BinaryWriter> write)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);
            write(w);
            w.Flush();
            return stream.ToArray();
        }

        private static byte[] Ints(params int[] values) { return Bytes(w => { foreach (int v in values) w.Write(v); }); }

        private static void WriteSparse(BinaryWriter mat, string name, int m, int[] rows, int nzmax)
        {
            Tag(mat, 14, Bytes(w => {
                // Sparse layout: flags with class 5 and nzmax, dimensions m x 1, name, int32 row
                // indices, column starts 0 and the row count, then one 1.0 per row. With nzmax 1
                // and no rows, the index element is empty.
                Tag(w, 6, Ints(5, nzmax));
                Tag(w, 5, Ints(m, 1));
                Tag(w, 1, Encoding.ASCII.GetBytes(name));
                Tag(w, 5, Ints(rows));
                Tag(w, 5, Ints(0, rows.Length));
                Tag(w, 9, Bytes(b => { foreach (int r in rows) b.Write(1.0); }));
            }));
        }

        private static void WriteScalar(BinaryWriter mat, string name, double value)
        {
            Tag(mat, 14, Bytes(w => {
                // A 1 x 1 double (class 6) whose 8 value bytes need no padding.
                Tag(w, 6, Ints(6, 0));
                Tag(w, 5, Ints(1, 1));
                Tag(w, 1, Encoding.ASCII.GetBytes(name));
                Tag(w, 9, BitConverter.GetBytes(value));
            }));
        }
    }
}
