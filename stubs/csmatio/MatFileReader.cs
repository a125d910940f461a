// Stand-in for the csmatio library (not served by any package registry): a small reader of
// MATLAB level 5 MAT-files, compressed and uncompressed elements, holding only the members that
// the program calls. It reads double, sparse and cell arrays; other classes are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using csmatio.types;

namespace csmatio.types
{
    public class MLArray
    {
        public string Name;
        public int[] Dimensions;
        public MLArray(string name, int[] dims) { Name = name; Dimensions = dims; }
        public int M { get { return Dimensions[0]; } }
        public int N { get { return Dimensions.Length > 1 ? Dimensions.Skip(1).Aggregate(1, (a, b) => a * b) : 1; } }
        /// <summary>Number of elements.</summary>
        public int Size { get { return M * N; } }
        public bool IsSparse { get { return this is MLSparse; } }
        public bool IsCell { get { return this is MLCell; } }
        public bool IsDouble { get { return GetType() == typeof(MLDouble); } }
    }

    public class MLDouble : MLArray
    {
        internal double[] Real; // column-major, as MATLAB stores it
        /// <summary>
        /// The type and attributes arguments are ignored and only a real part is kept, whereas
        /// csmatio's MLDouble also holds an imaginary part for complex arrays.
        /// </summary>
        public MLDouble(string name, int[] dims, int type, int attributes) : base(name, dims) { Real = new double[Size]; }
        /// <summary>The element at row m, column n, both counted from 0.</summary>
        public double GetReal(int m, int n) { return Real[m + n * M]; }
        /// <summary>The values by row: [row][column].</summary>
        public double[][] GetArray()
        {
            double[][] rows = new double[M][];
            for (int i = 0; i < M; i++) {
                rows[i] = new double[N];
                for (int j = 0; j < N; j++)
                    rows[i][j] = Real[i + j * M];
            }
            return rows;
        }
    }

    public class MLSparse : MLDouble
    {
        /// <summary>Row (from 0) of each stored nonzero.</summary>
        public int[] IR = new int[0];
        /// <summary>
        /// Only the row indices are read; column indices and values are not kept, and Real stays
        /// empty because the base is built as 0 by 0, unlike csmatio's MLSparse, which holds all
        /// three.
        /// </summary>
        public MLSparse(string name, int[] dims, int attributes, int nzmax) : base(name, new int[] { 0, 0 }, 0, 0) { Dimensions = dims; }
    }

    public class MLCell : MLArray
    {
        public List<MLArray> Cells = new List<MLArray>();
        public MLCell(string name, int[] dims) : base(name, dims) { }
    }
}

namespace csmatio.io
{
    public class MatFileFilter
    {
        private readonly List<string> names = new List<string>();
        public void AddArrayName(string name) { names.Add(name); }
        internal bool Matches(string name) { return names.Count == 0 || names.Contains(name); }
    }

    public class MatFileReader
    {
        private const int miINT8 = 1, miUINT8 = 2, miINT16 = 3, miUINT16 = 4, miINT32 = 5, miUINT32 = 6,
            miSINGLE = 7, miDOUBLE = 9, miINT64 = 12, miUINT64 = 13, miMATRIX = 14, miCOMPRESSED = 15;
        private const int mxCELL = 1, mxSPARSE = 5;

        /// <summary>The file's arrays in file order.</summary>
        public List<MLArray> Data = new List<MLArray>();

        public MatFileReader(string fileName) : this(fileName, new MatFileFilter()) { }

        public MatFileReader(string fileName, MatFileFilter filter)
        {
            byte[] bytes = File.ReadAllBytes(fileName);
            using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes, 128, bytes.Length - 128))) {
                while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length) {
                    int type = reader.ReadInt32();
                    int size = reader.ReadInt32();
                    byte[] element = reader.ReadBytes(size);
                    if (type != miCOMPRESSED)
                        reader.BaseStream.Position += (8 - size % 8) % 8;
                    else {
                        using (DeflateStream inflate = new DeflateStream(new MemoryStream(element, 2, element.Length - 2), CompressionMode.Decompress))
                        using (MemoryStream plain = new MemoryStream()) {
                            inflate.CopyTo(plain);
                            BinaryReader inner = new BinaryReader(new MemoryStream(plain.ToArray()));
                            type = inner.ReadInt32();
                            size = inner.ReadInt32();
                            element = inner.ReadBytes(size);
                        }
                    }
                    if (type != miMATRIX)
                        continue;
                    MLArray array = ReadMatrix(new BinaryReader(new MemoryStream(element)));
                    if (array != null && filter.Matches(array.Name))
                        Data.Add(array);
                }
            }
        }

        public MLArray GetMLArray(string name)
        {
            return Data.FirstOrDefault(a => a.Name == name);
        }

        private static MLArray ReadMatrix(BinaryReader reader)
        {
            if (reader.BaseStream.Length == 0)
                return null;
            int arrayClass = (int)(ReadNumbers(reader)[0]) & 0xFF;
            int[] dims = ReadNumbers(reader).Select(d => (int)d).ToArray();
            string name = new string(ReadNumbers(reader).Select(c => (char)c).ToArray());
            if (arrayClass == mxCELL) {
                MLCell cell = new MLCell(name, dims);
                for (int i = 0; i < cell.Size; i++) {
                    reader.ReadInt32();
                    cell.Cells.Add(ReadMatrix(new BinaryReader(new MemoryStream(reader.ReadBytes(reader.ReadInt32())))));
                }
                return cell;
            }
            if (arrayClass == mxSPARSE) {
                MLSparse sparse = new MLSparse(name, dims, 0, 0);
                sparse.IR = ReadNumbers(reader).Select(r => (int)r).ToArray();
                return sparse;
            }
            // Character, structure and object arrays come back as a bare MLArray with no contents,
            // and every numeric class from 6 to 15 becomes MLDouble, whereas csmatio builds
            // MLChar, MLStructure and typed classes such as MLUInt8.
            if (arrayClass < 6 || arrayClass > 15)
                return new MLArray(name, dims);
            MLDouble values = new MLDouble(name, dims, 0, 0);
            values.Real = ReadNumbers(reader);
            return values;
        }

        /// <summary>One numeric subelement (normal or small format) as doubles; leaves the reader at the next one.</summary>
        private static double[] ReadNumbers(BinaryReader reader)
        {
            int type = reader.ReadInt32();
            int size;
            bool small = (type >> 16) != 0;
            if (small) {
                size = type >> 16;
                type &= 0xFFFF;
            } else
                size = reader.ReadInt32();
            byte[] data = reader.ReadBytes(size);
            int padded = small ? 4 : (size + 7) / 8 * 8;
            reader.BaseStream.Position += padded - size;
            BinaryReader values = new BinaryReader(new MemoryStream(data));
            int width = type == miINT8 || type == miUINT8 ? 1 : type == miINT16 || type == miUINT16 ? 2 :
                type == miDOUBLE || type == miINT64 || type == miUINT64 ? 8 : 4;
            double[] result = new double[size / width];
            for (int i = 0; i < result.Length; i++) {
                switch (type) {
                    case miINT8: result[i] = values.ReadSByte(); break;
                    case miUINT8: result[i] = values.ReadByte(); break;
                    case miINT16: result[i] = values.ReadInt16(); break;
                    case miUINT16: result[i] = values.ReadUInt16(); break;
                    case miINT32: result[i] = values.ReadInt32(); break;
                    case miUINT32: result[i] = values.ReadUInt32(); break;
                    case miSINGLE: result[i] = values.ReadSingle(); break;
                    case miINT64: result[i] = values.ReadInt64(); break;
                    case miUINT64: result[i] = values.ReadUInt64(); break;
                    default: result[i] = values.ReadDouble(); break;
                }
            }
            return result;
        }
    }
}

namespace csmatio.common { internal class Namespace { } }
namespace csmatio { internal class Namespace { } }
