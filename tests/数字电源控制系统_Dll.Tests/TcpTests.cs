using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace 数字电源控制系统_Dll.Tests
{
    /// <summary>
    /// The library's TCP jobs against the device's stand-in, whose address and port come from
    /// DEVICE_HOST and DEVICE_PORT.
    /// </summary>
    public class TcpTests : IDisposable
    {
        readonly 数字电源控制系统_Dll dll = new 数字电源控制系统_Dll();
        readonly BlockingCollection<string> replies = new BlockingCollection<string>();
        /// <summary>
        /// Holds the nlength of each reply, in arrival order; the first test expects exactly one
        /// entry, 24, for one heartbeat reply.
        /// </summary>
        readonly List<int> lengths = new List<int>();

        public TcpTests()
        {
            delegateRecvInfo1 recv = (o, nlength) => { lengths.Add(nlength); replies.Add((string)o); };
            dll.RegistEvent1(ref recv);
            // If DEVICE_HOST or DEVICE_PORT is unset, int.Parse throws here and the test fails
            // before it runs.
            Assert.True(dll.connectTCPIP(Environment.GetEnvironmentVariable("DEVICE_HOST"),
                int.Parse(Environment.GetEnvironmentVariable("DEVICE_PORT"))));
        }

        public void Dispose()
        {
            // Also runs after tests that have already called UnconnectTCP themselves, so a second
            // disconnect must not throw.
            dll.UnconnectTCP();
        }

        string Send(string frame)
        {
            dll.SendData(frame);
            string reply;
            // Fails after 5 seconds without a reply, and the message names the frame that went
            // unanswered.
            Assert.True(replies.TryTake(out reply, 5000), "no reply to " + frame);
            return reply;
        }

        /// <summary>
        /// Only sets values on the library object; nothing is sent until a frame such as getData is
        /// passed to Send.
        /// </summary>
        void Configure(string ch)
        {
            dll.setCH(ch);
            dll.setCHswitch(true);
            dll.setMode(eWorkMode.HeightLevel);
            dll.setMode2(true);
            dll.setBright(1000);
            dll.setTwinkle(7);
            dll.setSynchroDelay(300);
            dll.setLightTime(4660);
            dll.setLightDelay(25);
        }

        [Fact]
        public void connect_send_reply_and_unconnect()
        {
            string reply = Send(dll.HeartOrder());
            // 24 characters is the 12-byte status frame, written as two hex digits per byte.
            Assert.Equal(24, reply.Length);
            Assert.Equal(new[] { 24 }, lengths);
            Assert.True(dll.UnconnectTCP());
            // After disconnecting, a send must bring no reply within 500 ms.
            dll.SendData(dll.HeartOrder());
            Assert.False(replies.TryTake(out reply, 500));

            Assert.False(dll.connectTCPIP("no address", 5000));
            Assert.False(dll.connectTCPIP(Environment.GetEnvironmentVariable("DEVICE_HOST"), 1));
        }

        [Fact]
        public void configure_a_channel()
        {
            Configure("02");
            Assert.Equal("配置成功", dll.getstatus(Send(dll.getData())));
        }

        [Fact]
        public void read_a_channel_back()
        {
            Configure("03");
            Send(dll.getData());
            string reply = Send(dll.getReadData());
            // 70 characters is the 35-byte read frame in hex.
            Assert.Equal(70, reply.Length);

            int ch = 0, bright = 0, lightTime = 0, lightDelay = 0, twinkle = 0, synchroDelay = 0;
            bool on = false, mode2 = false;
            eWorkMode mode = eWorkMode.Continue;
            Assert.True(dll.getreadInfo(reply, ref ch, ref on, ref mode, ref mode2, ref bright,
                ref lightTime, ref lightDelay, ref twinkle, ref synchroDelay));
            // Channel "03" comes back as the number 3, and each setting matches what Configure
            // set.
            Assert.Equal(new object[] { 3, true, eWorkMode.HeightLevel, true, 1000, 4660, 25, 7, 300 },
                new object[] { ch, on, mode, mode2, bright, lightTime, lightDelay, twinkle, synchroDelay });

            // 校验码不符
            string bad = reply.Substring(0, 62) + "3030" + reply.Substring(66);
            // The checksum bytes sit at offsets 31 and 32 of the 35-byte frame (1 for '$', 29 for
            // the body, 1 for '*'), which are hex characters 62 to 65.
            Assert.False(dll.getreadInfo(bad, ref ch, ref on, ref mode, ref mode2, ref bright,
                ref lightTime, ref lightDelay, ref twinkle, ref synchroDelay));
        }

        [Fact]
        public void heartbeat_switch_brightness_and_soft_trigger()
        {
            dll.setCH("04");
            dll.setBright(200);
            // Each frame gets its own reply through Send; the heartbeat must give heatOK and the
            // other three the success text.
            Assert.Equal("heatOK", dll.getstatus(Send(dll.HeartOrder())));
            Assert.Equal("配置成功", dll.getstatus(Send(dll.getSwitchData(true))));
            Assert.Equal("配置成功", dll.getstatus(Send(dll.getlightData())));
            Assert.Equal("配置成功", dll.getstatus(Send(dll.getsoftTriggerData())));
        }

        [Fact]
        public void a_refused_frame_gives_the_text_of_its_code()
        {
            Configure("09");
            Assert.Equal("通道号不对，大于", dll.getstatus(Send(dll.getData())));
        }

        [Fact]
        public void receive_thread_ends_after_unconnect()
        {
            dll.UnconnectTCP();
            // A receive loop that kept polling a closed socket would show up here as high CPU use.
            AssertIdle();
        }

        [Fact]
        public void receive_thread_ends_when_the_peer_resets_the_connection()
        {
            // Port 0 lets the OS choose a free port, which is read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Parse(Environment.GetEnvironmentVariable("TEST_HOST")), 0);
            listener.Start();
            Assert.True(dll.connectTCPIP(Environment.GetEnvironmentVariable("TEST_HOST"),
                ((IPEndPoint)listener.LocalEndpoint).Port));
            Socket peer = listener.AcceptSocket();
            // Lingering on with a zero timeout makes Close send a reset instead of a normal FIN,
            // so the library's receive side sees a reset connection.
            peer.LingerState = new LingerOption(true, 0);
            peer.Close();
            listener.Stop();
            AssertIdle();
        }

        /// <summary>No thread of this process is left spinning.</summary>
        static void AssertIdle()
        {
            // The first sleep gives the receive thread time to end. The ratio is then process CPU
            // time over one second of wall time: one thread spinning on a core gives about 1.0,
            // and an idle process gives close to 0.
            Thread.Sleep(200);
            var process = Process.GetCurrentProcess();
            TimeSpan cpu = process.TotalProcessorTime;
            var wall = Stopwatch.StartNew();
            Thread.Sleep(1000);
            process.Refresh();
            double ratio = (process.TotalProcessorTime - cpu).TotalMilliseconds / wall.ElapsedMilliseconds;
            Assert.True(ratio < 0.3, "CPU time / wall time: " + ratio);
        }

        [Fact]
        public void serial_port_list_and_a_port_that_cannot_open()
        {
            var list = new List<string>();
            dll.UpdateSerialPort(ref list);
            // The library's list must match the system's port names, sorted by name.
            Assert.Equal(SerialPort.GetPortNames().OrderBy(name => name), list);
            // A device path that does not exist must give false instead of an exception.
            Assert.False(dll.openSerialPort("/dev/no-such-port", "9600", "1", "None", "8"));

            // 波特率为空
            string bau = "", stop = "1", check = "None", data = "8";
            Assert.False(SerialPortSource.TransferData(ref bau, ref stop, ref check, ref data));
        }
    }
}
