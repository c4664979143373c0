// Stand-in for explorer.exe as the Steam client's steam:// handler (the Steam client is a host
// program): it records each address it is asked to open, a line each, in the file named by
// EXPLORER_LOG, and prints it.
using System;
using System.IO;

class explorer
{
    static void Main(string[] args)
    {
        string address = string.Join(" ", args);
        string log = Environment.GetEnvironmentVariable("EXPLORER_LOG");
        if (!string.IsNullOrEmpty(log)) File.AppendAllText(log, address + Environment.NewLine);
        Console.WriteLine(address);
    }
}
