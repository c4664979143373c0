/*
 * A console driver talks to IC_Server.exe through the shared-memory section named
 * IC_Server_Memory. Main sends each input line either to IC_Server_Open or to IC_Server_Read.
 * Those methods share the static handle, the view address and the open flag, and the read path
 * reopens the mapping whenever the flag is false. A read writes "READ\0" into the view, sleeps one
 * second and copies the reply back with byteCopy. An empty printed line means the view still held
 * the command or an empty string; "0" means the mapping or the exchange failed.
 */
using System;

using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;

namespace TORTALIX
{
    class Program
    {
       
        private const int INVALID_HANDLE_VALUE = -1;
        private const int PAGE_READWRITE = 0x04;
        private const int FILE_MAP_ALL_ACCESS = 0x0002;
        private const int FILE_MAP_WRITE = 0x0002;

        /// <summary>
        /// Written by IC_Server_Open and by the fallback branch of IC_Server_Read. The view address
        /// is what both Copy and byteCopy use as their base pointer.
        /// </summary>
        private static IntPtr handle_Control = IntPtr.Zero;
        private static IntPtr addr_Control;
        /// <summary>
        /// Upper limit for the command length written and for the number of bytes byteCopy reads
        /// back.
        /// </summary>
        private static uint mapLength = 1024;

        /// <summary>
        /// Decides whether IC_Server_Read uses the current view or first tries to open the mapping
        /// again.
        /// </summary>
        private static bool IC_Server_Memory_Open = false;

        [DllImport("Kernel32.dll")] //声明要使用的DLL  
        private static extern IntPtr OpenFileMapping(uint dwDesiredAccess, Int32 bInheritHandle, string lpName);

        [DllImport("Kernel32.dll")] //声明要使用的DLL  
        private static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, uint dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow, uint dwNumberOfBytesToMap);
     
        /// <summary>
        /// Typing "1" performs a read and prints the result, and any other line starts
        /// IC_Server.exe and opens the mapping. The loop ends when standard input does.
        /// </summary>
        static void Main(string[] args)
        {
            while (true) //循环读取
            {
                string line = Console.ReadLine();
                // ReadLine returns null at end of input, which ends the program.
                if (line == null) return;
                if (line == "1")
                {
                    // Blocks about one second per read because of the wait inside IC_Server_Read.
                    Console.WriteLine(IC_Server_Read());
                }
                else
                {
                    // Each non-"1" line starts another IC_Server.exe process and reopens the
                    // mapping.
                    IC_Server_Open();
                }
            }
        }

        private static void IC_Server_Open()
        {
            // Started without waiting, so the section may not exist yet when the open below runs.
            // A later read then retries the open.
            Process.Start(Directory.GetCurrentDirectory() + @"\IC_Server.exe");

            handle_Control = OpenFileMapping(FILE_MAP_WRITE, 0, "IC_Server_Memory");
            addr_Control = MapViewOfFile(handle_Control, FILE_MAP_WRITE, 0, 0, 0);

            // Only the mapping handle decides success; the view address is not checked.
            if (handle_Control == IntPtr.Zero) IC_Server_Memory_Open = false;
            else IC_Server_Memory_Open = true;

        
            

        }

        private static string IC_Server_Read()
        {
            string read_buf = "";

            if (IC_Server_Memory_Open == true) //读取NIC共享内存
            {
                try
                {
                    
                    // The five bytes of "READ\0" fit below mapLength, so they overwrite the start
                    // of the view.
                    Byte[] byteWrite = Encoding.Default.GetBytes("READ" + "\0");
                    if (byteWrite.Length < mapLength) Copy(byteWrite, addr_Control);
                    // Leaves time for the server to overwrite the command with its answer.
                    Thread.Sleep(1000);

                    Byte[] readArray = new Byte[100];
                    byteCopy(readArray, addr_Control);

                    string reply = Encoding.Default.GetString(readArray, 0, readArray.Length);
                    // A buffer still reading "READ" means no answer, and the empty string is
                    // returned. Otherwise the text up to the trailing NULs is returned.
                    if (reply.TrimEnd('\0') != "READ") read_buf = reply.TrimEnd('\0');
                }
                catch
                {
                    return "0";
                }
                return read_buf;
            }
            else
            {
                // Opens the mapping on demand, so a read works once the server has created the
                // section, even if IC_Server_Open ran too early.
                handle_Control = OpenFileMapping(FILE_MAP_WRITE, 0, "IC_Server_Memory");
                addr_Control = MapViewOfFile(handle_Control, FILE_MAP_WRITE, 0, 0, 0);


                // Without a handle there is nothing to exchange, so "0" is returned at once.
                if (handle_Control == IntPtr.Zero)
                {
                    IC_Server_Memory_Open = false;
                    return "0";
                }
                else
                {
                    IC_Server_Memory_Open = true;

                    try
                    {
                        
                        Byte[] byteWrite = Encoding.Default.GetBytes("READ" + "\0");
                        if (byteWrite.Length < mapLength) Copy(byteWrite, addr_Control);
                        Thread.Sleep(1000);

                        Byte[] readArray = new Byte[100];
                        byteCopy(readArray, addr_Control);
                        string reply = Encoding.Default.GetString(readArray, 0, readArray.Length);
                        if (reply.TrimEnd('\0') != "READ") read_buf = reply.TrimEnd('\0');
                    }
                    catch
                    {
                        return "0";
                    }

                    return read_buf;

                }
            }

        }

        /// <summary>
        /// Copies all of byteSrc to dst one byte at a time. The caller's length check against
        /// mapLength is the only bound on the write.
        /// </summary>
        private static unsafe void Copy(byte[] byteSrc, IntPtr dst)
        {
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

        /// <summary>
        /// Reads from the view into dst, stopping after a NUL, at dst.Length, or at mapLength. With
        /// a 100-byte buffer at most 100 bytes are copied.
        /// </summary>
        private static unsafe void byteCopy(byte[] dst, IntPtr src)
        {
            fixed (byte* pDst = dst)
            {
                byte* dst_ptr = pDst;
                byte* src_ptr = (byte*)src;
                for (int i = 0; i < dst.Length && i < mapLength; i++)
                {
                    // The assignment copies the byte first, so the terminating NUL lands in dst
                    // before the break.
                    if ((*dst_ptr++ = *src_ptr++) == '\0') break;
                }
            }
        }

    }

}
