/*
 * Drives the main form's folder loading and electrode selection. Writing a path into textBox6
 * loads the folder and fills the check_array panel with one check box per electrode. Completing
 * the selection from the context menu then copies the chosen electrode files into a sibling
 * "_Results" tree. The tests cover the 60-electrode and 4096 grids, small and unknown set-ups,
 * cancelled and refused selections, file names that carry numbers, and the clearing of earlier
 * results. Each test sets Ui.OnDialog before writing the path, because loading the folder raises
 * the experiment dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ToolConnect.Tests
{
    public class OpenFilesTests
    {
        /// <summary>
        /// Accepts the experiment selection dialog by clicking its button1. Any other dialog is
        /// left as it comes.
        /// </summary>
        private static void Confirm(Form dialog)
        {
            if (dialog is Select_experiments)
                Ui.Get<Button>(dialog, "button1").PerformClick();
        }

        /// <summary>
        /// The check boxes are named after their electrode numbers, and the tests pick them by
        /// those names.
        /// </summary>
        private static CheckBox[] Grid(Form_main main)
        {
            return Ui.Get<Panel>(main, "check_array").Controls.OfType<CheckBox>().ToArray();
        }

        private static void SelectionCompleted(Form_main main)
        {
            // Item 2 of the context menu completes the selection. The tests rely on this position,
            // as they rely on item 3 for a new selection.
            Ui.Get<ContextMenuStrip>(main, "contextMenuStrip1").Items[2].PerformClick();
        }

        [Fact]
        public void Selected_electrodes_are_copied_to_the_Results_folder()
        {
            string root = SpikeData.NewRoot();
            string parent = Path.Combine(root, "data");
            // Two sets of the same 60 electrodes, 1000 samples each, in binary files.
            SpikeData.Write(Path.Combine(parent, "exp1", "block1", "set1"), SpikeData.Few(SpikeData.Mcs60()), 1000, true);
            SpikeData.Write(Path.Combine(parent, "exp1", "block1", "set2"), SpikeData.Few(SpikeData.Mcs60()), 1000, true);
            Ui.Run(() => {
                Ui.OnDialog = Confirm;
                Form_main main = Ui.Start();
                main.textBox6.Text = parent;
                Assert.Equal(60, Grid(main).Length);
                // correct_folder_selected is 1 here and for four electrodes, and 2 for the unknown
                // five-electrode set-up further down.
                Assert.Equal(1, main.correct_folder_selected);
                foreach (CheckBox box in Grid(main).Where(b => b.Name == "12" || b.Name == "45" || b.Name == "87"))
                    box.Checked = true;
                SelectionCompleted(main);

                // The results tree is made beside the chosen folder, so root ends up holding data
                // and data_Results.
                string results = Directory.GetDirectories(root).Single(d => d.Contains("data_Results"));
                string set2 = Path.Combine(results, "exp1", "block1", "set2");
                // textBox2 ends on the last set copied, set2. textBox4 holds the number of chosen
                // electrodes.
                Assert.Equal(set2, main.textBox2.Text);
                Assert.Equal("3", main.textBox4.Text);
                Assert.Equal(new[] { Path.Combine(results, "exp1") }, main.experiments2);
                // Both sets receive exactly the three chosen files, in the same binary format.
                foreach (string set in new[] { "set1", "set2" })
                    Assert.Equal(new[] { "spikes_12.bin", "spikes_45.bin", "spikes_87.bin" },
                        Directory.GetFiles(Path.Combine(results, "exp1", "block1", set)).Select(Path.GetFileName).OrderBy(n => n));
                // The copy keeps the content unchanged: 1000 samples, 2 spikes at 10 and 65, and
                // the closing 0.
                Assert.Equal(new[] { 1000, 2, 10, 65, 0 }, SpikeData.Read(Path.Combine(set2, "spikes_45.bin")));
            });
        }

        [Fact]
        public void Four_electrodes_use_the_2x2_grid_and_an_unknown_set_up_copies_all_files()
        {
            string root = SpikeData.NewRoot();
            SpikeData.Write(Path.Combine(root, "four", "e", "b", "s"), SpikeData.Few(new[] { 1, 2, 3, 4 }), 1000, false);
            // Text files this time, so the copies end in .txt.
            SpikeData.Write(Path.Combine(root, "five", "e", "b", "s"), SpikeData.Few(new[] { 1, 2, 3, 4, 5 }), 1000, false);
            Ui.Run(() => {
                Ui.OnDialog = Confirm;
                Form_main main = Ui.Start();
                main.textBox6.Text = Path.Combine(root, "four");
                Assert.Equal(4, Grid(main).Length);
                Assert.Equal(1, main.correct_folder_selected);
                Grid(main).Single(b => b.Name == "2").Checked = true;
                Grid(main).Single(b => b.Name == "4").Checked = true;
                SelectionCompleted(main);
                Assert.Equal(new[] { "spikes_2.txt", "spikes_4.txt" }, Directory.GetFiles(main.textBox2.Text).Select(Path.GetFileName).OrderBy(n => n));

                main.textBox6.Text = Path.Combine(root, "five");
                // Five electrodes match no grid, so the form skips the choice and copies all five
                // files at once into five_Results.
                Assert.Equal(2, main.correct_folder_selected);
                Assert.Contains("five_Results", main.textBox2.Text);
                Assert.Equal("5", main.textBox4.Text);
                Assert.Equal(5, Directory.GetFiles(main.textBox2.Text).Length);
            });
        }

        [Fact]
        public void Fewer_than_two_electrodes_are_refused()
        {
            string root = SpikeData.NewRoot();
            string parent = Path.Combine(root, "data");
            SpikeData.Write(Path.Combine(parent, "exp1", "block1", "set1"), SpikeData.Few(SpikeData.Mcs60()), 1000, true);
            Ui.Run(() => {
                Ui.OnDialog = Confirm;
                Form_main main = Ui.Start();
                main.textBox6.Text = parent;
                // Only one box is checked. Messages is cleared first so that the assertion sees
                // only what completing the selection reports.
                Grid(main).First().Checked = true;
                Ui.Messages.Clear();
                SelectionCompleted(main);
                Assert.Contains(Ui.Messages, m => m.Contains("at least two electrodes"));
                // No results folder is made: root still holds only data, and textBox2 stays empty.
                Assert.Single(Directory.GetDirectories(root));
                Assert.Equal("", main.textBox2.Text);
            });
        }

        [Fact]
        public void Cancelling_the_experiment_dialog_drops_the_folder()
        {
            string root = SpikeData.NewRoot();
            string parent = Path.Combine(root, "data");
            SpikeData.Write(Path.Combine(parent, "exp1", "block1", "set1"), SpikeData.Few(SpikeData.Mcs60()), 1000, true);
            Ui.Run(() => {
                // Closing the experiment dialog instead of confirming it is counted as not
                // confirming.
                Ui.OnDialog = dialog => dialog.Close();
                Form_main main = Ui.Start();
                main.textBox6.Text = parent;
                Assert.Equal(1, main.not_confirm_experiment_selection);
                // The path is cleared and no grid is built.
                Assert.Equal("", main.textBox6.Text);
                Assert.Empty(Grid(main));
            });
        }

        [Fact]
        public void Numbered_file_names_keep_their_numbers_whatever_the_path_holds()
        {
            string root = SpikeData.NewRoot();
            string parent = Path.Combine(root, "run87");
            // The parent folder's name holds 87, which is an electrode of the 60-electrode grid,
            // while the files carry the prefix el_.
            SpikeData.Write(Path.Combine(parent, "exp1", "block1", "set1"), SpikeData.Few(Enumerable.Range(1, 60)), 1000, true, "el_");
            SpikeData.Write(Path.Combine(root, "rec", "exp1", "block1", "set1"), SpikeData.Few(Enumerable.Range(1, 60)), 1000, true, "rec87_");
            Ui.Run(() => {
                Ui.OnDialog = Confirm;
                Form_main main = Ui.Start();
                main.textBox6.Text = parent;
                // The grid lists 1 to 60, taken from the file names and not from the path.
                Assert.Equal(Enumerable.Range(1, 60).Select(i => i.ToString()), Grid(main).Select(b => b.Name).OrderBy(int.Parse));
                Grid(main).Single(b => b.Name == "2").Checked = true;
                Grid(main).Single(b => b.Name == "3").Checked = true;
                SelectionCompleted(main);
                Assert.Equal(2, Directory.GetFiles(main.textBox2.Text).Length);

                // The last file's name holds "87" but the names are no electrode grid.
                main.textBox6.Text = Path.Combine(root, "rec");
                Assert.Equal(Enumerable.Range(1, 60).Select(i => i.ToString()), Grid(main).Select(b => b.Name).OrderBy(int.Parse));
                Grid(main).Single(b => b.Name == "59").Checked = true;
                Grid(main).Single(b => b.Name == "60").Checked = true;
                SelectionCompleted(main);
                // Checking 59 and 60 gives exactly two files, so the 87 in rec87_ did not turn the
                // names into grid positions.
                Assert.Equal(2, Directory.GetFiles(main.textBox2.Text).Length);
            });
        }

        [Fact]
        public void A_drag_on_the_4096_grid_selects_its_electrodes_and_a_click_starts_afresh()
        {
            string root = SpikeData.NewRoot();
            string set = Path.Combine(root, "aps", "exp1", "block1", "set1");
            Directory.CreateDirectory(set);
            // 4095 channel files, Ch_0001 to Ch_4095, each holding the same 16 bytes, make the
            // folder load the 4096 grid.
            for (int k = 1; k <= 4095; k++)
                File.WriteAllBytes(Path.Combine(set, "Ch_" + k.ToString("0000") + ".bin"), new byte[] { 232, 3, 0, 0, 1, 0, 0, 0, 9, 0, 0, 0, 0, 0, 0, 0 });
            Ui.Run(() => {
                Ui.OnDialog = Confirm;
                Form_main main = Ui.Start();
                main.textBox6.Text = Path.Combine(root, "aps");
                PictureBox picture = Ui.Get<PictureBox>(main, "picture");
                // Calls the named mouse handler of the picture box with a left-button event, then
                // lets the message loop run before the next step.
                Action<string, int, int> mouse = (handler, x, y) => {
                    Ui.Call(main, handler, picture, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                    Ui.Pump(50);
                };
                // A drag over the first two electrodes of the second row, then a plain click that clears it.
                mouse("picture_MouseDown", 3, 3);
                mouse("picture_MouseMove", 7, 4);
                mouse("picture_MouseUp", 7, 4);
                mouse("picture_MouseDown", 30, 30);
                mouse("picture_MouseClick", 30, 30);
                mouse("picture_MouseUp", 30, 30);
                // This last drag is the only selection left, because the click at (30, 30) started
                // the selection afresh. It yields channels 1281 and 1282.
                mouse("picture_MouseDown", 3, 60);
                mouse("picture_MouseMove", 7, 61);
                mouse("picture_MouseUp", 7, 61);
                SelectionCompleted(main);
                Assert.Equal(new[] { "Ch_1281.bin", "Ch_1282.bin" }, Directory.GetFiles(main.textBox2.Text).Select(Path.GetFileName).OrderBy(n => n));
            });
        }

        [Fact]
        public void New_selection_after_a_folder_with_more_experiments_clears_the_last_results()
        {
            string root = SpikeData.NewRoot();
            SpikeData.Write(Path.Combine(root, "one", "exp1", "block1", "set1"), SpikeData.Few(new[] { 1, 2, 3, 4 }), 1000, true);
            foreach (string experiment in new[] { "exp1", "exp2" })
                SpikeData.Write(Path.Combine(root, "two", experiment, "block1", "set1"), SpikeData.Few(new[] { 1, 2, 3, 4 }), 1000, true);
            Ui.Run(() => {
                Ui.OnDialog = Confirm;
                Form_main main = Ui.Start();
                main.textBox6.Text = Path.Combine(root, "one");
                Grid(main).Single(b => b.Name == "1").Checked = true;
                Grid(main).Single(b => b.Name == "2").Checked = true;
                SelectionCompleted(main);
                string results = main.textBox2.Text;
                Assert.Equal(2, Directory.GetFiles(results).Length);

                // Loads a folder with two experiments after a selection was completed on a folder
                // with one experiment.
                main.textBox6.Text = Path.Combine(root, "two");
                Assert.Equal(2, main.number_experiments);
                // Item 3 of the context menu starts a new selection, which empties the results
                // folder of the last one.
                Ui.Get<ContextMenuStrip>(main, "contextMenuStrip1").Items[3].PerformClick();
                Assert.Empty(Directory.GetFiles(results));
            });
        }
    }
}
