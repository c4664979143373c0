/*
 * Writes the null-terminated command "SHOW" into the start of a named shared-memory mapping that
 * another process must already have created. Main opens and maps the mapping and encodes the
 * command, then Copy writes the bytes into the mapped view.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Runtime_Debugging
{
    class Program
    {
        private const int FILE_MAP_ALL_ACCESS = 0x0002;
        private const int FILE_MAP_WRITE = 0x0002;
        [DllImport("Kernel32.dll")]
        private static extern IntPtr OpenFileMapping(uint dwDesiredAccess, int bInheritHandle, string lpName);
        [DllImport("Kernel32.dll")]
        private static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, uint dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow, uint dwNumberOfBytesToMap);
        public static IntPtr handle_Debugging = IntPtr.Zero;
        /// <summary>
        /// Size limit for the command: the encoded bytes must be fewer than this.
        /// </summary>
        public static UInt32 mapLength = 1024;
        public static IntPtr addr_Debugging;
        static void Main(string[] args)
        {
            handle_Debugging = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "RENRITRO_Debugging");
            // A byte count of zero maps the view from offset zero to the end of the mapping.
            addr_Debugging = MapViewOfFile(handle_Debugging, FILE_MAP_ALL_ACCESS, 0, 0, 0);


            // A zero handle means no mapping named "RENRITRO_Debugging" could be opened, which is
            // taken to mean the companion is not running.
            if (handle_Debugging == IntPtr.Zero)
            {
                Console.WriteLine("Unable to detect GalbeRio");
                Console.ReadLine();
                return;
            }

            // The trailing "\0" marks where the command ends for whoever reads the shared memory.
            string line = "SHOW" + "\0";
            byte[] byteSrc = Encoding.Default.GetBytes(line);

            // "SHOW\0" is all ASCII and encodes to 5 bytes, well under 1024; longer input is
            // silently skipped.
            if (byteSrc.Length < mapLength)
            {
                Copy(byteSrc, addr_Debugging);
            }
        }

        /// <summary>
        /// dst must point to at least byteSrc.Length writable bytes.
        /// </summary>
        public static unsafe void Copy(byte[] byteSrc, IntPtr dst)
        {
            // Pinning stops the garbage collector from moving the array while raw pointers into it
            // are in use.
            fixed (byte* pSrc = byteSrc)
            {
                byte* pDst = (byte*)dst;
                byte* ps = pSrc;
                for (int i = 0; i < byteSrc.Length; i++)
                {
                    *pDst = *ps;
                    pDst++;
                    ps++;
                }
            }
        }

    }
}
