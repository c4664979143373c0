// Stand-in for IC_Server.exe, the card reader's server program that 008_TORTALIX starts: it creates
// the block IC_Server_Memory and, when it finds READ there, answers with the serial number of the card
// on the reader. The card is the file named by IC_CARD_FILE (a line "serial <hex>"); with no card file
// there is no answer, and the block keeps READ. The block is /dev/shm/IC_Server_Memory, where the
// kernel32 stand-in opens it.
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Text;
using System.Threading;

class IC_Server
{
    static void Main()
    {
        var file = new FileStream("/dev/shm/IC_Server_Memory", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
        if (file.Length < 1024) file.SetLength(1024);
        MemoryMappedViewAccessor block = MemoryMappedFile.CreateFromFile(file, null, 0, MemoryMappedFileAccess.ReadWrite, HandleInheritability.None, true).CreateViewAccessor();
        byte[] buffer = new byte[1024];
        while (true)
        {
            block.ReadArray(0, buffer, 0, buffer.Length);
            string request = Encoding.Default.GetString(buffer, 0, Array.IndexOf(buffer, (byte)0) < 0 ? buffer.Length : Array.IndexOf(buffer, (byte)0));
            string serial = request == "READ" ? CardSerial() : null;
            if (serial != null)
            {
                byte[] answer = Encoding.Default.GetBytes(serial + "\0");
                block.WriteArray(0, answer, 0, answer.Length);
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
