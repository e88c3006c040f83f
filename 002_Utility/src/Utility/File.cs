/*
 * Reports how much disk space a file occupies on Windows. WMI supplies the block size of the
 * file's volume, the Win32 compressed-size call supplies the allocated bytes, and the total is
 * rounded up to whole clusters, optionally scaled to KB, MB or GB.
 */
using System.Runtime.InteropServices;
using System.IO;
using System.Management;

namespace ICON.Utilities
{
    public static class File
    {
        [DllImport("kernel32.dll")]
        [return: MarshalAs(UnmanagedType.U4)]
        static extern uint GetCompressedFileSizeW([In, MarshalAs(UnmanagedType.LPWStr)] string lpFileName,
        [Out, MarshalAs(UnmanagedType.U4)] out uint lpFileSizeHigh);

        static long CalculateSize(string file)
        {
            FileInfo Info = new FileInfo(file);
            uint sizeHigh, clusterSize, result;
            ulong blockSize = 0;

            // The root's backslash is trimmed so that "C:\" matches a DriveLetter of "C:". With no
            // matching volume, blockSize stays 0 and no rounding happens.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT BlockSize, NumberOfBlocks FROM Win32_Volume WHERE DriveLetter = '" + Info.Directory.Root.FullName.Trim("\\".ToCharArray()) + "'");

            foreach (ManagementObject vi in searcher.Get())
            {
                blockSize = ((ulong)vi["BlockSize"]);
                break;
            }
            searcher.Dispose();

            clusterSize = (uint)blockSize;
            result = GetCompressedFileSizeW(file, out sizeHigh);
            // Joins the high and low 32-bit halves into one 64-bit size.
            long size = (long)sizeHigh << 32 | result;
            if (clusterSize > 0)
                size = (size + clusterSize - 1) / clusterSize * clusterSize;

            return size;
        }
        public static long SizeOnDisk(string file)
        {
            return CalculateSize(file);
        }
        public static long SizeOnDisk(string file, SizeType sizeType)
        {
            long size = CalculateSize(file);

            switch (sizeType)
            {
                case SizeType.Bytes:
                    break;
                case SizeType.KiloByte:
                    // Integer division truncates: 8192 bytes give 8, and 1500 bytes give 1.
                    size = size / 1024;
                    break;
                case SizeType.MegaByte:
                    size = size / 1048576;
                    break;
                case SizeType.GigaByte:
                    size = size / 1073741824;
                    break;
            }
            return size;
        }

        public enum SizeType
        {
            Bytes = 1,
            KiloByte = 2,
            MegaByte = 3,
            GigaByte = 4
        }
    }
}
