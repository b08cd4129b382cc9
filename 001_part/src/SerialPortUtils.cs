/*
 * Owns one static SerialPort: opens it with settings chosen in the UI, writes hex-text frames as
 * bytes, and collects replies in a shared 1024-byte buffer. SendData resets the byte count before
 * each write. comm_DataReceived handles a reply only when the running count reaches exactly 27, 12
 * or 10, choosing the handler from DataSource.isRead, DealConfig flags and
 * DataSource.eleCurrentMode. Matched replies become upper-case hex text and go to the main window
 * or DealConfig. UpdateSerialPort keeps a ComboBox of port names in step with the system, and
 * SerialPortSource parses text settings into static fields.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.Ports;
using 数字电源控制系统;
using System.Windows;
using System.Windows.Controls;

namespace 数字电源控制系统
{
    public class SerialPortUtils
    {

        /// <summary>
        /// Replaced on every InitalSerialPort call; all static methods here act on the current
        /// instance.
        /// </summary>
        private static SerialPort sp;
        /// <summary>
        /// Bytes of the current reply held in buffer; SendData sets it to 0 before each write.
        /// </summary>
        public static int numTotal = 0;
        public static byte[] buffer = new byte[1024];
        public static byte[] tempBbuffer = new byte[1024];
        /// <summary>
        /// Shared hex builder, cleared after each handled reply.
        /// </summary>
        private static StringBuilder strData = new StringBuilder();

        private string portName;
        public string PortName
        {
            get { return portName; }
            set { portName = value; }
        }

        private int baudRate;
        public int BaudRate
        {
            get { return baudRate; }
            set { baudRate = value; }
        }
        /// <summary>
        /// Saved by the four-argument OpenSerialPort so the parameterless overload reopens with the
        /// same settings.
        /// </summary>
        private static int BaurateValue;
        private static int DataBitValue;
        private static Parity CheckValue;
        private static StopBits StopBitValue;

        /// <summary>
        /// An open port is closed first and a closed one is simply replaced. Returns false only
        /// when Open throws, after showing the exception.
        /// </summary>
        public static bool InitalSerialPort(string portName, int baudRate, int DataBit, Parity check, StopBits stopBit)
        {
            if (sp != null && sp.IsOpen)
            {
                sp.Close();
            }
            sp = new SerialPort(portName, baudRate);
            return OpenSerialPort(baudRate, DataBit, check, stopBit);
        }

        /// <summary>
        /// Does nothing and returns true when there is no port or it is already open.
        /// </summary>
        private static bool OpenSerialPort()
        {
            if (sp != null && !sp.IsOpen)
            {
                try
                {
                    sp.Open();
                    sp.BaudRate = BaurateValue;
                    sp.DataBits = DataBitValue;
                    sp.StopBits = StopBitValue;
                    sp.Parity = CheckValue;
                    // A threshold of 1 raises DataReceived as bytes arrive, so one reply may be
                    // handled over several events.
                    sp.ReceivedBytesThreshold = 1;
                    sp.DtrEnable = true;
                    sp.RtsEnable = true;

                    sp.ReadTimeout = SerialPort.InfiniteTimeout;
                    sp.DataReceived += comm_DataReceived;
                }
                catch (Exception e)
                {

                    MessageBox.Show("error:其他程序正在使用串口" + e.ToString());
                    return false;
                }
            }
            return true;
        }


        private static bool OpenSerialPort(int baudRate, int DataBit, Parity check, StopBits stopBit)
        {
            // Stored before the open attempt, so they are kept even when opening fails.
            BaurateValue = baudRate;
            DataBitValue = DataBit;
            CheckValue = check;
            StopBitValue = stopBit;
            if (sp != null && !sp.IsOpen)
            {
                try
                {
                    // Line settings are applied after Open; SerialPort accepts changes to them
                    // while open.
                    sp.Open();
                    sp.BaudRate = baudRate;
                    sp.DataBits = DataBit;
                    sp.StopBits = stopBit;
                    sp.Parity = check;
                    sp.ReceivedBytesThreshold = 1;
                    sp.DtrEnable = true;
                    sp.RtsEnable = true;

                    sp.ReadTimeout = SerialPort.InfiniteTimeout;
                    sp.DataReceived += comm_DataReceived;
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
        /// 读取串口数据
        /// </summary>
        /// <param name="sender">参数</param>
        /// <param name="e">参数</param>
        /// 
        public static MainWindow mainwin = (MainWindow)Application.Current.MainWindow;
        /// <summary>
        /// SerialPort raises this event on a secondary thread, not the UI thread.
        /// </summary>
        private static void comm_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {

            int count = Math.Min(sp.BytesToRead, tempBbuffer.Length);
            count = sp.Read(tempBbuffer, 0, count);
            // Copies only what still fits; once 1024 bytes are held, more bytes are dropped until
            // SendData resets the count.
            int copyCount = Math.Min(count, buffer.Length - numTotal);
            if (copyCount > 0)
            {
                Array.Copy(tempBbuffer, 0, buffer, numTotal, copyCount);
                numTotal += copyCount;
            }
            sp.DiscardOutBuffer();

            //打启实时模式，此处为读取，获取返回的结果
            if (numTotal == 27 && DataSource.isRead)
            {
                // Handled only when the count equals 27 exactly. If one event takes it past 27,
                // for example from 20 to 30, the reply is never matched. The flag is cleared
                // first, so later branches in this call see read mode off.
                DataSource.isRead = false;
                for (int i = 0; i < numTotal; i++)
                {
                    // Each byte becomes two upper-case hex digits, so 10 becomes "0A" and 27 bytes
                    // give 54 characters.
                    String valueInt = UtilConverter.IntToHex(buffer[i].ToString(), 2);
                    if (!valueInt.Equals("error"))
                    {
                        strData.Append(valueInt);

                    }
                }
                mainwin.UpdateUIInfor(strData.ToString());
                strData.Clear();
            }

            //处理读取到的数据情况
            if (numTotal == 12 && !DataSource.isRead)
            {

                // Twelve bytes outside read mode become 24 hex characters for
                // DealConfig.JudgeReadInfor.
                for (int i = 0; i < numTotal; i++)
                {
                    String valueInt = UtilConverter.IntToHex(buffer[i].ToString(), 2);
                    if (!valueInt.Equals("error"))
                    {
                        strData.Append(valueInt);
                    }
                }
                String Info = strData.ToString();
                DealConfig.JudgeReadInfor(Info);
                strData.Clear();

                // If DealConfig.SetOrder is set after that call, the setSuperFlow frame is sent at
                // once and the flag cleared; the send resets numTotal to 0, so no later branch in
                // this call matches.
                if (DealConfig.SetOrder)
                {
                    DataSource.setSuperFlow();
                    DealConfig.SetOrder = false;//初始不要时候关闭
                }


            }



            //处理点亮的情况
            if (numTotal == 10 && DataSource.isRead && DealConfig.Trigger)
            {
                // Ten bytes in read mode go to DealConfig.JudgeSuperFlow only while
                // DealConfig.Trigger is set.
                for (int i = 0; i < numTotal; i++)
                {
                    String valueInt = UtilConverter.IntToHex(buffer[i].ToString(), 2);
                    if (!valueInt.Equals("error"))
                    {
                        strData.Append(valueInt);
                    }
                }
                DealConfig.JudgeSuperFlow(strData.ToString());
                strData.Clear();
            }

            //处理超流回读
            if (numTotal == 10 && !DataSource.isRead && DataSource.eleCurrentMode)
            {

                // Ten bytes outside read mode go to DealConfig.JudgeSetSuperFlow only while
                // eleCurrentMode is set; with it clear, such a reply is ignored.
                for (int i = 0; i < numTotal; i++)
                {
                    String valueInt = UtilConverter.IntToHex(buffer[i].ToString(), 2);
                    if (!valueInt.Equals("error"))
                    {
                        strData.Append(valueInt);
                    }
                }
                DealConfig.JudgeSetSuperFlow(strData.ToString());
                strData.Clear();


            }
        }

        private static void ErrorEvent(object sender, SerialErrorReceivedEventArgs e)
        {

        }
        /// <summary>
        /// 发送串口数据
        /// </summary>
        /// <param name="data">参数</param>
        public static void SendData(string data)
        {

            // Resetting here makes the next reply start at buffer[0], so the length checks in
            // comm_DataReceived count only bytes received after this write.
            numTotal = 0;
            Program.TempStr = data;
            Program.TempStr = Program.TempStr.Replace(" ", "");
            string str = string.Empty;
            // Two hex digits per byte, and an odd last digit is dropped: "2430330D0A" gives 24 30
            // 33 0D 0A.
            Program.TempByte = new byte[Program.TempStr.Length / 2];
            for (int j = 0; j < Program.TempStr.Length / 2; j++)
            {
                str = Program.TempStr.Substring(j * 2, 2);
                // A pair that is not hex leaves that byte 0; upper and lower case both parse.
                byte.TryParse(str, System.Globalization.NumberStyles.HexNumber, null, out Program.TempByte[j]);
            }
            if (sp != null && sp.IsOpen)
            {
                // Received bytes not yet read are dropped before writing.
                sp.DiscardInBuffer();

                sp.Write(Program.TempByte, 0, Program.TempByte.Length);
            }
            else
            {
                // The counter was already reset, even though nothing is sent.
                MessageBox.Show("请先打开串口");
            }
        }


        /// <summary>
        /// Set by UpdateSerialPort and read by TestCom.
        /// </summary>
        private static ComboBox cbList;
        private static UpDateEventHandle UpDateHandle;
        public static string[] portsValue;

        //串口更新
        /// <summary>
        /// 更新串口
        /// </summary>
        /// <param name="list">参数</param>
        public static void UpdateSerialPort(ref ComboBox list)
        {
            // Takes a snapshot of the list and sorts the system's port names, and UpdateContent
            // clears the list when they no longer match; a cleared list is refilled with the
            // sorted names. Items COM1, COM3 with ports COM3, COM1 leave the list as is, while
            // ports COM1, COM4 clear it and refill it with COM1, COM4.
            string[] ports = System.IO.Ports.SerialPort.GetPortNames();
            cbList = list;
            portsValue = new string[cbList.Items.Count];
            int i = 0;
            foreach( string sh in cbList.Items)
            {
                portsValue[i] = sh;
                i++;

            }
            Array.Sort(ports);
            UpdateContent(ref ports, ref portsValue);
            if (flag)
            {
                foreach (var item in ports)
                {
                    cbList.Items.Add(item);
                    // Cleared inside the loop, so the flag stays true only when no ports exist.
                    flag = false;
                }
            }

        }
        /// <summary>
        /// Clears the list and sets flag when the list was empty, when the counts differ, or when
        /// any old entry is missing from the new names; the order of entries does not matter.
        /// </summary>
        private static void UpdateContent(ref string[] ports, ref string[] OldValues)
        {
            if (OldValues.Length != 0 && OldValues.Length == ports.Length)
            {
                for (int i = 0; i < OldValues.Length; i++)
                {
                    bool isHave = ports.Contains(OldValues[i]);

                    if (!isHave)
                    {
                        flag = true;
                        cbList.Items.Clear();
                    }

                }


            }
            else
            {
                cbList.Items.Clear();
                flag = true;
            }


        }

        private static bool flag = false;
        public static string TestCom()
        {
            // Needs UpdateSerialPort to have run and an item to be selected; otherwise the
            // dereference throws.
            return cbList.SelectedItem.ToString();
        }
    }

    internal delegate void UpDateEventHandle(String data);

    /// <summary>
    /// Static holder for serial settings parsed from text.
    /// </summary>
    public class SerialPortSource
    {
        public static int BauValue;
        public static int DataBit;
        public static StopBits StopBit;
        public static Parity CheckBit;


        /// <summary>
        /// 传入串口变量值
        /// </summary>
        /// <param name="bauValue">参数</param>
        /// <param name="stopBitValue">参数</param>
        /// <param name="checkBit">参数</param>
        /// <param name="dataBit">参数</param>
        /// <returns>参数</returns>
        public static bool TransferData(ref string bauValue, ref string stopBitValue, ref string checkBit, ref string dataBit)
        {
            // Ends true only when all four strings are non-empty: the baud rate sets it true and
            // any later empty field sets it false.
            bool value = false;
            //传波特率
            if (bauValue != null && bauValue != "")
            {

                // int.Parse throws on non-numeric text, and nothing here catches it.
                BauValue = int.Parse(bauValue);
                value = true;

            }
            else
            {
                value = false;
            }
            //传停止位
            if (stopBitValue != null && stopBitValue != "")
            {

                // Text that matches no case leaves StopBit at its previous value and does not make
                // the result false; the parity switch below behaves the same.
                switch (stopBitValue)
                {
                    case "None":
                        StopBit = StopBits.None;
                        break;
                    case "1":
                        StopBit = StopBits.One;
                        break;
                    case "1.5":
                        StopBit = StopBits.OnePointFive;
                        break;
                    case "2":
                        StopBit = StopBits.Two;
                        break;


                }
            }
            else
            {
                value = false;
            }
            //传检测
            if (checkBit != null && checkBit != "")
            {
                switch (checkBit)
                {
                    case "None":
                        CheckBit = Parity.None;
                        break;
                    case "Even":
                        CheckBit = Parity.Even;
                        break;
                    case "Odd":
                        CheckBit = Parity.Odd;
                        break;
                    case "Mark":
                        CheckBit = Parity.Mark;
                        break;
                    case "Space":
                        CheckBit = Parity.Space;
                        break;
                }
            }
            else
            {
                value = false;
            }
            //传数据位
            if (dataBit != null && dataBit != "")
            {

                DataBit = int.Parse(dataBit);

            }

            else
            {
                value = false;
            }
            return value;
        }


    }
}
