/*
 * Sends log strings to a fixed host as UTF-8 UDP datagrams through one lazily created static
 * socket. The first Send resolves the host, opens a socket for the first resolved address and
 * picks one port from the list. All later sends reuse that socket and port.
 */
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
        private static UdpClient socket;
        private static IPEndPoint serverAddress;

        private static void startUdp()
        {
            var address = Dns.GetHostEntry(serverHostUri).AddressList[0];
            socket = new UdpClient(address.AddressFamily);
            curPort = ports[Util.Random(0, ports.Length)];
            serverAddress = new IPEndPoint(address, curPort);
            // SendTimeout is in milliseconds, so a blocked send gives up after 100 ms.
            socket.Client.SendTimeout = 100;
        }

        public static void Send(string msg)
        {
            var sendbuf = Encoding.UTF8.GetBytes(msg);
            if (socket != null && serverAddress != null)
            {
                socket.Send(sendbuf, sendbuf.Length, serverAddress);
            }
            else
            {
                startUdp();
                socket.Send(sendbuf, sendbuf.Length, serverAddress);
        	}
        }
    }
}
