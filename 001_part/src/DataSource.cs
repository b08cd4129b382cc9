/*
 * Holds one channel's settings and builds hex-text frames that SerialPortUtils.SendData turns into
 * bytes. Each frame has the hex of "$", ASCII-hex fields, the hex of "*", a checksum from
 * UtilConverter.GetCheckNum over the fields, and a raw "0D0A" (CR LF). ToOrderString builds one
 * channel's configuration frame. setSuperFlow and ReadSupeFlow build and send their frames at
 * once, and ToOrderRead builds a read request for the caller to send. The static isRead and
 * eleCurrentMode flags are shared with SerialPortUtils, which uses them to decide how to handle
 * replies.
 */
using System;
using 数字电源控制系统.Properties;
using 数字电源控制系统;
namespace 数字电源控制系统
{
    public class DataSource
    {

        /// <summary>
        /// Chooses which reply lengths comm_DataReceived handles: 27 bytes while set, 12 or 10
        /// while clear; the 27-byte branch clears it.
        /// </summary>
        public static bool isRead;

        //通道号
        public string CHNum;
        //注册结果
        public bool chanleIsEnable;
        //点亮时间
        public string LightTime;
        //周期
        public string period = "";
        public bool SendFlag;

        //是能软件
        public bool controlModle;

        //工作模式
        public int wordMode;
        //超流模式
        public static bool eleCurrentMode;
        //延时时间
        public string TriggleDelayTime;

        //亮度
        public string Bright;



        //生成配置指令
        public string ToOrderString()
        {

            //这段处理下发的字符串数据

            string startString = "";
            string endString = "";
            // Placeholder only: GetCheckNum overwrites it with the checksum before it is appended.
            string Command = "3041";
            // Appended as is rather than converted, giving bytes 0x0D 0x0A.
            string LastString = "0D0A";
            string isEnableString = "";
            string testString = "";
            string conModeString = "";
            string eleModeString = "";
            string checkSumstr = "";



            // '$' becomes "24" and '*' becomes "2a"; SendData parses either letter case.
            UtilConverter.ASCITOHex("$", out startString);
            UtilConverter.ASCITOHex("*", out endString);
            // "00" becomes "3030", two ASCII '0' bytes.
            UtilConverter.ASCITOHex("00", out testString);
            // Each character of CHNum becomes two hex digits.
            UtilConverter.ASCITOHex(CHNum, out conModeString);


            //通道使能
            if (chanleIsEnable)
            {
                UtilConverter.ASCITOHex("A", out isEnableString);
            }
            else
            {
                UtilConverter.ASCITOHex("5", out isEnableString);
            }


            // A wordMode outside 1 to 3 leaves eleModeString empty, so the frame is two bytes
            // shorter.
            switch (wordMode)
            {
                case 1:
                    // The literal is replaced at once by its ASCII hex, "3535".
                    eleModeString = "55";
                    UtilConverter.ASCITOHex("55", out eleModeString);
                    break;
                case 2:
                    eleModeString = "A5";
                    UtilConverter.ASCITOHex("A5", out eleModeString);
                    break;
                case 3:
                    eleModeString = "AA";
                    UtilConverter.ASCITOHex("AA", out eleModeString);
                    break;
            }

            if (controlModle)
            {
                UtilConverter.ASCITOHex("55", out checkSumstr);
            }
            else
            {
                UtilConverter.ASCITOHex("AA", out checkSumstr);
            }


            // Bright, LightTime, TriggleDelayTime and period are not converted, so they must
            // already be hex text with an even number of digits for SendData to read them byte by
            // byte.
            string sendData = startString + testString + conModeString + isEnableString + eleModeString + checkSumstr + Bright + LightTime + TriggleDelayTime + period + endString;

            // The checksum covers the fields from "00" through the delay time; the start and end
            // markers and period are left out.
            string checkSumstrN = testString + conModeString + isEnableString + eleModeString + checkSumstr + Bright + LightTime + TriggleDelayTime;


            UtilConverter.GetCheckNum(checkSumstrN, out Command);


            // The checksum comes after the '*' marker, then CR LF.
            sendData = sendData + Command + LastString;
            return sendData;
        }



        //设置超流， 10字节 0 0D 0A 
        public static void setSuperFlow()
        {
            // Always ten bytes: '$', two for "03", two for the mode field, '*', two checksum bytes
            // and CR LF.
            String startString = "";
            UtilConverter.ASCITOHex("$", out startString);

            string mode = "";
            UtilConverter.ASCITOHex("03", out mode);
            String endString = "";
            String SetDataMode = "";
            UtilConverter.ASCITOHex("*", out endString);
            String LastString = "0D0A";
            String check;
            // Example: with the flag set, the checksum input is "30334141". The XOR of '0', '3',
            // 'A', 'A' is 3, so the check field is "3033".
            if (eleCurrentMode)
            {
                UtilConverter.ASCITOHex("AA", out SetDataMode);

                String strTemp = mode + SetDataMode;
                UtilConverter.GetCheckNum(strTemp, out check);


                String senString = startString + mode + SetDataMode + endString + check + LastString;
                // Sending at once also resets the reply counter in SerialPortUtils.
                SerialPortUtils.SendData(senString);
                return;
            }
            else
            {
                UtilConverter.ASCITOHex("55", out SetDataMode);
                String strTemp = mode + SetDataMode;
                UtilConverter.GetCheckNum(strTemp, out check);

                String senString = startString + mode + SetDataMode + endString + check + LastString;
                SerialPortUtils.SendData(senString);
            }



        }

        //读取超流配置信息
        public static void ReadSupeFlow()
        {
            // Same ten-byte layout as setSuperFlow, with command "04" and a fixed "AA" field.
            String startString = "";
            UtilConverter.ASCITOHex("$", out startString);

            string mode = "";
            UtilConverter.ASCITOHex("04", out mode);
            String endString = "";
            String SetDataMode = "";
            UtilConverter.ASCITOHex("*", out endString);
            String LastString = "0D0A";
            String check;

            UtilConverter.ASCITOHex("AA", out SetDataMode);
            String strTemp = mode + SetDataMode;
            UtilConverter.GetCheckNum(strTemp, out check);
            String senString = startString + mode + SetDataMode + endString + check + LastString;
            SerialPortUtils.SendData(senString);
        }
        //读取回来的通道信息

        public static void ToOrderRead(ref string  ChanleNum,out string Datapack)
        {
            // The frame is '$', "01", the channel id, '*', a checksum over command and channel,
            // then CR LF; on any exception Datapack is empty.
            try
            {
                String txShouhu;
                String endString = "0D0A";
                String startString;
                String txdizhi;
                String txMingling;
                UtilConverter.ASCITOHex(ChanleNum, out txdizhi);
                UtilConverter.ASCITOHex("$", out startString);
                UtilConverter.ASCITOHex("*", out txShouhu);

                UtilConverter.ASCITOHex("01", out txMingling);
                // The checksum is added after the '*', in the same field order as the other
                // frames.
                Datapack = startString + txMingling + txdizhi + txShouhu;
                string CheckSum;
                string strTemp = txMingling + txdizhi;
                UtilConverter.GetCheckNum(strTemp, out CheckSum);
                Datapack = Datapack + CheckSum + endString;

            }
            catch (Exception e)
            {
                Datapack = "";
            }

        }
    }
}
