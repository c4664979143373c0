/*
 * Drives the Communication library's host methods and its Communication.exe console against each
 * other over loopback TCP, in both roles. Each case writes a Config.xml naming a free port into a
 * fresh folder, and the host side runs with that folder as the current one. Host.Call shares this
 * application domain's statics, while Host.NewHost gives a caller with fresh ones. Sleeps give the
 * socket threads time to deliver before a state is read.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace VRWalker.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which matters because
    /// Directory.SetCurrentDirectory changes the folder for the whole process.
    /// </summary>
    [Collection("working folder")]
    public class CommunicationTests
    {
        const string Fun = "Communication.Fun";

        /// <summary>
        /// Skips every other output line and returns the first one starting with the prefix, or
        /// null once the output ends, as it does when the guard timer kills the process.
        /// </summary>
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
            // Port 0 lets the system pick an unused port; the listener is stopped at once so the
            // code under test can bind or connect to it.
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
            // Kills the console after 30 seconds, so a read waiting for output that never comes
            // ends with null instead of hanging the run.
            var guard = new Timer(_ => console.Kill(), null, 30000, Timeout.Infinite);
            try
            {
                // Choice 1 makes the console a client of the host server opened above; choice 2
                // then asks for a state to send.
                console.StandardInput.WriteLine("1");
                Assert.Equal("This PC is Client", ReadUntil(console, "This PC is"));
                console.StandardInput.WriteLine("2");
                ReadUntil(console, "Please input state:");
                console.StandardInput.WriteLine("from-console");
                Assert.Equal("This PC State:   from-console", ReadUntil(console, "This PC State:"));
                // Gives the host's receiving side time to store the state before it is asked for.
                Thread.Sleep(500);
                Assert.Equal("from-console", Host.Call(Fun, "Communication", "Interface_Get_Next_State"));

                Assert.Equal(0, Host.Call(Fun, "Communication", "Interface_Change_State", "from-host"));
                Thread.Sleep(500);
                // Another state is entered, and the Next PC State line that follows must show what
                // the host sent.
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
                // This domain's Communication was opened as server above, so the client side runs
                // in a fresh application domain.
                Isolated client = Host.NewHost();
                Assert.Equal("Client", client.Call(Fun, "Communication", "Interface_Server_Open", 1).ToString());
                Thread.Sleep(500);
                console.StandardInput.WriteLine("2");
                // Read directly rather than with ReadUntil, because the prompt must be the very
                // next line.
                Assert.Equal("Please input state:", console.StandardOutput.ReadLine());
                console.StandardInput.WriteLine("from-console-server");
                Thread.Sleep(500);
                Assert.Equal("from-console-server", client.Call(Fun, "Communication", "Interface_Get_Next_State"));
            }
            finally { guard.Dispose(); console.Kill(); }
        }

        static int PortOf(string dir) => int.Parse(System.Xml.Linq.XDocument.Load(Path.Combine(dir, "Config.xml")).Root.Element("PORT").Attribute("Value").Value);

        [Fact]
        public void A_failed_second_open_keeps_the_link_and_a_closed_peer_ends_it()
        {
            // Host server: a second open fails to bind but the first listener keeps accepting, and a
            // peer that sends and closes leaves its state.
            string dir = ConfigFolder();
            Directory.SetCurrentDirectory(dir);
            Isolated server = Host.NewHost();
            Assert.Equal("Server", server.Call(Fun, "Communication", "Interface_Server_Open", 0).ToString());
            Assert.Equal("Server", server.Call(Fun, "Communication", "Interface_Server_Open", 0).ToString());
            // Each peer sends two bytes, a0 then a1, and closes at once; the stored state is the
            // last one received, so a1 is expected afterwards.
            for (int i = 0; i < 2; i++)
            {
                using (var peer = new TcpClient("127.0.0.1", PortOf(dir)))
                    peer.GetStream().Write(new byte[] { (byte)'a', (byte)('0' + i) }, 0, 2);
                // Each peer has its own receive thread: the first is given time to finish first.
                Thread.Sleep(300);
            }
            Thread.Sleep(200);
            Assert.Equal("a1", server.Call(Fun, "Communication", "Interface_Get_Next_State"));

            // Host client: a failed second connect keeps the first link; when the server closes it,
            // sending fails.
            dir = ConfigFolder();
            // The test plays the server here, listening on the folder's port so it can accept the
            // host client and read what it sends.
            var listener = new TcpListener(IPAddress.Loopback, PortOf(dir));
            listener.Start();
            Directory.SetCurrentDirectory(dir);
            Isolated client = Host.NewHost();
            Assert.Equal("Client", client.Call(Fun, "Communication", "Interface_Server_Open", 1).ToString());
            Socket accepted = listener.AcceptSocket();
            // Config.xml now names the port of another fresh folder, where nothing listens, so the
            // second open's connect fails.
            File.WriteAllText(Path.Combine(dir, "Config.xml"), File.ReadAllText(Path.Combine(ConfigFolder(), "Config.xml")));
            Assert.Equal("Client", client.Call(Fun, "Communication", "Interface_Server_Open", 1).ToString());
            Assert.Equal(0, client.Call(Fun, "Communication", "Interface_Change_State", "kept"));
            var buffer = new byte[16];
            // One Receive is expected to return all four bytes of kept, with nothing after them.
            Assert.Equal("kept", System.Text.Encoding.UTF8.GetString(buffer, 0, accepted.Receive(buffer)));
            accepted.Close();
            listener.Stop();
            Thread.Sleep(500);
            // With the accepted socket closed and the listener stopped, the next send fails and
            // the change of state answers -1.
            Assert.Equal(-1, client.Call(Fun, "Communication", "Interface_Change_State", "lost"));

            // Console server: 0 twice, two peers, the second gone before a send; the console goes on.
            dir = ConfigFolder();
            Process console = Host.Start("Communication.exe", "", dir);
            var guard = new Timer(_ => console.Kill(), null, 30000, Timeout.Infinite);
            try
            {
                console.StandardInput.WriteLine("0");
                console.StandardInput.WriteLine("0");
                Assert.Equal("This PC is Server", ReadUntil(console, "This PC is"));
                Assert.Equal("This PC is Server", ReadUntil(console, "This PC is"));
                // Both peers connect and close at once, so they are already gone when the console
                // next sends.
                for (int i = 0; i < 2; i++)
                    new TcpClient("127.0.0.1", PortOf(dir)).Close();
                Thread.Sleep(500);
                console.StandardInput.WriteLine("2");
                ReadUntil(console, "Please input state:");
                console.StandardInput.WriteLine("after");
                Assert.Equal("This PC State:   after", ReadUntil(console, "This PC State:"));
                console.StandardInput.Close();
                Assert.True(console.WaitForExit(5000));
            }
            finally { guard.Dispose(); if (!console.HasExited) console.Kill(); }
        }
    }
}
