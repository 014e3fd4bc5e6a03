// SQL Server の代役（スタンドイン）。
// 127.0.0.1 の指定ポートで待ち受け、TDS のプレログインとログインにだけ応答して
// SqlConnection.Open() を成功させる。クエリは実行しない。
// 起動: dotnet run --project stubs/TdsServer -- <port>
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TdsServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("TdsServer: " + listener.LocalEndpoint);
            Serve(listener);
        }

        /// <summary>
        /// 接続を受け付け、接続ごとにスレッドで応答する
        /// </summary>
        public static void Serve(TcpListener listener)
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Talk(client)) { IsBackground = true }.Start();
            }
        }

        private static void Talk(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                try
                {
                    while (true)
                    {
                        byte type = ReadMessage(stream);
                        if (type == 0x12) Send(stream, PreLoginAnswer());
                        // Only pre-login and login get a reply; any other message, such as a query
                        // batch, is read and dropped unanswered, unlike SQL Server, which runs it
                        // and sends results.
                        if (type == 0x10) Send(stream, LoginAnswer());
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// 最終パケットまで読み、メッセージの種別を返す
        /// </summary>
        private static byte ReadMessage(Stream stream)
        {
            byte[] header = new byte[8];
            do
            {
                stream.ReadExactly(header);
                stream.ReadExactly(new byte[((header[2] << 8) | header[3]) - 8]);
            }
            while ((header[1] & 0x01) == 0);
            return header[0];
        }

        /// <summary>
        /// 応答（種別 0x04）を 1 パケットで送る
        /// </summary>
        private static void Send(Stream stream, byte[] payload)
        {
            int length = payload.Length + 8;
            byte[] packet = new byte[length];
            packet[0] = 0x04;
            packet[1] = 0x01;
            packet[2] = (byte)(length >> 8);
            packet[3] = (byte)length;
            packet[6] = 1;
            payload.CopyTo(packet, 8);
            stream.Write(packet);
        }

        /// <summary>
        /// VERSION, ENCRYPTION (非対応), INSTOPT, THREADID, MARS の順のオプション
        /// </summary>
        private static byte[] PreLoginAnswer()
        {
            byte[][] options = { new byte[] { 11, 0, 0, 0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0x00 }, new byte[0], new byte[] { 0x00 } };
            MemoryStream answer = new MemoryStream();
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                answer.Write(new byte[] { (byte)i, (byte)(offset >> 8), (byte)offset, 0, (byte)options[i].Length });
                offset += options[i].Length;
            }
            answer.WriteByte(0xFF);
            foreach (byte[] data in options)
            {
                answer.Write(data);
            }
            return answer.ToArray();
        }

        /// <summary>
        /// LOGINACK (TDS 7.4) と DONE
        /// </summary>
        private static byte[] LoginAnswer()
        {
            // Every login is accepted whatever user name or password it carries, unlike SQL
            // Server, which checks them and can refuse with an error.
            byte[] name = Encoding.Unicode.GetBytes("TdsServer");
            int length = 1 + 4 + 1 + name.Length + 4;
            MemoryStream answer = new MemoryStream();
            answer.Write(new byte[] { 0xAD, (byte)length, (byte)(length >> 8), 0x01, 0x74, 0x00, 0x00, 0x04, (byte)(name.Length / 2) });
            answer.Write(name);
            answer.Write(new byte[] { 11, 0, 0, 0 });
            answer.WriteByte(0xFD);
            answer.Write(new byte[12]);
            return answer.ToArray();
        }
    }
}
