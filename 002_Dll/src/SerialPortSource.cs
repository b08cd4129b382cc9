/*
 * Converts four serial settings given as text into the static BauValue, StopBit, CheckBit and
 * DataBit fields, which callers read afterward.
 */
using System;
using System.IO.Ports;

namespace 数字电源控制系统_Dll
{
    public class SerialPortSource
    {
        public static int BauValue;
        public static int DataBit;
        public static StopBits StopBit;
        public static Parity CheckBit;

        /// <summary>
        /// Returns true only when all four strings are non-empty; e.g. ("9600", "1", "None", "8")
        /// sets 9600, StopBits.One, Parity.None and 8 and returns true. Non-numeric baud or
        /// data-bit text makes Int32.Parse throw FormatException. The ref parameters are only read.
        /// </summary>
        public static bool TransferData(ref string bauValue, ref string stopBitValue, ref string checkBit, ref string dataBit)
        {
            //定义局部常量
            bool result = false;

            if (bauValue != null && bauValue != "")
            {
                BauValue = Int32.Parse(bauValue);
                result = true;
            }
            else
            { result = false; }
            //============================================================
            //停止位
            if (stopBitValue != null && stopBitValue != "")
            {
                // An unrecognised stop-bit or parity text leaves the previous field value in place
                // and does not make the result false.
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
                    default:
                        break;
                }
            }
            else
            {
                result = false;
            }
            //===============================================================
            //校验位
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
                    default:
                        break;
                }
            }
            else
            {
                result = false;
            }
            //================================================================
            //数据位
            if (dataBit != null && dataBit != "")
            {
                DataBit = Int32.Parse(dataBit);
            }
            else
            {
                result = false;
            }
            return result;
        }
    }
}
