/*
 * Console form of the same two-machine link: a prompt loop takes commands that open a listener or
 * connect out using Config.xml, send a typed state to the peer, or report whether a peer has
 * connected. The role, the addresses, the last sent and last received state and the connection
 * flag live in static fields shared by Main and the background threads. A listener thread accepts
 * peers and starts one receive thread per peer, while the connecting side starts a single receive
 * thread. Sends report nothing back, so the printed states are the only feedback.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.IO;
using System.Xml;


namespace Communication
{
    class Program
    {
        static Role Local = Role.Error;
        static string LocalHost_ip = "";
        static string NextHost_ip = "";
        static string Port = "";
        static string State = string.Empty;
        static string Next_State = string.Empty;
        static bool Next_PC_Connect = false;
        private static int TimeOut = 5000;

        /// <summary>
        /// Reads Config.xml from the working directory on every call, and the last matching node of
        /// each entry wins. Local changes only when the listener binds or the connection succeeds,
        /// so a failure keeps whatever role was held before.
        /// </summary>
        private static void Create_Server_or_Client(Role role)
        {
            string filepath = Directory.GetCurrentDirectory() + "\\Config.xml";
            XmlDocument document = new XmlDocument();
            document.Load(filepath);
            XmlNodeList nodelist = document.SelectNodes("config/LocalHost_ip");
            foreach (XmlNode node in nodelist)
            {
                LocalHost_ip = node.Attributes["Value"].InnerXml;
            }
            XmlNodeList nodelist2 = document.SelectNodes("config/NextHost_ip");
            foreach (XmlNode node in nodelist2)
            {
                NextHost_ip = node.Attributes["Value"].InnerXml;
            }
            XmlNodeList nodelist3 = document.SelectNodes("config/PORT");
            foreach (XmlNode node in nodelist3)
            {
                Port = node.Attributes["Value"].InnerXml;
            }

            if (role == Role.Client)
            {
                if (Client_Connect())
                    Local = Role.Client;
            }
            else
            {
                if (Server_Create())
                    Local = Role.Server;
            }
        }

        /// <summary>
        /// With Role.Error neither branch runs and State stays as it was. For example, choosing
        /// command 2 before any connect prints the old, empty State.
        /// </summary>
        private static void Change_State(string New_State)
        {
            if (Local == Role.Client)
            {
                State = New_State;
                ClientSendMsg(New_State);

            }

            else if (Local == Role.Server)
            {
                State = New_State;
                ServerSendMsg(New_State);

            }
        }

        static Thread ThreadWatch = null; //監聽Thread
        static Socket SocketWatch = null; //負責監聽的Socket
        /// <summary>
        /// Holds the most recently accepted peer; each accept replaces it, so ServerSendMsg reaches
        /// only the newest peer.
        /// </summary>
        static Socket SocketConnection = null; //負責監聽客戶端的Socket
        static Socket SocketClient = null; //負責連線的Socket
        static Thread ThreadClient = null;//負責接收端發送消息的線程
        /// 創建服務端
        private static bool Server_Create()
        {
            Socket watch = null;
            try
            {
                watch = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                IPAddress ip = IPAddress.Parse(LocalHost_ip.Trim());
                IPEndPoint point = new IPEndPoint(ip, int.Parse(Port.Trim()));
                // Binding needs LocalHost_ip to be an address of this machine. An empty or
                // malformed config value throws before Bind, and the method returns false.
                watch.Bind(point);


                // Lets up to 20 pending connections wait for Accept.
                watch.Listen(20);
                SocketWatch = watch;
                ThreadWatch = new Thread(WatchConnecting);
                ThreadWatch.IsBackground = true;
                ThreadWatch.Start();
                return true;
            }
            catch
            {
                watch.Dispose();
                return false;
            }
        }
        /// 連接服務端
        private static bool Client_Connect()
        {
            Socket client = null;
            try
            {
                client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                IPAddress ip = IPAddress.Parse(NextHost_ip.Trim());
                IPEndPoint point = new IPEndPoint(ip, int.Parse(Port.Trim()));
                // Blocks until the listener accepts or the attempt fails, so the other machine
                // must run command 0 first.
                client.Connect(point);
                SocketClient = client;
                ThreadClient = new Thread(RecMsg);
                ThreadClient.IsBackground = true;
                ThreadClient.Start();
                return true;
            }
            catch
            {
                client.Dispose();
                return false;
            }
        }
        /// 服務端發送消息
        private static void ServerSendMsg(string sendMsg)
        {
            // A send after the peer drops fails and changes nothing more.
            try
            {
                // Sent as raw UTF-8 with no delimiter, so the receiver cannot tell where one state
                // ends.
                byte[] buffer = Encoding.UTF8.GetBytes(sendMsg);
                SocketConnection.Send(buffer);
            }
            catch { }

        }
        /// 監聽
        private static void WatchConnecting()
        {
            while (true) //持續監聽
            {
                // Blocks until a peer arrives. Each accepted peer gets its own receive thread
                // writing the shared Next_State.
                SocketConnection = SocketWatch.Accept();//接收對象接口
                ParameterizedThreadStart pts = new ParameterizedThreadStart(ServerRecMsg);
                Thread thr = new Thread(pts);
                thr.IsBackground = true;
                thr.Start(SocketConnection);
                // Becomes true after the first accept and nothing here resets it, so the guard in
                // Main passes from then on.
                Next_PC_Connect = true;
            }
        }
        /// 服務端接收消息
        private static void ServerRecMsg(object socketClientPara)
        {
            Socket socketServer = socketClientPara as Socket;
            while (true)
            {
                try
                {

                    // Reads up to 1,048,576 bytes of whatever has arrived. Two quick states such
                    // as "A" and "B" may be read together as "AB", because TCP keeps no message
                    // edges.
                    byte[] buffer = new byte[1048576];
                    int num = socketServer.Receive(buffer);
                    if (num == 0) { socketServer.Close(); return; }
                    // Only the latest read survives, so the console shows the most recent text and
                    // drops earlier ones.
                    Next_State = Encoding.UTF8.GetString(buffer, 0, num);
                }
                catch { socketServer.Close(); return; }
            }
        }
        /// 客戶端接收消息
        private static void RecMsg()
        {
            while (true)
            {
                try
                {
                    byte[] buffer = new byte[1048576];
                    // Blocks this background thread until the listener sends data or the link
                    // closes.
                    int num = SocketClient.Receive(buffer);
                    if (num == 0) { SocketClient.Close(); return; }
                    Next_State = Encoding.UTF8.GetString(buffer, 0, num);
                }
                catch { SocketClient.Close(); return; }
            }
        }
        /// 客戶端發送消息
        private static void ClientSendMsg(string sendMsg)
        {
            // A send after the link breaks fails and changes nothing more.
            try
            {
                // Raw UTF-8 bytes with no delimiter; several quick sends may reach the peer as one
                // joined string.
                byte[] buffer = Encoding.UTF8.GetBytes(sendMsg);
                SocketClient.Send(buffer);
            }
            catch { }
        }
        /// <summary>
        /// Error is the starting role and stands for no link yet; it is also kept after a failed
        /// first attempt.
        /// </summary>
        public enum Role
        {
            Server,
            Client,
            Error
        }
        /// <summary>
        /// Loops on console commands: 0 opens a listener, 1 connects out, 2 sends a state, and any
        /// other text prints whether a peer has connected. The 0 and 1 branches print the role
        /// actually held, so a failed connect after an earlier success still shows the earlier role
        /// and states.
        /// </summary>
        static void Main(string[] args)
        {
            string readline;
            while (true)
            {
                Console.WriteLine("Please input commond :1.connect 2.change state");
                readline = Console.ReadLine();
                // The console ends with its input.
                if (readline == null) return;
                if (readline == "0")
                {
                    
                    Create_Server_or_Client(Role.Server);
                    if (Local == Role.Client)
                    {

                        Console.WriteLine("This PC is Client");
                        Console.WriteLine("This PC State:   " + State);
                        Console.WriteLine("Next PC State:   " + Next_State);

                    }
                    else if (Local == Role.Server)
                    {
                        Console.WriteLine("This PC is Server");
                        Console.WriteLine("This PC State:   " + State);
                        Console.WriteLine("Next PC State:   " + Next_State);
                    }
                    else
                    {
                        Console.WriteLine("Error");
                    }
                }
                else if (readline == "1")
                {
                    
                    Create_Server_or_Client(Role.Client);
                    if (Local == Role.Client)
                    {

                        Console.WriteLine("This PC is Client");
                        Console.WriteLine("This PC State:   " + State);
                        Console.WriteLine("Next PC State:   " + Next_State);

                    }
                    else if (Local == Role.Server)
                    {
                        Console.WriteLine("This PC is Server");
                        Console.WriteLine("This PC State:   " + State);
                        Console.WriteLine("Next PC State:   " + Next_State);
                    }
                    else
                    {
                        Console.WriteLine("Error");
                    }
                }
                else if (readline == "2")
                {
                    // Only a listener without a peer is stopped here. A client whose link broke
                    // still gets the prompt, and its send fails without a message.
                    if (Local == Role.Server && !Next_PC_Connect)
                    {
                        Console.WriteLine("Next PC Not Connect");
                    }
                    else
                    {
                        Console.WriteLine("Please input state:");
                        string readstate = Console.ReadLine();
                        // The Next_State printed just after holds only what a receive thread had
                        // stored by then, so a reply to this send may not have arrived yet.
                        Change_State(readstate);
                        Console.WriteLine("This PC State:   " + State);
                        Console.WriteLine("Next PC State:   " + Next_State);
                    }
                }
                else
                {
                    // Prints the connection flag as True or False for any unrecognized command, an
                    // empty line included.
                    Console.WriteLine("Next PC State:   " + Next_PC_Connect.ToString());
                }
            }

        }
    }

}
