// A stand-in for the device, the four-channel digital light power supply: it is not the device's
// firmware, only what the library's own frame code needs to talk to.
//
// Usage: mono device.exe <address> <tcp-port> <mac, 12 hex digits>
//
// TCP frames are ASCII text: '$', a 2-character command, the fields, '*', the checksum (the XOR of
// the characters between '$' and '*', as 2 hex digits), CR LF. Replies:
//   status (12 bytes): '$' command field code '*' checksum CR LF. A frame that is refused gets
//     command "00", its channel and the code: 01 incomplete or unknown, 02 wrong checksum,
//     03 channel not 01 to 04, 04 switch not A or 5, 05 unknown work mode. A frame that is taken
//     gets its own command, its first 2-character field (the channel, or "55" for the heartbeat)
//     and code 00.
//   read (35 bytes), to command 01: '$' "01" channel switch(1) mode(2) mode-2 flag(2) brightness(4)
//     light time(4) light delay(4) twinkle count(4) synchro delay(4) '*' checksum CR LF, the
//     fields as command 00 last set them for that channel.
//
// UDP, on port 1500 of any address: to the 40-byte probe (bytes 00 to 09, four times) it answers
// the sender with its 35-byte record: MAC (6), firmware version (1), target IP (4), target port
// (2), its IP in reverse octet order (4), its port low byte first (2), gateway (4), work mode (1),
// baud (3), port parameters (1), ID (3), mask (4); its IP and port are the TCP ones. A 40-byte frame
// that begins with its MAC sets bytes 7 to 34 of the record from its bytes 12 to 39, the new IP and
// port among them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Device
{
    class Device
    {
        static readonly string[] Modes = { "5A", "AA", "A5", "A0", "AF", "AB", "AC", "5D", "AD" };

        // Per channel: switch, mode, mode-2 flag and the five numbers, as command 00 sent them.
        // Before any command 00: off, continuous mode, mode 2 off, all numbers 0.
        static readonly Dictionary<string, string> Channels = new[] { "01", "02", "03", "04" }
            .ToDictionary(channel => channel, channel => "55A55" + new string('0', 20));

        static readonly byte[] Record = new byte[35];

        static void Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Parse(args[0]), int.Parse(args[1]));
            for (int i = 0; i < 6; i++)
                Record[i] = Convert.ToByte(args[2].Substring(i * 2, 2), 16);
            Record[6] = 0x10;
            byte[] ip = IPAddress.Parse(args[0]).GetAddressBytes();
            Array.Reverse(ip);
            ip.CopyTo(Record, 13);
            Record[17] = (byte)int.Parse(args[1]);
            Record[18] = (byte)(int.Parse(args[1]) >> 8);
            new byte[] { 0x00, 0x25, 0x80, 0x03, 0x00, 0x00, 0x01, 255, 255, 255, 0 }.CopyTo(Record, 24);
            var udp = new UdpClient(new IPEndPoint(IPAddress.Any, 1500));
            new Thread(() => ServeUdp(udp)) { IsBackground = true }.Start();
            listener.Start();
            Console.WriteLine("device stand-in listening on " + listener.LocalEndpoint);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            var pending = new StringBuilder();
            var buffer = new byte[1024];
            try
            {
                NetworkStream stream = client.GetStream();
                int n;
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    pending.Append(Encoding.ASCII.GetString(buffer, 0, n));
                    int end;
                    while ((end = pending.ToString().IndexOf("\r\n")) >= 0)
                    {
                        string frame = pending.ToString(0, end);
                        pending.Remove(0, end + 2);
                        byte[] reply = Encoding.ASCII.GetBytes(Answer(frame));
                        stream.Write(reply, 0, reply.Length);
                    }
                }
            }
            catch (IOException)
            {
                // the caller dropped the connection
            }
            client.Close();
        }

        static void ServeUdp(UdpClient udp)
        {
            while (true)
            {
                var sender = new IPEndPoint(IPAddress.Any, 0);
                byte[] frame = udp.Receive(ref sender);
                if (frame.Length != 40)
                    continue;
                lock (Record)
                {
                    if (frame.Select((b, i) => b == i % 10).All(same => same))
                        udp.Send(Record, Record.Length, sender);
                    else if (frame.Take(6).SequenceEqual(Record.Take(6)))
                        Array.Copy(frame, 12, Record, 7, 28);
                }
            }
        }

        static string Answer(string frame)
        {
            int start = frame.IndexOf('$'), star = frame.LastIndexOf('*');
            if (start < 0 || star < start + 3)
                return Frame("00" + "00" + "01");
            string body = frame.Substring(start + 1, star - start - 1);
            string command = body.Substring(0, 2), fields = body.Substring(2);
            string channel = fields.Length >= 2 ? fields.Substring(0, 2) : "00";
            if (frame.Substring(star + 1) != Checksum(body))
                return Frame("00" + channel + "02");
            if (command != "02" && !Channels.ContainsKey(channel))
                return Frame("00" + channel + "03");
            lock (Channels)
            {
                switch (command)
                {
                    case "00":
                        if (fields.Length > 2 && fields[2] != 'A' && fields[2] != '5')
                            return Frame("00" + channel + "04");
                        if (fields.Length > 4 && !Modes.Contains(fields.Substring(3, 2)))
                            return Frame("00" + channel + "05");
                        if (fields.Length != 27)
                            return Frame("00" + channel + "01");
                        Channels[channel] = fields.Substring(2);
                        break;
                    case "01":
                        return Frame("01" + channel + Channels[channel]);
                    case "02":
                    case "03":
                    case "04":
                    case "05":
                        break;
                    default:
                        return Frame("00" + channel + "01");
                }
            }
            return Frame(command + channel + "00");
        }

        static string Frame(string body)
        {
            return "$" + body + "*" + Checksum(body) + "\r\n";
        }

        static string Checksum(string body)
        {
            int x = 0;
            foreach (char c in body)
                x ^= c;
            return x.ToString("X2");
        }
    }
}
