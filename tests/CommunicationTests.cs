using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace VRWalker.Tests
{
    [Collection("working folder")]
    public class CommunicationTests
    {
        const string Fun = "Communication.Fun";

        static string ReadUntil(Process p, string start)
        {
            string line;
            while ((line = p.StandardOutput.ReadLine()) != null)
                if (line.StartsWith(start)) return line;
            return null;
        }

        /// <summary>A working folder whose Config.xml names a free port on this machine.</summary>
        static string ConfigFolder()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string dir = Host.TempDir();
            File.WriteAllText(Path.Combine(dir, "Config.xml"),
                "<config><LocalHost_ip Value=\"127.0.0.1\"/><NextHost_ip Value=\"127.0.0.1\"/><PORT Value=\"" + port + "\"/></config>");
            return dir;
        }

        [Fact]
        public void Host_server_and_console_client_exchange_states()
        {
            // No role yet: the host's change of state is refused with -2.
            Assert.Equal(-2, Host.Call(Fun, "Communication", "Interface_Change_State", "early"));

            string dir = ConfigFolder();
            Directory.SetCurrentDirectory(dir);

            Assert.Equal("Server", Host.Call(Fun, "Communication", "Interface_Server_Open", 0).ToString());
            // A server with no peer yet answers 1.
            Assert.Equal(1, Host.Call(Fun, "Communication", "Interface_Change_State", "early"));

            Process console = Host.Start("Communication.exe", "", dir);
            var guard = new Timer(_ => console.Kill(), null, 30000, Timeout.Infinite);
            try
            {
                console.StandardInput.WriteLine("1");
                Assert.Equal("This PC is Client", ReadUntil(console, "This PC is"));
                console.StandardInput.WriteLine("2");
                ReadUntil(console, "Please input state:");
                console.StandardInput.WriteLine("from-console");
                Assert.Equal("This PC State:   from-console", ReadUntil(console, "This PC State:"));
                Thread.Sleep(500);
                Assert.Equal("from-console", Host.Call(Fun, "Communication", "Interface_Get_Next_State"));

                Assert.Equal(0, Host.Call(Fun, "Communication", "Interface_Change_State", "from-host"));
                Thread.Sleep(500);
                console.StandardInput.WriteLine("2");
                ReadUntil(console, "Please input state:");
                console.StandardInput.WriteLine("again");
                Assert.Equal("Next PC State:   from-host", ReadUntil(console, "Next PC State:"));
            }
            finally { guard.Dispose(); console.Kill(); }

            // The other way round: a console server sends to a host client once it has accepted it.
            dir = ConfigFolder();
            console = Host.Start("Communication.exe", "", dir);
            guard = new Timer(_ => console.Kill(), null, 30000, Timeout.Infinite);
            try
            {
                console.StandardInput.WriteLine("0");
                Assert.Equal("This PC is Server", ReadUntil(console, "This PC is"));
                ReadUntil(console, "Please input commond");
                Directory.SetCurrentDirectory(dir);
                Isolated client = Host.NewHost();
                Assert.Equal("Client", client.Call(Fun, "Communication", "Interface_Server_Open", 1).ToString());
                Thread.Sleep(500);
                console.StandardInput.WriteLine("2");
                Assert.Equal("Please input state:", console.StandardOutput.ReadLine());
                console.StandardInput.WriteLine("from-console-server");
                Thread.Sleep(500);
                Assert.Equal("from-console-server", client.Call(Fun, "Communication", "Interface_Get_Next_State"));
            }
            finally { guard.Dispose(); console.Kill(); }
        }
    }
}
