/*
 * Parses the hex-text replies that the serial receive handler passes in, and reports their
 * outcome. Each of the three methods cuts the reply into fields with UtilConverter.DivisonStr and
 * recomputes the checksum over the leading fields. It accepts the reply only when that checksum
 * matches the received one and the leading field has the value the method expects. The static
 * Trigger and SetOrder flags are shared with StandSerialClass. JudgeReadInfor sets SetOrder so the
 * receive handler can follow a successful configuration with DataSource.setSuperFlow, and the two
 * over-current methods clear Trigger and DataSource.isRead after every reply they are given.
 */
using System;

using System.Windows;
using 数字电源控制系统;
namespace 数字电源控制系统
{
    /// <summary>
    ///处理发送40读状态指令的方法
    /// </summary>
    public class DealConfig
    {
        /// <summary>
        /// Must be true for the receive handler to route a 10-byte reply to JudgeSuperFlow, and for
        /// that method to tick the over-current box. Both over-current methods reset it to false.
        /// </summary>
        public static bool Trigger = false;//外界写出的数据标志
        /// <summary>
        /// Set true only by reply code "00" in JudgeReadInfor, and false by the other listed codes.
        /// StandSerialClass reads it right after that call, calls DataSource.setSuperFlow when it
        /// is true, and then resets it.
        /// </summary>
        public static bool SetOrder = false;//使实际流写设置流标志

        /// <summary>
        /// Handles the 12-byte configuration reply. With a matching checksum, leading field "00"
        /// picks a message by the reply code, and leading field "02" refreshes the main window
        /// state. Every other case, including a matching checksum with another leading field, shows
        /// the checksum-error message.
        /// </summary>
        public static void JudgeReadInfor(string str)
        {
            //字符显示
            string str1;
            UtilConverter.HexToASCII(ref str, out str1);

            string BeginByte = UtilConverter.DivisonStr(str, 2, 4);
            string AdressSerials = UtilConverter.DivisonStr(str, 6, 4);
            string Value = UtilConverter.DivisonStr(str, 10, 4);
            string CheckNum = UtilConverter.DivisonStr(str, 16, 4);

            string temp = BeginByte + AdressSerials + Value;
            string check;//求得的校验
            // The checksum is computed before BeginByte is overwritten on the next line, so it
            // covers the fields as received.
            UtilConverter.GetCheckNum(temp, out check);//BeginByte + AdressSerials + Value
            UtilConverter.HexToASCII(ref BeginByte, out BeginByte);
            if (check.Equals(CheckNum) && BeginByte.Equals("00"))
            {
                // check is reused here to hold the converted reply code. A code not listed falls
                // to default, which shows nothing and leaves SetOrder unchanged.
                UtilConverter.HexToASCII(ref Value, out check);
                switch (check)
                {
                    case "00"://返回正确
                        MessageBox.Show("配置成功");
                        SetOrder = true;
                        break;
                    case "01":
                        MessageBox.Show("命令不完整");
                        SetOrder = false;
                        break;
                    case "02":
                        MessageBox.Show("校验和失败");
                        SetOrder = false;
                        break;
                    case "03":
                        MessageBox.Show("通道号不对，大于");
                        SetOrder = false;
                        break;
                    case "04":
                        MessageBox.Show("通道开关不是5或A");
                        SetOrder = false;
                        break;
                    case "05":
                        MessageBox.Show("工作模式错误");
                        SetOrder = false;
                        break;
                    case "06":
                        MessageBox.Show("亮度控制有误");
                        SetOrder = false;
                        break;
                    case "07":
                        MessageBox.Show("PWM周期有误，小于20");
                        SetOrder = false;
                        break;
                    case "08":
                        MessageBox.Show("PWM脉宽小于周期");
                        SetOrder = false;
                        break;
                    default:
                        break;
                }
            }
            else if (check.Equals(CheckNum) && BeginByte.Equals("02"))
            {
                SerialPortUtils.mainwin.UpdateStateFill();
            }
            else //校验和错误
            {
                MessageBox.Show("校验码错误");
            }

        }

        /// <summary>
        /// 判断设置超电流是否成功
        /// </summary>
        /// <param name="str"></param>
        public static void JudgeSetSuperFlow(string str)
        {
            //字符显示
            string str1;
            UtilConverter.HexToASCII(ref str, out str1);

            // Same idea as the read reply but without a value field, so the checksum is taken from
            // a different offset, and the expected leading field is "03".
            string BeginByte = UtilConverter.DivisonStr(str, 2, 4);
            string AdressDt = UtilConverter.DivisonStr(str, 6, 4);
            string CheckNum = UtilConverter.DivisonStr(str, 12, 4);

            string temp = BeginByte + AdressDt;
            string check;//求得的校验
            UtilConverter.GetCheckNum(temp, out check);//BeginByte + AdressDt
            UtilConverter.HexToASCII(ref BeginByte, out BeginByte);
            if (check.Equals(CheckNum) && BeginByte.Equals("03"))
            {
                // Here the address field carries the result code. A bad checksum or leading field
                // shows nothing, and only the flags below are reset.
                UtilConverter.HexToASCII(ref AdressDt, out check);
                switch (check)
                {
                    case "00"://配置成功
                        MessageBox.Show("超电流配置成功");
                        break;
                    case "01":
                        MessageBox.Show("超电流校验和");
                        break;
                    case "02":
                        MessageBox.Show("超电流参数错误参数不是AA或55");
                        break;
                    default:
                        break;
                }
            }
            //复位标志
            Trigger = false;
            DataSource.isRead = false;
        }

        /// <summary>
        /// 判断读配置超电流返回值
        /// </summary>
        /// <param name="str"></param>
        public static void JudgeSuperFlow(string str)
        {
            //字符显示
            string str1;
            UtilConverter.HexToASCII(ref str, out str1);

            string BeginByte = UtilConverter.DivisonStr(str, 2, 4);
            string AdressDt = UtilConverter.DivisonStr(str, 6, 4);
            string CheckNum = UtilConverter.DivisonStr(str, 12, 4);

            string temp = BeginByte + AdressDt;
            string check;//求得的校验
            UtilConverter.GetCheckNum(temp, out check);//BeginByte + AdressDt
            UtilConverter.HexToASCII(ref BeginByte, out BeginByte);
            // Expects leading field "04". The over-current box is ticked only when the field reads
            // "AA" and Trigger is still set, and this method never unticks it.
            if (check.Equals(CheckNum) && BeginByte.Equals("04"))
            {
                UtilConverter.HexToASCII(ref AdressDt, out check);
                if (check.Equals ("AA")&& Trigger)
                {
                    //勾选超电流的勾子
                    SerialPortUtils.mainwin.CH1_SuperFlow.Dispatcher.Invoke (
                    new Action(() =>
                {
                    SerialPortUtils.mainwin.CH1_SuperFlow .IsChecked= true;
                }));
                }
            }
            //复位标志
            Trigger = false;
            DataSource.isRead = false;
        }


    }

}
