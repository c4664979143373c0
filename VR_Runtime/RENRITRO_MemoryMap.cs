/*
 * Wraps one named Win32 file mapping backed by the paging file and copies raw bytes in and out of
 * the start of its view. The constructor creates or opens the section and maps it. StructToBytes
 * and ByteToStruct convert between marshaled structs and byte arrays. Each Map_Write overload
 * copies its byte form into the view only when it is no longer than the section length given at
 * construction.
 */
using System;
using System.Runtime.InteropServices;

namespace VR_Runtime
{
    public class RENRITRO_MemoryMap
    {
        //0xFFFFFFFFFFFFFFFF
        private const Int32 INVALID_HANDLE_VALUE = -1;
        //页面保护与内存映象文件有关
        private const Int32 PAGE_READWRITE = 0x4;
        //定义共享内存的权限
        private const Int32 FILE_MAP_ALL_ACCESS = 0x2;
        private const Int32 FILE_MAP_WRITE = 0x2;
        //声明读写内存映像文件的函数
        [DllImport("Kernel32.dll", EntryPoint = "CreateFileMapping")]
        private static extern IntPtr CreateFileMapping(IntPtr hFile, uint lpAttributes, uint flProtect, uint dwMaximumSizeHigh, uint dwMaximumSizeLow, string lpName);

        [DllImport("Kernel32.dll", EntryPoint = "MapViewOfFile")]
        private static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, uint dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow, uint dwNumberOfBytesToMap);

        /// <summary>
        /// The byte size of the section and the limit every Map_Write checks; Map_Read also returns
        /// an array of this length.
        /// </summary>
        private uint max_maplength;
        public IntPtr addr_mapFile = new IntPtr(INVALID_HANDLE_VALUE);

        public RENRITRO_MemoryMap(string MapName, uint MapLength = 1024)
        {
            max_maplength = MapLength;
            IntPtr hfile = new IntPtr(INVALID_HANDLE_VALUE);
            IntPtr hmap = new IntPtr(INVALID_HANDLE_VALUE);
            // A file handle of -1 backs the section with the paging file; another process that
            // opens the same name shares the same memory.
            hmap = CreateFileMapping(hfile, 0, PAGE_READWRITE, 0, max_maplength, MapName);
            // A byte count of 0 maps the whole section; the access value 0x2 is the same as
            // FILE_MAP_WRITE above.
            addr_mapFile = MapViewOfFile(hmap, FILE_MAP_ALL_ACCESS, 0, 0, 0);
        }

        /// <summary>
        /// Pack 1 with Size 32 places the two ints at offsets 0 and 4 and pads the struct to 32
        /// bytes, matching the 32 passed in Map_Write_SharedData.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 32)]
        public struct SharedData
        {
            public Int32 LeftControllerIndex;
            public Int32 RightControllerIndex;
        }

        /// <summary>
        /// With size 0 the object's marshaled size is used, for example 80 bytes for MainThread's
        /// VR_DATA. On a marshaling exception it prints to the console and returns null; the
        /// unmanaged buffer is freed in every case.
        /// </summary>
        public static byte[] StructToBytes(Object structObj, int size = 0)
        {
            if(size == 0)
                size = Marshal.SizeOf(structObj);

            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(structObj, buffer, false);
                byte[] bytes = new byte[size];
                Marshal.Copy(buffer, bytes, 0, size);
                return bytes;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return null;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Returns null when the array is shorter than the struct's marshaled size; any extra bytes
        /// are ignored.
        /// </summary>
        public static Object ByteToStruct(byte[] bytes, Type type)
        {
            int size = Marshal.SizeOf(type);
            if (size > bytes.Length)
                return null;

            IntPtr buffer = Marshal.AllocHGlobal(size);
            Marshal.Copy(bytes, 0, buffer, size);
            Object obj = Marshal.PtrToStructure(buffer, type);
            Marshal.FreeHGlobal(buffer);
            return obj;
        }

        public unsafe void Map_Write_SharedData(SharedData data)
        {
            byte[] sendByte = StructToBytes(data, 32);
            // A payload longer than MapLength is dropped; one exactly MapLength bytes long fits.
            if (sendByte.Length <= max_maplength)
            {
                Copy(sendByte, addr_mapFile);
            }
        }

        public unsafe void Map_Write(string data)
        {
            // Encoding.Default is the system ANSI code page. A terminator is added, so a shorter
            // string ends before the tail of the previous content.
            byte[] sendByte = System.Text.Encoding.Default.GetBytes(data + "\0");
            if (sendByte.Length <= max_maplength)
            {
                Copy(sendByte, addr_mapFile);
            }
        }

        /// <summary>
        /// Copies from offset 0, so bytes after data.Length keep whatever an earlier, longer write
        /// left there.
        /// </summary>
        public unsafe void Map_Write(byte[] data)
        {
            if (data.Length <= max_maplength)
            {
                Copy(data, addr_mapFile);
            }
        }

        public unsafe void Map_Write(object data, int data_length)
        {
            byte[] sendByte = StructToBytes(data, data_length);
            if (sendByte.Length <= max_maplength)
            {
                Copy(sendByte, addr_mapFile);
            }
        }

        public byte[] Map_Read()
        {
            // Reads at most MapLength bytes and stops early after the first zero byte, which is
            // copied too.
            byte[] buffer = new byte[max_maplength];
            // Because copying stops at a zero byte, a binary record such as VR_DATA with VR_INIT
            // false comes back cut after its first byte; Map_Read(Type) reads a whole struct
            // instead.
            byteCopy(buffer, addr_mapFile);
            return buffer;
        }

        public object Map_Read(Type type)
        {
            // Reads the type's marshaled size straight from the start of the view.
            return Marshal.PtrToStructure(addr_mapFile, type);
        }

        /// <summary>
        /// Copies the whole array to dst byte by byte; only the Map_Write callers compare its
        /// length against the section size.
        /// </summary>
        private unsafe void Copy(byte[] byteSrc, IntPtr dst)
        {
            fixed (byte* pby = byteSrc)
            {
                byte* p = (byte*)dst.ToPointer();
                byte* pbysrc = pby;
                for (int i = 0; i < byteSrc.Length; i++)
                {
                    *p = *pbysrc;
                    p++;
                    pbysrc++;
                }
            }
        }

        private unsafe void byteCopy(byte[] dst, IntPtr src)
        {
            fixed (byte* pby = dst)
            {
                byte* p = pby;
                byte* pbysrc = (byte*)src.ToPointer();
                byte* pend = pby + dst.Length;
                byte bychar;

                do
                {
                    *p++ = bychar = *pbysrc++;
                }
                while (bychar != 0 && p < pend);
            }
        }
    }
}
