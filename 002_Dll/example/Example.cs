// 示例：调用方通过 数字电源控制系统_Dll_interface 经TCP配置通道01、发送、读回并断开。
// 用法：mono example.exe <IP地址> <端口>
using System;
using System.Collections.Concurrent;

namespace 数字电源控制系统_Dll.Example
{
    class Example
    {
        static int Main(string[] args)
        {
            数字电源控制系统_Dll_interface dll = new 数字电源控制系统_Dll();
            // The delegate may be called outside Main, so replies go into a blocking queue that
            // Main drains in order, pairing each sent frame with the next reply.
            var replies = new BlockingCollection<string>();
            delegateRecvInfo1 recv = (o, nlength) => replies.Add((string)o);
            dll.RegistEvent1(ref recv);
            // args[0] is the address and args[1] the port; with fewer than two arguments, or a
            // port that is not a number, Main throws before connecting.
            if (!dll.connectTCPIP(args[0], int.Parse(args[1])))
            {
                Console.WriteLine("连接失败");
                return 1;
            }

            dll.setCH("01");
            dll.setCHswitch(true);
            dll.setMode(eWorkMode.UpEdge);
            dll.setMode2(true);
            dll.setBright(800);
            dll.setLightTime(200);
            dll.setLightDelay(15);
            dll.setTwinkle(3);
            dll.setSynchroDelay(40);
            dll.SendData(dll.getData());
            // If no reply comes, getstatus receives an empty string instead of Main waiting for
            // ever.
            Console.WriteLine("配置：" + dll.getstatus(Next(replies)));

            dll.SendData(dll.getReadData());
            // Locals must be initialized before they can be passed by ref; they are printed only
            // when getreadInfo returns true.
            int ch = 0, bright = 0, lightTime = 0, lightDelay = 0, twinkle = 0, synchroDelay = 0;
            bool on = false, mode2 = false;
            eWorkMode mode = eWorkMode.Continue;
            if (dll.getreadInfo(Next(replies), ref ch, ref on, ref mode, ref mode2, ref bright,
                ref lightTime, ref lightDelay, ref twinkle, ref synchroDelay))
            {
                Console.WriteLine("读取：通道 {0}，{1}，模式 {2}，模式2 {3}，亮度 {4}，发光时间 {5}，发光延迟 {6}，起辉次数 {7}，联动延时 {8}",
                    ch, on ? "开" : "关", mode, mode2, bright, lightTime, lightDelay, twinkle, synchroDelay);
            }
            else
            {
                Console.WriteLine("读取失败");
            }
            // Both paths disconnect and return 0, so a failed read still exits with 0; only a
            // failed connection returns 1.
            dll.UnconnectTCP();
            return 0;
        }

        /// <summary>
        /// 等待下一条回复，3秒内没有则为空
        /// </summary>
        static string Next(BlockingCollection<string> replies)
        {
            string reply;
            return replies.TryTake(out reply, 3000) ? reply : "";
        }
    }
}
