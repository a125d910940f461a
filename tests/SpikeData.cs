using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ToolConnect.Tests
{
    /// <summary>Makes folders of spike files in the program's layout and formats.</summary>
    public static class SpikeData
    {
        /// <summary>A new empty folder for one test.</summary>
        public static string NewRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), "toolconnect-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            return root;
        }

        /// <summary>
        /// Writes one spike file per electrode into folder: Int32 samples, Int32 spikes, the 1-based
        /// sample indices and a trailing 0; binary or one value per line.
        /// </summary>
        public static void Write(string folder, IDictionary<int, int[]> trains, int samples, bool binary, string prefix = "spikes_")
        {
            Directory.CreateDirectory(folder);
            foreach (var train in trains) {
                int[] values = new[] { samples, train.Value.Length }.Concat(train.Value).Concat(new[] { 0 }).ToArray();
                string name = Path.Combine(folder, prefix + train.Key + (binary ? ".bin" : ".txt"));
                if (binary)
                    using (BinaryWriter writer = new BinaryWriter(File.Create(name)))
                        foreach (int v in values) writer.Write(v);
                else
                    File.WriteAllLines(name, values.Select(v => v.ToString()));
            }
        }

        /// <summary>The values of a spike file written in either format.</summary>
        public static int[] Read(string file)
        {
            if (file.EndsWith(".txt"))
                return File.ReadAllLines(file).Where(l => l.Trim() != "").Select(int.Parse).ToArray();
            byte[] bytes = File.ReadAllBytes(file);
            return Enumerable.Range(0, bytes.Length / 4).Select(i => BitConverter.ToInt32(bytes, 4 * i)).ToArray();
        }

        /// <summary>The 60 electrode names of the MCS 8x8 layout without its corners.</summary>
        public static int[] Mcs60()
        {
            return (from col in Enumerable.Range(1, 8) from row in Enumerable.Range(1, 8)
                    where !((col == 1 || col == 8) && (row == 1 || row == 8))
                    select col * 10 + row).ToArray();
        }

        /// <summary>Empty trains (a few spikes each) for the given electrodes.</summary>
        public static Dictionary<int, int[]> Few(IEnumerable<int> electrodes)
        {
            return electrodes.ToDictionary(e => e, e => new[] { 10, 20 + e });
        }
    }
}
