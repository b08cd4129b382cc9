using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Windows.Threading;
using Xunit;

namespace 数字电源控制系统_Dll.Tests
{
    /// <summary>
    /// Finding and configuring the device's network adapter over UDP. FindAllClient broadcasts from
    /// every interface that is up, so this runs only inside the namespaces that tests/run makes.
    /// </summary>
    public class UdpTests
    {
        readonly ConcurrentQueue<IPBlock> found = new ConcurrentQueue<IPBlock>();

        /// <summary>
        /// Runs a search on this thread's Dispatcher (the DispatcherTimer of a 数字电源控制系统_Dll
        /// ticks only on the thread that created it) until a record arrives or five seconds pass;
        /// null if none came.
        /// </summary>
        IPBlock Search(数字电源控制系统_Dll dll)
        {
            IPBlock block;
            while (found.TryDequeue(out block)) { }
            dll.FindAllClient();
            var frame = new DispatcherFrame();
            var wall = Stopwatch.StartNew();
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(50) };
            timer.Tick += (s, e) =>
            {
                if (!found.IsEmpty || wall.ElapsedMilliseconds > 5000)
                {
                    timer.Stop();
                    frame.Continue = false;
                }
            };
            timer.Start();
            Dispatcher.PushFrame(frame);
            return found.TryDequeue(out block) ? block : null;
        }

        [Fact]
        public void find_the_adapter_and_set_its_address()
        {
            var dll = new 数字电源控制系统_Dll();
            DelegateRecvfromUDPClient recv = found.Enqueue;
            dll.RegistEvent2(ref recv);
            // 端口被占用的地址被跳过. This comes first, while no socket of the library holds port
            // 1500. Mono sets ReuseAddress on every socket; without it, the port is this one's alone.
            using (var taken = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                taken.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, false);
                taken.Bind(new IPEndPoint(IPAddress.Parse(Environment.GetEnvironmentVariable("TEST_HOST")), 1500));
                Assert.Null(Search(dll));
            }

            IPBlock block = Search(dll);
            Assert.NotNull(block);
            Assert.Equal(Environment.GetEnvironmentVariable("DEVICE_MAC"), block.Mac_Address);
            Assert.Equal(Environment.GetEnvironmentVariable("DEVICE_HOST"), block.IP_Address);
            Assert.Equal(Environment.GetEnvironmentVariable("DEVICE_PORT"), block.Port_Address);

            dll.setIP(IPAddress.Parse("10.77.0.9"), 502, block);
            block = Search(dll);
            Assert.Equal("10.77.0.9", block.IP_Address);
            Assert.Equal("502", block.Port_Address);

            dll.setIP(IPAddress.Parse(Environment.GetEnvironmentVariable("DEVICE_HOST")), 5000, block);
            block = Search(dll);
            Assert.Equal(Environment.GetEnvironmentVariable("DEVICE_HOST"), block.IP_Address);
            Assert.Equal("5000", block.Port_Address);
        }
    }
}
