/*
 * Links this machine to one peer over TCP and passes short text states back and forth, through
 * three async entry points that each take an object array and return an object. The open call
 * reads the local address, the peer address and the port from Config.xml. It then either binds a
 * listener, whose background thread accepts peers, or connects out, and records the role it got in
 * Local. After that, the change call stores and sends a state string, while background receive
 * threads overwrite Next_State with whatever text arrives, and the get call returns it. All state
 * is static, so every instance shares one link.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.IO;
using System.Xml;
using System.Threading.Tasks;



namespace Communication
{
    public class Fun
    {
        /// <summary>
        /// Parses input[0] as an integer: 0 opens a listener, 1 connects out, and any other number
        /// leaves the link as it is. Returns the role held afterwards, so a failed first attempt
        /// returns Role.Error, while a failure after an earlier success returns the earlier role. A
        /// non-numeric value makes int.Parse throw, which faults the returned task.
        /// </summary>
        public async Task<object> Interface_Server_Open(object[] input)
        {
            // The delay is already complete, so the method goes on synchronously on the caller's
            // thread and blocks while Connect waits.
            await Task.Delay(0);
            if (int.Parse(input[0].ToString()) == 0)
            {
                Create_Server_or_Client(Role.Server);

            }
            else if (int.Parse(input[0].ToString()) == 1)
            {
                Create_Server_or_Client(Role.Client);
            }
            return Local;
        }
        /// <summary>
        /// Result codes: -2 when no role is held yet, 1 when the listener has no peer yet, 0 when
        /// the state was sent and -1 when the send failed. Only input[0] is used, through ToString.
        /// </summary>
        public async Task<object> Interface_Change_State(object[] input)
        {
            await Task.Delay(0);
            if (Local == Role.Error) { return -2; }
            // Next_PC_Connect turns true on the first accepted peer, and checking it here keeps
            // the send away from a SocketConnection that is still null.
            if (Local == Role.Server && !Next_PC_Connect)
            {
                return 1;
            }
            if (Change_State(input[0].ToString()))
            {
                return 0;
            }
            return -1;
        }
        /// <summary>
        /// Returns the text from the peer's latest receive, or the empty string before anything has
        /// arrived. It does not wait for new data.
        /// </summary>
        public async Task<object> Interface_Get_Next_State(object[] input)
        {
            await Task.Delay(0);
            return Next_State;
        }




        /// <summary>
        /// Config.xml is read on every call. For each of the three entries the last matching node's
        /// Value attribute wins, and a missing entry keeps its earlier value; that value is empty
        /// at start, which then fails parsing in the connect step. Local changes only on success.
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
                if(Server_Create())
                Local = Role.Server;
            }
        }
        /// <summary>
        /// Sets State before sending, so State holds the new value even when the send fails and -1
        /// is returned. Any role other than Client takes the listener path, and the interface
        /// caller returns early for Role.Error.
        /// </summary>
        private static bool Change_State(string New_State)
        {
            if (Local == Role.Client)
            {
                State = New_State;
                return(ClientSendMsg(New_State));

            }

            else
            {
                State = New_State;
                return(ServerSendMsg(New_State));

            }
        }





        static Thread ThreadWatch = null; //監聽Thread
        static Socket SocketWatch = null; //負責監聽的Socket
        /// <summary>
        /// Holds the most recently accepted peer, and each accept replaces it, so server sends
        /// reach only the newest peer.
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
                watch.Bind(point);


                // Up to 20 pending connections can queue before Accept takes them.
                watch.Listen(20);
                SocketWatch = watch;
                ThreadWatch = new Thread(WatchConnecting);
                // Background threads do not keep the process alive, so this accept loop ends with
                // the process.
                ThreadWatch.IsBackground = true;
                ThreadWatch.Start();
                return true;
            }
            catch
            {
                // Bind fails here when the port is in use or the address is not on this machine;
                // the new listener is released so a later attempt can bind again, and a running
                // one keeps listening.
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
                // Blocks until the peer accepts or the attempt fails, so the peer must already be
                // listening on the same configured port.
                client.Connect(point);
                SocketClient = client;
                ThreadClient = new Thread(RecMsg);
                ThreadClient.IsBackground = true;
                ThreadClient.Start();
                return true;
            }
            catch
            {
                // A failed attempt keeps the link already made.
                client.Dispose();
                return false;
            }
        }
        /// 服務端發送消息
        private static bool ServerSendMsg(string sendMsg)
        {
            try
            {
                // The text goes out as raw UTF-8 bytes with no length prefix or delimiter.
                byte[] buffer = Encoding.UTF8.GetBytes(sendMsg);
                SocketConnection.Send(buffer);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// 監聽
        private static void WatchConnecting()
        {
            while (true)//持續監聽
            {
                // Accept blocks until a peer arrives. Each peer gets its own receive thread, but
                // all of them write the same Next_State.
                SocketConnection = SocketWatch.Accept();//接收對象接口
                ParameterizedThreadStart pts = new ParameterizedThreadStart(ServerRecMsg);
                Thread thr = new Thread(pts);
                thr.IsBackground = true;
                thr.Start(SocketConnection);
                // Set after the first peer, and nothing in this class sets it back to false.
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
                    // One Receive returns up to 1,048,576 bytes of whatever has arrived. TCP keeps
                    // no message edges, so two quick sends such as "A" and "B" may come back as
                    // one "AB", and one send may also be split across reads.
                    byte[] buffer = new byte[1048576];
                    int num = socketServer.Receive(buffer);
                    // A closed peer makes Receive return 0: the socket is closed and the last
                    // state kept, so later sends to it fail.
                    if (num == 0) { socketServer.Close(); return; }
                    // Only the newest read is kept, and earlier ones are overwritten.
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
                    // Blocks this background thread until the listener sends data.
                    int num = SocketClient.Receive(buffer);
                    // A broken link closes the socket, so the next send fails (-1).
                    if (num == 0) { SocketClient.Close(); return; }
                    Next_State = Encoding.UTF8.GetString(buffer, 0, num);
                }
                catch { SocketClient.Close(); return; }
            }
        }
        /// 客戶端發送消息
        private static bool ClientSendMsg(string sendMsg)
        {
            try
            {
                byte[] buffer = Encoding.UTF8.GetBytes(sendMsg);
                SocketClient.Send(buffer);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public enum Role
        {
            Server,
            Client,
            Error
        }
        static Role Local = Role.Error;
        static string LocalHost_ip = "";
        static string NextHost_ip = "";
        static string Port = "";
        static string State = string.Empty;
        static string Next_State = string.Empty;
        static bool Next_PC_Connect = false;

    }
}
