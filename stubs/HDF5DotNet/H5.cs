// Stand-in for the HDF5DotNet wrapper (Windows-only, served by no registry): the members that the
// program calls, with that library's names, handed on to Debian's HDF5 library (libhdf5-103-1,
// HDF5 1.10) through P/Invoke.
using System;
using System.Runtime.InteropServices;

namespace HDF5DotNet
{
    /// <summary>
    /// H5Fclose's status is not checked here, so a failed close goes unnoticed, whereas
    /// HDF5DotNet's H5F.close throws on a negative status; H5D.close and H5S.close below drop
    /// theirs the same way.
    /// </summary>
    internal static class Native
    {
        private const string Library = "libhdf5_serial.so.103";

        [DllImport(Library)] internal static extern int H5Fis_hdf5(string name);
        [DllImport(Library)] internal static extern long H5Fopen(string name, uint flags, long fapl);
        [DllImport(Library)] internal static extern int H5Fclose(long file);
        [DllImport(Library)] internal static extern long H5Dopen2(long location, string name, long dapl);
        [DllImport(Library)] internal static extern int H5Dclose(long dataset);
        [DllImport(Library)] internal static extern long H5Dget_type(long dataset);
        [DllImport(Library)] internal static extern long H5Dget_space(long dataset);
        [DllImport(Library)] internal static extern int H5Dread(long dataset, long memType, long memSpace, long fileSpace, long xfer, IntPtr buffer);
        [DllImport(Library)] internal static extern int H5Sget_simple_extent_ndims(long space);
        [DllImport(Library)] internal static extern int H5Sget_simple_extent_dims(long space, ulong[] dims, ulong[] maxDims);
        [DllImport(Library)] internal static extern int H5Sclose(long space);
        [DllImport(Library)] internal static extern long H5Tcreate(int typeClass, UIntPtr size);
        [DllImport(Library)] internal static extern long H5Tcopy(long type);
        [DllImport(Library)] internal static extern int H5Tinsert(long type, string name, UIntPtr offset, long member);
        [DllImport(Library)] internal static extern int H5Tget_member_index(long type, string name);
        [DllImport(Library)] internal static extern long H5Tget_member_type(long type, uint index);
        [DllImport(Library)] internal static extern long H5Tget_native_type(long type, int direction);
        [DllImport(Library)] internal static extern int H5Tset_size(long type, UIntPtr size);

        internal static long Check(long id)
        {
            if (id < 0)
                throw new H5Exception("HDF5 call failed");
            return id;
        }
    }

    public class H5Exception : Exception
    {
        public H5Exception(string message) : base(message) { }
    }

    public class H5Id
    {
        internal readonly long Id;
        internal H5Id(long id) { Id = Native.Check(id); }
    }

    public class H5FileId : H5Id { internal H5FileId(long id) : base(id) { } }
    public class H5DataSetId : H5Id { internal H5DataSetId(long id) : base(id) { } }
    public class H5DataSpaceId : H5Id { internal H5DataSpaceId(long id) : base(id) { } }
    public class H5DataTypeId : H5Id { internal H5DataTypeId(long id) : base(id) { } }

    /// <summary>The array that a read fills.</summary>
    public class H5Array<T>
    {
        internal readonly T[] Data;
        public H5Array(T[] data) { Data = data; }
    }

    public static class H5F
    {
        public enum OpenMode : uint { ACC_RDONLY = 0 }

        public static bool is_hdf5(string filename) { return Native.H5Fis_hdf5(filename) > 0; }
        public static H5FileId open(string filename, OpenMode mode) { return new H5FileId(Native.H5Fopen(filename, (uint)mode, 0)); }
        public static void close(H5FileId file) { Native.H5Fclose(file.Id); }
    }

    public static class H5D
    {
        public static H5DataSetId open(H5FileId file, string name) { return new H5DataSetId(Native.H5Dopen2(file.Id, name, 0)); }
        public static void close(H5DataSetId dataset) { Native.H5Dclose(dataset.Id); }
        public static H5DataTypeId getType(H5DataSetId dataset) { return new H5DataTypeId(Native.H5Dget_type(dataset.Id)); }
        public static H5DataSpaceId getSpace(H5DataSetId dataset) { return new H5DataSpaceId(Native.H5Dget_space(dataset.Id)); }

        /// <summary>Reads the whole dataset, converted to the memory type, into the array.</summary>
        public static void read<T>(H5DataSetId dataset, H5DataTypeId memType, H5Array<T> buffer)
        {
            GCHandle pinned = GCHandle.Alloc(buffer.Data, GCHandleType.Pinned);
            try {
                Native.Check(Native.H5Dread(dataset.Id, memType.Id, 0, 0, 0, pinned.AddrOfPinnedObject()));
            } finally {
                pinned.Free();
            }
        }
    }

    public static class H5S
    {
        public static long[] getSimpleExtentDims(H5DataSpaceId space)
        {
            ulong[] dims = new ulong[Native.Check(Native.H5Sget_simple_extent_ndims(space.Id))];
            Native.Check(Native.H5Sget_simple_extent_dims(space.Id, dims, null));
            return Array.ConvertAll(dims, d => (long)d);
        }

        public static void close(H5DataSpaceId space) { Native.H5Sclose(space.Id); }
    }

    public static class H5T
    {
        public enum CreateClass { COMPOUND = 6 }
        public enum Direction { DEFAULT = 0 }

        public static H5DataTypeId create(CreateClass typeClass, int size) { return new H5DataTypeId(Native.H5Tcreate((int)typeClass, (UIntPtr)size)); }
        public static H5DataTypeId copy(H5DataTypeId type) { return new H5DataTypeId(Native.H5Tcopy(type.Id)); }
        public static void insert(H5DataTypeId type, string name, int offset, H5DataTypeId member) { Native.Check(Native.H5Tinsert(type.Id, name, (UIntPtr)offset, member.Id)); }
        public static int getMemberIndex(H5DataTypeId type, string name) { return (int)Native.Check(Native.H5Tget_member_index(type.Id, name)); }
        public static H5DataTypeId getMemberType(H5DataTypeId type, int index) { return new H5DataTypeId(Native.H5Tget_member_type(type.Id, (uint)index)); }
        public static H5DataTypeId getNativeType(H5DataTypeId type, Direction direction) { return new H5DataTypeId(Native.H5Tget_native_type(type.Id, (int)direction)); }
        public static void setSize(H5DataTypeId type, int size) { Native.Check(Native.H5Tset_size(type.Id, (UIntPtr)size)); }
    }
}
