using System;

namespace ToolConnect
{
    /// <summary>
    /// Colour maps for the connectivity pictures. Each map returns int[length, 4] of alpha, red,
    /// green and blue (0-255), low end first; GetColour and GetColour2 return red, green and blue in
    /// 0..1 for a value between min and max, on the inhibitory and the excitatory scale.
    /// </summary>
    public class ColorMap
    {
        private readonly int length;
        private readonly int alpha;

        public ColorMap() : this(256, 255) { }

        public ColorMap(int length, int alpha)
        {
            this.length = length;
            this.alpha = alpha;
        }

        private int[,] Build(Func<double, double> red, Func<double, double> green, Func<double, double> blue)
        {
            int[,] map = new int[length, 4];
            for (int i = 0; i < length; i++) {
                double t = length > 1 ? (double)i / (length - 1) : 0;
                map[i, 0] = alpha;
                map[i, 1] = (int)Math.Round(255 * red(t));
                map[i, 2] = (int)Math.Round(255 * green(t));
                map[i, 3] = (int)Math.Round(255 * blue(t));
            }
            return map;
        }

        public int[,] Spring() { return Build(t => 1, t => t, t => 1 - t); }
        public int[,] Summer() { return Build(t => t, t => 0.5 + t / 2, t => 0.4); }
        public int[,] Autumn() { return Build(t => 1, t => t, t => 0); }
        public int[,] Winter() { return Build(t => 0, t => t, t => 1 - t / 2); }
        public int[,] Cool() { return Build(t => t, t => 1 - t, t => 1); }

        /// <summary>Blue, cyan, green, yellow, red from min to max.</summary>
        public double[] GetColour(double v, double min, double max)
        {
            double[] c = { 1, 1, 1 };
            v = Math.Max(min, Math.Min(max, v));
            double dv = max - min;
            if (v < min + 0.25 * dv) {
                c[0] = 0;
                c[1] = 4 * (v - min) / dv;
            } else if (v < min + 0.5 * dv) {
                c[0] = 0;
                c[2] = 1 + 4 * (min + 0.25 * dv - v) / dv;
            } else if (v < min + 0.75 * dv) {
                c[0] = 4 * (v - min - 0.5 * dv) / dv;
                c[2] = 0;
            } else {
                c[1] = 1 + 4 * (min + 0.75 * dv - v) / dv;
                c[2] = 0;
            }
            return c;
        }

        /// <summary>Dark red, red, orange, yellow from min to max.</summary>
        public double[] GetColour2(double v, double min, double max)
        {
            double t = (Math.Max(min, Math.Min(max, v)) - min) / (max - min);
            return new[] { 0.5 + Math.Min(1, 2 * t) / 2, Math.Max(0, 2 * t - 1), 0 };
        }
    }
}
