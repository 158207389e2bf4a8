// Replacement for the SmartFox client API, written from its callers: the client (Sfs2X.SmartFox).
// It talks to the in-process game server stand-in (GameServer.cs). Events are queued and dispatched
// by ProcessEvents, in order; the state an event reports (connected, logged-in user, joined room)
// takes effect when that event is dispatched.
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Logging;
using Sfs2X.Requests;

namespace Sfs2X
{
    public class SmartFox
    {
        private struct Pending
        {
            public BaseEvent Event;
            public Action Apply;
        }

        private readonly Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();
        private readonly List<Pending> queue = new List<Pending>();
        private int reconnectionSeconds;

        public bool IsConnected { get; internal set; }
        public bool IsConnecting { get; internal set; }
        public User MySelf { get; internal set; }
        public Room LastJoinedRoom { get; internal set; }

        // Only this machine reaches the game server stand-in; any other host fails to connect.
        public void Connect(string host, int port)
        {
            if (IsConnected || IsConnecting) return;
            IsConnecting = true;
            if (GameServer.NotAnswering) return;
            bool local = host == "127.0.0.1" || host == "localhost";
            if (local) GameServer.Accept(this);
            Hashtable args = new Hashtable();
            args["success"] = local;
            args["errorMessage"] = local ? null : "Connection failed: host " + host + ":" + port + " is not reachable";
            Enqueue(new SFSEvent(SFSEvent.CONNECTION, args), () => { IsConnecting = false; IsConnected = local; });
        }

        // A client-initiated disconnect: no event is raised.
        public void Disconnect()
        {
            IsConnected = false;
            IsConnecting = false;
            MySelf = null;
            LastJoinedRoom = null;
            GameServer.Forget(this);
        }

        public void Send(IRequest request)
        {
            if (IsConnected && GameServer.Client == this) GameServer.Receive(this, request);
        }

        public void ProcessEvents()
        {
            Pending[] batch = queue.ToArray();
            queue.Clear();
            foreach (Pending p in batch)
            {
                if (p.Apply != null) p.Apply();
                EventListenerDelegate listener;
                if (listeners.TryGetValue(p.Event.Type, out listener) && listener != null) listener(p.Event);
            }
        }

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            EventListenerDelegate current;
            listeners.TryGetValue(eventType, out current);
            listeners[eventType] = current + listener;
        }

        public void RemoveEventListener(string eventType, EventListenerDelegate listener)
        {
            EventListenerDelegate current;
            if (listeners.TryGetValue(eventType, out current)) listeners[eventType] = current - listener;
        }

        // The stand-in writes no log messages, so log listeners are never called.
        public void AddLogListener(LogLevel level, EventListenerDelegate listener) { }

        // UDP, lag monitoring and client details change nothing in-process.
        public void InitUDP(string host, int port) { }
        public void EnableLagMonitor(bool enabled) { }
        public void SetClientDetails(string platformId, string version) { }

        public int GetReconnectionSeconds() { return reconnectionSeconds; }
        public void SetReconnectionSeconds(int seconds) { reconnectionSeconds = seconds; }

        internal void Enqueue(BaseEvent evt, Action apply = null)
        {
            queue.Add(new Pending { Event = evt, Apply = apply });
        }
    }
}
