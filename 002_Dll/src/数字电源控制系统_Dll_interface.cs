using System;
using System.Collections.Generic;

namespace 数字电源控制系统_Dll
{
    /// <summary>
    /// 数字电源控制系统接口
    /// </summary>
    public interface 数字电源控制系统_Dll_interface
    {
       /// <summary>
       /// 更新可用串口
       /// </summary>
       void UpdateSerialPort(ref List<string> list);

       /// <summary>
       /// 打开串口
       /// </summary>
       /// <param name="name"></param>
       /// <param name="bauValue"></param>
       /// <param name="stopBit"></param>
       /// <param name="checkBit"></param>
       /// <param name="dataBit"></param>
       bool openSerialPort(string name, string bauValue,string stopBit,
            string checkBit, string dataBit);

       /// <summary>
       /// 关闭串口
       /// </summary>
       bool closeSerialPort();

       /// <summary>
       /// 打开TCPIP
       /// </summary>
       /// <param name="strTP"></param>
       /// <param name="nport"></param>
       /// <returns></returns>
       bool connectTCPIP(string strTP, int nport);

       /// <summary>
       /// 关闭TCPIP
       /// </summary>
       bool UnconnectTCP();

       /// <summary>
       /// 发送字符串
       /// </summary>
       /// <param name="Data"></param>
       void SendData(string Data);

       /// <summary>
       /// 设置输出通道
       /// </summary>
       /// <param name="strCHNo"></param>
       void setCH(string strCHNo);

       /// <summary>
       /// 设置输出通道是否使能
       /// </summary>
       /// <param name="bon"></param>
       void setCHswitch(bool bon);

       /// <summary>
       /// 设置工作模式
       /// </summary>
       /// <param name="eMode"></param>
       void setMode(eWorkMode eMode);

       /// <summary>
       /// 模式2
       /// </summary>
       /// <param name="bMode"></param>
       void setMode2(bool bMode);

       /// <summary>
       /// 设置亮度
       /// </summary>
       /// <param name="nBright"></param>
       void setBright(int nBright);

       /// <summary>
       /// 设置起辉次数
       /// </summary>
       /// <param name="ntwinkle"></param>
       void setTwinkle(int ntwinkle);

       /// <summary>
       /// 设置联动延时
       /// </summary>
       /// <param name="nSyschrodalay"></param>
       void setSynchroDelay(int nSyschrodalay);

       /// <summary>
       /// 开始时间
       /// </summary>
       /// <param name="nlightTime"></param>
       void setLightTime(int nlightTime);

       /// <summary>
       /// 发光延迟
       /// </summary>
       /// <param name="lightDelay"></param>
       void setLightDelay(int lightDelay);

       /// <summary>
       /// 软件触发命令
       /// </summary>
       string getsoftTriggerData();

       /// <summary>
       /// 开关命令
       /// </summary>
       string getSwitchData(bool bOpen);

       /// <summary>
       /// 连续模式2
       /// </summary>
       string getlightData();

       /// <summary>
       /// 连续模式1
       /// </summary>
       string getData();

       /// <summary>
       /// 数据读取
       /// </summary>
       string getReadData();

       /// <summary>
       /// 解析校验码
       /// </summary>
       bool getreadInfo(string str, ref int Chanle, ref bool bopen, ref eWorkMode Mode1, ref bool bMode2,
            ref int intbright, ref int intlightTime, ref int intlightdelay, ref int intteinkleTimes, ref int intsynchroDelay);

       /// <summary>
       /// 信跳
       /// </summary>
       /// <returns></returns>
       string HeartOrder();

       /// <summary>
       /// 一路消息传递
       /// </summary>
       void RegistEvent1(ref delegateRecvInfo1 recv1);

       /// <summary>
       /// 二路消息传递
       /// </summary>
       /// <param name="recv2"></param>
       void RegistEvent2(ref DelegateRecvfromUDPClient recv2);

       /// <summary>
       /// 获取软件状态
       /// </summary>
       /// <param name="strrecvData"></param>
       /// <returns></returns>
       string getstatus(string strrecvData);

       /// <summary>
       /// 获取全部的客户端
       /// </summary>
       void FindAllClient();

       /// <summary>
       /// 设置软件
       /// </summary>
       /// <param name="reIP"></param>
       /// <param name="rePort"></param>
       /// <param name="ipBlock"></param>
       void setIP(System.Net.IPAddress reIP, UInt16 rePort, IPBlock ipBlock);
    }
}
