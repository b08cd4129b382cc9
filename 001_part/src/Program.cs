/*
 * Holds static state shared across the program: packet field strings, checksum settings, 300-byte
 * buffers and status flags. Of these, StandSerialClass.SendData uses TempStr and TempByte as its
 * working copies of each command.
 */
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using 数字电源控制系统;

namespace 数字电源控制系统
{
    /// <summary>
    /// 全局变量和数据集划分管理
    /// </summary>
    public class Program
    {
        public static int CheckNum;//存放计算出的校验码
        public static string EndByte;//保存校验和方式时CS还是XOR
        public static int EndByteSg;//创建包时的检验码位数为2位
        public static string Send;//要发送的数据包
        public static int count = 0;//判断检验码的个数
        public static string TempStr;//临时的字符串
        public static string Mac;//临时保存MAC
        public static string Licenses;//临时保存许可证
        public Program()
        {
        }

        #region 字段分区
        /// <summary>
        /// 发送数据中的字段分区，[IP]+[FLAG]+[LENGTH]+[CONTORL]+[DATA]+[CHECK]
        /// </summary>
        public static string IpPlc = string.Empty;//需要发送数据的IP地址
        public static string Port = string.Empty;//端口
        public static string Header = string.Empty;//其中[LENGTH]为FLAG+CONTORL+DATA数据位长度(一个数据两个字符)
        public static string Data = string.Empty;//其中菲波奇校验码为FLAG+CONTORL+DATA
        public static string CheckMode = string.Empty;//使用的是哪种校验

        public static byte[] imbuffer = new byte[300];
        public static byte[] ombuffer = new byte[300];
        /// <summary>
        /// SendData replaces this with an array sized to each parsed command, so its length is no
        /// longer 300 once a command has been sent.
        /// </summary>
        public static byte[] TempByte = new byte[300];
        public static bool IsReg = false;//寄存器是否被注册标志
        public static bool Runable = false;//是否可以执行操作标志

        public static string OutDate = "2013-12-31";//授权使用日期
        #endregion

    }
}
