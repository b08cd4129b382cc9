/*
 * Wraps one static SerialPort for sending hex-string commands and collecting fixed-length replies.
 * InitalSerialPort closes any open port, creates a new one and opens it with the given framing.
 * SendData turns a hex string into bytes, resets the reply count and writes them.
 * comm_DataReceived appends incoming bytes to buffer and, when exactly 12 or 35 have arrived since
 * the last send, passes them as a hex string with its length to _recv1. All state is static, so
 * every caller shares one port and one reply buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Windows;


namespace 数字电源控制系统_Dll
{
    //串口通讯
    public class SerialPortUtils
    {
        /// <summary>
        /// Called from the DataReceived event, which SerialPort raises on a secondary thread, so it
        /// runs off the UI thread.
        /// </summary>
        internal static delegateRecvInfo1 _recv1;  //实际使用方法

        //自定义委托
        public delegate void DelegateRecvInfo1(string strrecv);
        public delegate void DelegateRecvInfo2(string strrecv);

        //使用委托
        public static DelegateRecvInfo1 delegateRecvInfo1;
        public static DelegateRecvInfo2 delegateRecvInfo2;

        private static SerialPort sp;

        //属性
        private string portName;
        private int baudRate;
        /// <summary>
        /// numTotal counts reply bytes stored in buffer since the last SendData; tempBbuffer only
        /// stages each read before it is copied into buffer.
        /// </summary>
        public static int numTotal = 0;
        public static byte[] buffer = new byte[1024];  //接收缓冲区
        public static byte[] tempBbuffer = new byte[1024];  //接收缓冲区

        public static string[] portsValue;


        //属性读取写入器
        public string PortName
        {
            get { return portName; }
            set { portName = value; }
        }

        public int BaudRate
        {
            get { return baudRate; }
            set { baudRate = value; }
        }

        /// <summary>
        /// 串口的初始打开方法
        /// </summary>
        /// <param name="portName"></param>
        /// <param name="baudRate"></param>
        /// <returns></returns>
        public static bool InitalSerialPort(string portName, int baudRate,
            int DataBit,Parity check, StopBits stopBit)
        {
            // Any open port is closed first so the new SerialPort can take the same name; the
            // DataReceived handler is attached to the new object only once it opens.
            if (sp != null)
            {
                if (sp.IsOpen)
                    sp.Close();
            }
            //初始化SerialPort对象
            sp = new SerialPort(portName, baudRate);
        
            return OpenSerialPort(baudRate, DataBit,check,stopBit);
        }

        //串口用来初始化的值
        private static int BaurateValue;    //波特率
        private static int DataBitValue;    //数据位
        private static Parity CheckValue;   //校验位
        private static StopBits StopBitValue;   //停止位


        /// <summary>
        /// 打开串口
        /// </summary>
        /// <returns>成功与否</returns>
        private static bool OpenSerialPort()
        {

            // Reopens with the values saved by the last call of the overload below; when sp is
            // null or already open it does nothing and returns true.
            if (sp != null && !sp.IsOpen)
            {
                try
                {
                    sp.Open();
                    sp.BaudRate = BaurateValue;
                    sp.DataBits = DataBitValue;
                    sp.StopBits = StopBitValue;
                    sp.Parity = CheckValue;

                    // A threshold of 1 raises DataReceived as soon as any byte arrives, so one
                    // reply may come in over several events.
                    sp.ReceivedBytesThreshold = 1;
                    sp.DtrEnable = true;
                    sp.RtsEnable = true;
                    sp.ReadTimeout = SerialPort.InfiniteTimeout;
                    sp.DataReceived += new SerialDataReceivedEventHandler(comm_DataReceived);
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 打开串口
        /// </summary>
        /// <returns>成功与否</returns>
        private static bool OpenSerialPort(int baudRate,
            int DataBit, Parity check, StopBits stopBit)
        {
            // Saves the settings for the parameterless overload, then opens only if the port is
            // closed; an already open port keeps its old settings and still returns true.
            BaurateValue = baudRate;
            DataBitValue = DataBit;
            CheckValue = check;
            StopBitValue = stopBit;

            if (sp != null && !sp.IsOpen)
            {
                try
                {
                    sp.Open();
                    sp.BaudRate = baudRate;
                    sp.DataBits = DataBit;
                    sp.StopBits = stopBit;
                    sp.Parity = check;

                    sp.ReceivedBytesThreshold = 1;
                    sp.DtrEnable = true;
                    sp.RtsEnable = true;
                    sp.ReadTimeout = SerialPort.InfiniteTimeout;
                    sp.DataReceived += new SerialDataReceivedEventHandler(comm_DataReceived);
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 数据接收
        /// </summary>
        private static System.Text.StringBuilder strData = new System.Text.StringBuilder();
        private static bool flag = false;
        private static void comm_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {

            // Reads the bytes that are waiting, at most the space left in buffer; the rest stay
            // in the driver until the next send discards them.
            int length = Math.Min(sp.BytesToRead, buffer.Length - numTotal);
            sp.Read(tempBbuffer, 0, length); //阻塞式读取,读了之后会把缓存区清空,因此需要一个缓冲区      
            // Appends after the bytes already gathered: reads of 5 then 7 bytes fill buffer[0..11]
            // and leave numTotal at 12.
            Array.Copy(tempBbuffer, 0, buffer, numTotal, length);
            sp.DiscardOutBuffer();
            numTotal += length;
            #region 读取回码 
            /*回码长度为12，当循环发送指令时为35*/
            if (numTotal == 12 || numTotal == 35)
            {
                for (int i = 0; i < numTotal; i++)
                {
                    // Each byte's decimal text is passed to IntToHex with width 2, and results
                    // equal to "error" are left out of the string.
                    string tempStr = UtilConverter.IntToHex(buffer[i].ToString(), 2);//防止出现返回错误

                    if (!tempStr.Equals("error"))
                    { 
                        strData.Append(tempStr);
                    }
                }

                // The length passed is two characters per byte, e.g. 24 for a 12-byte reply;
                // strData is then cleared for the next reply.
                _recv1(strData.ToString(), numTotal * 2);
                strData.Clear();
            }
            #endregion
        }

        /// <summary>
        /// 发生错误交互事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ErrorEvent(object sender, SerialErrorReceivedEventArgs e)
        {

        }

        /// <summary>
        /// 串口发送数据
        /// </summary>
        /// <param name="data">数据字符串</param>
        /// <returns></returns>
        public static bool SendData(string data)
        {
            try
            {
                // Resetting numTotal first makes the next reply fill buffer from index 0.
                numTotal = 0;
                //进制转换
                //将十六进制数转换为byte格式
                Program.TempStr = data;
                Program.TempStr = Program.TempStr.Replace(" ", "");
                string PluswStr = string.Empty;

                // Spaces are removed and each pair of characters becomes one byte, in
                // Program.TempStr and Program.TempByte shared with BX_TCPIP.getHexData; an odd
                // last character is dropped and a non-hex pair becomes 0, as TryParse sets its out
                // value to 0 on failure. "0A 1F" gives 0x0A, 0x1F.
                Program.TempByte = new byte[Program.TempStr.Length / 2];


                for (int m = 0; m < Program.TempStr.Length / 2; m++)
                {
                    PluswStr = Program.TempStr.Substring(m * 2, 2);
                    byte.TryParse(PluswStr, System.Globalization.NumberStyles.HexNumber, null, out Program.TempByte[m]);
                }

                if (sp != null && sp.IsOpen)
                {
                    //发送 
                    sp.DiscardInBuffer();
                    // Input left over from earlier traffic was discarded just before, so bytes
                    // that arrive now are counted as this command's reply.
                    sp.Write(Program.TempByte, 0, Program.TempByte.Length);
                    
                    return true;
                }
                else
                {
                    //串口未打开
                }

            }
            catch (System.Exception)
            {
            }
            // Reached when the port is null or closed or when any step throws.
            return false;

        }

        /// <summary>
        /// 更新串口信息
        /// </summary>
        /// <param name="listPort"></param>
        public static void UpdateSerialPort(ref List<string> listPort)
        {
            // Adds the names to listPort without clearing it, so calling twice with the same list
            // lists each port twice.
            string[] ports = SerialPort.GetPortNames();
            //获取指定计算机的串口名称，用于给验证绑定的数据源
            // portsValue points to the same array as ports, so sorting ports below also sorts
            // portsValue.
            portsValue = ports;
            //使用 Array.Sort<T>(T[]) 方法对 ports 数组进行排序，以便串口按顺序显示
            Array.Sort(ports);
            foreach (string port in ports)
            {
                listPort.Add(port);
            }

        }

        #region 关闭串口
        /// <summary>
        /// 关闭串口
        /// </summary>
        /// <returns></returns>
        internal static bool CloseSerialPort()
        {
            // Returns true also when there was nothing to close; false only if Close throws.
            try
            {
                if (sp != null && sp.IsOpen)
                {
                    sp.Close();
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        #endregion
    }


}
