// Stand-in for the HDF5DotNet wrapper (Windows-only, served by no registry): the members that the
// program calls, handed on to Debian's HDF5 library (libhdf5-103-1) through P/Invoke.
using System.Runtime.InteropServices;

namespace HDF5DotNet
{
    internal static class Native
    {
        internal const string Library = "libhdf5_serial.so.103";

        [DllImport(Library)] internal static extern int H5Fis_hdf5(string name);
    }

    public static class H5F
    {
        public static bool is_hdf5(string filename)
        {
            return Native.H5Fis_hdf5(filename) > 0;
        }
    }
}
