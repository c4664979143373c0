// Stand-in for IsSteamVRInstalled.exe, the helper that tells whether SteamVR is installed (SteamVR is a
// host program): prints 1 when the folder named by STEAMVR_PATH exists, else 0.
using System;
using System.IO;

class IsSteamVRInstalled
{
    static void Main()
    {
        string path = Environment.GetEnvironmentVariable("STEAMVR_PATH");
        Console.WriteLine(!string.IsNullOrEmpty(path) && Directory.Exists(path) ? "1" : "0");
    }
}
