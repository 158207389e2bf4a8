using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace MelveLia.UnityLogClient
{
    public class Udpclient
    {
        static string serverHostUri = "logsrv.example";
        static int[] ports = {4040, 4041, 4042, 4043, 4044, 4045};
        static int curPort = 0;
        private static UdpClient SocketServer_sock;
        private static IPEndPoint SocketServer_addr;

        private static void startUdp()
        {
            // Uses the first resolved address only; the DNS lookup blocks the first Send.
            var adress = Dns.GetHostEntry(serverHostUri).AddressList[0];
            SocketServer_sock = new UdpClient(adress.AddressFamily);
            curPort = ports[Util.Random(0, ports.Length)];
            SocketServer_addr = new IPEndPoint(adress, curPort);
            // A send may block for at most 100 ms before it throws.
            SocketServer_sock.Client.SendTimeout = 100;
        }

        public static void Send(string msg)
        {
            var sendbuf = Encoding.UTF8.GetBytes(msg);
            if (SocketServer_sock != null && SocketServer_addr != null)
            {
                SocketServer_sock.Send(sendbuf, sendbuf.Length, SocketServer_addr);
            }
            else
            {
                // The socket is created lazily on the first send and then reused for the rest of
                // the process.
                startUdp();
                SocketServer_sock.Send(sendbuf, sendbuf.Length, SocketServer_addr);
        	}
        }
    }
}
