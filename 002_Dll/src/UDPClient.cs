using System.Net.Sockets;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;

namespace 数字电源控制系统_Dll
{
    /// <summary>
    /// Raised once per valid 35-byte reply, on a socket thread.
    /// </summary>
    public delegate void DelegateRecvfromUDPClient(IPBlock info);//UDP接收委托
}
