/*
 * Holds static values shared by the whole library.
 */
using System.IO.Ports;

namespace 数字电源控制系统_Dll
{
    public class Program
    {
        public static string IpPlc = string.Empty;
        public static string Port = string.Empty;
        public static string Header = string.Empty;
        public static string Data = string.Empty;
        public static string CheckMode = string.Empty;
        public static byte[] imbuffer = new byte[300];
        public static byte[] ombuffer = new byte[300];

        public static int CheckNum = 0;
        public static string EndByte;
        public static int EndByteSg = 0;
        public static string Send;
        public static int count = 0;
        /// <summary>
        /// TempStr and TempByte are scratch storage for hex-to-byte conversion in
        /// SerialPortUtils.SendData and BX_TCPIP.getHexData; each call reallocates TempByte to the
        /// input's byte count.
        /// </summary>
        public static string TempStr;
        public static byte[] TempByte = new byte[300];
        public static bool IsReg = false;
        public static string Mac;
        public static bool Runable = false;
        public static string OutDate = "2013-12-31";
        public static string Licenses;

       
    }
}
