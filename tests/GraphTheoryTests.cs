/*
 * Checks the graph theory window on small connectivity matrices whose measures can be worked by
 * hand. WriteBin stores a matrix as row-major doubles in TCM_n=1.bin. Run loads a matrix file with
 * its channel count and number of random networks and computes, and Value reads one named measure
 * from the window's text output. The Hub.txt, Degree.txt and Path_Length.bin files written beside
 * the input are checked afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ToolConnect.Tests
{
    public class GraphTheoryTests
    {
        private static string WriteBin(string folder, double[,] m)
        {
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "TCM_n=1.bin");
            using (BinaryWriter writer = new BinaryWriter(File.Create(file)))
                foreach (double v in m)
                    writer.Write(v);
            return file;
        }

        private static Graph_Theory Run(Form_main main, string file, int channels, string randoms = "3")
        {
            Graph_Theory window = Ui.Open<Graph_Theory>(main, "graphTheoryAnalysisToolStripMenuItem");
            Ui.Get<TextBox>(window, "textBox1").Text = file;
            Ui.Get<TextBox>(window, "textBox2").Text = channels.ToString();
            Ui.Get<TextBox>(window, "textBox3").Text = randoms;
            Ui.Compute(window);
            Assert.True(Ui.Get<Label>(window, "label6").Visible);
            return window;
        }

        private static double Value(Graph_Theory window, string name)
        {
            // Single requires exactly one matching line, and the colon keeps "Mean clustering
            // coefficient" from matching the "(nodes with triangles)" line.
            string line = Ui.Get<TextBox>(window, "textBox4").Lines.Single(l => l.StartsWith(name + ":"));
            return double.Parse(line.Substring(name.Length + 1), System.Globalization.CultureInfo.InvariantCulture);
        }

        [Fact]
        public void Measures_of_a_directed_triangle_with_a_pendant_link()
        {
            double[,] m = new double[4, 4];
            // 0→1→2→0 is a triangle and 2→3 hangs off it, giving node 2 total degree 3.
            m[0, 1] = m[1, 2] = m[2, 0] = m[2, 3] = 0.7;
            string file = WriteBin(SpikeData.NewRoot(), m);
            string folder = Path.GetDirectoryName(file);
            Ui.Run(() => {
                Graph_Theory window = Run(Ui.Start(), file, 4);
                // Nodes 0 and 1 have clustering 1/2, node 2 has 1/6 and node 3 has 0; the first
                // mean is over 4 nodes, the second over the 3 with triangles.
                Assert.Equal((0.5 + 0.5 + 1 / 6.0) / 4, Value(window, "Mean clustering coefficient"), 9);
                Assert.Equal((0.5 + 0.5 + 1 / 6.0) / 3, Value(window, "Mean clustering coefficient (nodes with triangles)"), 9);
                // The 9 reachable ordered pairs sum to 15: from 0 the lengths are 1, 2, 3; from 1
                // they are 1, 2, 2; from 2 they are 1, 2, 1; node 3 reaches none.
                Assert.Equal(15 / 9.0, Value(window, "Mean path length"), 9);
                Assert.Equal(4, Value(window, "Number of links"));
                Assert.Equal(4, Value(window, "Active neurons"));
                Assert.Equal(0.25, Value(window, "Hubs per active neuron"));
                // Node counts per total degree 0 to 3: none, node 3, nodes 0 and 1, node 2.
                Assert.Equal(new double[] { 0, 1, 2, 1 }, Ui.Get<System.Windows.Forms.DataVisualization.Charting.Chart>(window, "chart1").Series[0].Points.Select(p => p.YValues[0]));
            });
            // Node 2, with total degree 3, is the single hub. After two header lines, Degree.txt
            // rows give in, out and total degree.
            Assert.Equal(new[] { "2\t3" }, File.ReadAllLines(Path.Combine(folder, "Hub.txt")));
            Assert.Equal(new[] { "1\t\t1\t\t2", "1\t\t1\t\t2", "1\t\t2\t\t3", "1\t\t0\t\t1" }, File.ReadAllLines(Path.Combine(folder, "Degree.txt")).Skip(2));
            byte[] bytes = File.ReadAllBytes(Path.Combine(folder, "Path_Length.bin"));
            double[] pl = Enumerable.Range(0, 16).Select(i => BitConverter.ToDouble(bytes, 8 * i)).ToArray();
            Assert.Equal(new[] { 0, 1, 2, 3.0 }, pl.Take(4));
            // Pairs with no path are stored as positive infinity.
            Assert.Equal(new[] { double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity, 0 }, pl.Skip(12));
        }

        [Fact]
        public void Clustering_and_links_of_a_weighted_graph_and_its_random_network()
        {
            // 0<->1, 1->2, 2->0, 2->3, the cycle 3->4->5->3, node 6 alone, weights 0.2 to 0.9.
            double[,] m = new double[7, 7];
            int[][] links = { new[] { 0, 1 }, new[] { 1, 0 }, new[] { 1, 2 }, new[] { 2, 0 }, new[] { 2, 3 }, new[] { 3, 4 }, new[] { 4, 5 }, new[] { 5, 3 } };
            for (int l = 0; l < links.Length; l++)
                m[links[l][0], links[l][1]] = 0.2 + 0.1 * l;
            string file = WriteBin(SpikeData.NewRoot(), m);
            Ui.Run(() => {
                Graph_Theory window = Run(Ui.Start(), file, 7);
                // Per node 1/2, 1/2, 1/3, 1/6, 1/2, 1/2 and 0.
                Assert.Equal(2.5 / 7, Value(window, "Mean clustering coefficient"), 9);
                // The isolated node 6 is left out of this mean.
                Assert.Equal(2.5 / 6, Value(window, "Mean clustering coefficient (nodes with triangles)"), 9);
                Assert.Equal(8, Value(window, "Number of links"));
            });
            byte[] random = File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(file), "random_network", "Path_Length.bin"));
            // Each entry of 1 in the random network's path lengths is a direct link, so the random
            // network keeps the 8 links of the input.
            Assert.Equal(8, Enumerable.Range(0, 49).Count(i => BitConverter.ToDouble(random, 8 * i) == 1));
        }

        [Fact]
        public void Small_world_index_against_a_random_network_of_as_many_links_and_a_network_without_triangles()
        {
            // Every link of 4 nodes but 0->1 and 2->3: C = 3/4, L = 7/6. Its random network of 10
            // links is the complete graph without one pair: C = 5/6, L = 7/6.
            double[,] dense = new double[4, 4];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    dense[i, j] = i == j || (i == 0 && j == 1) || (i == 2 && j == 3) ? 0 : 1;
            string denseFile = WriteBin(SpikeData.NewRoot(), dense);
            string chainFolder = SpikeData.NewRoot();
            string chain = Path.Combine(chainFolder, "TCM_n=1.txt");
            // A text matrix with the chain 0→1→2 and trailing tabs.
            File.WriteAllText(chain, "0\t1\t0\t\n0\t0\t1\t\n0\t0\t0\t\n");
            Ui.Run(() => {
                Form_main main = Ui.Start();
                Graph_Theory window = Run(main, denseFile, 4);
                Assert.Equal(0.75, Value(window, "Mean clustering coefficient"), 9);
                // Both path lengths are 7/6, so the index reduces to the ratio of clustering
                // coefficients, 0.75 / (5/6) = 0.9.
                Assert.Equal(0.75 / (5 / 6.0), Value(window, "Small-world index"), 9);
                window.Close();
                window = Run(main, chain, 3);
                Assert.Equal(0, Value(window, "Mean clustering coefficient"));
                Assert.Equal(0, Value(window, "Mean clustering coefficient (nodes with triangles)"));
                // Lengths 1, 2 and 1 over the three reachable pairs give 4/3; with no triangles,
                // both clustering means are 0 rather than NaN.
                Assert.Equal(4 / 3.0, Value(window, "Mean path length"), 9);
            });
            byte[] pl = File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(denseFile), "Path_Length.bin"));
            Assert.Equal(4 * 4, pl.Length / 8);
            // The missing link 0→1 makes the path from 0 to 1 two hops, while 0→2 is direct.
            Assert.Equal(new[] { 0, 2.0, 1 }, Enumerable.Range(0, 3).Select(i => BitConverter.ToDouble(pl, 8 * i)));
        }
    }
}
