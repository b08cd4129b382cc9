/*
 * Owns a single static serial port: it opens the port with given settings, writes hex-text
 * commands to it and collects replies byte by byte in the receive handler. SendData resets
 * numTotal and empties the input buffer before each write, so the handler's running total counts
 * only the reply to the last command. The handler decides what a reply is from its total length
 * (27, 12 or 10 bytes) together with DataSource.isRead, DealConfig.Trigger and
 * DataSource.eleCurrentMode. It then turns the bytes into hex text and passes that to
 * MainWindow.UpdateUIInfor or a DealConfig method. UpdateSerialPort keeps a combo box in step with
 * the system's port names, and TestCom reads its selection.
 */
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System;
using System.Windows.Controls.Primitives;

namespace 数字电源控制系统
{
    /// <summary>
    /// 串口工具类
    /// </summary>
    public class StandSerialClass
    {
        //当前数据流的索引
        public static int numTotal = 0;
        //接受读状态查询数据的buffer
        public static byte[] buffer = new byte[1024];
        //临时buffer
        public static byte[] tempBbuffer = new byte[1024];
        /// <summary>
        /// Set once when the class is first used, so that use must come after the application's
        /// main window exists. It is used for UI updates and as the owner of the fault message.
        /// </summary>
        public static MainWindow mainwin = (MainWindow)Application.Current.MainWindow;

        /// <summary>
        /// 获取端口名和波特率
        /// </summary>
        public string PortName { get; set; }
        public int BaudRate { get; set; }

        //串口变量
        private static SerialPort sp = null;
        //读配置模板串口数据字符缓存
        private static System.Text.StringBuilder strData = new System.Text.StringBuilder();
        //是否需要更新列表标志
        private static bool flag = false;

        /// <summary>
        /// 初始化串口
        /// </summary>
        /// <param name="portName">端口号</param>
        /// <param name="baudRate">波特率</param>
        /// <param name="DataBit">数据位</param>
        /// <param name="check">检验</param>
        /// <param name="stopBit">停止位</param>
        /// <returns></returns>
        public static bool InitalSerialPort(string portName, int baudRate, int DataBit, Parity check, StopBits stopBit)
        {
            // A port left open by an earlier call is closed before a new SerialPort object
            // replaces it.
            if (sp!=null && sp.IsOpen )
            {
                sp.Close();
            }
            sp = new SerialPort(portName, baudRate);
            // Stores the settings and opens the new port. Returns false, after showing the
            // exception, if Open or a setting throws.
            return OpenSerialPort(baudRate, DataBit, check, stopBit);
        }

        #region 从保存的配置文件打开串口
        /// <summary>
        /// 从保存的配置文件打开串口
        /// </summary>
        /// <returns></returns>
        private static bool OpenSerialPort()
        {
            // Reopens the current port with the settings last stored by the other overload.
            // Returns true without doing anything if there is no port or it is already open.
            if (sp != null  && !sp.IsOpen)
            {
                try
                {
                    sp.Open();
                    sp.BaudRate = BaurateValue;
                    sp.DataBits = DataBitValue;
                    sp.StopBits = StopBitValue;
                    sp.Parity = CheckValue;
                    sp.ReceivedBytesThreshold = 1;
                    sp.DtrEnable = true;
                    sp.RtsEnable = true;
                    // A blocking Read waits indefinitely.
                    sp.ReadTimeout = SerialPort.InfiniteTimeout;
                    //串口处理器
                    sp.DataReceived += new SerialDataReceivedEventHandler(comm_DataReceived);
                }
                catch (Exception e)
                {

                    MessageBox.Show("error:其他程序正在使用串口" + e.ToString());
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 打开串口
        /// </summary>
        /// <param name="baudRate">传进来的波特率</param>
        /// <param name="DataBit">传进来的数据位</param>
        /// <param name="check">传进来的检验片</param>
        /// <param name="stopBit">传进来的停止位</param>
        /// <returns></returns>
        private static bool OpenSerialPort(int baudRate, int DataBit, Parity check, StopBits stopBit)
        {
            // Saved so the parameterless OpenSerialPort can apply the same settings again.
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
                    // A threshold of 1 raises DataReceived as soon as any byte arrives. One reply
                    // can therefore come in over several events, so the handler must accumulate
                    // it.
                    sp.ReceivedBytesThreshold = 1;
                    sp.DtrEnable = true;
                    sp.RtsEnable = true;
                    sp.ReadTimeout = SerialPort.InfiniteTimeout;
                    //串口处理器
                    sp.DataReceived += new SerialDataReceivedEventHandler(comm_DataReceived);
                }
                catch (Exception e)
                {
                    MessageBox.Show("error:其他程序正在使用串口" + e.ToString());
                    return false;
                }
            }
            return true;
        }
        #endregion

        private static int BaurateValue;
        private static int DataBitValue;
        private static Parity CheckValue;
        private static StopBits StopBitValue;

        #region 串口接受数据事件
        /// <summary>
        /// Runs on a serial-port worker thread for each DataReceived event. It appends the waiting
        /// bytes to buffer, then checks the running total against each reply length in turn.
        /// numTotal is reset only by SendData, not here, so bytes that arrive after a handled reply
        /// add to the same total.
        /// </summary>
        private static void comm_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            //流是否已处理
            bool handled = false;

            // toRead is capped by the bytes waiting, the size of the temporary buffer and the
            // space left in buffer. For example, with numTotal at 1020 and 10 bytes waiting it
            // reads 4, and with buffer full it reads none.
            int toRead = Math.Min(StandSerialClass.sp.BytesToRead, StandSerialClass.tempBbuffer.Length);
            toRead = Math.Min(toRead, StandSerialClass.buffer.Length - StandSerialClass.numTotal);
            if (toRead > 0)
            {
                // Read may return fewer bytes than asked for, so its return value is what gets
                // copied and added to numTotal.
                toRead = sp.Read(StandSerialClass.tempBbuffer, 0, toRead); //读入接受的字符
                //copy到buffer里
                System.Array.Copy(StandSerialClass.tempBbuffer, 0, StandSerialClass.buffer, StandSerialClass.numTotal, toRead);
            }
            else
            {
                toRead = 0;
            }
            //丢弃输出缓冲区
            sp.DiscardOutBuffer();
            StandSerialClass.numTotal += toRead;

            //当读到27字节的数据时调用该方法
            if (StandSerialClass.numTotal == 27 && DataSource.isRead)
            {
                // isRead is cleared before the conversion, so a later event with no new bytes
                // cannot pass the same 27-byte reply to UpdateUIInfor again.
                DataSource.isRead = false;
                //处理数据
                for (int i = 0; i < StandSerialClass.numTotal; i++)
                {
                    //对接受bytebuffer转化成的hex，1位转化成2位拼接
                    string str = UtilConverter.IntToHex(StandSerialClass.buffer[i].ToString(), 2);
                    // Each byte becomes two hex characters, and a byte whose conversion returns
                    // "error" is skipped.
                    if (!str.Equals("error"))
                    {
                        //将处理过的数据写到字符串里
                        StandSerialClass.strData.Append(str);
                    }
                }
                //更新显示信息
                StandSerialClass.mainwin.UpdateUIInfor(StandSerialClass.strData.ToString());
                // strData is shared by all four reply paths, so it is cleared after each use.
                StandSerialClass.strData.Clear();
                
                //对流标记为已处理
                handled = true;
            }
            //读配置模式返回的数据
            if (StandSerialClass.numTotal == 12 && !DataSource.isRead)
            {
                //处理数据
                for (int i = 0; i < StandSerialClass.numTotal; i++)
                {
                    //对接受bytebuffer转化成的hex，1位转化成2位拼接
                    string str = UtilConverter.IntToHex(StandSerialClass.buffer[i].ToString(), 2);
                    if (!str.Equals("error"))
                    {
                        //将处理过的数据写到字符串里
                        StandSerialClass.strData.Append(str);
                    }
                }
                // A 12-byte reply while isRead is false is treated as a configuration reply.
                DealConfig.JudgeReadInfor(strData.ToString());
                strData.Clear();
                // SetOrder is true only after a successful configuration. It triggers the
                // follow-up DataSource.setSuperFlow and is reset at once, so the follow-up is sent
                // once per success.
                if (DealConfig.SetOrder)
                {
                    DataSource.setSuperFlow();
                    DealConfig.SetOrder = false;
                }
                //对流标记为已处理
                handled = true;
            }
            //读超电流启动返回的数据
            if (StandSerialClass.numTotal == 10 && DataSource.isRead && DealConfig.Trigger)
            {
                //处理数据
                for (int i = 0; i < StandSerialClass.numTotal; i++)
                {
                    //对接受bytebuffer转化成的hex，1位转化成2位拼接
                    string str = UtilConverter.IntToHex(StandSerialClass.buffer[i].ToString(), 2);
                    if (!str.Equals("error"))
                    {
                        //将处理过的数据写到字符串里
                        StandSerialClass.strData.Append(str);
                    }
                }
                // JudgeSuperFlow clears both DataSource.isRead and DealConfig.Trigger.
                DealConfig.JudgeSuperFlow(strData.ToString());
                strData.Clear();
                //对流标记为已处理
                handled = true;
            }
            //读设置超电流返回值
            if (StandSerialClass.numTotal == 10 && !DataSource.isRead && DataSource.eleCurrentMode)
            {
                //处理数据
                for (int i = 0; i < StandSerialClass.numTotal; i++)
                {
                    //对接受bytebuffer转化成的hex，1位转化成2位拼接
                    string str = UtilConverter.IntToHex(StandSerialClass.buffer[i].ToString(), 2);
                    if (!str.Equals("error"))
                    {
                        //将处理过的数据写到字符串里
                        StandSerialClass.strData.Append(str);
                    }
                }
                // Reached only while DataSource.eleCurrentMode is set; JudgeSetSuperFlow clears
                // Trigger and isRead.
                DealConfig.JudgeSetSuperFlow(strData.ToString());
                strData.Clear();
                //对流标记为已处理
                handled = true;
            }
            // Only a running total past 27, the longest expected reply, that matched none of the
            // reply lengths closes the port; a shorter total waits for the rest of its reply. This
            // runs on the serial thread, so the message is shown through the window's dispatcher.
            if (!handled && StandSerialClass.numTotal > 27)
            {
                // Closing the port stops further receive events until InitalSerialPort opens a
                // port again.
                if (sp != null && sp.IsOpen)
                {
                    sp.Close();
                }
                StandSerialClass.mainwin.Dispatcher.Invoke(new Action(() =>
                {
                    MessageBox.Show(StandSerialClass.mainwin,"通信故障重新打开串口");
                }));

            }
        }

        /// <summary>
        /// 错误提示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ErrorEvent(object sender, SerialErrorReceivedEventArgs e)
        {
        }

        #endregion
        #region 发送数据
        /// <summary>
        /// 发送数据
        /// </summary>
        public static void SendData(string data)
        {
             //发送数据以前先将numTotal清零，表示总数为0
            numTotal = 0;
            // The command text is kept in Program.TempStr and its bytes in Program.TempByte; both
            // are replaced on every call.
            Program.TempStr = data;
            //清除字符串中的空格
            Program.TempStr = Program.TempStr.Replace(" ", "");
            //由字符串得到Byte
            string teststr = string.Empty;
            // Each pair of hex characters becomes one byte. A trailing odd character is dropped,
            // and a pair that fails to parse becomes 0. For example, "AA 01 0" gives "AA010" and
            // the bytes AA, 01.
            Program.TempByte = new byte[Program.TempStr.Length / 2];
            for (int i = 0; i < Program.TempStr.Length / 2; i++)
            {
                teststr = Program.TempStr.Substring(i * 2, 2);
                byte.TryParse(teststr, System.Globalization.NumberStyles.HexNumber, null, out Program.TempByte[i]);
            }        
            //写入串口
            if (sp != null && sp.IsOpen)
            {
                //发送之前清空接收缓冲区
                sp.DiscardInBuffer();
                sp.Write(Program.TempByte, 0, Program.TempByte.Length);
            }
            else
            {
                // numTotal has already been reset here even though nothing is sent.
                MessageBox.Show("请先打开串口");
            }
        }
        #endregion
        #region 更新串口列表
        /// <summary>
        /// 动态更新串口配置
        /// </summary>
        /// <param name="list"></param>
        public static void UpdateSerialPort(ref ComboBox list)
        {
            //1,获取串口名称列表
            string[] str = SerialPort.GetPortNames();
            // The combo box is kept in cbList for UpdateContent and TestCom. Its items must be
            // strings, because the foreach below casts each one.
            cbList = list;
            portsValue = new string[cbList.Items.Count];
            //复制到全局变量
            int i = 0;
            foreach (string s in cbList.Items)
            {
                portsValue[i] = s;
                i++;
            }
            //对数组进行从小到大的排序
            Array.Sort(str);//排序
            // Compares the sorted system names with the box's current items. If UpdateContent
            // clears the box, every sorted name is added back. For example, items COM1, COM3 with
            // ports COM4, COM1 clear the box and add COM1, COM4, while the same names in any order
            // leave it untouched.
            UpdateContent(ref str, ref portsValue);//更新比对
            //需要更新时重新添加端口列表
           if (flag == true)
            {
                foreach (string s in str)
                {
                    // flag is cleared when the first name is added. With no ports at all it stays
                    // true until the next call.
                    cbList.Items.Add(s);
                    //还原
                    flag = false;
                }
            }
        }

        /// <summary>
        /// 对比端口数组是否相同
        /// </summary>
        /// <param name="ports"></param>
        /// <param name="OldValues"></param>
        private static void UpdateContent(ref string[] ports, ref string[] OldValues)
        {
            //长度相同时逐个比对
            if (OldValues.Length != 0 && OldValues.Length == ports.Length)
            {
                // With equal counts, a replaced name shows up as an old name that is missing from
                // the new list.
                for (int i = 0; i < OldValues.Length; i++)
                {
                    //相同返回的是true,如果查到返回是true
                    bool b = ports.Contains(OldValues[i]);
                    //判断每个字符串，查询列表中是否含有
                    if (b == false)
                    {
                        flag = true;//如果不同就是修改了，在添加一遍
                        //如果发现了任何不相同清除原始列表，在从底下更新
                        cbList.Items.Clear();
                    }
                }
            }
            else //如果第一次就更新
            {
                // A different count, or an empty box, always rebuilds the list.
                cbList.Items.Clear();
                flag = true;
            }
        }

        #endregion
       
        #region key属性
        /// <summary>
        /// Snapshot of the box's items, taken on each UpdateSerialPort call.
        /// </summary>
        public static string[] portsValue;
        private static ComboBox cbList;
        private static UpDateEventHandle UpDateHandle;//添加事件
        #endregion

        //连接的时候
        public static string TestCom()
        {
            // Needs UpdateSerialPort to have set cbList and an item to be selected; otherwise it
            // throws NullReferenceException.
            return cbList.SelectedItem.ToString();
        }
    }
}
