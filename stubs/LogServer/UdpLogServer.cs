// Replacement for the log server that the log client (MelveLia.UnityLogClient) reports to: listens on UDP
// 127.0.0.1 and ::1 ports 4040..4045 and keeps (and prints) each UTF-8 JSON message it receives.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace LogServer
{
    public class UdpLogServer
    {
        public const int FirstPort = 4040, LastPort = 4045;

        static readonly object sharedLock = new object();
        static UdpLogServer shared;

        // One server for the whole process (a port can be bound only once): started on first use.
        public static UdpLogServer Shared
        {
            get
            {
                lock (sharedLock)
                {
                    if (shared == null) { shared = new UdpLogServer(); shared.Start(); }
                    return shared;
                }
            }
        }

        readonly object gate = new object();
        readonly List<string> messages = new List<string>();
        readonly List<UdpClient> sockets = new List<UdpClient>();

        // A copy of the messages received so far, oldest first.
        public List<string> Messages
        {
            get { lock (gate) return new List<string>(messages); }
        }

        public void Start()
        {
            lock (gate)
            {
                if (sockets.Count > 0) return;
                for (int port = FirstPort; port <= LastPort; port++)
                foreach (IPAddress loopback in new[] { IPAddress.Loopback, IPAddress.IPv6Loopback })
                {
                    var sock = new UdpClient(new IPEndPoint(loopback, port));
                    sockets.Add(sock);
                    int p = port;
                    Task.Run(() => Receive(sock, p));
                }
            }
        }

        async Task Receive(UdpClient sock, int port)
        {
            while (true)
            {
                UdpReceiveResult r;
                try { r = await sock.ReceiveAsync(); }
                catch (ObjectDisposedException) { return; }
                catch (SocketException)
                {
                    lock (gate) if (!sockets.Contains(sock)) return;
                    continue;
                }
                string msg = Encoding.UTF8.GetString(r.Buffer);
                Console.WriteLine("[log server :" + port + "] " + msg);
                lock (gate)
                {
                    messages.Add(msg);
                    Monitor.PulseAll(gate);
                }
            }
        }

        // The first kept message that matches (already received or arriving within timeoutMs), or null.
        public string WaitFor(Func<string, bool> match, int timeoutMs)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (gate)
            {
                int seen = 0;
                while (true)
                {
                    for (; seen < messages.Count; seen++)
                        if (match(messages[seen])) return messages[seen];
                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero) return null;
                    Monitor.Wait(gate, left);
                    if (seen > messages.Count) seen = 0; // cleared meanwhile
                }
            }
        }

        public void Clear()
        {
            lock (gate) messages.Clear();
        }

        public void Stop()
        {
            lock (gate)
            {
                foreach (var s in sockets) s.Dispose();
                sockets.Clear();
            }
            lock (sharedLock) if (ReferenceEquals(this, shared)) shared = null;
        }
    }
}
