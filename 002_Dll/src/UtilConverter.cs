/*
 * Converts between decimal, binary and hexadecimal text, raw bytes, and a hex-of-ASCII form in
 * which each protocol character is written as two hex digits. HexToASCII and ASCITOHex are the two
 * directions of that form, and several helpers chain them. HexStringToInt decodes and then parses
 * decimal, ASCII2Int encodes and then decodes back, and GetCheckNum decodes, XORs and re-encodes.
 * Many failures come back as sentinel values ("error", "" or -1), though some helpers still let
 * parse exceptions reach the caller. All members are static and keep no state.
 */
using System;
using System.Linq;
using System.Text;

namespace 数字电源控制系统_Dll
{
    public class UtilConverter
    {
        /// <summary>
        /// 10进制转十六进制数据不够的前面加0
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string IntToHex(string value,int length)
        {
            try
            {
                // value is parsed as decimal and X gives uppercase hex, and padding only
                // lengthens. So "43" with length 2 gives "2B", "5" with length 4 gives "0005", and
                // a result longer than length is returned whole.
                Int32 Num = Convert.ToInt32(value);
                string TempStr = string.Format("{0:X}", Num);
                int len = TempStr.Length;
                if (TempStr.Length < length)
                {
                    // len is captured before the loop because TempStr grows inside it; a bound of
                    // TempStr.Length would stop the padding early.
                    for (int i = 0; i < length-len; i++)
                    {
                        TempStr = "0" + TempStr;
                    }
                }
                return TempStr;   //产生了一个十六进制 
            }
            catch (Exception ex)
            {
                // Any parse failure, such as non-numeric or out-of-range text, yields the literal
                // "error" instead of an exception.
                return "error";
            }
        }

        /// <summary>
        /// 将ASCII字符串转化16进制字符串
        /// </summary>
        /// <param name="valueASC">ASCII字符串</param>
        /// <param name="HexString">16进制字符串</param>
        public static void ASCITOHex(string valueASC,out string HexString)
        {
            // 获取包含要编码的字符集的字符串
            byte[] encode = Encoding.Default.GetBytes(valueASC);
            //存储数字转换为16进制字符
            StringBuilder strBld = new StringBuilder();
            // Bytes come from Encoding.Default, and each is written with "x" and no padding. So
            // "$" gives "24", "*" gives "2a", and a byte below 0x10 gives a single digit.
            foreach (byte b in encode)
            {
                // 将数字转换为16进制
                strBld.Append(b.ToString("x"));
            }
            HexString = strBld.ToString().Trim();
        }

        /// <summary>
        /// 将ACSII字符串转化为整型数据
        /// </summary>
        /// <param name="ASCIIStr">ASCII码字符串</param>
        /// <param name="intValue">转化后的整型数据</param>
        public static void ASCII2Int(string ASCIIStr, out int intValue)
        {
            // -1 stays the result when encoding yields an empty string, for example for empty
            // input.
            intValue = -1;
            //转化为数字字符
            string HexASCII = "";
            //数字字符转16进制  
            ASCITOHex(ASCIIStr, out HexASCII);
            if (HexASCII != "")
            {
                // Encoding and then decoding restores the original characters, which
                // HexStringToInt parses as decimal: "12" → "3132" → "12" → 12.
                intValue = HexStringToInt(HexASCII);
            }
        }

        /// <summary>
        /// 截割字符串
        /// </summary>
        /// <param name="strData">带截取的字符串</param>
        /// <param name="start">截取位置（包含）</param>
        /// <param name="end">截取长度</param>
        /// <returns>截取字符串结果</returns>
        public static string DivisonStr(string strData,int start,int end)
        {
            // The third argument is passed as a length, not an end index, so DivisonStr(s, 2, 4)
            // returns the four characters from index 2; Substring throws if that range runs past
            // the string.
            return strData.Substring(start, end);
        }

        /// <summary>
        /// 16进制字符串转化为整型数据
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static int HexStringToInt(string hexString)
        {
            string temp = "";
            //双字节16进制数转字符串
            HexToASCII(ref hexString,out temp);
            if (temp != "")
            {
                return int.Parse(temp);
            }
            // -1 is returned when decoding failed or produced nothing.
            return -1;
        }

        /// <summary>
        /// 校验字符串
        /// </summary>
        /// <param name="checkNum">控制字，数据堆栈</param>
        /// <param name="check">返回校验码+结束标志位</param>
        public static void GetCheckNum(string checkNum, out string check)
        {
            check = "";
            try
            {
                string check1 = "";
                // checkNum is hex-of-ASCII, and decoding recovers the characters whose codes are
                // XORed; every code is at most 255, so the XOR also stays within 0–255.
                HexToASCII(ref checkNum, out check1);
                //按照异或进行校验，都相同为偶校验
                int iChar = 0;
                foreach (char c in check1)
                {   //异或校验
                    iChar ^= c;
                }
                //验证和，大于7，存储ascii  
                string temp = "";
                // The XOR is written in decimal, then IntToHex turns it into two uppercase hex
                // digits and ASCITOHex encodes those, so the result is four digits: 43 → "43" →
                // "2B" → "3242".
                if (iChar < 10)
                    temp = "0" + iChar;
                else
                    temp = "" + iChar;
                //字符串转化为16进制
                string str1 = UtilConverter.IntToHex(temp, 2);
                //16进制转化为ASCII字符
                ASCITOHex(str1, out check);
            }
            catch (Exception ex)
            {
                // Any exception leaves check empty, which then fails the equality tests in the
                // callers.
                check = "";
            }
        }

        /// <summary>
        /// hex字符转化为ascii字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static void HexToASCII(ref string str,out string ASCII)
        {
            try
            {
                string temp = "";
                //HEX转换到ASC 没截取两位 转化为字符
                for (int i = 0; i < str.Length; i = i + 2)
                {
                    // Pairs are read from index 0. An odd length makes the last Substring throw,
                    // and a non-hex pair fails int.Parse, both landing in the catch.
                    string str1 = str.Substring(i, 2);
                    //将16进制转化为字节
                    string res = ((char)(int.Parse(str1, System.Globalization.NumberStyles.HexNumber))).ToString();
                    temp = temp + res;
                }
                // NUL characters are removed, so "0031" decodes to just "1".
                ASCII = temp.Replace("\0", "");
            }
            catch (Exception ex)
            {
                ASCII = "";
            }
            
        }

        /// <summary>
        /// 将整型数据转化为Ascii字符
        /// </summary>
        /// <param name="value">进数据</param>
        /// <param name="str">转化成ASCII字符串</param>
        public static void Int2ASCII(int value,out string str)
        {
            char c = (char)value;
            str = c + "";
        }

        /// <summary>
        /// 字符串转16进制字节数组
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static byte[] strToToHexByte(string hexString)
        {
            // An odd-length input is padded with a trailing "0", so the last digit is read as the
            // high half of a byte.
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
                hexString += "0";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
            {
               // Pairs are parsed base 16: "1A 2" becomes "1A20" and then {0x1A, 0x20}; a non-hex
               // pair makes Convert.ToByte throw.
               returnBytes[i] = Convert.ToByte(hexString.Substring( i*2, 2),16);
            }
            return returnBytes;
        }

        /// <summary>
        /// 二进制转换16进制
        /// </summary>
        /// <param name="BindyString">二进制字符串</param>
        /// <param name="HexString">16进制字符串</param>
        public static void Bindery2HexString( string BindyString,out string HexString)
        {
            // The binary text is read as a 32-bit int and printed as lowercase hex without
            // padding, so "1010" gives "a"; a digit other than 0 or 1 throws.
            HexString = string.Format("{0:x}", Convert.ToInt32(BindyString, 2));
        }

        /// <summary>
        /// 二进制字符转换为整型
        /// </summary>
        /// <param name="BindyString"></param>
        /// <param name="intValue"></param>
        public static void Bindy2Int(string BindyString,out int intValue)
        {
            intValue = Convert.ToInt32(BindyString, 2);
        }

        /// <summary>
        /// 字符转化为ascii字符
        /// </summary>
        /// <param name="str"></param>
        /// <param name="ASCII"></param>
        public static void Sting2ASCII(string str,out string ASCII)
        {
            ASCII = "";
            string HexString;
            string temp = "";
            for (int i = 0; i < str.Length; i++)
            {
                char ch = str[i];
                //ASCI按位转化为HEXASCII
                ASCITOHex(ch+"",out HexString);
                temp += HexString;
            }
            //前面补0让字符串是8位
            int num = (8 - temp.Length)/2;
            for (int i = 0; i < num; i++)
			{
                temp = "30" + temp;
			}
            ASCII = temp;
        }
    }
}
