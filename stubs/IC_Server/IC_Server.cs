// Stand-in for IC_Server.exe, the card reader's server program that TORTALIX_IC starts: it creates
// the block IC_Server_Memory and, when it finds READ there, answers with the serial number of the card
// on the reader. The card is the file named by IC_CARD_FILE (a line "serial <hex>"); with no card file
// there is no answer, and the block keeps READ. The block is made through the kernel32 stand-in, so
// it lasts while this program runs.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

class IC_Server
{
    [DllImport("kernel32.dll")]
    static extern IntPtr CreateFileMapping(IntPtr hFile, uint attributes, uint protect, uint sizeHigh, uint sizeLow, string name);

    [DllImport("kernel32.dll")]
    static extern IntPtr MapViewOfFile(IntPtr mapping, uint access, uint offsetHigh, uint offsetLow, UIntPtr bytes);

    static void Main()
    {
        // INVALID_HANDLE_VALUE, PAGE_READWRITE, FILE_MAP_ALL_ACCESS.
        IntPtr block = MapViewOfFile(CreateFileMapping((IntPtr)(-1), 0, 4, 0, 1024, "IC_Server_Memory"), 0xF001F, 0, 0, UIntPtr.Zero);
        byte[] buffer = new byte[1024];
        while (true)
        {
            Marshal.Copy(block, buffer, 0, buffer.Length);
            string request = Encoding.Default.GetString(buffer, 0, Array.IndexOf(buffer, (byte)0) < 0 ? buffer.Length : Array.IndexOf(buffer, (byte)0));
            string serial = request == "READ" ? CardSerial() : null;
            if (serial != null)
            {
                byte[] answer = Encoding.Default.GetBytes(serial + "\0");
                Marshal.Copy(answer, 0, block, answer.Length);
            }
            Thread.Sleep(100);
        }
    }

    static string CardSerial()
    {
        string file = Environment.GetEnvironmentVariable("IC_CARD_FILE");
        if (string.IsNullOrEmpty(file) || !File.Exists(file)) return null;
        return File.ReadAllLines(file).Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            .Where(w => w.Length == 2 && w[0] == "serial").Select(w => w[1]).FirstOrDefault();
    }
}
