/*
 * Builds command frames for one channel from the fields of an instance. Each builder joins,
 * through UtilConverter.ASCITOHex, a "$" header, a command code, the channel number and any
 * payload fields, then a "*" tail, a checksum from UtilConverter.GetCheckNum and the literal
 * "0D0A". The checksum input is only the command, channel and payload, never the header or tail.
 * The instance fields, CHNum above all, must be filled before a builder runs.
 */
using System;

namespace 数字电源控制系统_Dll
{
    public class DataSource
    {
        public static bool isRead = false;
        /// <summary>
        /// LightTime, Bright, lightDelay, TwinkleTimes and synchroDelay are text passed to
        /// UtilConverter.IntToHex with width 4 in ToOrderString; ToOrderString_light formats Bright
        /// with width 2.
        /// </summary>
        public string LightTime;                        //亮灯时间
        public eWorkMode wordMode;                      //工作模式
        public bool eleCurrentMode;                     //电子门模式
        public string period = ""; //控制周期
        public string Bright;                           //亮度
        public string lightDelay;                       //亮灯延时
        public string TwinkleTimes;                     //闪烁次数
        public string synchroDelay;                     //同步延时
        /// <summary>
        /// Supplies the address field of every instance builder; ToOrderRead takes its channel as a
        /// parameter instead and ReadSupeFlow uses AA.
        /// </summary>
        public string CHNum;                            //通道号
        /// <summary>
        /// Chooses the state code in ToOrderString: A when true, 5 when false.
        /// </summary>
        public bool chanleIsEnable = false;             //通道使能
        public bool SendFlag = false;                   //控制流程的标志


        /// <summary>
        /// 软件触发 转换成软件指令
        /// </summary>
        /// <param name="cmdIn"></param>
        /// <returns></returns>
        internal string ToOrderString_softwareTrigger(string cmdIn)
        {
            string FHeadByte = "";
            string FAskAnswerByte = "";
            string FAddressByte = "";
            string FWorkChanlByte = "";
            string TailByte = "";
            // The starting value is always replaced, because GetCheckNum assigns it through an out
            // parameter.
            string Checkvalues = "3041";
            string EndByte = "0D0A";


            UtilConverter.ASCITOHex("$", out FHeadByte);                //把十六进制转换为字符串头
            UtilConverter.ASCITOHex("*", out TailByte);                 //把十六进制转换为字符串尾

            // The command code comes from the caller, so the same layout serves any command that
            // takes only a channel.
            UtilConverter.ASCITOHex(cmdIn, out FAskAnswerByte);

            UtilConverter.ASCITOHex(this.CHNum, out FAddressByte);       //把十六进制转换为字符串的 通道号
            if (chanleIsEnable)
            {
                UtilConverter.ASCITOHex("A", out FWorkChanlByte);        //把十六进制转换为字符串的通道开               
            }
            else
            {
                UtilConverter.ASCITOHex("5", out FWorkChanlByte);        //通道关
            }

            //把十六进制转换为字符串头  命令码 通道号
            string resultstr = FHeadByte + FAskAnswerByte + FAddressByte + TailByte;

            // The checksum covers the same command and channel fields that sit between header and
            // tail in this frame.
            string msg = FAskAnswerByte + FAddressByte;

            UtilConverter.GetCheckNum(msg, out Checkvalues);

            resultstr = resultstr + Checkvalues + EndByte;
            return resultstr;
        }


        /// <summary>
        /// 把通用属性转换成P8000指令
        /// </summary>
        /// <returns></returns>
        public  string ToOrderString()
        {
            // Builds the full settings frame with command code 00: channel, state, work mode,
            // eleCurrentMode flag and five numeric fields in a fixed order, checksummed together.
            string FHeadByte = "";
            string FAskAnswerByte = "";
            string FAddressByte = "";
            string FWorkChanlByte = "";
            string FWorkModeByte = "";
            string FnotieByte = "";
            string TailByte = "";
            string Checkvalues = "3041";
            string EndByte = "0D0A";

            string Bytebright = "";
            string ByteLightTime = "";
            string ByteLightDelay = "";
            string ByteTwinkleTimes = "";
            string ByteSynchroDelay = "";

            UtilConverter.ASCITOHex("$", out FHeadByte);
            UtilConverter.ASCITOHex("*", out TailByte);

            UtilConverter.ASCITOHex("00", out FAskAnswerByte);                              //把十六进制转换为字符串
            UtilConverter.ASCITOHex(CHNum, out FAddressByte);
            if (chanleIsEnable)
            {
                UtilConverter.ASCITOHex("A", out FWorkChanlByte);
            }
            else
            {
                UtilConverter.ASCITOHex("5", out FWorkChanlByte);
            }

            // Each mode maps to a two-character code passed to ASCITOHex, and the literal assigned
            // first is always overwritten by the out parameter. A wordMode matching no case leaves
            // FWorkModeByte empty, so the frame then has no mode field.
            switch (wordMode)
            {
                case (eWorkMode.Continue): //连续方式
                    {
                        FWorkModeByte = "5A";
                        UtilConverter.ASCITOHex("5A", out FWorkModeByte);   //把十六进制转换为字符串
                        break;
                    }
                case (eWorkMode.UpEdge):   //上升沿触发方式
                    {
                        FWorkModeByte = "AA";
                        UtilConverter.ASCITOHex("AA", out FWorkModeByte);
                        break;
                    }
                case (eWorkMode.DownEdge):      //下降沿触发方式
                    {
                        FWorkModeByte = "A5";
                        UtilConverter.ASCITOHex("A5", out FWorkModeByte);
                        break;
                    }
                case (eWorkMode.LowLevel):      //低电平触发方式
                    {
                        FWorkModeByte = "A0";
                        UtilConverter.ASCITOHex("A0", out FWorkModeByte);
                        break;
                    }
                case (eWorkMode.HeightLevel):    //高电平触发方式
                    {
                        FWorkModeByte = "AF";
                        UtilConverter.ASCITOHex("AF", out FWorkModeByte);
                        break;
                    }
                case (eWorkMode.SoftwareTrigger):     //上电即开通道方式
                    {
                        FWorkModeByte = "AB";
                        UtilConverter.ASCITOHex("AB", out FWorkModeByte);
                        break;
                    }
                case (eWorkMode.LianDong):           //通道联动方式
                    {
                        FWorkModeByte = "AC";
                        UtilConverter.ASCITOHex("AC", out FWorkModeByte);
                        break;
                    }
                case (eWorkMode.PWM_Up):                  //PWM上升沿触发方式
                    {
                        FWorkModeByte = "5D";
                        UtilConverter.ASCITOHex("5D", out FWorkModeByte);
                        break;
                    }
                case (eWorkMode.PWM_Down):                    //PWM下降沿触发方式
                    {
                        FWorkModeByte = "AD";
                        UtilConverter.ASCITOHex("AD", out FWorkModeByte);
                        break;
                    }
            }
            // eleCurrentMode selects AA when set and 55 otherwise.
            if (eleCurrentMode)                  //电子门模式开 为AA
            {
                UtilConverter.ASCITOHex("AA", out FnotieByte);
            }
            else
            {
                UtilConverter.ASCITOHex("55", out FnotieByte);
            }

            // The five numeric fields follow in the order brightness, light time, light delay,
            // twinkle count and synchro delay, each formatted by IntToHex with width 4 before
            // ASCITOHex.
            Bytebright = UtilConverter.IntToHex(Bright, 4);
            UtilConverter.ASCITOHex(Bytebright, out Bytebright);

            ByteLightTime = UtilConverter.IntToHex(LightTime, 4);
            UtilConverter.ASCITOHex(ByteLightTime, out ByteLightTime);

            ByteLightDelay = UtilConverter.IntToHex(lightDelay, 4);
            UtilConverter.ASCITOHex(ByteLightDelay, out ByteLightDelay);

            ByteTwinkleTimes = UtilConverter.IntToHex(TwinkleTimes, 4);
            UtilConverter.ASCITOHex(ByteTwinkleTimes, out ByteTwinkleTimes);

            ByteSynchroDelay = UtilConverter.IntToHex(synchroDelay, 4);
            UtilConverter.ASCITOHex(ByteSynchroDelay, out ByteSynchroDelay);

            string resultstr = FHeadByte + FAskAnswerByte + FAddressByte + FWorkChanlByte + FWorkModeByte + FnotieByte + Bytebright 
                + ByteLightTime + ByteLightDelay + ByteTwinkleTimes + ByteSynchroDelay + TailByte;

            //把十六进制转换为字符串头 命令码 通道号 通道状态 工作模式 电子阀图 亮度 亮灯时间 亮灯延时 闪烁次数 同步延时
            string msg = FAskAnswerByte + FAddressByte + FWorkChanlByte + FWorkModeByte + FnotieByte + Bytebright + ByteLightTime + ByteLightDelay + ByteTwinkleTimes + ByteSynchroDelay;

            // The checksum input matches resultstr minus its header and tail, so adding a field to
            // one string needs the same change in the other.
            UtilConverter.GetCheckNum(msg, out Checkvalues);

            //把十六进制转换为字符串头 命令码 通道号 通道状态 工作模式 电子阀图 亮度 亮灯时间 亮灯延时 闪烁次数 同步延时 校验值 尾
            resultstr = resultstr + Checkvalues + EndByte;

            return resultstr;
        }


        /// <summary>
        /// 读取通用属性
        /// </summary>
        /// <param name="ChanleNum"></param>
        /// <param name="Datapack"></param>
        public static void ToOrderRead(ref string ChanleNum, out string Datapack)
        {
            // Builds a read request with command 01 for the given channel; ChanleNum is only read.
            // Any exception from the converters leaves Datapack empty.
            try
            {
                string FHeadByte, FAskAnswerByte, TailByte;

                string EndByte = "0D0A";    //尾

                string FAddressByte;
                UtilConverter.ASCITOHex(ChanleNum, out FAddressByte);

                UtilConverter.ASCITOHex("$", out FHeadByte);                //把十六进制转换为字符串头
                UtilConverter.ASCITOHex("*", out TailByte);                 //把十六进制转换为字符串尾
                UtilConverter.ASCITOHex("01", out FAskAnswerByte);          //把十六进制转换为字符串

                Datapack = FHeadByte + FAskAnswerByte + FAddressByte + TailByte;
                string Checkvalues = FAskAnswerByte + FAddressByte;

                string domain;
                UtilConverter.GetCheckNum(Checkvalues, out domain);
                Datapack = Datapack + domain + EndByte;
            }
            catch (System.Exception)
            {
                Datapack = "";
            }
        }

        /// <summary>
        /// 设置高速计数器值
        /// </summary>
        public static void setSuperFlow()
        {
        }

        /// <summary>
        /// 读取高速计数器值
        /// </summary>
        public static void ReadSupeFlow()
        {
            // Builds a command 04 frame whose address field is AA, with the checksum over those
            // two fields.
            string FHeadByte, FAskAnswerByte, TailByte;
            UtilConverter.ASCITOHex("$", out FHeadByte);                //把十六进制转换为字符串头
            UtilConverter.ASCITOHex("04", out FAskAnswerByte);          //把十六进制转换为字符串

            string EndByte = "0D0A";    //尾

            UtilConverter.ASCITOHex("*", out TailByte);                 //把十六进制转换为字符串尾

            string FAddressByte;
            UtilConverter.ASCITOHex("AA", out FAddressByte);            //十六进制转换为字符串

            string bytestr = FAskAnswerByte + FAddressByte;
            string domain;
            UtilConverter.GetCheckNum(bytestr, out domain);
            string resultstr = FHeadByte + FAskAnswerByte + FAddressByte + TailByte + domain + EndByte;
        }


        /// <summary>
        /// 打开 关闭开关
        /// </summary>
        /// <param name="cmdIn"></param>
        /// <param name="bopenswitch"></param>
        /// <returns></returns>
        public string ToOrderString_switch(string cmdIn, bool bopenswitch)
        {
            // The state code comes from bopenswitch rather than chanleIsEnable: A to open, 5 to
            // close; the checksum covers command, channel and state.
            string FHeadByte = "";
            string FAskAnswerByte = "";
            string FAddressByte = "";
            string FWorkChanlByte = "";
            string TailByte = "";
            string Checkvalues = "3041";
            string EndByte = "0D0A";


            UtilConverter.ASCITOHex("$", out FHeadByte);                //把十六进制转换为字符串头
            UtilConverter.ASCITOHex("*", out TailByte);                 //把十六进制转换为字符串尾

            UtilConverter.ASCITOHex(cmdIn, out FAskAnswerByte);

            UtilConverter.ASCITOHex(CHNum, out FAddressByte);       //把十六进制转换为字符串的 通道号
            if (bopenswitch)
            {
                UtilConverter.ASCITOHex("A", out FWorkChanlByte);        //把十六进制转换为字符串的通道开               
            }
            else
            {
                UtilConverter.ASCITOHex("5", out FWorkChanlByte);        //通道关
            }

            //把十六进制转换为字符串头  命令码 通道号 通道状态
            string resultstr = FHeadByte + FAskAnswerByte + FAddressByte + FWorkChanlByte + TailByte;

            string msg = FAskAnswerByte + FAddressByte + FWorkChanlByte;

            UtilConverter.GetCheckNum(msg, out Checkvalues);

            resultstr = resultstr + Checkvalues + EndByte;
            return resultstr;
        }

        /// <summary>
        /// 亮度 转换成发送指令
        /// </summary>
        /// <param name="cmdIn"></param>
        /// <returns></returns>
        internal string ToOrderString_light(string cmdIn)
        {
            // Brightness is formatted by IntToHex with width 2 here, against width 4 in
            // ToOrderString, and takes the state field's place after the channel.
            string FHeadByte = "";
            string FAskAnswerByte = "";
            string FAddressByte = "";
            string FWorkChanlByte = "";
            string TailByte = "";
            string Checkvalues = "3041";
            string EndByte = "0D0A";


            UtilConverter.ASCITOHex("$", out FHeadByte);                //把十六进制转换为字符串头
            UtilConverter.ASCITOHex("*", out TailByte);                 //把十六进制转换为字符串尾

            UtilConverter.ASCITOHex(cmdIn, out FAskAnswerByte);

            UtilConverter.ASCITOHex(CHNum, out FAddressByte);       //把十六进制转换为字符串的 通道号

            string ByteStr = UtilConverter.IntToHex(Bright, 2);
            UtilConverter.ASCITOHex(ByteStr, out FWorkChanlByte);

            //把十六进制转换为字符串头  命令码 通道号 亮度
            string resultstr = FHeadByte + FAskAnswerByte + FAddressByte + FWorkChanlByte + TailByte;

            string msg = FAskAnswerByte + FAddressByte + FWorkChanlByte;

            UtilConverter.GetCheckNum(msg, out Checkvalues);

            resultstr = resultstr + Checkvalues + EndByte;
            return resultstr;
        }
    }

    }
