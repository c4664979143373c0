using System;
using System.Runtime.InteropServices;
using System.Text;
namespace GalbeRio.Runtime
{
    public class RENRITRO_MemoryMap
    {
        const int INVALID_HANDLE_VALUE = -1;
        const int PAGE_READWRITE = 0x04;
        const int FILE_MAP_ALL_ACCESS = 0x0002;
        const int FILE_MAP_WRITE = 0x0002;

        uint max_maplength;//映射内存大小

        [DllImport("Kernel32.dll", EntryPoint = "CreateFileMapping")]
        private static extern IntPtr CreateFileMapping(IntPtr hFile, UInt32 lpAttributes, UInt32 flProtect, UInt32 dwMaximumSizeHigh, UInt32 dwMaximumSizeLow, string lpName);

        [DllImport("Kernel32.dll", EntryPoint = "MapViewOfFile")]
        private static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, UInt32 dwDesiredAccess, UInt32 dwFileOffsetHigh, UInt32 dwFileOffsetLow, UInt32 dwNumberOfBytesToMap);

        IntPtr addr_mapFile = new IntPtr(INVALID_HANDLE_VALUE);

        public struct SharedData
        {
            public int LeftControllerIndex;
            public int RightControllerIndex;
        }
        public RENRITRO_MemoryMap(string MapName, UInt32 MapLength= 1024)
        {
            max_maplength = MapLength;

            var hFile = new IntPtr(INVALID_HANDLE_VALUE);
            IntPtr hMapFile = new IntPtr(INVALID_HANDLE_VALUE);
            // Handle -1 makes the mapping page-file backed and shared by name, so every process
            // using MapName sees the same memory.
            hMapFile = CreateFileMapping(hFile, 0, PAGE_READWRITE, 0, max_maplength, MapName);
            addr_mapFile = MapViewOfFile(hMapFile, FILE_MAP_ALL_ACCESS, 0, 0, 0);
        }
        /// <summary>
        /// 将结构体转换为byte[]
        /// </summary>
        /// <param name="structObj">要转换的结构体</param>
        /// <param name="size">结构体的大小</param>
        /// <returns>转换后的byte[]</returns>
        public static byte[] StructToBytes(Object structObj, int size=0)
        {
            // A size of 0 means use the marshalled size of the object; any other value sets both
            // the buffer and the bytes copied.
            if (size == 0)
            {
                //得到结构体的大小
                size = Marshal.SizeOf(structObj);
            }
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            Marshal.Copy(new byte[size], 0, structPtr, size);
            try
            {
                //将结构体拷到分配好的内存空间
                Marshal.StructureToPtr(structObj, structPtr, false);
                //创建byte数组
                byte[] bytes = new byte[size];
                //从内存空间拷到byte数组
                Marshal.Copy(structPtr, bytes, 0, size);
                //返回byte数组
                return bytes;
            }
            catch (Exception)
            {
                // A marshalling failure returns null, so callers that read Length on the result
                // throw instead.
                return null;
            }
            finally
            {
                //释放内存空间
                Marshal.FreeHGlobal(structPtr);
            }
        }
        /// <summary>
        /// 将数据写入映射内存
        /// </summary>
        /// <param name="data"></param>
        public void Map_Write_SharedData(SharedData data)
        {
            // The shared block always gets 32 bytes, more than the two ints; the bytes after the
            // first eight are zero.
            byte[] bytes = StructToBytes(data, 32);
            // The write is skipped when the bytes do not fit strictly below the mapping size, so
            // nothing is written at exactly max_maplength.
            if(bytes.Length< max_maplength)
            {
                Marshal.Copy(bytes, 0, addr_mapFile, bytes.Length);
            }
        }
        /// <summary>
        /// 将数据写入映射内存
        /// </summary>
        /// <param name="data"></param>
        public void Map_Write(object data, int data_length)
        {
            byte[] bytes = StructToBytes(data, data_length);
            if (bytes.Length < max_maplength)
            {
                Marshal.Copy(bytes, 0, addr_mapFile, bytes.Length);
            }
        }
        /// <summary>
        /// 将数据写入映射内存
        /// </summary>
        /// <param name="data"></param>
        public void Map_Write(string data)
        {
            
            // Text is written in the system ANSI code page, as Map_Read reads it back.
            byte[] bytes = Encoding.Default.GetBytes(data + "\0");
            if (bytes.Length < max_maplength)
            {
                // A terminator is written, so a shorter string ends before the tail of an earlier
                // longer one.
                Marshal.Copy(bytes, 0, addr_mapFile, bytes.Length);
            }
        }

        /// <summary>
        /// 清空数据
        /// </summary>
        public void Map_Clear()
        {
            // Only max_maplength-1 bytes are zeroed, which keeps the length under the strict size
            // check; the last byte is left as it was.
            byte[] bytes = new byte[max_maplength-1];
            if (bytes.Length < max_maplength)
            {
                Marshal.Copy(bytes, 0, addr_mapFile, bytes.Length);
            }
        }
        /// <summary>
        /// 从映射内存读取数据
        /// </summary>
        /// <param name="type">数据类型</param>
        /// <returns></returns>
        public object Map_Read(Type type)
        {
            Object data = Marshal.PtrToStructure(addr_mapFile, type);

            return data;
        }
        private struct String_Byte
        {
            /// <summary>
            /// Reading always takes 1024 bytes, so a mapping smaller than that is read past its
            /// end.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024, ArraySubType = UnmanagedType.Struct)]
            public byte[] data;
        }
        /// <summary>
        /// 从映射内存读取数据
        /// </summary>
        /// <returns></returns>
        public string Map_Read()
        {
            String_Byte data = (String_Byte)Marshal.PtrToStructure(addr_mapFile, typeof(String_Byte));
            
            // Trailing zero bytes are cut from the returned string.
            string value = Encoding.Default.GetString(data.data).TrimEnd('\0');

            return value;
        }

    }
}
