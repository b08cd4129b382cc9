/*
 * Drives a four-channel control window over a serial port. It fills the port option boxes, opens
 * the chosen port, and for each channel turns the text boxes and radio buttons into order strings
 * that SerialPortUtils sends. Two DispatcherTimers run on the UI thread: one refreshes the port
 * list every 3 seconds, the other sends a heartbeat frame every 5 seconds once flag and
 * HeartStatue are both true. Replies come in through UpdateUIInfor, which checks a checksum and
 * copies one channel's fields back into the controls through Dispatcher.Invoke;
 * UpdateFromConfigCH1 to CH4 do the same for a DataSource. The static DataSource.isRead and
 * DataSource.eleCurrentMode are shared state: send handlers clear isRead, while read handlers and
 * UpdateUIInfor set it; UpDataUI and UpdateCommButtoon set or clear eleCurrentMode, and the save
 * handlers can set it.
 */
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using BX_Util;

namespace 数字电源控制系统
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
  public partial class MainWindow : Window
    {
        /// <summary>
        /// Set when the serial options are accepted, and cleared only by the failure branches of
        /// the two open handlers. The heartbeat timer sends nothing while it is false.
        /// </summary>
        private bool flag = false;
        //四个通道开通
        private bool ChanleOne=false;
        private bool ChanleTwo = false;
        private bool ChanleThree = false;
        private bool ChanleFour = false;
        /// <summary>
        /// Work mode of each channel as last chosen by its radio buttons. It is 0 until one is
        /// checked, then 1 for Common, 2 for Low and 3 for High. The send handlers copy it into
        /// DataSource.wordMode. Setting a radio's IsChecked in code raises Checked too, so replies
        /// and loaded settings update these fields as well.
        /// </summary>
        private int CH1_Mode = 0, CH2_Mode = 0, CH3_Mode = 0, CH4_Mode = 0;
        /// <summary>
        /// Created on the UI thread with the window, so its Tick runs there and may touch controls
        /// directly. It refreshes the port list.
        /// </summary>
        DispatcherTimer dTimer = new DispatcherTimer();
        /// <summary>
        /// Heartbeat timer. Because it is created with the window, its Dispatcher is the window's
        /// UI dispatcher, which UpdateStateFill uses to reach the indicator from other threads.
        /// </summary>
        DispatcherTimer heartOrder=new DispatcherTimer();
        /// <summary>
        /// Set only by Connect_Click, and nothing in this class sets it back to false. After
        /// Connect, the heartbeat runs on every tick while flag is true.
        /// </summary>
        private bool HeartStatue=false;
        public MainWindow()
        {
            // Must run before UpdateSerialPort and the Inital* calls, because they fill combo
            // boxes that InitializeComponent creates from the XAML.
            this.InitializeComponent();
            // Fills portValueList once at start. dTimer repeats this every 3 seconds, so ports
            // that appear later show up in the list.
            SerialPortUtils.UpdateSerialPort(ref this.portValueList);
            InitalCheckBit();
            InitalDataBit();
            InitalStopBit();
            InitalBau();
            dTimer.Tick += new EventHandler(dTimer_Tick);
            // new TimeSpan(0, 0, 3) is hours, minutes and seconds, so the port list refreshes
            // every 3 seconds.
            dTimer.Interval = new TimeSpan(0, 0, 3);
            dTimer.Start();
            // Ticks every 5 seconds from construction on. A tick while flag or HeartStatue is
            // false simply does nothing, so the timer never needs to be restarted.
            heartOrder.Tick += new EventHandler(HeartOrder_Statue);
            heartOrder.Interval = new TimeSpan(0, 0, 5);
            heartOrder.Start();

        }
        /// <summary>
        /// Public entry that turns the heartbeat indicator green. HeartOrder_Statue sets the same
        /// indicator red before every heartbeat, so the green lasts only until the next tick unless
        /// this is called again.
        /// </summary>
        public void UpdateStateFill()
        {
            // Dispatcher.Invoke runs the change on the UI thread and waits for it to finish, so
            // this can be called from a thread that is not the UI thread, such as a serial receive
            // thread.
            heartOrder.Dispatcher.Invoke(new Action(() =>
            {
                heartStatute.Fill = Brushes.Green;
            }));
        }
        /// <summary>
        /// Runs every 5 seconds on the UI thread. Once the port options were accepted and Connect
        /// was pressed, it builds one heartbeat frame as hex text and sends it.
        /// </summary>
        private void HeartOrder_Statue(object sender, EventArgs e)//发送心跳包
        {
            if (flag&&HeartStatue)
            {
                // Red marks a heartbeat sent but not yet answered; in this class only
                // UpdateStateFill turns it green again. The timer runs on the UI thread, so no
                // Invoke is needed here.
                heartStatute.Fill = Brushes.Red;
                string str, sj, sj2, sbh, num;
                // Every part of the frame is built as hex text by ASCITOHex: the hex of "$", of
                // "02", of "5555" and of "*".
                UtilConverter.ASCITOHex("$", out sj);
                UtilConverter.ASCITOHex("02", out sj2);
                UtilConverter.ASCITOHex("5555", out sbh);
                UtilConverter.ASCITOHex("*", out num);
                // The checksum covers only the "02" and "5555" parts. The "$" and "*" parts and
                // the line end stay outside it, much as UpdateUIInfor checks only the data fields
                // of a reply.
                string temp = sj2 + sbh;
                string jyNum;
                UtilConverter.GetCheckNum(temp, out jyNum);
                // The order of the parts matters: checksum after the "*" part, then "0D0A", the
                // hex of carriage return and line feed, to close the frame.
                str = sj + sj2 + sbh + num + jyNum + "0D0A";
                SerialPortUtils.SendData(str);
            }
        }

        /// <summary>
        /// portValueList is passed by ref, so UpdateSerialPort may both refill the combo box and
        /// replace the field itself.
        /// </summary>
        private void dTimer_Tick(object sender, EventArgs e)//显示可用串口
        {
            SerialPortUtils.UpdateSerialPort(ref this.portValueList);

        }
        /**************Inital items****************/
        #region 初始化
        private void InitalBau()
        {
            // Offered baud rates. Every entry must be a whole number, because both open paths
            // parse the shown text as an integer.
            string[] bauArry={"1200","2400","4800","9600","19200","38400","57600","115200"};
            for (int i = 0; i < bauArry.Length; i++)
            {
                this.Bau.Items.Add(bauArry[i]);

            }
            // Index 3 selects "9600" as the default baud rate.
            this.Bau.SelectedIndex = 3;
        }
        private void InitalStopBit()
        {
            // A serial port always has a stop bit, so "None" is not offered; index 0 makes one stop
            // bit the default.
            string[] stopArry = { "1", "1.5", "2" };
            for (int i = 0; i < stopArry.Length; i++)
            {
                this.StopBit.Items.Add(stopArry[i]);
            }
            this.StopBit.SelectedIndex = 0;
        }
        private void InitalDataBit()
        {
            // Offered data-bit counts. The chosen text is parsed with int.Parse in
            // Open_SerialOperator, or handed to SerialPortSource in OpenSerial_Click.
            string[] dataArry = { "8", "7", "6", "5" };
            for (int i = 0; i < dataArry.Length; i++)
            {
                this.DataBit.Items.Add(dataArry[i]);
            }
            // Index 0 makes 8 data bits the default.
            this.DataBit.SelectedIndex = 0;
        }
        private void InitalCheckBit()
        {
            // These names match the case labels in Open_SerialOperator one for one, and those
            // labels map them onto System.IO.Ports.Parity. A name added here without a matching
            // case label would leave the parity at Space.
            string[] sArr = {"None","Even","Odd","Mark","Space"};
            for (int i = 0; i < sArr.Length; i++)
            {
                this.CheckBit.Items.Add(sArr[i]);
            }
            // Index 0 makes None the default parity.
            this.CheckBit.SelectedIndex = 0;
        }
        #endregion
        #region  Open Serial 部分
        /// <summary>
        /// Parses the four option combo boxes itself and then opens the chosen port through
        /// SerialPortUtils.InitalSerialPort. OpenSerial_Click reaches the same result by letting
        /// SerialPortSource.TransferData do the parsing.
        /// </summary>
        private void Open_SerialOperator(object sender, RoutedEventArgs e)//开通串口
        {
            // Text is the shown item of each combo box. When nothing is selected it is empty, and
            // the checks below treat that as "not set".
            string BauStr = this.Bau.Text.ToString();
            string stopStr = this.StopBit.Text.ToString();
            string checkBitStr=this.CheckBit.Text.ToString();
            string dataBitStr=this.DataBit.Text.ToString();
            int bau = 0;
            int DataBit = 0;
            // Fallback values, kept when the text matches no case label: parity Space and
            // StopBits.None.
            Parity checkBit=Parity.Space;
            StopBits stopBit=StopBits.None;
            // A non-empty baud string is enough to set flag, so flag can be true while the other
            // boxes are empty. With the fixed items the parse succeeds; for example "9600" gives
            // 9600.
            if(BauStr!=null&&BauStr!="")
            {
                bau = int.Parse(BauStr);
                flag = true;

            }
            if(stopStr!=null&&stopStr!="")
            {
                // Maps the stop-bit text onto StopBits. InitalStopBit offers only "1", "1.5" and
                // "2", so "None" is reached only if that text somehow appears in the box.
                switch (stopStr)
                {
                    case "None":
                        stopBit = StopBits.None;
                        break;
                    case "1":
                        stopBit = StopBits.One;
                        break;
                    case "1.5":
                        stopBit = StopBits.OnePointFive;
                        break;
                    case "2":
                        stopBit = StopBits.Two;
                        break;

                }
                // A non-empty stop-bit string also sets flag, independently of the baud check
                // above.
                flag = true;
            }
            if(checkBitStr!=null&&checkBitStr!="")
            {
                switch (checkBitStr)
                {
                    case "None":
                        checkBit = System.IO.Ports.Parity.None;
                        break;
                    case "Even":
                        checkBit = System.IO.Ports.Parity.Even;
                        break;
                    case "Odd":
                        checkBit = System.IO.Ports.Parity.Odd;
                        break;
                    case "Mark":
                        checkBit = System.IO.Ports.Parity.Mark;
                        break;
                    case "Space":
                        checkBit = System.IO.Ports.Parity.Space;
                        break;
                }
            }
            // DataBit stays 0 when the box is empty. The parity check above never touches flag.
            if(dataBitStr!=null&&dataBitStr!="")
            {
                DataBit = int.Parse(dataBitStr);
            }
            // The port must be named and flag set before opening is tried. If InitalSerialPort
            // returns false, no message is shown and the status indicator stays as it was.
            string serail = this.portValueList.Text.ToString();
            if(serail!=null&&serail!=""&&flag)
            {
                if(SerialPortUtils.InitalSerialPort(serail,bau,DataBit,checkBit,stopBit))
                {
                    MessageBox.Show(this, "打开成功");
                    // StatueCircle turns green only after a successful open, and nothing in this
                    // class turns it back.
                    StatueCircle.Fill = System.Windows.Media.Brushes.Green;
                }
            }
            else
            {
                // Clearing flag here stops the heartbeat until a later open succeeds in setting it
                // again.
                flag = false;
                MessageBox.Show(this, "打开失败，请设置好选项,选择端口");
            }

        }
        #endregion
        #region  通道是否开通
        /// <summary>
        /// The Open and Close handler pairs only record each channel's switch for SetChanel_Click.
        /// The send handlers read CHn_Open.IsChecked directly instead of these fields.
        /// </summary>
        private void CH1_Open_Checked(object sender, RoutedEventArgs e)
        {
            this.ChanleOne = true;
        }

        private void CH1_Close_Checked(object sender, RoutedEventArgs e)
        {
            this.ChanleOne = false;
        }

        private void CH2_Open_Checked(object sender, RoutedEventArgs e)
        {
            this.ChanleTwo = true;
        }

        private void CH2_Close_Checked(object sender, RoutedEventArgs e)
        {
            this.ChanleTwo = false;
        }

        private void CH3_Open_Checked(object sender, RoutedEventArgs e)
        {
            this.ChanleThree = true;
        }

        private void CH3_Close_Checked(object sender, RoutedEventArgs e)
        {
            this.ChanleThree = false;
        }

        private void CH4_Open_Checked(object sender, RoutedEventArgs e)
        {
            this.ChanleFour = true;
        }

        private void CH4_Close_Checked(object sender, RoutedEventArgs e)
        {
            this.ChanleFour = false;
        }
        /// <summary>
        /// Sends the order of every channel whose Open button was last checked, in the order 1 to
        /// 4. The same sender and e are passed on. Each send handler checks its own inputs and
        /// shows its own message box, so one click can produce several boxes.
        /// </summary>
        private void SetChanel_Click(object sender, RoutedEventArgs e)
        {
            if(this.ChanleOne)
            {
                CH1_Send_Click(sender, e);
            }
            if(this.ChanleTwo)
            {
                CH2_Send_Click(sender, e);
            }
            if(this.ChanleThree)
            {
                CH3_Send_Click(sender, e);
            }
            if(this.ChanleFour)
            {
                CH4_Send_Click(sender, e);
            }
        }

        #endregion
        //通道1
        #region  Mode
        private void UpDataUI()
        {
            // Only the first checked SuperFlow box counts, tested from channel 1 to 4. That
            // channel keeps its Common button enabled, the other three Common buttons are
            // disabled, and eleCurrentMode becomes true. With none checked, only eleCurrentMode is
            // cleared; the Common buttons keep whatever enabled state they had.
            if (this.CH1_SuperFlow.IsChecked == true)
            {
                this.CH1_Common.IsEnabled = true;
                this.CH2_Common.IsEnabled = false;
                this.CH3_Common.IsEnabled = false;
                this.CH4_Common.IsEnabled = false;
                DataSource.eleCurrentMode = true;
            }
            else if(this.CH2_SuperFlow.IsChecked==true)
            {
                this.CH1_Common.IsEnabled = false;
                this.CH3_Common.IsEnabled = false;
                this.CH4_Common.IsEnabled = false;
                DataSource.eleCurrentMode = true;
                this.CH2_Common.IsEnabled = true;
            }
            else if(this.CH3_SuperFlow.IsChecked==true)
            {
                this.CH2_Common.IsEnabled = false;
                this.CH1_Common.IsEnabled = false;
                this.CH4_Common.IsEnabled = false;
                DataSource.eleCurrentMode = true;

                this.CH3_Common.IsEnabled = true;

            }
            else if(this.CH4_SuperFlow.IsChecked==true)
            {
                this.CH2_Common.IsEnabled = false;
                this.CH3_Common.IsEnabled = false;
                this.CH1_Common.IsEnabled = false;
                DataSource.eleCurrentMode = true;
                this.CH4_Common.IsEnabled = true;
            }
            else
            {
                DataSource.eleCurrentMode = false;
            }

            
        }
        /// <summary>
        /// Called after a Common button is checked. If any Common button is checked, all four are
        /// enabled again, which undoes what UpDataUI disabled. eleCurrentMode is cleared in every
        /// case, even when no Common button is checked.
        /// </summary>
        private void UpdateCommButtoon()
        {
            if(this.CH1_Common.IsChecked==true||this.CH2_Common.IsChecked==true||this.CH3_Common.IsChecked==true||this.CH4_Common.IsChecked==true)
            {
                this.CH1_Common.IsEnabled = true;
                this.CH2_Common.IsEnabled = true;
                this.CH3_Common.IsEnabled = true;
                this.CH4_Common.IsEnabled = true;

            }
            DataSource.eleCurrentMode = false;

        }

        /// <summary>
        /// Checking Common unchecks and locks this channel's SuperFlow box and locks its trigger
        /// delay box. The Low and High handlers unlock both again.
        /// </summary>
        private void CH1_Common_Checked(object sender, RoutedEventArgs e)
        {
            CH1_Mode = 1;

            this.CH1_SuperFlow.IsChecked = false;
            this.CH1_SuperFlow.IsEnabled = false;

            this.CH1_TruggerDelay.IsEnabled = false;
            UpdateCommButtoon();

        }

        /// <summary>
        /// Reopens the SuperFlow box and trigger delay box that the Common handler locked. It does
        /// not check SuperFlow or call UpDataUI, so eleCurrentMode is unchanged.
        /// </summary>
        private void CH1_High_Checked(object sender, RoutedEventArgs e)
        {
            CH1_Mode = 3;
            this.CH1_TruggerDelay.IsEnabled = true;
            this.CH1_SuperFlow.IsEnabled = true;

        }

        /// <summary>
        /// Same unlocking as High, with mode 2.
        /// </summary>
        private void CH1_Low_Checked(object sender, RoutedEventArgs e)
        {
           CH1_Mode = 2;
           this.CH1_TruggerDelay.IsEnabled = true;
           this.CH1_SuperFlow.IsEnabled = true;

        }
        //通道2
        private void CH2_Common_Checked(object sender, RoutedEventArgs e)
        {
            // Channel 2 follows the same rules as channel 1: Common is mode 1 and locks this
            // channel's SuperFlow and trigger delay boxes before the Common buttons are refreshed.
            CH2_Mode = 1;
            this.CH2_SuperFlow.IsChecked = false;
            this.CH2_SuperFlow.IsEnabled = false;
            this.CH2_TruggerDelay.IsEnabled = false;
            UpdateCommButtoon();

        }

        private void CH2_High_Checked(object sender, RoutedEventArgs e)
        {
            // High is mode 3 on every channel, Low is mode 2; these are the values the send
            // handlers put into wordMode.
            CH2_Mode = 3;
            this.CH2_SuperFlow.IsEnabled = true;
            this.CH2_TruggerDelay.IsEnabled = true;
        }

        private void CH2_Low_Checked(object sender, RoutedEventArgs e)
        {
            this.CH2_TruggerDelay.IsEnabled = true;
           CH2_Mode = 2;
           this.CH2_SuperFlow.IsEnabled = true;
        }
        //通道3
        private void CH3_Common_Checked(object sender, RoutedEventArgs e)
        {
            // Channel 3 Common: mode 1, with SuperFlow unchecked and locked. The UpdateCommButtoon
            // call may re-enable Common buttons that an earlier SuperFlow choice on another
            // channel had disabled.
            CH3_Mode = 1;

            this.CH3_SuperFlow.IsChecked = false;
            this.CH3_SuperFlow.IsEnabled = false;
            this.CH3_TruggerDelay.IsEnabled = false;
            UpdateCommButtoon();

        }

        private void CH3_High_Checked(object sender, RoutedEventArgs e)
        {
            CH3_Mode = 3;
            this.CH3_SuperFlow.IsEnabled = true;
            this.CH3_TruggerDelay.IsEnabled = true;
        }

        private void CH3_Low_Checked(object sender, RoutedEventArgs e)
        {
            CH3_Mode = 2;
            this.CH3_SuperFlow.IsEnabled = true;
            this.CH3_TruggerDelay.IsEnabled = true;
        }
        //通道4
        private void CH4_Common_Checked(object sender, RoutedEventArgs e)
        {
            // Channel 4 locks the trigger delay first, but the end state is the same as for the
            // other channels' Common handlers.
            this.CH4_TruggerDelay.IsEnabled = false;
            CH4_Mode = 1;
            this.CH4_SuperFlow.IsChecked = false;
            this.CH4_SuperFlow.IsEnabled = false;
            UpdateCommButtoon();

        }

        private void CH4_High_Checked(object sender, RoutedEventArgs e)
        {
            CH4_Mode = 3;
            this.CH4_SuperFlow.IsEnabled = true;
            this.CH4_TruggerDelay.IsEnabled = true;
        }

        private void CH4_Low_Checked(object sender, RoutedEventArgs e)
        {
            CH4_Mode = 2;
            this.CH4_SuperFlow.IsEnabled = true;
            this.CH4_TruggerDelay.IsEnabled = true;

        }
        #endregion
        private void ReadConfig_Click(object sender, RoutedEventArgs e)
        {
            DataSource ds;
            // Loads the stored configuration through XMLDocOperator.getValue into a local
            // DataSource.
            XMLDocOperator.getValue(out ds);

        }

        /// <summary>
        /// Same flow as Open_SerialOperator, but the option strings are checked and converted by
        /// SerialPortSource.TransferData. It takes them by ref, and its static BauValue, DataBit,
        /// CheckBit and StopBit are what get passed to InitalSerialPort afterwards.
        /// </summary>
        private void OpenSerial_Click(object sender, RoutedEventArgs e)
        {
            string BauStr = this.Bau.Text.ToString();
            string stopStr = this.StopBit.Text.ToString();
            string checkBitStr = this.CheckBit.Text.ToString();
            string dataBitStr = this.DataBit.Text.ToString();

            // flag takes the result of TransferData directly, so a rejected option set clears any
            // earlier true value before the port is even looked at.
            flag=SerialPortSource.TransferData( ref BauStr, ref stopStr, ref checkBitStr, ref dataBitStr);
            
            string serail = this.portValueList.Text.ToString();
            // There are three outcomes. A named port with valid options tries to open. Invalid
            // options show the "选项设置全" message whether or not a port is named. Valid options with
            // no port show the failure message and clear flag.
            if (serail != null && serail != "" && flag)
            {
                if (SerialPortUtils.InitalSerialPort(serail, SerialPortSource.BauValue, SerialPortSource.DataBit, SerialPortSource.CheckBit, SerialPortSource.StopBit))
                {
                    MessageBox.Show(this, "打开成功");
                    StatueCircle.Fill = System.Windows.Media.Brushes.Green;
                }

            }
            else if(flag==false)
            {
                MessageBox.Show(this, "选项设置全");
            }
            else
            {
                flag = false;
                MessageBox.Show(this, "打开失败，选择端口");
            }

            
        }
        #region 工作模式决定能否调节
        /// <summary>
        /// Each SuperFlow Checked handler just reruns UpDataUI, which looks at all four boxes. The
        /// result therefore does not depend on which box raised the event.
        /// </summary>
        private void CH1_SuperFlow_Checked(object sender, RoutedEventArgs e)
        {
            UpDataUI();
        }

        private void CH2_SuperFlow_Checked(object sender, RoutedEventArgs e)
        {
            UpDataUI();
        }

        private void CH3_SuperFlow_Checked(object sender, RoutedEventArgs e)
        {
            UpDataUI();
        }

        private void CH4_SuperFlow_Checked(object sender, RoutedEventArgs e)
        {
            UpDataUI();
        }

        #endregion

        #region 对四个通道写入参数
        /// <summary>
        /// Builds one write order for channel "01" from the form and sends it. Nothing is sent
        /// unless three things hold: the Open button is checked, a mode radio is checked, and
        /// FullData accepted the period.
        /// </summary>
        private void CH1_Send_Click(object sender, RoutedEventArgs e)
        {
            // Set before any check, so even a click that ends in a message box leaves the shared
            // isRead flag false.
            DataSource.isRead = false;
            if (this.CH1_Open.IsChecked == true)
            {

                DataSource ds = new DataSource();
                ds.chanleIsEnable = true;
                // CHNum holds the channel as the two-character text "01", unlike the "ch1" key
                // used when saving the configuration.
                ds.CHNum = "01";
                // controlModle is only ever set to true here. When SoftCH1 is unchecked, it keeps
                // whatever value a new DataSource starts with.
                if(this.SoftCH1.IsChecked==true)
                {
                    ds.controlModle =true;
                }
                string bright=CH1_Bright.Text.ToString();
                string triggerDelay=CH1_TruggerDelay.Text.ToString();
                string sendDelay=CH1_SendDelay.Text.ToString();
                string period=CH1_Period.Text.ToString();
                // FullData fills the ASCII hex fields of ds and decides ds.SendFlag. It shows its
                // own message when the period is bad.
                FullData(ref ds, bright, triggerDelay, sendDelay,period);
                // Both conditions share this else branch. With a bad period, the user sees
                // FullData's "输入有误" message and then the mode message.
                if (JudgeMode() && ds.SendFlag)
                {
                    // wordMode is set only after the checks pass, from the CH1_Mode field that the
                    // radio handlers keep.
                    ds.wordMode = CH1_Mode;
                    string strOrder = ds.ToOrderString();
                    SerialPortUtils.SendData(strOrder);
                }
                else
                {
                    MessageBox.Show(this, "请选择模式");

                }

            }
            else
            {
                MessageBox.Show("请开通此路开关");
            }

        }
        private bool JudgeMode()
        {
            // True when any of channel 1's three mode radios is checked. JudgeMode2 to JudgeMode4
            // do the same for the other channels, and only the matching send handler calls each
            // one.
            if (this.CH1_Low.IsChecked == true || this.CH1_Common.IsChecked == true || this.CH1_High.IsChecked == true)
            {
                return true;
            }
            return false;
        }
        private bool JudgeMode2()
        {
            if (this.CH2_Low.IsChecked == true || this.CH2_Common.IsChecked == true || this.CH2_High.IsChecked == true)
            {
                return true;
            }
            return false;
        }
        private bool JudgeMode3()
        {
            if (this.CH3_Low.IsChecked == true || this.CH3_Common.IsChecked == true || this.CH3_High.IsChecked == true)
            {
                return true;
            }
            return false;
        }
        private bool JudgeMode4()
        {
            if (this.CH4_Low.IsChecked == true || this.CH4_Common.IsChecked == true || this.CH4_High.IsChecked == true)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Converts the text boxes into the ASCII-hex fields of ds. SendFlag is true only when the
        /// period parses as a number above 0. With the default "false" it never parses, so the send
        /// buttons show an error instead of sending.
        /// </summary>
        private void FullData(ref DataSource ds,string bright,string triggerDelay,string sendDelay,string period="false")
        {
            string strBright, strTriggerDelay, strSendDelay,strPeriod;
            // The bright, trigger delay and send delay texts are passed on as typed and only
            // converted to ASCII hex. Unlike the period, they are not parsed or range-checked
            // here, so an empty box becomes an empty field.
            UtilConverter.Sting2ASCII(bright, out strBright);
            ds.Bright = strBright;
            UtilConverter.Sting2ASCII(triggerDelay, out strTriggerDelay);
            ds.TriggleDelayTime = strTriggerDelay;
            UtilConverter.Sting2ASCII(sendDelay, out strSendDelay);
            // The send delay box ends up in ds.LightTime, which UpdateFromConfigCH1 to CH4 copy
            // back into the send delay boxes.
            ds.LightTime = strSendDelay;
            double temperiod;
            if (double.TryParse(period, out temperiod) && temperiod > 0)
            {
                // The period is inverted against 100000 and cut to a whole number. "250" gives
                // 400; "3" gives 33333.33, so 33333; "300000" gives 0.33, so 0.
                temperiod =100000/temperiod;
                int intPeriod = (int)(temperiod);
                // The whole number goes out as its decimal text in ASCII hex; for example 400 is
                // sent as the text "400".
                UtilConverter.Sting2ASCII(""+intPeriod, out strPeriod);
                ds.period = strPeriod;
                ds.SendFlag = true;
            }
            else
            {
                ds.SendFlag = false;
                // This message box has no owner window, unlike the open handlers' messages.
                MessageBox.Show("输入有误");
            }
        }

        /// <summary>
        /// Asks the device for channel 01's settings. ToOrderRead builds the read order from the
        /// channel text, and an empty result means no order was built, so nothing is sent.
        /// </summary>
        private void CH1_Read_Click(object sender, RoutedEventArgs e)
        {
            // Marks the exchange as a read in the shared DataSource.isRead before sending. The
            // send handlers set it false again.
            DataSource.isRead = true;
            string CHnum = "01";
            string strTemp;
            DataSource.ToOrderRead(ref CHnum, out strTemp);
            if (strTemp!= "")
            {
                SerialPortUtils.SendData(strTemp);
            }
            else
            {
                MessageBox.Show("命令出错");
            }

        }  
        #endregion


        #region  从串口接收数据
          /// <summary>
          /// Parses one reply frame held as hex text, checks its checksum, then copies the channel
          /// state, mode, soft control and three numbers into the matching channel's controls.
          /// Every control change goes through Dispatcher.Invoke, so the method can be called from
          /// a serial receive thread; each Invoke waits until the UI thread has applied the change.
          /// </summary>
          public void UpdateUIInfor(string str)
        {
             
             DataSource ds=new DataSource();
             //有效数据截取
             string order, CHnum, state, modle, brightness, time1, time2, time3, check;
             // Taken as start and length, the offsets chain end to end: 2+4=6, 6+4=10, 10+2=12,
             // 12+4=16, 16+4=20, then three 8-character fields up to 44. Characters 0–1 and 44–45
             // are not taken, and the check field starts at 46. Moving one field means moving all
             // that follow.
             order = UtilConverter.DivisonStr(str, 2, 4);
             CHnum = UtilConverter.DivisonStr(str, 6, 4);
             state = UtilConverter.DivisonStr(str, 10, 2);
             modle = UtilConverter.DivisonStr(str, 12, 4);
             brightness = UtilConverter.DivisonStr(str, 16, 4);
             time1 = UtilConverter.DivisonStr(str, 20, 8);
             time2 = UtilConverter.DivisonStr(str, 28, 8);
             time3 = UtilConverter.DivisonStr(str, 36, 8);
             check = UtilConverter.DivisonStr(str, 46, 4);

             // The checksum is recomputed in this exact order, with time1 placed before
             // brightness, which differs from the order the fields were cut. Reordering the parts
             // changes every computed checksum.
             string tempStrr = order + CHnum + state + modle + time1 + brightness + time2 + time3;
             string ssr;
             UtilConverter.GetCheckNum(tempStrr, out ssr);
             // On a mismatch no control changes and only the "数据校验错误" message is shown.
             if (ssr.Equals(check))
             {
                 string strCHNum;
                 UtilConverter.HexToASCII(ref CHnum, out strCHNum);
                 // An empty channel text counts as a parse error. A non-empty text other than "01"
                 // to "04" matches no case and changes no control, but still reaches the isRead
                 // and ReadSupeFlow steps after the switch.
                 if (strCHNum != "")
                 {
                     switch (strCHNum)
                     {
                         case "01":
                             string channelStatue;
                             UtilConverter.HexToASCII(ref state, out channelStatue);
                             // Only "A" and "5" change the Open button. "5" unchecks Open without
                             // checking Close, and any other value leaves the button as it is.
                             if (channelStatue.Equals("A"))
                             {
                                 this.CH1_Open.Dispatcher.Invoke(
                                     new Action(() =>
                                     {
                                         this.CH1_Open.IsChecked = true;
                                     }));
                             }
                             else if (channelStatue.Equals("5"))
                             {
                                 this.CH1_Open.Dispatcher.Invoke(
                                     new Action(() =>
                                     {
                                         this.CH1_Open.IsChecked = false;
                                     }));
                             }
                             // flagANS records whether the mode is Low or High, the two modes
                             // whose handlers unlock the trigger delay box; time3 is applied only
                             // then.
                             bool flagANS=false;
                             string modeConfig;
                             UtilConverter.HexToASCII(ref modle, out modeConfig);
                             // Setting IsChecked raises the radio's Checked event, so
                             // CH1_Common_Checked, CH1_Low_Checked or CH1_High_Checked runs as if
                             // the user had clicked, updating CH1_Mode and the enabled boxes. "55"
                             // and "5A" both select Common; an unknown code changes nothing.
                             switch (modeConfig)
                             {
                                 case "55":
                                     CH1_Common.Dispatcher.Invoke(
                                         new Action(() =>
                                         {
                                             this.CH1_Common.IsChecked = true;
                                         })); 
                                     break;
                                 case "5A":
                                     CH1_Common.Dispatcher.Invoke(
                                         new Action(() =>
                                         {
                                             this.CH1_Common.IsChecked = true;
                                         })); 
                                     break;
                                 case "A5":
                                     CH1_Low.Dispatcher.Invoke(
                                         new Action(() =>
                                         {
                                             this.CH1_Low.IsChecked = true;
                                             // DealConfig.Trigger is set inside the invoked
                                             // action, so on the UI thread, and only for Low and
                                             // High.
                                             DealConfig.Trigger = true;
                                         }));
                                     flagANS = true;
                                     break;
                                 case "AA":
                                     CH1_High.Dispatcher.Invoke(
                                         new Action(() =>
                                         {
                                             this.CH1_High.IsChecked = true;
                                             DealConfig.Trigger = true;
                                         }));
                                     flagANS = true;
                                     break;

                             }
                             string softContron;
                             // The brightness field drives SoftCH1 here: "55" checks it, "AA"
                             // unchecks it, and any other value leaves it. The brightness text box
                             // is filled from time1 below.
                             UtilConverter.HexToASCII(ref brightness, out softContron);
                             if (softContron.Equals("55"))
                             {
                                 SoftCH1.Dispatcher.Invoke(
                                     new Action(() =>
                                     {
                                         SoftCH1.IsChecked = true;
                                     }));
                             }
                             else if (softContron.Equals("AA"))
                             {
                                 SoftCH1.Dispatcher.Invoke(
                                     new Action(() =>
                                     {
                                         SoftCH1.IsChecked = false;
                                     }));
                             }
                             // HexStringToInt turns the hex text into an int, which is shown in
                             // the box as decimal text.
                             int Intbrignt = UtilConverter.HexStringToInt(time1);
                             this.CH1_Bright.Dispatcher.Invoke(
                                 new Action(() =>
                                 {
                                     this.CH1_Bright.Text = "" + Intbrignt;
                                 }));
                             // time2 fills the send delay box, the same box that FullData reads
                             // into ds.LightTime when sending.
                             int IntLightTime = UtilConverter.HexStringToInt(time2);
                             CH1_SendDelay.Dispatcher.Invoke(
                                 new Action(() =>
                                 {
                                     this.CH1_SendDelay.Text = "" +IntLightTime;
                                 }));
                             // For Common and unknown modes, the trigger delay box keeps its old
                             // text.
                             if (flagANS)
                             {
                                 int IntTriggerTime = UtilConverter.HexStringToInt(time3);
                                 CH1_TruggerDelay.Dispatcher.Invoke(
                                     new Action(() =>
                                     {
                                         this.CH1_TruggerDelay.Text = "" + IntTriggerTime;
                                     }));
                             }

                             break;
                         // Channels 2 to 4 repeat the channel 1 steps with their own controls, the
                         // same state and mode codes, and the same field-to-box mapping.
                         case "02":
                             string channelStatue2;
                             UtilConverter.HexToASCII(ref state, out channelStatue2);
                             if (channelStatue2.Equals("A"))
                             {
                                 this.CH2_Open.Dispatcher.Invoke(
                                     new Action(() =>
                                     {
                                         this.CH2_Open.IsChecked = true;
                                     }));
                             }
                             else if (channelStatue2.Equals("5"))
                             {
                                 this.CH2_Open.Dispatcher.Invoke(
                                     new Action(() =>
                                     {
                                         this.CH2_Open.IsChecked = false;
                                     }));
                             }
                             // Reset for each reply, so time3 reaches CH2_TruggerDelay only when
                             // this reply itself says Low or High.
                             bool flagANS2 = false;
                             string modeConfig2;
                             UtilConverter.HexToASCII(ref modle, out modeConfig2);
                             switch (modeConfig2)
                             {
                                 case "55":
                                     CH2_Common.Dispatcher.Invoke(
                                         new Action(() =>
                                         {
                                             this.CH2_Common.IsChecked = true;
                                         })); break;
                                 case "5A":
                                     CH2_Common.Dispatcher.Invoke(
                                         new Action(() =>
                                         {
                                             this.CH2_Common.IsChecked = true;
                                         }));
                                     break;
                                 case "A5":
                                     CH2_Low.Dispatcher.Invoke(
                                         new Action(() =>
                                         {
                                             this.CH2_Low.IsChecked = true;
                                             DealConfig.Trigger = true;
                                         }));
                                     flagANS2 = true;
                                     break;
                                 case "AA":
                                     CH2_High.Dispatcher.Invoke(
                                         new Action(() =>
                                         {
                                             this.CH2_High.IsChecked = true;
                                             DealConfig.Trigger = true;
                                         }));
                                     flagANS2 = true;
                                     break;

                             }
                             string softContron2;
                             UtilConverter.HexToASCII(ref brightness, out softContron2);
                             // As for channel 1, "55" checks the soft control box, "AA" unchecks
                             // it, and other values leave it.
                             if (softContron2.Equals("55"))
                             {
                                 SoftCH2.Dispatcher.Invoke(
                                     new Action(() =>
                                     {
                                         SoftCH2.IsChecked = true;
                                     }));
                             }
                             else if (softContron2.Equals("AA"))
                             {
                                 SoftCH2.Dispatcher.Invoke(
                                     new Action(() =>
                                     {
                                         SoftCH2.IsChecked = false;
                                     }));
                             }
                             int Intbrignt2 = UtilConverter.HexStringToInt(time1);
                             this.CH2_Bright.Dispatcher.Invoke(
                                 new Action(() =>
                                 {
                                     this.CH2_Bright.Text = "" + Intbrignt2;
                                 }));
                             int IntLightTime2 =UtilConverter.HexStringToInt(time2);
                             CH2_SendDelay.Dispatcher.Invoke(
                                 new Action(() =>
                                 {
                                     this.CH2_SendDelay.Text = "" +IntLightTime2;
                                 }));
                             if (flagANS2)
                             {
                                 int IntTriggerTime2 = UtilConverter.HexStringToInt(time3);
                                 CH2_TruggerDelay.Dispatcher.Invoke(
                                     new Action(() =>
                                     {
                                         this.CH2_TruggerDelay.Text = "" + IntTriggerTime2;
                                     }));
                             }

                             break;
                         case "03":
                             string channelStatue3;
                             UtilConverter.HexToASCII(ref state, out channelStatue3);
                             if (channelStatue3.Equals("A"))
                             {
                                 this.CH3_Open.Dispatcher.Invoke(
                                     new Action(() =>
                                     {
                                         this.CH3_Open.IsChecked = true;
                                     }));
                             }
                             else if (channelStatue3.Equals("5"))
                             {
                                 this.CH3_Open.Dispatcher.Invoke(
                                     new Action(() =>
                                     {
                                         this.CH3_Open.IsChecked = false;
                                     }));
                             }
                             // Channel 3 uses the same flag rule: time3 is applied only for "A5"
                             // or "AA".
                             bool flagANS3 = false;
                             string modeConfig3;
                             UtilConverter.HexToASCII(ref modle, out modeConfig3);
                             switch (modeConfig3)
                             {
                                 case "55":
                                     CH3_Common.Dispatcher.Invoke(
                                         new Action(() =>
                                         {
                                             this.CH3_Common.IsChecked = true;
                                         })); break;
                                 case "5A":
                                     CH3_Common.Dispatcher.Invoke(
                                         new Action(() =>
                                         {
                                             this.CH3_Common.IsChecked = true;
                                         })); break;
                                 case "A5":
                                     CH3_Low.Dispatcher.Invoke(
                                         new Action(() =>
                                         {
                                             this.CH3_Low.IsChecked = true;
                                             DealConfig.Trigger = true;
                                         }));
                                     flagANS3 = true;
                                     break;
                                 case "AA":
                                     CH3_High.Dispatcher.Invoke(
                                         new Action(() =>
                                         {
                                             this.CH3_High.IsChecked = true;
                                             DealConfig.Trigger = true;
                                         }));
                                     flagANS3 = true;
                                     break;

                             }
                             string softContron3;
                             UtilConverter.HexToASCII(ref brightness, out softContron3);
                             if (softContron3.Equals("55"))
                             {
                                 SoftCH3.Dispatcher.Invoke(
                                     new Action(() =>
                                     {
                                         SoftCH3.IsChecked = true;
                                     }));
                             }
                             else if (softContron3.Equals("AA"))
                             {
                                 SoftCH3.Dispatcher.Invoke(
                                     new Action(() =>
                                     {
                                         SoftCH3.IsChecked = false;
                                     }));
                             }
                             int Intbrignt3 = UtilConverter.HexStringToInt(time1);
                             this.CH3_Bright.Dispatcher.Invoke(
                                 new Action(() =>
                                 {
                                     this.CH3_Bright.Text = "" + Intbrignt3;
                                 }));
                             int IntLightTime3 = UtilConverter.HexStringToInt(time2);
                             CH3_SendDelay.Dispatcher.Invoke(
                                 new Action(() =>
                                 {
                                     this.CH3_SendDelay.Text = "" + IntLightTime3;
                                 }));
                             if (flagANS3)
                             {
                                 int IntTriggerTime3 = UtilConverter.HexStringToInt(time3);
                                 CH3_TruggerDelay.Dispatcher.Invoke(
                                     new Action(() =>
                                     {
                                         this.CH3_TruggerDelay.Text = "" + IntTriggerTime3;
                                     }));
                             }

                             break;
                         case "04":
                             string channelStatue4;
                             UtilConverter.HexToASCII(ref state, out channelStatue4);
                             if (channelStatue4.Equals("A"))
                             {
                                 this.CH4_Open.Dispatcher.Invoke(
                                        new Action(() =>
                                        {
                                            this.CH4_Open.IsChecked = true;
                                        }));
                             }
                             else if (channelStatue4.Equals("5"))
                             {
                                 this.CH4_Open.Dispatcher.Invoke(
                                     new Action(() =>
                                     {
                                         this.CH4_Open.IsChecked = false;
                                     }));
                             }
                             // Channel 4 uses the same flag rule as the others.
                             bool flagANS4 = false;
                             string modeConfig4;
                             UtilConverter.HexToASCII(ref modle, out modeConfig4);
                             switch (modeConfig4)
                             {
                                 case "55":
                                     CH4_Common.Dispatcher.Invoke(
                                         new Action(() =>
                                         {
                                             this.CH4_Common.IsChecked = true;
                                         })); break;
                                 case "5A":
                                     CH4_Common.Dispatcher.Invoke(
                                         new Action(() =>
                                         {
                                             this.CH4_Common.IsChecked = true;
                                         })); 
                                     break;
                                 case "A5":
                                     CH4_Low.Dispatcher.Invoke(
                                         new Action(() =>
                                         {
                                             this.CH4_Low.IsChecked = true;
                                             DealConfig.Trigger = true;
                                         }));
                                     flagANS4 = true;
                                     break;
                                 case "AA":
                                     CH4_High.Dispatcher.Invoke(
                                         new Action(() =>
                                         {
                                             this.CH4_High.IsChecked = true;
                                             DealConfig.Trigger = true;
                                         }));
                                     flagANS4 = true;
                                     break;

                             }
                             string softContron4;
                             UtilConverter.HexToASCII(ref brightness, out softContron4);
                             if (softContron4.Equals("55"))
                             {
                                 SoftCH4.Dispatcher.Invoke(
                                     new Action(() =>
                                     {
                                         SoftCH4.IsChecked = true;
                                     }));
                             }
                             else if (softContron4.Equals("AA"))
                             {
                                 SoftCH4.Dispatcher.Invoke(
                                     new Action(() =>
                                     {
                                         SoftCH4.IsChecked = false;
                                     }));
                             }
                             int Intbrignt4 = UtilConverter.HexStringToInt(time1);
                             this.CH4_Bright.Dispatcher.Invoke(
                                 new Action(() =>
                                 {
                                     this.CH4_Bright.Text = "" + Intbrignt4;
                                 }));
                             int IntLightTime4 = UtilConverter.HexStringToInt(time2);
                             CH4_SendDelay.Dispatcher.Invoke(
                                 new Action(() =>
                                 {
                                     this.CH4_SendDelay.Text = ""+IntLightTime4;
                                 }));
                             if (flagANS4)
                             {
                                 int IntTriggerTime4 = UtilConverter.HexStringToInt(time3);
                                 CH4_TruggerDelay.Dispatcher.Invoke(
                                     new Action(() =>
                                     {
                                         this.CH4_TruggerDelay.Text = "" + IntTriggerTime4;
                                     }));
                             }
                             break;

                     }
                     // isRead is set true before ReadSupeFlow. Both run for every non-empty
                     // channel text, including ones that matched no case.
                     DataSource.isRead = true;
                     DataSource.ReadSupeFlow();//强行读取是否是超级频闸模式
                 }
                 else
                 {
                     // Reached only when the channel field decodes to an empty text.
                     MessageBox.Show("通道解析错误");
                 }


             }
             else
             {
                 MessageBox.Show("数据校验错误");
             }

        }

        private void Connect_Click(object sender, RoutedEventArgs e)
        {
            // Only enables the heartbeat. The first frame goes out at the next 5-second tick, and
            // only if flag is also true.
            HeartStatue=true;//发送心跳包

        }

        /// <summary>
        /// Channel 2 version of CH1_Send_Click with channel text "02", JudgeMode2 and CH2_Mode. Its
        /// message boxes have no owner window.
        /// </summary>
        private void CH2_Send_Click(object sender, RoutedEventArgs e)
        {
            // As on channel 1, isRead is cleared before any check, so it ends up false even when
            // nothing is sent.
            DataSource.isRead = false;
            if (this.CH2_Open.IsChecked == true)
            {

                DataSource ds = new DataSource();
                ds.chanleIsEnable = true;
                ds.CHNum = "02";
                if(this.SoftCH2.IsChecked==true)
                {
                    ds.controlModle=true;
                }
                string bright=CH2_Bright.Text.ToString();
                string triggerDelay=CH2_TruggerDelay.Text.ToString();
                string sendDelay=CH2_SendDelay.Text.ToString();
                string period=CH2_Period.Text.ToString();
                FullData(ref ds, bright, triggerDelay, sendDelay,period);
                // Sends only when a channel 2 mode radio is checked and FullData accepted the
                // period; otherwise the mode message follows any period message.
                if (JudgeMode2() && ds.SendFlag)
                {
                    ds.wordMode = CH2_Mode;
                    string strOrder = ds.ToOrderString();
                    SerialPortUtils.SendData(strOrder);
                }
                else
                {
                    MessageBox.Show("请选择模式");

                }

            }
            else
            {
                MessageBox.Show("请开通此路开关");
            }

        }

        /// <summary>
        /// Read request for channel "02"; the same rules as CH1_Read_Click apply.
        /// </summary>
        private void CH2_Read_Click(object sender, RoutedEventArgs e)
        {
            DataSource.isRead = true;
            string CHnum = "02";
            string strTemp;
            DataSource.ToOrderRead(ref CHnum, out strTemp);
            if (strTemp!= "")
            {
                SerialPortUtils.SendData(strTemp);
            }
            else
            {
                MessageBox.Show("命令出错");
            }

        }

        /// <summary>
        /// Channel 3 version of CH1_Send_Click with channel text "03", JudgeMode3 and CH3_Mode.
        /// </summary>
        private void CH3_Send_Click(object sender, RoutedEventArgs e)
        {
            DataSource.isRead = false;
            if (this.CH3_Open.IsChecked == true)
            {

                DataSource ds = new DataSource();
                ds.chanleIsEnable = true;
                ds.CHNum = "03";
                if(this.SoftCH3.IsChecked==true)
                {
                    ds.controlModle=true;
                }
                string bright=CH3_Bright.Text.ToString();
                string triggerDelay=CH3_TruggerDelay.Text.ToString();
                string sendDelay=CH3_SendDelay.Text.ToString();
                string period=CH3_Period.Text.ToString();
                FullData(ref ds, bright, triggerDelay, sendDelay,period);
                if (JudgeMode3() && ds.SendFlag)
                {
                    ds.wordMode = CH3_Mode;
                    string strOrder = ds.ToOrderString();
                    SerialPortUtils.SendData(strOrder);
                }
                else
                {
                    MessageBox.Show("请选择模式");

                }

            }
            else
            {
                MessageBox.Show("请开通此路开关");
            }

        }

        /// <summary>
        /// Read request for channel "03". An empty order from ToOrderRead shows "命令出错" instead of
        /// sending.
        /// </summary>
        private void CH3_Read_Click(object sender, RoutedEventArgs e)
        {
            DataSource.isRead = true;
            string CHnum = "03";
            string strTemp;
            DataSource.ToOrderRead(ref CHnum, out strTemp);
            if (strTemp!= "")
            {
                SerialPortUtils.SendData(strTemp);
            }
            else
            {
                MessageBox.Show("命令出错");
            }
        }

        /// <summary>
        /// Channel 4 version of CH1_Send_Click with channel text "04", JudgeMode4 and CH4_Mode.
        /// </summary>
        private void CH4_Send_Click(object sender, RoutedEventArgs e)
        {
            DataSource.isRead =false;
            if (this.CH4_Open.IsChecked == true)
            {

                DataSource ds = new DataSource();
                ds.chanleIsEnable = true;
                ds.CHNum = "04";
                if(this.SoftCH4.IsChecked==true)
                {
                    ds.controlModle=true;
                }
                string bright=CH4_Bright.Text.ToString();
                string triggerDelay=CH4_TruggerDelay.Text.ToString();
                string sendDelay=CH4_SendDelay.Text.ToString();
                string period=CH4_Period.Text.ToString();
                FullData(ref ds, bright, triggerDelay, sendDelay,period);
                if (JudgeMode4() && ds.SendFlag)
                {
                    ds.wordMode = CH4_Mode;
                    string strOrder = ds.ToOrderString();
                    SerialPortUtils.SendData(strOrder);
                }
                else
                {
                    MessageBox.Show("请选择模式");

                }

            }
            else
            {
                MessageBox.Show("请开通此路开关");
            }

        }

        /// <summary>
        /// Read request for channel "04"; the same rules as the other read handlers apply.
        /// </summary>
        private void CH4_Read_Click(object sender, RoutedEventArgs e)
        {
            DataSource.isRead = true;
            string CHnum = "04";
            string strTemp;
            DataSource.ToOrderRead(ref CHnum, out strTemp);
            if (strTemp!= "")
            {
                SerialPortUtils.SendData(strTemp);
            }
            else
            {
                MessageBox.Show("命令出错");
            }
        }
        
        /// <summary>
        ///  读取xml文件中的配置，并更新各个窗口
        /// </summary>
        /// <param name="ds">配置数据</param>

        public void UpdateFromConfigCH1(DataSource ds)
        {
            // A true controlModle checks SoftCH1. A false one leaves the box as it is rather than
            // unchecking it.
            if (ds.controlModle)//软控制，软件调成
            {
                SoftCH1.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        SoftCH1.IsChecked = true;

                    }));
            }
            // wordMode 1, 2 and 3 check Common, Low and High, and their Checked handlers then set
            // CH1_Mode and the enabled boxes. Any other value leaves the radios unchanged. All
            // these controls belong to one window and share its dispatcher, so invoking through
            // SoftCH1 is the same as invoking through the radio itself.
            switch (ds.wordMode)
            {
                case 1:
                    SoftCH1.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH1_Common.IsChecked = true;

                    })); 
                    break;
                case 2:
                    SoftCH1.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH1_Low.IsChecked = true;

                    }));
                    break;
                case 3:
                    SoftCH1.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH1_High.IsChecked = true;

                    }));
                    break;
                
            }
            // The texts are copied as stored, without the ASCII hex conversion that FullData
            // applies when sending.
            CH1_Bright.Dispatcher.Invoke(
                new Action(() =>
                {
                    this.CH1_Bright.Text = ds.Bright.ToString();
                }));
            CH1_SendDelay.Dispatcher.Invoke(
                  new Action(() =>
                  {
                      this.CH1_SendDelay.Text = ds.LightTime;
                  })); 
            CH1_TruggerDelay.Dispatcher.Invoke(
                  new Action(() =>
                  {
                      this.CH1_TruggerDelay.Text = ds.TriggleDelayTime.ToString();
                  })); 
            // chanleIsEnable picks Open or Close, and the matching Checked handler then updates
            // ChanleOne for SetChanel_Click.
            if(ds.chanleIsEnable)
            {
                CH1_Open.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH1_Open.IsChecked = true;

                    }));
                
                
            }
            else
            {
                CH1_Close.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH1_Close.IsChecked = true;

                    }));
            }
            // This call runs on the calling thread without Dispatcher.Invoke, and UpDataUI reads
            // and writes controls, so this branch needs the UI thread. UpDataUI decides from the
            // SuperFlow boxes, which this method never sets, not from the flag.
            if(DataSource.eleCurrentMode)
            {
                CH1_SuperFlow_Checked(null, null);
            }


        }
        //通道2

        public void UpdateFromConfigCH2(DataSource ds)
        {
            // Same steps as UpdateFromConfigCH1, except that each Invoke goes through the control
            // being changed.
            if (ds.controlModle)//软控制，软件调成
            {
                SoftCH2.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        SoftCH2.IsChecked = true;

                    }));
            }
            // A wordMode of 1, 2 or 3 checks the matching channel 2 radio, which raises its
            // Checked handler and sets CH2_Mode.
            switch (ds.wordMode)
            {
                case 1:
                    CH2_Common.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH2_Common.IsChecked = true;

                    })); break;
                case 2:
                    CH2_Low.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH2_Low.IsChecked = true;

                    })); break;
                case 3:
                    CH2_High.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH2_High.IsChecked = true;

                    })); break;
               

            }
            CH2_Bright.Dispatcher.Invoke(
                new Action(() =>
                {
                    this.CH2_Bright.Text = ds.Bright.ToString();
                }));
            CH2_SendDelay.Dispatcher.Invoke(
                  new Action(() =>
                  {
                      this.CH2_SendDelay.Text = ds.LightTime;
                  }));
            CH2_TruggerDelay.Dispatcher.Invoke(
                  new Action(() =>
                  {
                      this.CH2_TruggerDelay.Text = ds.TriggleDelayTime.ToString();
                  }));
            if (ds.chanleIsEnable)
            {
                CH2_Open.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH2_Open.IsChecked = true;

                    }));


            }
            else
            {
                CH2_Close.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH2_Close.IsChecked = true;

                    }));
            }
            // The same UI-thread requirement as in UpdateFromConfigCH1 applies to this direct
            // call.
            if(DataSource.eleCurrentMode)
            {
                CH2_SuperFlow_Checked(null, null);
            }


        }
        /// <summary>
        /// Channel 3 version of UpdateFromConfigCH1; a false controlModle again leaves SoftCH3 as
        /// it is.
        /// </summary>
        public void UpdateFromConfigCH3(DataSource ds)
        {
            if (ds.controlModle)//软控制，软件调成
            {
                SoftCH3.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        SoftCH3.IsChecked = true;

                    }));
            }
            switch (ds.wordMode)
            {
                case 1:
                    CH3_Common.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH3_Common.IsChecked = true;

                    })); break;
                case 2:
                    CH3_Low.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH3_Low.IsChecked = true;

                    })); break;
                case 3:
                    CH3_High.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH3_High.IsChecked = true;

                    })); break;
               

            }
            CH3_Bright.Dispatcher.Invoke(
                new Action(() =>
                {
                    this.CH3_Bright.Text = ds.Bright.ToString();
                }));
            CH3_SendDelay.Dispatcher.Invoke(
                  new Action(() =>
                  {
                      this.CH3_SendDelay.Text = ds.LightTime;
                  }));
            CH3_TruggerDelay.Dispatcher.Invoke(
                  new Action(() =>
                  {
                      this.CH3_TruggerDelay.Text = ds.TriggleDelayTime.ToString();
                  }));
            if (ds.chanleIsEnable)
            {
                CH3_Open.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH3_Open.IsChecked = true;

                    }));


            }
            else
            {
                CH3_Close.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH3_Close.IsChecked = true;

                    }));
            }
            // Runs UpDataUI directly, so this method must be on the UI thread when eleCurrentMode
            // is true.
            if(DataSource.eleCurrentMode)
            {
                CH3_SuperFlow_Checked(null, null);
            }


        }
        /// <summary>
        /// Channel 4 version of UpdateFromConfigCH1; a wordMode outside 1 to 3 leaves CH4_Mode
        /// untouched.
        /// </summary>
        public void UpdateFromConfigCH4(DataSource ds)
        {
            if (ds.controlModle)//软控制，软件调成
            {
                SoftCH4.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        SoftCH4.IsChecked = true;

                    }));
            }
            switch (ds.wordMode)
            {
                case 1:
                    CH4_Common.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH4_Common.IsChecked = true;

                    })); break;
                case 2:
                    CH4_Low.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH4_Low.IsChecked = true;

                    })); break;
                case 3:
                    CH4_High.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH4_High.IsChecked = true;

                    })); break;
               

            }
            CH4_Bright.Dispatcher.Invoke(
                new Action(() =>
                {
                    this.CH4_Bright.Text = ds.Bright.ToString();
                }));
            CH4_SendDelay.Dispatcher.Invoke(
                  new Action(() =>
                  {
                      this.CH4_SendDelay.Text = ds.LightTime;
                  }));
            CH4_TruggerDelay.Dispatcher.Invoke(
                  new Action(() =>
                  {
                      this.CH4_TruggerDelay.Text = ds.TriggleDelayTime.ToString();
                  }));
            if (ds.chanleIsEnable)
            {
                CH4_Open.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH4_Open.IsChecked = true;

                    }));


            }
            else
            {
                CH4_Close.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CH4_Close.IsChecked = true;

                    }));
            }
            if(DataSource.eleCurrentMode)
            {
                CH4_SuperFlow_Checked(null, null);
            }
        }

        private void ResumeConfig_Click(object sender, RoutedEventArgs e)//恢复默认设置
        {

            // Restores the default configuration through XMLDocOperator.ResumeConfig. The controls
            // are not refreshed here.
            XMLDocOperator.ResumeConfig();

        }
        #endregion

        private void CH1_SaveConfig_Click(object sender, RoutedEventArgs e)//保存通道1的配置
        {
            // Copies channel 1's controls into a new DataSource and hands it to
            // XMLDocOperator.setValue.
            DataSource ds = new DataSource();

            // chanleIsEnable is only set to true. An unchecked Open leaves the value a new
            // DataSource starts with.
            if (this.CH1_Open.IsChecked == true)
            {
                ds.chanleIsEnable = true;

            }
            // The key "ch1" names the channel in the stored configuration, unlike the "01" channel
            // text used in serial orders.
            ds.CHNum = "ch1";
            if (this.SoftCH1.IsChecked == true)
            {
                ds.controlModle = true;
            }
            // Raw texts are stored, not the ASCII hex that FullData makes. UpdateFromConfigCH1
            // copies them back unchanged, so saving and loading round-trip the box contents.
            ds.Bright = this.CH1_Bright.Text.ToString();
            ds.TriggleDelayTime =this.CH1_TruggerDelay.Text.ToString();
            ds.LightTime = this.CH1_SendDelay.Text.ToString();
            // Uses the same 1, 2, 3 numbering as CH1_Mode, read here from the radios. With none
            // checked, wordMode keeps its default.
            if(this.CH1_Common.IsChecked==true)
            {
                ds.wordMode = 1;
            }
            else if(this.CH1_Low.IsChecked==true)
            {
                ds.wordMode = 2;
            }
            else if(this.CH1_High.IsChecked==true)
            {
                ds.wordMode = 3;
            }
            // The SuperFlow state goes into the shared static flag, not into ds, and this handler
            // can only set it, never clear it.
            if(this.CH1_SuperFlow.IsChecked==true)
            {
                DataSource.eleCurrentMode=true;
            }
            // setValue takes ds by ref, so it may change or replace the local DataSource.
            XMLDocOperator.setValue(ref ds);

        }

        private void CH2_SaveConfig_Click(object sender, RoutedEventArgs e)//保存通道2配置
        {
            // Channel 2 copy of CH1_SaveConfig_Click, stored under the key "ch2".
            DataSource ds = new DataSource();

            if (this.CH2_Open.IsChecked == true)
            {
                ds.chanleIsEnable = true;

            }
            ds.CHNum = "ch2";
            if (this.SoftCH2.IsChecked == true)
            {
                ds.controlModle = true;
            }
            ds.Bright = this.CH2_Bright.Text.ToString();
            ds.TriggleDelayTime = this.CH2_TruggerDelay.Text.ToString();
            ds.LightTime = this.CH2_SendDelay.Text.ToString();
            if (this.CH2_Common.IsChecked == true)
            {
                ds.wordMode = 1;
            }
            else if (this.CH2_Low.IsChecked == true)
            {
                ds.wordMode = 2;
            }
            else if (this.CH2_High.IsChecked == true)
            {
                ds.wordMode = 3;
            }
            // As on channel 1, a checked SuperFlow only sets the shared eleCurrentMode.
            if(this.CH2_SuperFlow.IsChecked==true)
            {
                DataSource.eleCurrentMode=true;
            }
            XMLDocOperator.setValue(ref ds);
        }

        private void CH3_SaveConfig_Click(object sender, RoutedEventArgs e)
        {
            // Channel 3 copy of CH1_SaveConfig_Click, stored under the key "ch3".
            DataSource ds = new DataSource();

            if (this.CH3_Open.IsChecked == true)
            {
                ds.chanleIsEnable = true;

            }
            ds.CHNum = "ch3";
            if (this.SoftCH3.IsChecked == true)
            {
                ds.controlModle = true;
            }
            ds.Bright = this.CH3_Bright.Text.ToString();
            ds.TriggleDelayTime = this.CH3_TruggerDelay.Text.ToString();
            ds.LightTime = this.CH3_SendDelay.Text.ToString();
            if (this.CH3_Common.IsChecked == true)
            {
                ds.wordMode = 1;
            }
            else if (this.CH3_Low.IsChecked == true)
            {
                ds.wordMode = 2;
            }
            else if (this.CH3_High.IsChecked == true)
            {
                ds.wordMode = 3;
            }
            if(this.CH3_SuperFlow.IsChecked==true)
            {
                DataSource.eleCurrentMode=true;
            }
            XMLDocOperator.setValue(ref ds);
        }

        private void CH4_SaveConfig_Click(object sender, RoutedEventArgs e)
        {
            // Channel 4 copy of CH1_SaveConfig_Click, stored under the key "ch4".
            DataSource ds = new DataSource();

            if (this.CH4_Open.IsChecked == true)
            {
                ds.chanleIsEnable = true;

            }
            ds.CHNum = "ch4";
            if (this.SoftCH4.IsChecked == true)
            {
                ds.controlModle = true;
            }
            ds.Bright = this.CH4_Bright.Text.ToString();
            ds.TriggleDelayTime = this.CH4_TruggerDelay.Text.ToString();
            ds.LightTime = this.CH4_SendDelay.Text.ToString();
            if (this.CH4_Common.IsChecked == true)
            {
                ds.wordMode = 1;
            }
            else if (this.CH4_Low.IsChecked == true)
            {
                ds.wordMode = 2;
            }
            else if (this.CH4_High.IsChecked == true)
            {
                ds.wordMode = 3;
            }
            if(this.CH4_SuperFlow.IsChecked==true)
            {
                DataSource.eleCurrentMode=true;
            }
            XMLDocOperator.setValue(ref ds);
        }



    }
}
