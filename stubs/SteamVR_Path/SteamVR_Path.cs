// Stand-in for SteamVR_Path.exe, the helper that prints SteamVR's install folder (SteamVR is a host
// program): prints the folder named by STEAMVR_PATH, or exits with -2 when there is none.
using System;
using System.IO;

class SteamVR_Path
{
    static int Main()
    {
        string path = Environment.GetEnvironmentVariable("STEAMVR_PATH");
        if (string.IsNullOrEmpty(path) || !Directory.Exists(path)) return -2;
        Console.WriteLine(path);
        return 0;
    }
}
