// Stand-in for the game server: accepts connections from this machine, answers a login with LOGIN and
// a join to "MageRoom", records every request, and lets the host's part (tests, example) push
// extension responses, room joins, a refused login, a lost and a resumed connection. It computes no
// game rules.
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Sfs2X
{
    public static class GameServer
    {
        private static SmartFox dropped;
        private static User droppedUser;
        private static string refuseLogin;
        private static int nextUserId = 1;
        private static int nextRoomId = 1;

        // The client that connected last (null after it disconnects or its connection is dropped).
        public static SmartFox Client { get; private set; }
        public static List<IRequest> Requests { get; } = new List<IRequest>();
        // Tests only: while set, a connection attempt gets no answer and stays connecting.
        public static bool NotAnswering { get; set; }

        public static void Reset()
        {
            Client = null;
            dropped = null;
            droppedUser = null;
            refuseLogin = null;
            NotAnswering = false;
            nextUserId = 1;
            nextRoomId = 1;
            Requests.Clear();
        }

        public static List<ExtensionRequest> Extensions(string cmd)
        {
            List<ExtensionRequest> list = new List<ExtensionRequest>();
            foreach (IRequest r in Requests)
                if (r is ExtensionRequest e && e.Command == cmd) list.Add(e);
            return list;
        }

        public static ExtensionRequest LastExtension(string cmd)
        {
            List<ExtensionRequest> list = Extensions(cmd);
            return list.Count == 0 ? null : list[list.Count - 1];
        }

        // The pushes below reach the connected client at its next ProcessEvents; without a client
        // they are lost, as a real server's message to nobody.
        public static void SendExtension(string cmd, ISFSObject data)
        {
            if (Client == null) return;
            Client.Enqueue(new SFSEvent(SFSEvent.EXTENSION_RESPONSE, new Hashtable { { "cmd", cmd }, { "params", data ?? new SFSObject() } }));
        }

        public static void JoinRoom(string name, bool isGame)
        {
            if (Client == null) return;
            SmartFox client = Client;
            Room room = new SFSRoom(nextRoomId++, name, isGame);
            client.Enqueue(new SFSEvent(SFSEvent.ROOM_JOIN, new Hashtable { { "room", room } }), () => client.LastJoinedRoom = room);
        }

        public static void RefuseNextLogin(string errorMessage)
        {
            refuseLogin = errorMessage;
        }

        public static void DropConnection(string reason = "unknown")
        {
            if (Client == null) return;
            SmartFox client = Client;
            dropped = client;
            droppedUser = client.MySelf;
            Client = null;
            client.Enqueue(new SFSEvent(SFSEvent.CONNECTION_LOST, new Hashtable { { "reason", reason } }), () =>
            {
                client.IsConnected = false;
                client.MySelf = null;
                client.LastJoinedRoom = null;
            });
        }

        // The dropped client gets its session back (connected, same user) with CONNECTION_RESUME.
        public static void ResumeConnection()
        {
            if (dropped == null) return;
            SmartFox client = dropped;
            User user = droppedUser;
            Client = client;
            dropped = null;
            client.Enqueue(new SFSEvent(SFSEvent.CONNECTION_RESUME, new Hashtable()), () =>
            {
                client.IsConnected = true;
                client.MySelf = user;
            });
        }

        internal static void Accept(SmartFox client)
        {
            Client = client;
            dropped = null;
        }

        internal static void Forget(SmartFox client)
        {
            if (Client == client) Client = null;
            if (dropped == client) dropped = null;
        }

        internal static void Receive(SmartFox client, IRequest request)
        {
            Requests.Add(request);
            LoginRequest login = request as LoginRequest;
            if (login == null) return;
            if (refuseLogin != null)
            {
                Hashtable error = new Hashtable { { "errorMessage", refuseLogin }, { "errorCode", (short)0 } };
                refuseLogin = null;
                client.Enqueue(new SFSEvent(SFSEvent.LOGIN_ERROR, error));
                return;
            }
            User user = new SFSUser(nextUserId++, login.UserName);
            client.Enqueue(new SFSEvent(SFSEvent.LOGIN, new Hashtable { { "user", user }, { "data", new SFSObject() } }), () => client.MySelf = user);
            JoinRoom("MageRoom", false);
        }
    }
}
