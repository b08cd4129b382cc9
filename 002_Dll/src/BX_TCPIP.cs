using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text;

namespace 数字电源控制系统_Dll
{
    //网络TCP/IP
    public class BX_TCPIP
    {
        internal string strName = "";//通讯通道名称

        //自定义委托,它是线程之间通信的重要桥梁
        public delegate void DelegateRecvFromTCPIP(string strrecv);//TCPIP接收委托
        public delegate void DelegateRecvStatus(string strrecv);//状态栏状态更新

        internal delegateRecvInfo1 _recv1;
        //使用委托
        public DelegateRecvFromTCPIP delegateRecvFromTCPIP;
        public DelegateRecvStatus delegateRecvStatus;
        private TcpClient tcpClient;
        private string tbxIP;
        private string tbxPort;

        /// <summary>
        /// 连接服务器接口
        /// </summary>
        /// <param name="tbxIPIn">ip地址</param>
        /// <param name="tbxPortIn">端口</param>
        /// <returns>true为成功</returns>
        internal bool connectTCP(string tbxIPIn, string tbxPortIn)
        {
            IPAddress address;
            if (!IPAddress.TryParse(tbxIPIn, out address))
            {
                return false;
            }

            ushort port;
            if (!ushort.TryParse(tbxPortIn, out port))
            {
                return false;
            }

            try
            {
                tbxIP = tbxIPIn;
                tbxPort = tbxPortIn;

                IPEndPoint endPoint = new IPEndPoint(address, port);
                // A new TcpClient is made on every call and the old one is closed here, which ends
                // its receive thread; each thread is bound to the instance passed to Start.
                if (this.tcpClient != null) this.tcpClient.Close();
                this.tcpClient = new TcpClient();
                tcpClient.Connect(endPoint);

                // Each successful connect starts its own background receive thread, which ends
                // when its client is closed or its connection is lost.
                Thread th = new Thread(ReceiveThread);
                th.IsBackground = true;
                th.Start(tcpClient);

            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 接收线程,检查是否有数据到来激发事件
        /// </summary>
        /// <param name="o"></param>
        private void ReceiveThread(Object o)
        {

            TcpClient tcpClientIn = o as TcpClient;
            Byte[] bytes = new Byte[1024];
            StringBuilder message = new StringBuilder();
            while (true)
            {
                try
                {
                    // The stream is fetched on each pass; once the client is closed this throws
                    // ObjectDisposedException, and a lost connection makes Read throw IOException;
                    // both end the loop below.
                    NetworkStream streamOut = tcpClientIn.GetStream();
                    int i = streamOut.Read(bytes, 0, bytes.Length);
                    // A zero-byte read means the peer closed the connection.
                    if (i == 0)
                    {
                        break;
                    }
                    //接收到数据
                    string str = toHex(bytes, i);
                    // Each chunk is reported as it arrives, so a reply split across several reads
                    // reaches the handler in pieces; the length passed is the hex text length,
                    // twice the byte count.
                    _recv1(str, str.Length);

                }
                catch (ObjectDisposedException)
                {
                    //客户端已关闭，结束接收
                    break;
                }
                catch (System.IO.IOException)
                {
                    //连接已断开，结束接收
                    break;
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        ///字节数组转换为十六进制字符串形式
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string toHex(byte[] buffer, int length)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < length; i++)
            {
                sb.Append(buffer[i].ToString("X2")); 
            }
            return sb.ToString();
        }

        /// <summary>
        /// 发送心跳包
        /// </summary>
        internal void sendHeartOrder()
        {
            // When the link has dropped, this call only reconnects and sends nothing; the
            // heartbeat goes out on the next call.
            if (!tcpClient.Connected)
            {
                connectTCP(tbxIP, tbxPort);
                return;
            }



            string FHead = string.Empty;
            string resultStr;
            UtilConverter.ASCITOHex("$", out FHead);

            string FAskAnswer;
            //发送指令 命令码
            UtilConverter.ASCITOHex("02", out FAskAnswer);

            string FAddress;

            //发送地址
            UtilConverter.ASCITOHex("5555", out FAddress);

            string TailByte = string.Empty;
            UtilConverter.ASCITOHex("*", out TailByte);

            string LowerByteStr = FAskAnswer + FAddress;

            string Checkvalues = string.Empty;
            // The checksum covers only the command code and address, not the head or tail marks.
            UtilConverter.GetCheckNum(LowerByteStr, out Checkvalues);
            // Frame order is head, command, address, tail mark, checksum, then CR LF (0D0A).
            resultStr = FHead + FAskAnswer + FAddress + TailByte + Checkvalues + "0D0A";

            Byte[] bArray = getHexData(resultStr);

            //先取得网络流
            NetworkStream stream = this.tcpClient.GetStream();

            //如果网络流是可写的,就写入
            stream.Write(bArray, 0, bArray.Length);

        }

        /// <summary>
        /// 把一个字符串解释成二进制
        /// </summary>
        /// <param name="strData">字符串数据</param>
        /// <returns>二进制字节数组</returns>
        private byte[] getHexData(string strData)
        {
            // Works through the shared static Program.TempStr and Program.TempByte, so concurrent
            // callers here and in the serial sender overwrite each other's buffers.
            Program.TempStr = strData;
            Program.TempStr = Program.TempStr.Replace(" ", "");

            string PluswStr = string.Empty;

            Program.TempByte = new byte[Program.TempStr.Length / 2];

            for (int m = 0; m < Program.TempStr.Length / 2; m++)
            {
                PluswStr = Program.TempStr.Substring(m * 2, 2);
                byte.TryParse(PluswStr, System.Globalization.NumberStyles.HexNumber, null, out Program.TempByte[m]);
            }
            return Program.TempByte;
        }


        /// <summary>
        /// 断开与服务器的连接
        /// </summary>
        internal void UnConnect()
        {
            tcpClient.Close();
        }
        
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        internal bool sendData(string Data)
        {
            try
            {
                string senddata = Data.Trim();
                Byte[] bArray = getHexData(senddata);
                //先取得网络流
                NetworkStream stream = this.tcpClient.GetStream();

                //如果网络流是可写的,就写入
                stream.Write(bArray, 0, bArray.Length);
                return true;

            }

            catch
            {
                return false;
            }

        }


    }
}
