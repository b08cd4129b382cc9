/*
 * Static conversions between decimal text, hex text, ASCII text and bytes, used to build and read
 * serial frames. Hex made from text uses the system default encoding with lower-case digits, while
 * IntToHex gives upper-case. GetCheckNum chains HexToASCII, an XOR over characters, IntToHex and
 * ASCITOHex to build a checksum field as ASCII hex. Several methods signal failure with a sentinel
 * instead of an exception: "error", an empty string or -1.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Text;

namespace 数字电源控制系统
{
    public class UtilConverter
    {

        /// <summary>
        /// 增加了length长度控制的转换
        /// </summary>
        /// <param name="value">参数</param>
        /// <param name="length">长度</param>
        /// <returns>参数</returns>
        public static string IntToHex(string value, int length)
        {
            try
            {
                // value is decimal text: "255" with length 4 gives "00FF" and -1 gives "FFFFFFFF";
                // non-numeric or out-of-range text gives "error".
                int reVal = Convert.ToInt32(value);
                String hex = string.Format("{0:X}", reVal);
                // The starting length is kept so the loop adds exactly length minus that many
                // zeros while hex grows.
                int num = hex.Length;
                if (hex.Length < length)
                {
                    for (int i = 0; i < length - num; i++)
                    {
                        hex = "0" + hex;
                    }

                }
                return hex;
            }
            catch (Exception ex)
            {
                return "error";
            }

        }
        /// <summary>
        /// ASCII码转为16进制
        /// </summary>
        /// <param name="valueASC">参数</param>
        /// <param name="HexString">参数</param>
        public static void ASCITOHex(string valueASC, out string HexString)
        {
            // Encoding.Default is the system code page; each ASCII character becomes one byte.
            byte[] arrByte = Encoding.Default.GetBytes(valueASC);
            StringBuilder sb = new StringBuilder();
            foreach (byte b in arrByte)
            {
                // The format has no width: a byte from 0x10 up gives two lower-case digits ('*'
                // gives "2a"), but a byte below 0x10 gives one, so a tab gives "9".
                sb.Append(b.ToString("x"));
            }
            HexString = sb.ToString().Trim();


        }
        /// <summary>
        /// ASCII转换为整形
        /// </summary>
        /// <param name="ASCIIStr">参数</param>
        /// <param name="intValue">参数</param>
        public static void ASCII2Int(string ASCIIStr, out int intValue)
        {
            // -1 stays when the text is empty. Otherwise the text goes to hex and back, so "12"
            // gives 12, and non-digit text makes int.Parse throw.
            intValue = -1;
            string hexStr = "";
            ASCITOHex(ASCIIStr, out hexStr);
            if (hexStr != "")
            {
                intValue = HexStringToInt(hexStr);

            }
        }
        /// <summary>
        /// 字符串分割
        /// </summary>
        /// <param name="strData">参数</param>
        /// <param name="start">参数</param>
        /// <param name="end">参数</param>
        /// <returns>参数</returns>
        public static string DivisonStr(string strData, int start, int end)
        {

            // end is used as a length: ("ABCDEF", 2, 3) gives "CDE".
            return strData.Substring(start, end);
        }
        /// <summary>
        /// 16进制数据，转换为整形
        /// </summary>
        /// <param name="hexString">参数</param>
        /// <returns>参数</returns>
        public static int HexStringToInt(string hexString)
        {
            // The hex bytes are read as ASCII digits, so "3235" becomes "25" and returns 25; empty
            // or unconvertible hex returns -1.
            string upperReVal = "";
            HexToASCII(ref hexString, out upperReVal);
            if (upperReVal != "")
            {
                return int.Parse(upperReVal);
            }
            return -1;

        }

        /// <summary>
        /// 获取校验值
        /// </summary>
        /// <param name="checkNum">参数</param>
        /// <param name="check">参数</param>
        public static void GetCheckNum(string checkNum, out string check)
        {
            // On any exception the check stays empty, so the frame has no checksum field.
            check = "";


            try
            {

                string ascNum = "";

                HexToASCII(ref  checkNum, out ascNum);

                // Each character comes from a single byte, so the XOR stays in 0 to 255 and fits
                // two hex digits.
                int sum = 0;
                for (int i = 0; i < ascNum.Length; i++)
                {
                    char data = ascNum[i];
                    sum = sum ^ data;

                }
                string str_va = "";
                // sum becomes decimal text and IntToHex parses it back, so the leading "0" does
                // not change the value. For example, sum 66 gives "66", then "42", then "3432".
                if (sum < 10)
                {
                    str_va = "0" + sum;
                }
                else
                {
                    str_va = "" + sum;
                }
                string value_hex = IntToHex(str_va, 2);

                ASCITOHex(value_hex, out check);

            }
            catch (Exception e)
            {
                check = "";
            }
        }


        /// <summary>
        /// 16进制字符串转ASC码
        /// </summary>
        /// <param name="str">参数</param>
        /// <param name="ASCII">参数</param>
        public static void HexToASCII(ref string str, out string ASCII)
        {
            try
            {
                string vale = "";

                // Reads pairs of digits; an odd length makes Substring throw, and so does a
                // non-hex pair, and either gives an empty result.
                for (int i = 0; i < str.Length; i += 2)
                {
                    string hex2Str = str.Substring(i, 2);

                    string str3 = ((char)int.Parse(hex2Str, System.Globalization.NumberStyles.HexNumber)).ToString();
                    vale += str3;
                }
                // NUL characters from "00" pairs are removed.
                ASCII = vale.Replace("\0", "");
            }
            catch (Exception)
            {
                ASCII = "";
            }
        }
        /// <summary>
        /// 16进制转ASCLL码
        /// </summary>
        /// <param name="value">参数</param>
        /// <param name="str">参数</param>
        public static void Int2ASCII(int value, out string str)
        {
            // 65 gives "A".
            char reverse = (char)value;
            str = "" + reverse;
        }

        public static Byte[] strToToHexByte(string hexString)
        {
            // An odd length gets a trailing "0", so "ABC" gives bytes AB and C0; a non-hex pair
            // throws FormatException.
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
                hexString += "0";
            Byte[] returnBytes = new Byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }


        /// <summary>
        /// 二进制转换为16进制
        /// </summary>
        /// <param name="BindyString">参数</param>
        /// <param name="HexString">参数</param>
        public static void Bindery2HexString(string BindyString, out string HexString)
        {

            // "1010" gives "a"; non-binary text throws.
            HexString = string.Format("{0:x}", Convert.ToInt32(BindyString, 2)); //default



        }
        /// <summary>
        /// 二进制转换为整形
        /// </summary>
        /// <param name="BindyString">参数</param>
        /// <param name="intValue">参数</param>
        public static void Bindy2Int(string BindyString, out int intValue)
        {
            // "1010" gives 10.
            intValue = System.Convert.ToInt32(BindyString, 2);
        }

        /// <summary>
        /// 字符轉ASCII
        /// </summary>
        /// <param name="str">参数</param>
        /// <param name="ASCII">参数</param>
        public static void Sting2ASCII(string str, out string ASCII)
        {
            ASCII = "";
            string value;
            string code = "";
            for (int i = 0; i < str.Length; i++)
            {
                char ch = str[i];
                UtilConverter.ASCITOHex(ch + "", out value);
                code += value;
            }
            // Pads with "30" (ASCII '0') in front until the result has eight hex digits: "12"
            // gives "3132", then "30303132". Text of four or more characters gets no padding.
            int normalLength = (8 - code.Length) / 2;
            for (int j = 0; j < normalLength; j++)
            {
                code = "30" + code;
            }
            ASCII = code;
        }

    }
}
