using System.Net;

namespace 数字电源控制系统_Dll
{
    /// <summary>
    /// One adapter's settings as parsed from a 35-byte discovery reply; the byte arrays keep wire
    /// order.
    /// </summary>
    public class IPBlock
    {
        /// <summary>
        /// 标记当前IP地址来自于哪个网卡
        /// </summary>
        public IPAddress IP_Address_Local { get; set; }
        /// <summary>
        /// 设备IP地址
        /// </summary>
        public string IP_Address { get; set; }
        /// <summary>
        /// 端口地址
        /// </summary>
        public string Port_Address { get; set; }

        /// <summary>
        /// 设备mac地址
        /// </summary>
        public string Mac_Address { get; set; }
        /// <summary>
        /// 设备相关固件版本
        /// </summary>
        public string CopyNum { get; set; }
        /// <summary>
        /// 目标通讯IP地址
        /// </summary>
        public byte[] AimIPPort_Adress { get; set; }

        /// <summary>
        /// 目标通讯端口
        /// </summary>
        public byte[] AimPort { get; set; }

        /// <summary>
        /// 设备IP地址
        /// </summary>
        public byte[] netIP { get; set; }

        /// <summary>
        /// 工作模式
        /// </summary>
        public byte[] workMode { get; set; }
        /// <summary>
        /// 波特率
        /// </summary>
        public byte[] baud { get; set; }
        /// <summary>
        /// 数据位 校验位 停止位
        /// </summary>
        public byte[] PortParam { get; set; }
        /// <summary>
        /// 设备ID
        /// </summary>
        public byte[] ID { get; set; }
        /// <summary>
        /// 设备mask地址
        /// </summary>
        public byte[] subIP { get; set; }
        
      


    }
}
