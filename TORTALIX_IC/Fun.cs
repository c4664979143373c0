/*
 * Lets a host start a card-reading server process and poll it for a result through a named
 * shared-memory section. IC_Server_Open launches IC_Server.exe from the working directory, then
 * tries to open and map the section named IC_Server_Memory and records the outcome in a static
 * flag. IC_Server_Read retries that opening whenever the flag is false. Each read writes "READ"
 * plus a NUL at the start of the view, waits one second, and copies bytes back up to the first
 * NUL. All state is static, so every Fun instance shares one mapping.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.IO;

using System.Diagnostics;



namespace TORTALIX
{
    public class Fun
    {


        private const int INVALID_HANDLE_VALUE = -1;
        private const int PAGE_READWRITE = 0x04; 
        private const int FILE_MAP_ALL_ACCESS = 0x0002;
        private const int FILE_MAP_WRITE = 0x0002;

        /// <summary>
        /// Set by IC_Server_Open and by the fallback branch of IC_Server_Read. addr_Control is the
        /// base address that Copy writes to and byteCopy reads from.
        /// </summary>
        private static IntPtr handle_Control = IntPtr.Zero;
        private static IntPtr addr_Control;
        /// <summary>
        /// Limits both directions: the command is written only when its byte length is below this,
        /// and byteCopy never reads past this many bytes.
        /// </summary>
        private static uint mapLength = 1024;

        /// <summary>
        /// When false, IC_Server_Read tries to open the mapping again instead of using
        /// addr_Control.
        /// </summary>
        private static bool IC_Server_Memory_Open = false;

        [DllImport("Kernel32.dll")] //声明要使用的DLL  
        private static extern IntPtr OpenFileMapping(uint dwDesiredAccess, Int32 bInheritHandle, string lpName);

        [DllImport("Kernel32.dll")] //声明要使用的DLL  
        private static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, uint dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow, uint dwNumberOfBytesToMap);

        /// <summary>
        /// The input array is ignored and 0 is returned whether or not the mapping opened.
        /// Task.Delay(0) is already complete, so the work runs synchronously on the caller's
        /// thread.
        /// </summary>
        public async Task<object> Interface_IC_Server_Open_Fun(object[] input)
        {
            await Task.Delay(0);
            IC_Server_Open();
            return 0;
        }

        /// <summary>
        /// Returns the server's reply, an empty string when the view still held "READ", or "0" on
        /// failure. The call blocks for about one second because of the wait inside the read.
        /// </summary>
        public async Task<object> Interface_Read_IC_Card_Fun(object[] input)
        {
            await Task.Delay(0);
            return IC_Server_Read();
        }


        private static void IC_Server_Open()
        {
            // The process is started without waiting for it. If it has not created the section
            // yet, the open below fails and the flag stays false until a later read retries.
            Process.Start(Directory.GetCurrentDirectory() + @"\IC_Server.exe");

            handle_Control = OpenFileMapping(FILE_MAP_WRITE, 0, "IC_Server_Memory");
            addr_Control = MapViewOfFile(handle_Control, FILE_MAP_WRITE, 0, 0, 0);

            // Success is judged only by the mapping handle.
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
                    
                    // "READ\0" encodes to 5 bytes, which is below 1024, so it is written over the
                    // first 5 bytes of the view.
                    Byte[] byteWrite = Encoding.Default.GetBytes("READ" + "\0");
                    if (byteWrite.Length < mapLength) Copy(byteWrite, addr_Control);
                    // Gives the server a second to replace the command with its reply before the
                    // view is read back.
                    Thread.Sleep(1000);

                    Byte[] readArray = new Byte[100];
                    byteCopy(readArray, addr_Control);

                    string reply = Encoding.Default.GetString(readArray, 0, readArray.Length);
                    // If the view still reads "READ", the server has not answered and the empty
                    // string is returned. A reply such as "12AB\0" becomes "12AB" once the
                    // trailing NULs of the 100-byte buffer are trimmed.
                    if (reply.TrimEnd('\0') != "READ") read_buf = reply.TrimEnd('\0');
                }
                catch
                {
                    // "0" is the failure value on both the exception path and the unopened-mapping
                    // path.
                    return "0";
                }
                return read_buf;
            }
            else
            {
                // Opens and maps the section on demand, so reads can succeed even when the server
                // was started elsewhere or after IC_Server_Open ran.
                handle_Control = OpenFileMapping(FILE_MAP_WRITE, 0, "IC_Server_Memory");
                addr_Control = MapViewOfFile(handle_Control, FILE_MAP_WRITE, 0, 0, 0);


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
        /// Writes every byte of byteSrc starting at dst with no bound of its own. The caller's
        /// check against mapLength is what keeps the write inside the view.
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
        /// Copies from the view into dst until a NUL, the end of dst, or mapLength bytes, whichever
        /// comes first. Bytes after the stop point keep their zero values.
        /// </summary>
        private static unsafe void byteCopy(byte[] dst, IntPtr src)
        {
            fixed (byte* pDst = dst)
            {
                byte* dst_ptr = pDst;
                byte* src_ptr = (byte*)src;
                for (int i = 0; i < dst.Length && i < mapLength; i++)
                {
                    // The NUL is stored before the loop breaks, so for "AB\0" three bytes are
                    // copied.
                    if ((*dst_ptr++ = *src_ptr++) == '\0') break;
                }
            }
        }



    }
}
