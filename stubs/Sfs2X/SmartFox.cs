// Stand-in for the SmartFoxServer 2X client API's SmartFox class (Sfs2X): connects to an in-process SFSServer and queues its events.
using System.Collections.Generic;
using System.Diagnostics;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Managers;
using Sfs2X.Requests;
using Sfs2X.Server;
using Sfs2X.Util;

namespace Sfs2X
{
    public class SmartFox
    {
        internal readonly SFSUserManager Users = new SFSUserManager();
        internal readonly SFSRoomManager Rooms = new SFSRoomManager();
        internal SFSServer Server;
        private readonly Queue<BaseEvent> events = new Queue<BaseEvent>();
        private readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private bool lagMonitor;
        private double lagInterval;
        private double lastPing;

        public bool IsConnected => Server != null;
        public bool UseBlueBox { get; set; }
        public ConfigData Config { get; private set; }
        public User MySelf { get; internal set; }
        public Room LastJoinedRoom { get; internal set; }
        public string CurrentZone { get; internal set; }
        public IUserManager UserManager => Users;
        public IRoomManager RoomManager => Rooms;

        /// <summary>
        /// Finds a server in this process by host and port and queues CONNECTION at once, where the
        /// real client opens a socket.
        /// </summary>
        public void Connect(ConfigData config)
        {
            Config = config;
            SFSServer server = SFSServer.Find(config.Host, config.Port);
            string error = IsConnected ? "Already connected" : server == null ? "No server listening on " + config.Host + ":" + config.Port : null;
            if (error != null)
            {
                Enqueue(SFSEvent.CONNECTION, "success", false, "errorMessage", error, "errorMsg", error);
                return;
            }
            Server = server;
            server.Accept(this);
            Enqueue(SFSEvent.CONNECTION, "success", true);
        }

        public void Disconnect()
        {
            if (Server != null)
            {
                Server.Drop(this);
                Lost("manual");
            }
        }

        public void Send(BaseRequest request)
        {
            if (Server != null)
            {
                Server.Handle(this, request);
            }
        }

        /// <summary>
        /// Queues success with no key exchange, where the real client fetches a key over HTTPS
        /// first.
        /// </summary>
        public void InitCrypto()
        {
            Enqueue(SFSEvent.CRYPTO_INIT, "success", true);
        }

        /// <summary>
        /// queueSize is ignored, and the lag is only local call time around the empty Server.Ping,
        /// where the real client averages network round trips over queueSize pings.
        /// </summary>
        public void EnableLagMonitor(bool enabled, int interval = 4, int queueSize = 10)
        {
            lagMonitor = enabled;
            lagInterval = interval;
            lastPing = clock.Elapsed.TotalSeconds;
        }

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            if (!listeners.TryGetValue(eventType, out List<EventListenerDelegate> list))
            {
                listeners[eventType] = list = new List<EventListenerDelegate>();
            }
            list.Add(listener);
        }

        // Hands out the events queued before this call, in order, to the listeners of their type.
        public void ProcessEvents()
        {
            if (lagMonitor && IsConnected && clock.Elapsed.TotalSeconds - lastPing >= lagInterval)
            {
                double sent = clock.Elapsed.TotalMilliseconds;
                Server.Ping();
                lastPing = clock.Elapsed.TotalSeconds;
                Enqueue(SFSEvent.PING_PONG, "lagValue", (int)(clock.Elapsed.TotalMilliseconds - sent));
            }
            for (int count = events.Count; count > 0 && events.Count > 0; count--)
            {
                BaseEvent evt = events.Dequeue();
                if (listeners.TryGetValue(evt.Type, out List<EventListenerDelegate> list))
                {
                    foreach (EventListenerDelegate listener in list.ToArray())
                    {
                        listener(evt);
                    }
                }
            }
        }

        internal void Enqueue(string type, params object[] pairs)
        {
            EventParams args = new EventParams();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                args[(string)pairs[i]] = pairs[i + 1];
            }
            events.Enqueue(new SFSEvent(type, args));
        }

        internal void Reset()
        {
            MySelf = null;
            LastJoinedRoom = null;
            CurrentZone = null;
            Users.Users.Clear();
            Rooms.Rooms.Clear();
        }

        internal void Lost(string reason)
        {
            Server = null;
            Reset();
            Enqueue(SFSEvent.CONNECTION_LOST, "reason", reason);
        }
    }
}
