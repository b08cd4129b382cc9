/*
 * Drives a multi-channel power controller over a serial port or TCP, and configures its network
 * module over UDP. Setters only store channel settings in fields. The get… methods set the static
 * DataSource.isRead flag, copy those settings into a new DataSource and return a command string,
 * which the caller passes to SendData to send over serial when a port is open and otherwise over
 * TCP. Replies arrive as hex-of-ASCII text, which getreadInfo and getstatus cut into fixed-offset
 * fields, check with UtilConverter.GetCheckNum and decode. setIP builds a 40-byte parameter packet
 * and sends it through the UDP server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;

namespace 数字电源控制系统_Dll
{
    /// <summary>
    /// getreadInfo maps reply codes to these values but never yields Continue2; codes 5A and 55
    /// both give Continue and carry the difference in bMode2.
    /// </summary>
    public enum eWorkMode
    {
        Continue = 0,               //连续模式
        Continue2,                  //连续模式
        UpEdge,                     //上升沿 
        DownEdge,                   //下降沿
        LowLevel,                   //低电平
        HeightLevel,                //高电平
        LianDong,                   //联动
        SoftwareTrigger,            //软件触发
        PWM_Up,                    
        PWM_Down,                   //pWM-后边沿
    }


    /// <summary>
    /// UDP客户端信息回传
    /// </summary>
    public delegate void DelegateRecvfromUDPClient(IPBlock ipBlock);

    /// <summary>
    /// 一路消息传递
    /// </summary>
    public delegate void delegateRecvInfo1(object o, int nlength);

    /// <summary>
    /// 二路消息传递
    /// </summary>
    public delegate void delegateRecvInfo2(object o, int nlength);

    
    //连续模式的参数分为亮度，延时，脉冲宽度，起辉次数
    //亮度值区间 0～1000，  延时时间 0.1～10ms， 脉冲宽度：10～10000us  起辉次数 1～100
    public class 数字电源控制系统_Dll : 数字电源控制系统_Dll_interface
    {
        /// <summary>
        /// TCP link used by SendData when no serial port is marked open; its receive delegate is
        /// set by RegistEvent1.
        /// </summary>
        private BX_TCPIP tcpIP = new BX_TCPIP();

        /// <summary>
        /// 通道号
        /// </summary>
        private string strCh = "01";

        /// <summary>
        /// 亮度值
        /// </summary>
        private int Bright = 10;

        /// <summary>
        /// 起辉次数
        /// </summary>
        private int TwinkleTimes = 1;

        /// <summary>
        /// 联动延时
        /// </summary>
        private int synchroDelay = 10;

        /// <summary>
        /// Shared by FindAllClient, setIP and RegistEvent2.
        /// </summary>
        private Class_UDPServer cls_UDPServer = new Class_UDPServer();

       


        /// <summary>
        /// 打开串口标志位
        /// </summary>
        private bool bopenPort = false;
        /// <summary>
        /// 打开tcp标志位
        /// </summary>
        private bool bconnectTCP = false;

        /// <summary>
        /// 通道使能
        /// </summary>
        private bool chanleIsEnable = false;

        /// <summary>
        /// 工作模式
        /// </summary>
        private eWorkMode wordMode = eWorkMode.Continue;

        /// <summary>
        /// 电子束、电流模式标志位
        /// </summary>
        private bool eleCurrentMode = false;

        /// <summary>
        /// 发光时间
        /// </summary>
        private int LightTime = 20;

        /// <summary>
        /// 发光延迟
        /// </summary>
        private int lightDelay = 10;

        public void UpdateSerialPort(ref List<string> list)
        {

            SerialPortUtils.UpdateSerialPort(ref list);
        }

        /// <summary>
        /// 打开串口
        /// </summary>
        /// <param name="name">端口号</param>
        /// <param name="bauValue">波特率</param>
        /// <param name="stopBit">停止位</param>
        /// <param name="checkBit">校验位</param>
        /// <param name="dataBit">数据位</param>
        /// <returns></returns>
        public bool openSerialPort(string name, string bauValue, string stopBit,
            string checkBit, string dataBit)
        {
            //将字符串转化为相应的数据形式
            SerialPortSource.TransferData(ref bauValue, ref stopBit, 
                ref checkBit, ref dataBit);

            // With a null or empty name nothing is opened and the flag is returned as it stands;
            // the flag is set here only when initialisation succeeds.
            if ((name != null) && (name != ""))
            {
                // The port settings are read from SerialPortSource after TransferData has run on
                // the four string arguments, so that call has to come first.
                if (SerialPortUtils.InitalSerialPort(name, 
                    SerialPortSource.BauValue, 
                    SerialPortSource.DataBit, 
                    SerialPortSource.CheckBit, 
                    SerialPortSource.StopBit))
                {
                    bopenPort = true;
                }
                
            }
            return bopenPort;

        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        public bool closeSerialPort()
        {
            bool br=SerialPortUtils.CloseSerialPort();
            
            // The flag is cleared only when the close succeeds, so after a failed close SendData
            // still routes to the serial port.
            if (br)
            {
                bopenPort = false;
            }
            return br;
        }

        /// <summary>
        /// 打开TCP
        /// </summary>
        /// <param name="strTP">IP地址</param>
        /// <param name="nport">端口号</param>
        /// <returns></returns>
        public bool connectTCPIP(string strTP,int nport)
        {
            // The port number is passed on as decimal text.
            bconnectTCP = tcpIP.connectTCP(strTP, nport.ToString());
            return bconnectTCP;
            
        }

        /// <summary>
        /// 关闭TCP
        /// </summary>
        public bool UnconnectTCP()
        {
           tcpIP.UnConnect();

           // The flag is cleared and true is reported whatever UnConnect did.
           bconnectTCP = false;
           return true;
        }

        /// <summary>
        /// 设置通道号
        /// </summary>
        /// <param name="strCHNo"></param>
        public void setCH(string strCHNo)
        {
            strCh = strCHNo;
        }

        /// <summary>
        /// 输出通道是否使能
        /// </summary>
        /// <param name="bon"></param>
        public void setCHswitch(bool bon)
        {
            chanleIsEnable = bon;
        }

        /// <summary>
        /// 工作模式
        /// </summary>
        /// <param name="eMode"></param>
        public void setMode(eWorkMode eMode)
        {
            wordMode = eMode;
        }

        /// <summary>
        /// 模式2
        /// </summary>
        /// <param name="bMode"></param>
        public void setMode2(bool bMode)
        {
            eleCurrentMode = bMode;
        }

        /// <summary>
        /// 亮度值
        /// </summary>
        /// <param name="nBright"></param>
        public void setBright(int nBright)
        {
            Bright = nBright;
        }

        /// <summary>
        /// 起辉次数
        /// </summary>
        /// <param name="ntwinkle"></param>
        public void setTwinkle(int ntwinkle)
        {
            TwinkleTimes = ntwinkle;
        }

        /// <summary>
        /// 联动延时
        /// </summary>
        /// <param name="nSyschrodalay"></param>
        public void setSynchroDelay(int nSyschrodalay)
        {
            synchroDelay = nSyschrodalay;
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        /// <param name="nlightTime"></param>
        public void setLightTime(int nlightTime)
        {
            LightTime = nlightTime;
        }

        /// <summary>
        /// 发光延迟
        /// </summary>
        /// <param name="nlightDelay"></param>
        public void setLightDelay(int nlightDelay)
        {
            lightDelay = nlightDelay;
        }

        /// <summary>
        /// 软件触发
        /// </summary>
        /// <returns></returns>
        public string getsoftTriggerData()
        {
            // isRead is static, so it is set on the class before the DataSource is built and stays
            // set for later commands until another method changes it.
            DataSource.isRead = false;
            DataSource dataSource = new DataSource();

            dataSource.CHNum = strCh;
            string control = "03";          //软件触发
            return dataSource.ToOrderString_softwareTrigger(control);
        }

        /// <summary>
        /// 连续模式1
        /// </summary>
        /// <returns></returns>
        public string getData()
        {
            // Each stored setting is copied as decimal text into a fresh DataSource. Setter calls
            // reach the device only when a command such as this one is built and passed to
            // SendData.
            DataSource.isRead = false;
            DataSource dataSource = new DataSource();
            dataSource.CHNum = strCh;
            dataSource.chanleIsEnable = chanleIsEnable;
            dataSource.Bright = Bright.ToString();
            dataSource.LightTime = LightTime.ToString();
            dataSource.lightDelay = lightDelay.ToString();
            dataSource.TwinkleTimes = TwinkleTimes.ToString();
            dataSource.synchroDelay = synchroDelay.ToString();
            dataSource.wordMode = wordMode;
            dataSource.eleCurrentMode = eleCurrentMode;
            return dataSource.ToOrderString();
        }
        /// <summary>
        /// 数据发送（发送读取控制命令）
        /// </summary>
        public string getReadData()
        {
            // Any exception is swallowed, and the empty string is returned in that case.
            string strValue = "";
            try
            {
                DataSource.isRead = true;
                DataSource.ToOrderRead(ref strCh, out strValue);
            }
            catch (Exception ex)
            {
            }
            return strValue;
        }


        /// <summary>
        /// 解析校验码 
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool  getreadInfo(string  str, ref int Chanle, ref bool bopen, ref eWorkMode Mode1, ref bool bMode2,
            ref int intbright, ref int intlightTime, ref int intlightdelay, ref int intteinkleTimes, ref int intsynchroDelay)
        {
            try
            {
                // str is hex-of-ASCII, two digits per protocol character. Positions 0–1 and 60–61
                // are not read, and the four digits at 62 hold the received checksum.
                string str1 = UtilConverter.DivisonStr(str, 2, 4);           //通道号 截取2位，总长2位
                string str2 = UtilConverter.DivisonStr(str, 6, 4);          //通道开关
                string str3 = UtilConverter.DivisonStr(str, 10, 2);         //工作模式
                string str4 = UtilConverter.DivisonStr(str, 12, 4);         //联动模式
                string str5 = UtilConverter.DivisonStr(str, 16, 4);         //连续模式标志位
                string DA = UtilConverter.DivisonStr(str, 20, 8);         //DA值
                string lightTime = UtilConverter.DivisonStr(str, 28, 8);  //发光时间
                string LightDelay = UtilConverter.DivisonStr(str, 36, 8); //发光延迟
                string teinkleTimes = UtilConverter.DivisonStr(str, 44, 8);  //闪烁次数
                string synchroDelay = UtilConverter.DivisonStr(str, 52, 8);  //联动延时
                string check1 = UtilConverter.DivisonStr(str, 62, 4);    //校验位
                // The checksum is recomputed over the concatenated fields and must equal those
                // four digits before any output is written.
                string str00 = str1 + str2 + str3 + str4 + DA + lightTime + LightDelay + teinkleTimes + synchroDelay;

                string check;
                //校验
                UtilConverter.GetCheckNum(str00, out check);
                if (check.Equals(check1))
                {

                    //通道号
                    string str1_1;
                    // The channel number is taken from the field at offset 6: "3031" decodes to
                    // "01" and sets Chanle to 1. Codes other than 01–04 leave Chanle unchanged,
                    // and an empty decode returns false.
                    UtilConverter.HexToASCII(ref str2, out str1_1);
                    if (str1_1 != "")
                    {
                        switch (str1_1)
                        {
                            case "01": Chanle = 1; break;
                            case "02": Chanle = 2; break;
                            case "03": Chanle = 3; break;
                            case "04": Chanle = 4; break;
                            default: break;
                        }
                        //通道开关
                        string str2_1;
                        //第5位先转化为ASCII，再转化为16进制
                        UtilConverter.HexToASCII(ref str3, out str2_1);
                        // The two digits at offset 10 decode to one character: "A" means open, "5"
                        // means closed, and anything else leaves bopen unchanged.
                        if (str2_1.Equals("A")) //打开是A
                            bopen = true;
                        else if (str2_1.Equals("5")) //关闭是5             
                            bopen = false;
                        //连续模式1
                        string str3_1;
                        UtilConverter.HexToASCII(ref str4, out str3_1);
                        // The four digits at offset 12 decode to a two-character code, for example
                        // "4141" → "AA" → UpEdge; unknown codes leave Mode1 unchanged.
                        switch (str3_1)
                        {
                            case "5A":
                                Mode1 = eWorkMode.Continue; bMode2 = true; break;
                            case "55":
                                Mode1 = eWorkMode.Continue; bMode2 = false; break;
                            case "AA":
                                Mode1 = eWorkMode.UpEdge; break;
                            case "A5":
                                Mode1 = eWorkMode.DownEdge; break;
                            case "A0":
                                Mode1 = eWorkMode.LowLevel; break;
                            case "AF":
                                Mode1 = eWorkMode.HeightLevel; break;
                            case "AC":
                                Mode1 = eWorkMode.LianDong; break;
                            case "AB":
                                Mode1 = eWorkMode.SoftwareTrigger; break;
                            case "5D":
                                Mode1 = eWorkMode.PWM_Up; break;
                            case "AD":
                                Mode1 = eWorkMode.PWM_Down; break;
                            default: break;
                        }
                        //连续模式2      
                        string str5_1;
                        // This runs after the mode switch, so AA or 55 here overrides the bMode2
                        // value set by codes 5A and 55.
                        UtilConverter.HexToASCII(ref str5, out str5_1);
                        if (str5_1 == "AA")
                        {
                            bMode2 = true;
                        }
                        else if (str5_1 == "55")
                        {
                            bMode2 = false;
                        }
                        string tempDA = "";
                        UtilConverter.HexToASCII(ref DA, out tempDA);
                        // Each numeric field is eight digits that decode to four hex characters:
                        // "30334538" → "03E8" → 1000. Non-hex text throws, and the catch returns
                        // false with earlier outputs already assigned.
                        intbright = Convert.ToInt32(tempDA, 16);//占位16进制转换为整型

                        string templightTime = "";
                        UtilConverter.HexToASCII(ref lightTime, out templightTime);
                        intlightTime = Convert.ToInt32(templightTime, 16);

                        string temlightDelay = "";
                        UtilConverter.HexToASCII(ref LightDelay, out temlightDelay);
                        intlightdelay = Convert.ToInt32(temlightDelay, 16);

                        string temteinkleTimes = "";
                        UtilConverter.HexToASCII(ref teinkleTimes, out temteinkleTimes);
                        intteinkleTimes = Convert.ToInt32(temteinkleTimes, 16);

                        string temsynchroDelay = "";
                        UtilConverter.HexToASCII(ref synchroDelay, out temsynchroDelay);
                        intsynchroDelay = Convert.ToInt32(temsynchroDelay, 16);

                        // Leaves the static flag in read mode for later commands.
                        DataSource.isRead = true;//是否为读取命令，ture是，false写
                        
                        return true;
                    }
                    return false;
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 信跳命令
        /// </summary>
        /// <returns></returns>
        public string HeartOrder()
        {
            string str1, str2, str3, str4, check;
            // Each part is hex-of-ASCII: "$" → "24", "02" → "3032", "5555" → "35353535", "*" →
            // "2a".
            UtilConverter.ASCITOHex("$", out str1);
            UtilConverter.ASCITOHex("02", out str2);
            UtilConverter.ASCITOHex("5555", out str3);
            UtilConverter.ASCITOHex("*", out str4);
            // Only str2 and str3 are checksummed: XOR of 0x30, 0x32 and four 0x35 is 2, which
            // GetCheckNum turns into "3032".
            string str00 = str2 + str3;
            UtilConverter.GetCheckNum(str00, out check);

            // The resulting frame is "24303235353535352a30320D0A", ending in CR LF.
            return str1 + str2 + str3 + str4 + check+"0D0A";
        }



        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="Data"></param>
        public void SendData(string Data)
        {
            // bopenPort is checked first, so while both flags are true every send goes to the
            // serial port; with neither set nothing is sent.
            if (bopenPort)
            {
                SerialPortUtils.SendData(Data);

            }
            else if (bconnectTCP)
            {
                tcpIP.sendData(Data);
            }

        }

        /// <summary>
        /// 消息传递
        /// </summary>
        /// <param name="recv1"></param>
        public void RegistEvent1(ref delegateRecvInfo1 recv1)
        {
            // The same delegate is handed to both transports, so received data is reported through
            // it whichever link is in use; the ref parameter is only read.
            SerialPortUtils._recv1 = recv1;        //一路
            tcpIP._recv1 = recv1;
        }

        public void RegistEvent2(ref DelegateRecvfromUDPClient recv2)
        {
            cls_UDPServer.delegateRecvfromUDPClient = recv2;

        }
        /// <summary>
        /// 软件状态读取
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string getstatus(string str)
        { 
             string valueStr="";
			string str6;
			UtilConverter.HexToASCII(ref str, out str6);
			// Fields are cut from the raw hex-of-ASCII text: a code at 2, control at 6, error code
			// at 10 and checksum at 16, with 14–15 skipped. Text shorter than 20 characters makes
			// Substring throw, and since there is no try block here the exception reaches the
			// caller.
			string ch = UtilConverter.DivisonStr(str, 2, 4);           //通道号 截取2位，总长2位
			string control = UtilConverter.DivisonStr(str, 6, 4);          //通道开关
			string errorcode = UtilConverter.DivisonStr(str, 10, 4);         //错误码
			string recheck = UtilConverter.DivisonStr(str, 16, 4);         //校验码

			string tempstr = ch + control + errorcode;
			string check;
			// The checksum covers the three fields, and the first field, once decoded, selects how
			// the reply is read.
			UtilConverter.GetCheckNum(tempstr, out check);

			string recontrol;
			UtilConverter.HexToASCII(ref ch, out recontrol);//通道号
			// Code 00 carries an error code: "3030" decodes to "00" and reports success. A code
			// outside 00–08 leaves the empty string as the result.
			if (check.Equals(recheck) && recontrol.Equals("00"))
			{
				UtilConverter.HexToASCII(ref errorcode, out check);
				string reerrorcode = check;
				switch (reerrorcode)
				{
				 case "00":
                    valueStr = "配置成功";
					break;
				case "01":
                    valueStr = "命令不完整";
					break;
				case "02":
					valueStr = "校验和失败";
					break;
				case "03":                    
                    valueStr = "通道号不对，大于";
					break;
				case "04":
					valueStr = "通道开关不是5或A";
					break;
				case "05":
					valueStr = "工作模式错误";
					break;
				case "06":                
                    valueStr = "亮度控制有误";
					break;
				case "07":
					valueStr = "PWM周期有误，小于20";
					break;
				case "08":
					valueStr = "PWM脉宽小于周期";
					break;
				default:
					break;
				}            
        
			}
			else if (check.Equals(recheck) && recontrol.Equals("02"))
			{
                // 02 is the value HeartOrder places in the same position; 03, 04 and 05 are the
                // control values used by getsoftTriggerData, getSwitchData and getlightData.
                valueStr = "heatOK";
			}
			
			else if (check.Equals(recheck) && recontrol.Equals("03"))
			{
                valueStr = "配置成功";  //软件触发
			}
			else if (check.Equals(recheck) && recontrol.Equals("04"))
			{
                valueStr = "配置成功";
			}
            else if (check.Equals(recheck) && recontrol.Equals("05"))
            {
                valueStr = "配置成功";
            }
            else
			{
                // Reached on a checksum mismatch, and also on a valid checksum with any code not
                // listed above.
                valueStr = "校验码错误";  //返回堆栈的校验码错误
			}
			
			return valueStr;
        }

        /// <summary>
        /// 获取软件的IP
        /// </summary>
        public void FindAllClient()
        {
            cls_UDPServer.FindAllClient();
        }

        /// <summary>
        /// 软件IP的配置
        /// </summary>
        /// <param name="reIP">以太网IP地址</param>
        /// <param name="rePort">重配的端口</param>
        /// <param name="ipBlock">设备参数（MAC地址、目标IP与端口、子网掩码、映射模式、波特率、端口参数、设备ID、本地IP等）</param>
        public void setIP(IPAddress reIP, UInt16 rePort,IPBlock ipBlock)
        {

            int length = 40;
            byte[] buffer = new byte[length];
            // getHexData removes spaces only, so the MAC text has to be at least twelve hex
            // digits. Pairs that fail to parse become 0, and fewer than six bytes make the copy
            // throw.
            byte[] byMac = getHexData(ipBlock.Mac_Address);
            for (int i = 0; i < 6; i++)
            {
                buffer[i] = byMac[i];
            }
            //通道
            buffer[6] = 0x31;
            buffer[7] = 0x31;
            buffer[8] = 0x30;
            buffer[9] = 0x34;
            buffer[10] = 0x31;
            buffer[11] = 0x35;
            buffer[12] = ipBlock.AimIPPort_Adress[0];
            buffer[13] = ipBlock.AimIPPort_Adress[1];
            buffer[14] = ipBlock.AimIPPort_Adress[2];
            buffer[15] = ipBlock.AimIPPort_Adress[3];
            buffer[16] = ipBlock.AimPort[0];
            buffer[17] = ipBlock.AimPort[1];
            byte[] byteString = getByteFromIPstring(reIP.ToString());//IP地址
            buffer[18] = byteString[3];
            buffer[19] = byteString[2];
            buffer[20] = byteString[1];
            buffer[21] = byteString[0];
            byte[] bytePortString = getByteFromPortstring(rePort.ToString());
            // The port is stored low byte first: 8080 → "1F90" → {0x1F, 0x90}, so byte 22 gets
            // 0x90 and byte 23 gets 0x1F.
            buffer[22] = bytePortString[1];
            buffer[23] = bytePortString[0];
            buffer[24] = ipBlock.netIP[0];
            buffer[25] = ipBlock.netIP[1];
            buffer[26] = ipBlock.netIP[2];
            buffer[27] = ipBlock.netIP[3];
            buffer[28] = ipBlock.workMode[0];
            buffer[29] = ipBlock.baud[0];
            buffer[30] = ipBlock.baud[1];
            buffer[31] = ipBlock.baud[2];
            buffer[32] = ipBlock.PortParam[0];
            buffer[33] = ipBlock.ID[0];
            buffer[34] = ipBlock.ID[1];
            buffer[35] = ipBlock.ID[2];
            buffer[36] = ipBlock.subIP[0];
            buffer[37] = ipBlock.subIP[1];
            buffer[38] = ipBlock.subIP[2];
            buffer[39] = ipBlock.subIP[3];
            //8位掩盖

            cls_UDPServer.SendAsync(ipBlock.IP_Address_Local,reIP, length, buffer);
            // The packet goes to reIP from the local address in ipBlock, and bSetParam is set on
            // the server right after the send call.
            cls_UDPServer.bSetParam = true;
        }

        /// <summary>
        ///  byte转ip地址
        /// </summary>
        /// <param name="ipstring"></param>
        /// <returns></returns>
        private byte[] getByteFromIPstring(string ipstring)
        {

            byte[] bs = new byte[4];
            string[] sp = new string[4];
            int j = 0, k = 0;
            while (ipstring.Length > 0)
            {
                j++;
                if (j >= ipstring.Length)
                    break;
                if (ipstring[j] == '.')
                {
                    sp[k] = ipstring.Substring(0, j);
                    ipstring = ipstring.Substring(j + 1, ipstring.Length - (j + 1));
                    k++;
                    j = 0;//重新再来
                }
            }
            sp[k] = ipstring;
            for (j = 0; j < 4; j++)
            {
                bs[j] = Convert.ToByte(sp[j]);
            }
            return bs;
        }

        /// <summary>
        /// int转16进制长度为4
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        private byte[] getByteFromPortstring(string port)
        {
            // c10_c16 returns "" for 0, so port 0 becomes "0000". Values up to 65535 need at most
            // four digits, so the padding never has to shorten the text.
            int port1 = int.Parse(port);
            string stringHexPort = c10_c16(port1);//10进制转16进制
            //转换16进制字符长度为4
            StringBuilder sb = new StringBuilder();
            if (stringHexPort.Length < 4)
            {
                for (int i = 0; i < 4 - stringHexPort.Length; i++)
                {
                    sb.Append("0");
                }
                sb.Append(stringHexPort);
                stringHexPort = sb.ToString();
            }
            //16进制转字节
            return getHexData(stringHexPort);
        }

        /// <summary>
        /// 十进制转十六进制
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        private string c10_c16(int num)
        {
            string str = "";
            // Digits come out least significant first and are prepended: 8080 yields 0, 9, F, 1 in
            // turn, giving "1F90". The loop stops once the place value exceeds num.
            for (int i = 1; num >= i; i *= 16)
            {
                int m = (num / i) % 16;
                string c = "";
                switch (m)
                {
                    case 10:
                        c = "A";
                        break;
                    case 11:
                        c = "B";
                        break;
                    case 12:
                        c = "C";
                        break;
                    case 13:
                        c = "D";
                        break;
                    case 14:
                        c = "E";
                        break;
                    case 15:
                        c = "F";
                        break;
                    default:
                        c = m + "";
                        break;
                }
                str = c + str;
            }
            return str;
        }

        /// <summary>
        /// 16进制的str字符转化为字节
        /// </summary>
        /// <param name="strData"></param>
        /// <returns></returns>
        private byte[] getHexData(string strData)
        {
            // Works through the static Program.TempStr and Program.TempByte, so every caller
            // shares them; each call allocates a new array, stores it there and returns it. An odd
            // trailing digit is dropped, and a pair that fails TryParse becomes 0: "00 1A" →
            // {0x00, 0x1A}.
            Program.TempStr = strData;//文本控件
            Program.TempStr = Program.TempStr.Replace(" ", "");//去掉空格
            string strOrder = string.Empty;
            Program.TempByte = new byte[Program.TempStr.Length / 2];
            for (int i = 0; i < Program.TempStr.Length / 2; i++)
            {
                strOrder = Program.TempStr.Substring(i * 2, 2);
                byte.TryParse(strOrder, System.Globalization.NumberStyles.HexNumber, null, out Program.TempByte[i]);
            }

            return Program.TempByte;
        }

        /// <summary>
        /// 开关命令
        /// </summary>
        public string getSwitchData(bool bOpen)
        {
            // Only the channel is copied; bOpen goes straight to ToOrderString_switch together
            // with control value 04.
            DataSource.isRead = false;
            DataSource dataSource = new DataSource();
            dataSource.CHNum = strCh;
            string control = "04";          //开关命令
            return dataSource.ToOrderString_switch(control, bOpen);
        }

        /// <summary>
        /// 连续模式2
        /// </summary>
        /// <returns></returns>
        public string getlightData()
        {
            // Only the channel and brightness are carried, so the other stored settings are not
            // part of this command.
            DataSource.isRead = false;
            DataSource dataSource = new DataSource();
            string control = "05";
            dataSource.CHNum = strCh;
            dataSource.Bright = Bright.ToString();
            return dataSource.ToOrderString_light(control);
        }
    }
}
