/*
 * Writes four 20-sample binary spike trains into Results/exp1/block1/set1 and opens the main
 * window on them. The test then runs the Transfer_Entropy window three times with different orders
 * and delays. Each run fills the window's text boxes, presses COMPUTE, waits for the worker and
 * parses the tab-separated TE.txt matrix it writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ToolConnect.Tests
{
    public class TransferEntropyTests
    {
        /// <summary>
        /// Bins are 0-based here; each train is written as 1-based sample indices. Electrode 1 gets
        /// b+1 (2, 5, 7, 10, 14, 17) and electrode 2 gets b+3.
        /// </summary>
        private static readonly int[] driver = { 1, 4, 6, 9, 13, 16 };

        /// <summary>
        /// 20 one-sample bins at 1 kHz: electrode 1 drives, electrode 2 fires 2 bins after it,
        /// electrode 3 is independent, electrode 4 is silent. The expected values were worked out
        /// from the pattern counts of this train (orders 1 and 2, delays 0 to 2).
        /// </summary>
        private static string[][] Run(Form_main main, string set, string xOrder, string yOrder, string delay)
        {
            // Reuses the window already open, so later calls in the same test recompute in it
            // instead of opening a second one from the menu.
            Transfer_Entropy window = main.MdiChildren.OfType<Transfer_Entropy>().SingleOrDefault() ?? Ui.Open<Transfer_Entropy>(main, "mutualInformationTransferEntropyToolStripMenuItem");
            TextBox[] boxes = Ui.Get<TextBox[]>(window, "boxes");
            boxes[0].Text = "1000";
            boxes[3].Text = xOrder;
            boxes[4].Text = yOrder;
            boxes[5].Text = delay;
            Ui.Compute(window);
            // RemoveEmptyEntries drops empty fields left by extra tabs, so column c is the c-th
            // number on the row.
            return File.ReadAllLines(Path.Combine(set, "TE1000Hz-1msec", "TE.txt")).Select(l => l.Split(new[] { '\t' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
        }

        /// <summary>
        /// Invariant culture keeps the decimal point from depending on the machine's locale.
        /// </summary>
        private static double At(string[][] te, int r, int c) { return double.Parse(te[r][c], System.Globalization.CultureInfo.InvariantCulture); }

        [Fact]
        public void Transfer_entropy_from_driver_to_follower_stands_above_the_rest()
        {
            string results = Path.Combine(SpikeData.NewRoot(), "data_Results");
            string set = Path.Combine(results, "exp1", "block1", "set1");
            SpikeData.Write(set, new Dictionary<int, int[]> {
                { 1, driver.Select(b => b + 1).ToArray() }, { 2, driver.Select(b => b + 3).ToArray() },
                { 3, new[] { 1, 4, 8, 9, 13, 20 } }, { 4, new int[0] } }, 20, true);
            Ui.Run(() => {
                Form_main main = Ui.StartWithResults(results, "set1");
                string[][] te = Run(main, set, "1", "1", "2");
                // With orders 1 and 1 and delay 2, the entry from electrode 1 to electrode 2 is
                // 12/17, about 0.706. Every other cell must stay under 0.5.
                Assert.Equal(12 / 17.0, At(te, 0, 1), 12);
                for (int r = 0; r < 4; r++)
                    for (int c = 0; c < 4; c++)
                        if (r != 0 || c != 1)
                            Assert.True(At(te, r, c) < 0.5, r + "," + c);
                // The diagonal is exactly 0, and so are row and column 3, which are taken as
                // silent electrode 4.
                for (int k = 0; k < 4; k++) {
                    Assert.Equal(0, At(te, k, k));
                    Assert.Equal(0, At(te, 3, k));
                    Assert.Equal(0, At(te, k, 3));
                }

                // Delay 0 misses the two-bin lag and drops to about 0.359. Orders 2 and 2 at delay
                // 2 give about 0.568.
                Assert.Equal(0.35856843785727605, At(Run(main, set, "1", "1", "0"), 0, 1), 12);
                Assert.Equal(0.5677343796707781, At(Run(main, set, "2", "2", "2"), 0, 1), 12);
            });
            Assert.True(File.Exists(Path.Combine(results, "Log_TE.txt")));
        }
    }
}
