using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Threading;
using System.Net.NetworkInformation;


//功能：UDP异步客户端

namespace 数字电源控制系统_Dll
{
    class Class_UDPServer
    {
        private delegate void SetTextCallback(string text);

        /// <summary>
        /// Static, so it is shared by every instance; Initialize creates it, and the next probe or
        /// SendAsync closes it before binding a new one.
        /// </summary>
        internal static Socket my_socket;

        /// <summary>
        /// Both ends use port 1500; binding fails if another socket on the same address already
        /// holds it, and the search then skips that address.
        /// </summary>
        private static int LocalPort = 1500;
        private static int RemotePort = 1500;

        private static IPAddress m_GroupAddress_S;
        private static IPEndPoint m_RemoteEP;

        /// <summary>
        /// Created afresh by each Initialize: 1024 bytes for replies, one args object reused for
        /// every receive on the current socket and one for every send.
        /// </summary>
        private static byte[] receivebuffer;
        private static SocketAsyncEventArgs ReceiveSocketArgs;
        private static SocketAsyncEventArgs SendSocketArgs;

        public DelegateRecvfromUDPClient delegateRecvfromUDPClient;
        private IPAddress LocalIP = null;
        /// <summary>
        /// Read by ProcessSent; it stays true only while sends succeed, and the first send that
        /// fails or transfers nothing clears it.
        /// </summary>
        public bool bSetParam = false;
        /// <summary>
        /// Index into list_ip of the address the next timer tick will probe.
        /// </summary>
        private int nipIndex = 0;
        /// <summary>
        /// Its ticks run on the dispatcher of the thread that created this instance, so addresses
        /// are probed one after another on that thread.
        /// </summary>
        DispatcherTimer dTimerFind = new DispatcherTimer();
        /// <summary>
        /// Each FindAllClient call lists the addresses anew and probes them from the first.
        /// </summary>
        List<UnicastIPAddressInformation> list_ip = new List<UnicastIPAddressInformation>();

        /// <summary>
        /// Starts a new search and returns at once; probes run later from timer ticks, so results
        /// arrive only through delegateRecvfromUDPClient.
        /// </summary>
        internal void FindAllClient()
        {
            list_ip.Clear();
            nipIndex = 0;
            List<NetworkInterface> networks = findNetwork();
            // With no interface up, the timer is not started and list_ip stays empty.
            if (networks.Count == 0)//网络未连接
            {
                return;
            }
            foreach (NetworkInterface r_network in networks)
            {
                IPInterfaceProperties properties = r_network.GetIPProperties();
                UnicastIPAddressInformationCollection UnicastIPInfoCol = properties.UnicastAddresses;

                foreach (UnicastIPAddressInformation UnicaseIPInfo in UnicastIPInfoCol)
                {
                    // Only IPv4 addresses are kept because the socket is created for
                    // AddressFamily.InterNetwork and could not bind an IPv6 address.
                    if (UnicaseIPInfo.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        list_ip.Add(UnicaseIPInfo);
                    }
                }
            }
            // Removing the handler before adding it keeps exactly one subscription when
            // FindAllClient is called again; two would probe two addresses per tick.
            dTimerFind.Tick -= new EventHandler(dTimerFind_Tick);
            dTimerFind.Tick += new EventHandler(dTimerFind_Tick);
            // One address per 200 ms: with three addresses the probes run on the first three ticks
            // and the fourth stops the timer, so each address has about 200 ms to collect replies
            // before its socket is closed.
            dTimerFind.Interval = new TimeSpan(0, 0, 0, 0, 200);
            dTimerFind.Start();
        }

        private void dTimerFind_Tick(object sender, EventArgs e)
        {
            // Stops after the last address; FindAllClient resets nipIndex for a later search.
            if (nipIndex >= list_ip.Count)
            {
                dTimerFind.Stop();
                return;
            }
            // Closing the previous probe's socket frees port 1500 on that address and ends its
            // pending receive with an error.
            if (my_socket != null)
            {
                my_socket.Close();
            }

            IPAddress ipLocal = list_ip[nipIndex].Address;
            // A SocketException, such as a failed Bind, skips this address; LocalIP is set only
            // after UDPListen succeeds, and nipIndex advances either way.
            try
            {
                UDPListen(ipLocal);
                this.LocalIP = ipLocal;
                SendFindCommand();
            }
            catch (SocketException)
            {
                //该地址的端口已被占用，跳过
            }
            nipIndex++;
        }

        /// <summary>
        /// Returns every interface whose OperationalStatus is Up, in the order
        /// GetAllNetworkInterfaces gives them.
        /// </summary>
        private List<NetworkInterface> findNetwork()
        {
            List<NetworkInterface> networklist = new List<NetworkInterface>();
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface addrInfo in nics)
            {
                if (addrInfo.OperationalStatus == OperationalStatus.Up)
                {
                    networklist.Add(addrInfo);
                }
            }
            return networklist;
        }

        /// <summary>
        /// 发送UDP查找
        /// </summary>
        private void SendFindCommand()
        {
            // The find packet is a fixed 40 bytes: the values 0 through 9 repeated four times.
            const int NLEN = 40;
            Byte[] cmdBytes = new byte[NLEN];
            cmdBytes[0] = 0X00;
            cmdBytes[1] = 0x01;
            cmdBytes[2] = 0x02;
            cmdBytes[3] = 0x03;
            cmdBytes[4] = 0x04;
            cmdBytes[5] = 0x05;
            cmdBytes[6] = 0x06;
            cmdBytes[7] = 0x07;
            cmdBytes[8] = 0x08;
            cmdBytes[9] = 0x09;
            cmdBytes[10] = 0x00;
            cmdBytes[11] = 0x01;
            cmdBytes[12] = 0x02;
            cmdBytes[13] = 0x03;
            cmdBytes[14] = 0x04;
            cmdBytes[15] = 0x05;
            cmdBytes[16] = 0x06;
            cmdBytes[17] = 0x07;
            cmdBytes[18] = 0x08;
            cmdBytes[19] = 0x09;
            cmdBytes[20] = 0x00;
            cmdBytes[21] = 0x01;
            cmdBytes[22] = 0x02;
            cmdBytes[23] = 0x03;
            cmdBytes[24] = 0x04;
            cmdBytes[25] = 0x05;
            cmdBytes[26] = 0x06;
            cmdBytes[27] = 0x07;
            cmdBytes[28] = 0x08;
            cmdBytes[29] = 0x09;
            cmdBytes[30] = 0x00;
            cmdBytes[31] = 0x01;
            cmdBytes[32] = 0x02;
            cmdBytes[33] = 0x03;
            cmdBytes[34] = 0x04;
            cmdBytes[35] = 0x05;
            cmdBytes[36] = 0x06;
            cmdBytes[37] = 0x07;
            cmdBytes[38] = 0x08;
            cmdBytes[39] = 0x09;

            // If SendToAsync completes synchronously, Completed is not raised and
            // SendSocketArgs_Completed does not run for this send.
            SendSocketArgs.SetBuffer(cmdBytes, 0, NLEN);
            SendSocketArgs.RemoteEndPoint = m_RemoteEP;
            my_socket.SendToAsync(SendSocketArgs);

        }


        /// <summary>
        ///  初始化UDP广播监听
        /// </summary>
        private void UDPListen(IPAddress reIPIn)
        {
            // Initialize must run first, since Listener uses the socket and receive args it
            // creates.
            Initialize(reIPIn);
            Listener();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize(IPAddress reIPIn)
        {
            // Binding to one local address ties replies to that interface, which is why the bound
            // address is kept as LocalIP and tagged onto each parsed reply.
            IPEndPoint serverep = new IPEndPoint(reIPIn, LocalPort);
            my_socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            my_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
            my_socket.Bind(serverep);

            /*设置监听ip*/
            m_GroupAddress_S = IPAddress.Broadcast;
            m_RemoteEP = new IPEndPoint(m_GroupAddress_S, RemotePort);
            receivebuffer = new byte[1024];
            ReceiveSocketArgs = new SocketAsyncEventArgs();
            // ReceiveFromAsync needs a non-null RemoteEndPoint; after completion it holds the
            // sender's endpoint.
            ReceiveSocketArgs.RemoteEndPoint = serverep;
            ReceiveSocketArgs.SetBuffer(receivebuffer, 0, receivebuffer.Length);
            ReceiveSocketArgs.Completed += new EventHandler<SocketAsyncEventArgs>(ReceiveSocketArgs_Completed);

            SendSocketArgs = new SocketAsyncEventArgs();
            SendSocketArgs.Completed += new EventHandler<SocketAsyncEventArgs>(SendSocketArgs_Completed);
        }

        /// <summary>
        /// Raised on a thread-pool thread when a receive completes asynchronously; these args are
        /// only used for ReceiveFrom, so any other operation throws.
        /// </summary>
        private void ReceiveSocketArgs_Completed(object sender, SocketAsyncEventArgs e)
        {
            //检查是什么操作完成
            SocketAsyncOperation lastOps = e.LastOperation;
            if (lastOps == SocketAsyncOperation.ReceiveFrom)
            {
                processReceived(e);
            }
            else
            {
                throw new ArgumentException("The last operation completed on the socket was not a receive");
            }
        }

        /// <summary>
        ///  处理接收到的数据2
        /// </summary>
        /// <param name="e"></param>
        private void processReceived(SocketAsyncEventArgs e)
        {
            // Only replies of exactly 35 bytes are parsed, matching the highest index (34) read in
            // ParseIPBlock; anything else is ignored. Receiving continues only after a
            // receive that succeeded, so it stops once its socket is closed.
            if ((e.BytesTransferred > 0) && (e.SocketError == SocketError.Success) && e.BytesTransferred == 35)
            {
                
                // LocalIP is the address last bound by a discovery tick; SendAsync does not change
                // it.
                IPBlock ipInfo = ParseIPBlock(e.Buffer, LocalIP);

                // Runs on the thread that finished the receive, which can be a thread-pool thread
                // rather than the dispatcher thread; receiving resumes only after it returns.
                delegateRecvfromUDPClient(ipInfo);
            }

            /*处理完一次信息继续接受下面信息*/
            if (e.SocketError == SocketError.Success)
            {
                // Re-arms the same ReceiveSocketArgs, so there is at most one receive outstanding
                // at a time.
                this.StartReceive();
            }
        }

        /// <summary>
        /// 根据二进制比特位 返回相应代表的字符串
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private string getstringFromBCD(byte p)
        {
            // Maps a value 0 to 15 to its uppercase hex digit; callers mask bytes to one nibble
            // first, as larger values would be out of range.
            string[] strArray = new string[]{"0","1","2","3","4","5","6","7",
                                             "8","9","A","B","C","D","E","F"};
            return strArray[p];
        }

        /// <summary>
        /// Writes lengthByte bytes from startByte as two hex digits each, high nibble first; e.g.
        /// bytes 0x0A, 0x3F give "0A3F".
        /// </summary>
        private StringBuilder getstringFrombyte(byte[] p,int startByte, int lengthByte)
        {
            string tempStr = null;

            StringBuilder strBulider = new StringBuilder();
            for (int m = startByte; m < startByte + lengthByte; m++)
            {
                tempStr = getstringFromBCD((byte)((p[m] & 0XF0) >> 4));
                strBulider.Append(tempStr);
                tempStr = getstringFromBCD((byte)((p[(m)] & 0X0F)));
                strBulider.Append(tempStr);
            }
            return strBulider;

        }

        /// <summary>
        /// 解析并加载数据
        /// </summary>
        /// <param name="p"></param>
        /// <param name="LocalIPIn"></param>
        private IPBlock ParseIPBlock(Byte[] p, IPAddress LocalIPIn)
        {
            IPBlock info = new IPBlock();

            // Bytes 0 to 5 become the MAC as 12 hex digits without separators, e.g. 00 1A 2B 3C 4D
            // 5E gives "001A2B3C4D5E".
            StringBuilder mac = getstringFrombyte(p, 0, 6);
            string str = mac.ToString();
            //解析MAC地址

            StringBuilder strVersion = new StringBuilder();
            //整数部分
            strVersion.Append((byte)((p[6] & 0XF0) >> 4));
            strVersion.Append(".");
            strVersion.Append((byte)(p[6] & 0X0F));
            //解析版本号
            string strSV = strVersion.ToString();

            StringBuilder strIP = new StringBuilder();
            strIP.Append((p[16]).ToString());
            strIP.Append(".");
            strIP.Append((p[15]).ToString());
            strIP.Append(".");
            strIP.Append((p[14]).ToString());
            strIP.Append(".");
            strIP.Append((p[13]).ToString());
            string iptemp = strIP.ToString();
            
            info.Mac_Address = str;
            info.IP_Address = iptemp;
            info.CopyNum = strSV;
           
            //目标通讯IP地址
            info.AimIPPort_Adress = new byte[4];
            // Bytes 7 to 10 and 11 to 12 are copied raw in received order, without the reversal
            // used for IP_Address.
            info.AimIPPort_Adress[0] = p[7];
            info.AimIPPort_Adress[1] = p[8];
            info.AimIPPort_Adress[2] = p[9];
            info.AimIPPort_Adress[3] = p[10];

            //目标通讯端口
            info.AimPort = new byte[2];
            info.AimPort[0] = p[11];
            info.AimPort[1] = p[12];
            //解析端口
            byte[] portByteTemp = new byte[2];
            // Bytes 17 and 18 form the port with byte 18 as high byte: 0x05 and 0xDC give "5" +
            // "dc" = "5dc", parsed as 1500; padding the low byte keeps 0x05, 0x0A as "50a" = 1290.
            portByteTemp[0] = p[18];
            portByteTemp[1] = p[17];
           
            StringBuilder strPort = new StringBuilder();
            strPort.Append(Convert.ToString(portByteTemp[0], 16));
            strPort.Append(Convert.ToString(portByteTemp[1], 16).PadLeft(2, '0'));

            string PortTemp = (Convert.ToInt32(strPort.ToString(), 16)).ToString();
            info.Port_Address = PortTemp;

            // Bytes 19 to 22 stay raw in received order, unlike the reversed dotted IP_Address.
            info.netIP = new byte[4];
            info.netIP[0] = p[19];
            info.netIP[1] = p[20];
            info.netIP[2] = p[21];
            info.netIP[3] = p[22];

            // The remaining bytes 23 to 34 are copied raw into workMode (23), baud (24 to 26),
            // PortParam (27), ID (28 to 30) and subIP (31 to 34).
            info.workMode = new byte[1];
            info.workMode[0] = p[23];

            info.baud = new byte[3];
            info.baud[0] = p[24];
            info.baud[1] = p[25];
            info.baud[2] = p[26];

            info.PortParam = new byte[1];
            info.PortParam[0] = p[27];

            info.ID = new byte[3];
            info.ID[0] = p[28];
            info.ID[1] = p[29];
            info.ID[2] = p[30];

            info.subIP = new byte[4];
            info.subIP[0] = p[31];
            info.subIP[1] = p[32];
            info.subIP[2] = p[33];
            info.subIP[3] = p[34];

            info.IP_Address_Local = LocalIPIn;
            return info;
        }

        private void SetText(string text)
        { 
            
        }
        



        /// <summary>
        /// 开始接收
        /// </summary>
        public void StartReceive()
        {
           /*异步消息接收*/
            try
            { 
                // ReceiveFromAsync returns false when it finished synchronously; Completed is then
                // not raised, so the result is processed here. Any exception, such as on a closed
                // socket, is swallowed and ends the receive chain.
                if (!my_socket.ReceiveFromAsync(ReceiveSocketArgs))
                {
                processReceived(ReceiveSocketArgs);
                }
            }
            catch
            {
            } 
        }

        /// <summary>
        /// 发送回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SendSocketArgs_Completed(object sender, SocketAsyncEventArgs e)
        {
            SocketAsyncOperation lastOps = e.LastOperation;
            // Only SendTo is expected on SendSocketArgs; any other operation throws.
            if (lastOps == SocketAsyncOperation.SendTo)
            {
            ProcessSent(e);
            }
            else
            {
            throw new ArgumentException("The last operation completed on the socket was not a send");
            }

        }

        /// <summary>
        /// 开始发送 
        /// </summary>
        /// <param name="e"></param>
        /// <returns>true为成功接收，false失败</returns>
        private bool ProcessSent(SocketAsyncEventArgs e)
        {
            try
            {
                // True only for a successful, non-empty send while bSetParam is set; every other
                // outcome clears bSetParam and returns false.
                if (e.BytesTransferred > 0 && e.SocketError == SocketError.Success && bSetParam == true)
                {
                    /*只有之前发送了设置命令才接收*/
                    return true;
                }
                bSetParam = false;
            }
            catch (System.Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// 开始监听
        /// </summary>
        public void Listener()
        {
            StartReceive();
        }


        /// <summary>
        /// 发送设置参数命令
        /// </summary>
        /// <param name="nlen">发送数据的长度</param>
        internal void SendAsync(IPAddress LocalIPIn,IPAddress ipAddressIn, int nlen,byte[] buffer)
        {
            // Rebinds to LocalIPIn first, which closes any probe socket and makes the send and its
            // replies use that interface; any failure, including a failed Bind, is swallowed and
            // nothing is sent.
            try
            {
                if (my_socket != null)
                {
                    my_socket.Close();
                }
                UDPListen(LocalIPIn);

                // Only the first nlen bytes of buffer are sent, to the broadcast endpoint on
                // RemotePort.
                SendSocketArgs.SetBuffer(buffer, 0, nlen);
                m_GroupAddress_S = IPAddress.Broadcast;

                m_RemoteEP = new IPEndPoint(m_GroupAddress_S, RemotePort);
                SendSocketArgs.RemoteEndPoint = m_RemoteEP;
                my_socket.SendToAsync(SendSocketArgs);
            }
            catch (System.Exception)
            {
             
            }
        }

    }
   
}
