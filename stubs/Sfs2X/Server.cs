// Stand-in for SmartFoxServer 2X itself (Sfs2X.Server): an in-process server with zones, rooms, variables, MMO rooms and host-registered extension handlers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Requests.MMO;

namespace Sfs2X.Server
{
    // One extension request as the server extension sees it.
    public class ExtensionCall
    {
        internal ExtensionCall(SFSServer server, string command, User sender, ISFSObject parameters, Room room)
        {
            Server = server;
            Command = command;
            Sender = sender;
            Params = parameters;
            Room = room;
        }

        public SFSServer Server { get; }
        public string Command { get; }
        public User Sender { get; }
        public ISFSObject Params { get; }
        public Room Room { get; }

        public void Respond(ISFSObject parameters) => Server.SendExtensionResponse(Command, parameters, Sender);
    }

    // A connected client and, once logged in, its user; the entities it holds are the client's own copies.
    internal class Session
    {
        public readonly SmartFox Client;
        public SFSUser User;
        public string Zone;
        public SFSRoom Room;
        public HashSet<SFSUser> SeenUsers = new HashSet<SFSUser>();
        public HashSet<MMOItem> SeenItems = new HashSet<MMOItem>();

        public Session(SmartFox client)
        {
            Client = client;
        }

        public User Local(SFSUser user)
        {
            User known = Client.Users.GetUserById(user.Id);
            if (known != null)
            {
                return known;
            }
            SFSUser copy = new SFSUser(user.Id, user.Name, user == User);
            foreach (UserVariable v in user.Vars.Values)
            {
                copy.Vars.Set(SFSServer.Copy(v));
            }
            Client.Users.Users.Add(copy);
            return copy;
        }

        public SFSRoom LocalRoom(SFSRoom room)
        {
            if (Client.Rooms.GetRoomById(room.Id) is SFSRoom known)
            {
                return known;
            }
            MMORoom mmo = room as MMORoom;
            SFSRoom copy = mmo == null ? new SFSRoom(room.Id, room.Name, room.GroupId) : new MMORoom(room.Id, room.Name, room.GroupId)
            {
                DefaultAOI = mmo.DefaultAOI, LowerMapLimit = mmo.LowerMapLimit, HigherMapLimit = mmo.HigherMapLimit
            };
            copy.IsGame = room.IsGame;
            copy.IsPasswordProtected = room.IsPasswordProtected;
            copy.MaxUsers = room.MaxUsers;
            copy.UserCount = room.UserCount;
            SyncVariables(copy, room);
            Client.Rooms.Rooms.Add(copy);
            return copy;
        }

        public static void SyncVariables(SFSRoom copy, SFSRoom room)
        {
            copy.Vars.Clear();
            foreach (RoomVariable v in room.Vars.Values)
            {
                copy.Vars.Set(SFSServer.Copy(v));
            }
        }

        public IMMOItem LocalItem(MMOItem item)
        {
            MMOItem copy = new MMOItem(item.Id) { AOIEntryPoint = item.AOIEntryPoint };
            foreach (IMMOItemVariable v in item.Vars.Values)
            {
                copy.Vars.Set(SFSServer.Copy(v));
            }
            return copy;
        }

        public void Forget(User user)
        {
            if (!user.IsItMe)
            {
                Client.Users.Users.Remove(user);
            }
        }
    }

    public class SFSServer
    {
        private static readonly Dictionary<string, SFSServer> Running = new Dictionary<string, SFSServer>();
        private readonly HashSet<string> zones;
        private readonly List<Session> sessions = new List<Session>();
        private readonly List<SFSRoom> rooms = new List<SFSRoom>();
        private readonly Dictionary<string, Action<ExtensionCall>> handlers = new Dictionary<string, Action<ExtensionCall>>();
        private readonly string key;
        private int lastUserId, lastRoomId, lastItemId;

        public SFSServer(string host, int port, params string[] zones)
        {
            this.zones = new HashSet<string>(zones);
            key = Key(host, port);
            lock (Running)
            {
                if (Running.ContainsKey(key))
                {
                    throw new InvalidOperationException("A server is already listening on " + key);
                }
                Running[key] = this;
            }
            IsRunning = true;
        }

        public bool IsRunning { get; private set; }
        public IList<User> Users => sessions.Where(s => s.User != null).Select(s => (User)s.User).ToList();

        public static void StopAll()
        {
            List<SFSServer> all;
            lock (Running)
            {
                all = Running.Values.ToList();
            }
            all.ForEach(server => server.Stop());
        }

        public void Stop()
        {
            if (!IsRunning)
            {
                return;
            }
            IsRunning = false;
            lock (Running)
            {
                Running.Remove(key);
            }
            sessions.ForEach(s => s.Client.Lost("unknown"));
            sessions.Clear();
        }

        public void AddExtensionHandler(string cmd, Action<ExtensionCall> handler) => handlers[cmd] = handler;

        // The zone's custom login, as the server extension does it: sees the new user and the login parameters; throwing refuses the login with that message.
        public event Action<User, ISFSObject> UserLogin;
        public User GetUser(string name) => Users.FirstOrDefault(u => u.Name == name);
        public Room GetRoom(string name) => rooms.Find(r => r.Name == name);

        public Room CreateRoom(string zone, RoomSettings settings)
        {
            return NewRoom(zone, settings, out string error) ?? throw new InvalidOperationException(error);
        }

        public void SetUserVariables(User user, params UserVariable[] vars) => SetUserVars(Of(user), vars);

        public void SetUserPosition(User user, Vec3D pos)
        {
            Session s = Of(user);
            SetPosition(s, pos, s.Room);
        }

        public IMMOItem AddMMOItem(Room room, Vec3D position, params IMMOItemVariable[] vars)
        {
            MMORoom mmo = (MMORoom)Own(room);
            MMOItem item = new MMOItem(++lastItemId) { Room = mmo, AOIEntryPoint = position };
            foreach (IMMOItemVariable v in vars)
            {
                item.Vars.Set(Copy(v));
            }
            mmo.Items[item.Id] = item;
            UpdateAoi(mmo);
            return item;
        }

        public void SetMMOItemVariables(IMMOItem item, params IMMOItemVariable[] vars)
        {
            MMOItem own = Own(item);
            foreach (IMMOItemVariable v in vars)
            {
                own.Vars.Set(Copy(v));
            }
            foreach (Session s in sessions.Where(s => s.SeenItems.Contains(own)))
            {
                MMORoom local = (MMORoom)s.LocalRoom(own.Room);
                MMOItem copy = (MMOItem)local.GetMMOItem(own.Id);
                foreach (IMMOItemVariable v in vars)
                {
                    copy.Vars.Set(Copy(v));
                }
                s.Client.Enqueue(SFSEvent.MMOITEM_VARIABLES_UPDATE, "room", local, "mmoItem", copy, "changedVars", vars.Select(v => v.Name).ToList());
            }
        }

        public void RemoveMMOItem(IMMOItem item)
        {
            MMOItem own = Own(item);
            own.Room.Items.Remove(own.Id);
            UpdateAoi(own.Room);
        }

        public void SendExtensionResponse(string cmd, ISFSObject parameters, User recipient)
        {
            Of(recipient).Client.Enqueue(SFSEvent.EXTENSION_RESPONSE, "cmd", cmd, "params", parameters ?? SFSObject.NewInstance());
        }

        internal static SFSServer Find(string host, int port)
        {
            lock (Running)
            {
                return Running.TryGetValue(Key(host, port), out SFSServer server) ? server : null;
            }
        }

        internal static UserVariable Copy(UserVariable v) => new SFSUserVariable(v.Name, v.Value);
        internal static RoomVariable Copy(RoomVariable v) => new SFSRoomVariable(v.Name, v.Value);
        internal static IMMOItemVariable Copy(IMMOItemVariable v) => new MMOItemVariable(v.Name, v.Value);

        internal void Accept(SmartFox client) => sessions.Add(new Session(client));

        internal void Ping()
        {
        }

        internal void Drop(SmartFox client)
        {
            Session s = sessions.Find(x => x.Client == client);
            if (s != null)
            {
                Leave(s, false);
                sessions.Remove(s);
            }
        }

        internal void Handle(SmartFox client, BaseRequest request)
        {
            Session s = sessions.Find(x => x.Client == client);
            if (request is LoginRequest login)
            {
                Login(s, login);
                return;
            }
            if (s.User == null)
            {
                return; // every other request needs a logged-in user
            }
            switch (request)
            {
                case LogoutRequest _:
                    Leave(s);
                    string zone = s.Zone;
                    s.User = null;
                    s.Zone = null;
                    client.Reset();
                    client.Enqueue(SFSEvent.LOGOUT, "zone", zone);
                    break;
                case ExtensionRequest r:
                    Extension(s, r);
                    break;
                case CreateRoomRequest r:
                    SFSRoom room = NewRoom(s.Zone, r.Settings, out string error);
                    if (room == null)
                    {
                        Fail(s, SFSEvent.ROOM_CREATION_ERROR, error, 2);
                    }
                    else if (r.AutoJoin)
                    {
                        Enter(s, room);
                    }
                    break;
                case JoinRoomRequest r:
                    Join(s, r);
                    break;
                case LeaveRoomRequest r:
                    if (r.Room == null || r.Room.Id == s.Room?.Id)
                    {
                        Leave(s);
                    }
                    break;
                case SetUserVariablesRequest r:
                    SetUserVars(s, r.Variables);
                    break;
                case SetRoomVariablesRequest r:
                    if (s.Room != null && (r.Room == null || r.Room.Id == s.Room.Id))
                    {
                        SetRoomVars(s.Room, r.Variables);
                    }
                    break;
                case PublicMessageRequest r:
                    if (s.Room != null && (r.Room == null || r.Room.Id == s.Room.Id))
                    {
                        foreach (Session o in Audience(s))
                        {
                            o.Client.Enqueue(SFSEvent.PUBLIC_MESSAGE, "sender", o.Local(s.User), "message", r.Message, "room", o.LocalRoom(s.Room), "data", r.Params);
                        }
                    }
                    break;
                case SetUserPositionRequest r:
                    SetPosition(s, r.Position, r.Room == null ? s.Room : Own(r.Room));
                    break;
            }
        }

        private static string Key(string host, int port) => (host == "localhost" ? "127.0.0.1" : host) + ":" + port;

        private static void Fail(Session s, string type, string message, short code)
        {
            s.Client.Enqueue(type, "errorMessage", message, "errorMsg", message, "errorCode", code);
        }

        private SFSRoom Own(Room room) => rooms.Find(r => r.Id == room.Id);
        private MMOItem Own(IMMOItem item) => rooms.OfType<MMORoom>().Select(r => r.GetMMOItem(item.Id)).FirstOrDefault(i => i != null) as MMOItem;
        private Session Of(User user) => sessions.Find(s => s.User != null && s.User.Id == user.Id) ?? throw new ArgumentException(user + " is not logged in");
        private List<Session> InRoom(SFSRoom room) => sessions.FindAll(s => s.Room == room);

        // Who hears about a user's variables and messages: its room, or in an MMO room those whose area of interest holds it.
        private List<Session> Audience(Session s)
        {
            return s.Room == null ? new List<Session> { s }
                : s.Room is MMORoom ? sessions.FindAll(o => o == s || o.SeenUsers.Contains(s.User))
                : InRoom(s.Room);
        }

        private void Login(Session s, LoginRequest r)
        {
            string zone = string.IsNullOrEmpty(r.ZoneName) ? s.Client.Config.Zone : r.ZoneName;
            string name = r.UserName ?? "";
            string error = s.User != null ? "Already logged in as " + s.User.Name
                : zone == null || !zones.Contains(zone) ? "Zone '" + zone + "' does not exist"
                : sessions.Exists(o => o.User != null && o.Zone == zone && o.User.Name == name) ? "User name '" + name + "' is already logged in"
                : null;
            if (error != null)
            {
                Fail(s, SFSEvent.LOGIN_ERROR, error, 1);
                return;
            }
            int id = ++lastUserId;
            SFSUser user = new SFSUser(id, name == "" ? "Guest#" + id : name);
            try
            {
                UserLogin?.Invoke(user, r.Params ?? SFSObject.NewInstance());
            }
            catch (Exception e)
            {
                Fail(s, SFSEvent.LOGIN_ERROR, e.Message, 2);
                return;
            }
            s.User = user;
            s.Zone = zone;
            s.Client.CurrentZone = zone;
            s.Client.MySelf = s.Local(s.User);
            foreach (SFSRoom room in rooms.Where(x => x.Zone == zone))
            {
                s.LocalRoom(room);
            }
            s.Client.Enqueue(SFSEvent.LOGIN, "user", s.Client.MySelf, "zone", zone, "data", SFSObject.NewInstance());
        }

        private SFSRoom NewRoom(string zone, RoomSettings st, out string error)
        {
            error = zone == null || !zones.Contains(zone) ? "Zone '" + zone + "' does not exist"
                : string.IsNullOrEmpty(st.Name) ? "The room name is empty"
                : rooms.Exists(r => r.Zone == zone && r.Name == st.Name) ? "A room named '" + st.Name + "' already exists"
                : st.MaxUsers < 1 ? "MaxUsers must be at least 1"
                : null;
            if (error != null)
            {
                return null;
            }
            MMORoomSettings mmo = st as MMORoomSettings;
            SFSRoom room = mmo == null ? new SFSRoom(++lastRoomId, st.Name, st.GroupId ?? "default") : new MMORoom(++lastRoomId, st.Name, st.GroupId ?? "default")
            {
                DefaultAOI = mmo.DefaultAOI, LowerMapLimit = mmo.MapLimits?.LowerLimit, HigherMapLimit = mmo.MapLimits?.HigherLimit
            };
            room.Zone = zone;
            room.IsGame = st.IsGame;
            room.MaxUsers = st.MaxUsers;
            room.Password = string.IsNullOrEmpty(st.Password) ? null : st.Password;
            room.IsPasswordProtected = room.Password != null;
            foreach (RoomVariable v in st.Variables ?? new List<RoomVariable>())
            {
                room.Vars.Set(Copy(v));
            }
            rooms.Add(room);
            foreach (Session o in sessions.Where(o => o.User != null && o.Zone == zone))
            {
                o.Client.Enqueue(SFSEvent.ROOM_ADD, "room", o.LocalRoom(room));
            }
            return room;
        }

        private void Join(Session s, JoinRoomRequest r)
        {
            object target = r.IdOrName is Room asked ? asked.Id : r.IdOrName;
            SFSRoom room = rooms.Find(x => x.Zone == s.Zone && (target is int id ? x.Id == id : x.Name == target as string));
            string error = room == null ? "Room '" + target + "' does not exist"
                : room == s.Room ? "Already in room '" + room.Name + "'"
                : room.Password != null && room.Password != r.Password ? "Wrong password for room '" + room.Name + "'"
                : room.Users.Count >= room.MaxUsers ? "Room '" + room.Name + "' is full"
                : null;
            if (error != null)
            {
                Fail(s, SFSEvent.ROOM_JOIN_ERROR, error, 3);
            }
            else
            {
                Enter(s, room);
            }
        }

        private void Enter(Session s, SFSRoom room)
        {
            // Leaving the current room first keeps each user in at most one room, unlike
            // SmartFoxServer, where a join can keep the user in rooms already joined.
            Leave(s);
            room.Users.Add(s.User);
            s.Room = room;
            Count(room);
            SFSRoom local = s.LocalRoom(room);
            Session.SyncVariables(local, room);
            local.Users.Clear();
            foreach (User user in room is MMORoom ? new List<User> { s.User } : room.Users)
            {
                local.Users.Add(s.Local((SFSUser)user));
            }
            s.Client.LastJoinedRoom = local;
            s.Client.Enqueue(SFSEvent.ROOM_JOIN, "room", local);
            if (room is MMORoom)
            {
                return; // others learn of the user through proximity updates
            }
            foreach (Session o in InRoom(room).Where(o => o != s))
            {
                SFSRoom other = o.LocalRoom(room);
                User user = o.Local(s.User);
                other.Users.Add(user);
                o.Client.Enqueue(SFSEvent.USER_ENTER_ROOM, "user", user, "room", other);
            }
        }

        private void Leave(Session s, bool tellLeaver = true)
        {
            SFSRoom room = s.Room;
            if (room == null)
            {
                return;
            }
            foreach (Session o in (room is MMORoom ? new List<Session> { s } : InRoom(room)).Where(o => tellLeaver || o != s))
            {
                SFSRoom local = o.LocalRoom(room);
                User user = o.Local(s.User);
                local.Users.Remove(user);
                o.Client.Enqueue(SFSEvent.USER_EXIT_ROOM, "user", user, "room", local);
                o.Forget(user);
            }
            room.Users.Remove(s.User);
            s.Room = null;
            s.User.Position = null;
            s.SeenUsers.Clear();
            s.SeenItems.Clear();
            SFSRoom mine = s.LocalRoom(room);
            mine.Users.Clear();
            s.Client.UserManager.GetUserList().ForEach(s.Forget);
            if (s.Client.LastJoinedRoom == mine)
            {
                s.Client.LastJoinedRoom = null;
            }
            if (mine is MMORoom mmo)
            {
                mmo.Items.Clear();
                UpdateAoi((MMORoom)room);
            }
            Count(room);
        }

        /// <summary>
        /// Only the UserCount fields change here and no USER_COUNT_CHANGE event is queued, unlike
        /// SmartFoxServer, which sends that event to clients subscribed to the room's group.
        /// </summary>
        private void Count(SFSRoom room)
        {
            room.UserCount = room.Users.Count;
            foreach (Session o in sessions)
            {
                if (o.Client.Rooms.GetRoomById(room.Id) is SFSRoom local)
                {
                    local.UserCount = room.UserCount;
                }
            }
        }

        private void SetUserVars(Session s, IList<UserVariable> vars)
        {
            foreach (UserVariable v in vars)
            {
                s.User.Vars.Set(Copy(v));
            }
            foreach (Session o in Audience(s))
            {
                SFSUser user = (SFSUser)o.Local(s.User);
                foreach (UserVariable v in vars)
                {
                    user.Vars.Set(Copy(v));
                }
                o.Client.Enqueue(SFSEvent.USER_VARIABLES_UPDATE, "user", user, "changedVars", new ArrayList(vars.Select(v => v.Name).ToList()));
            }
        }

        private void SetRoomVars(SFSRoom room, IList<RoomVariable> vars)
        {
            foreach (RoomVariable v in vars)
            {
                room.Vars.Set(Copy(v));
            }
            foreach (Session o in InRoom(room))
            {
                SFSRoom local = o.LocalRoom(room);
                foreach (RoomVariable v in vars)
                {
                    local.Vars.Set(Copy(v));
                }
                o.Client.Enqueue(SFSEvent.ROOM_VARIABLES_UPDATE, "room", local, "changedVars", new ArrayList(vars.Select(v => v.Name).ToList()));
            }
        }

        private void Extension(Session s, ExtensionRequest r)
        {
            try
            {
                if (!handlers.TryGetValue(r.Command ?? "", out Action<ExtensionCall> handler))
                {
                    throw new InvalidOperationException("No extension handler for command '" + r.Command + "'");
                }
                handler(new ExtensionCall(this, r.Command, s.User, r.Params ?? SFSObject.NewInstance(), r.Room == null ? null : Own(r.Room)));
            }
            catch (Exception e)
            {
                // Any failure, an unknown command included, goes back to the sender as an
                // "extension.error" response carrying the message, whereas SmartFoxServer logs an
                // extension's exception on the server and sends the client nothing.
                SFSObject error = SFSObject.NewInstance();
                error.PutUtfString("message", e.Message);
                SendExtensionResponse("extension.error", error, s.User);
            }
        }

        private void SetPosition(Session s, Vec3D pos, SFSRoom room)
        {
            MMORoom mmo = room as MMORoom;
            if (mmo == null || room != s.Room || pos == null || !Inside(mmo, pos))
            {
                return; // refused
            }
            s.User.Position = pos;
            UpdateAoi(mmo);
        }

        private static bool Inside(MMORoom r, Vec3D p)
        {
            return r.LowerMapLimit == null || r.HigherMapLimit == null
                || (p.FloatX >= r.LowerMapLimit.FloatX && p.FloatY >= r.LowerMapLimit.FloatY && p.FloatX <= r.HigherMapLimit.FloatX && p.FloatY <= r.HigherMapLimit.FloatY);
        }

        private static bool Near(MMORoom r, Vec3D a, Vec3D b)
        {
            return r.DefaultAOI == null || (Math.Abs(a.FloatX - b.FloatX) <= r.DefaultAOI.FloatX && Math.Abs(a.FloatY - b.FloatY) <= r.DefaultAOI.FloatY);
        }

        // Recomputes every area of interest in the room and tells each user whose lists changed.
        private void UpdateAoi(MMORoom room)
        {
            // Proximity lists are recomputed and queued right after each change, unlike
            // SmartFoxServer, which sends PROXIMITY_LIST_UPDATE in batches at the room's proximity
            // update interval.
            List<Session> inRoom = InRoom(room);
            foreach (Session s in inRoom)
            {
                Vec3D pos = s.User.Position;
                List<SFSUser> users = pos == null ? new List<SFSUser>()
                    : inRoom.Where(o => o != s && o.User.Position != null && Near(room, pos, o.User.Position)).Select(o => o.User).ToList();
                List<MMOItem> items = pos == null ? new List<MMOItem>()
                    : room.Items.Values.Cast<MMOItem>().Where(i => Near(room, pos, i.AOIEntryPoint)).ToList();
                List<SFSUser> addedUsers = users.Except(s.SeenUsers).ToList(), removedUsers = s.SeenUsers.Except(users).ToList();
                List<MMOItem> addedItems = items.Except(s.SeenItems).ToList(), removedItems = s.SeenItems.Except(items).ToList();
                if (addedUsers.Count + removedUsers.Count + addedItems.Count + removedItems.Count == 0)
                {
                    continue;
                }
                s.SeenUsers = new HashSet<SFSUser>(users);
                s.SeenItems = new HashSet<MMOItem>(items);
                MMORoom local = (MMORoom)s.LocalRoom(room);
                List<User> added = addedUsers.Select(u =>
                {
                    User user = s.Local(u);
                    user.AOIEntryPoint = u.Position;
                    local.Users.Add(user);
                    return user;
                }).ToList();
                List<User> removed = removedUsers.Select(u =>
                {
                    User user = s.Local(u);
                    local.Users.Remove(user);
                    s.Forget(user);
                    return user;
                }).ToList();
                List<IMMOItem> itemsIn = addedItems.Select(i => local.Items[i.Id] = s.LocalItem(i)).ToList();
                List<IMMOItem> itemsOut = removedItems.Select(i => local.Items.Remove(i.Id, out IMMOItem copy) ? copy : s.LocalItem(i)).ToList();
                s.Client.Enqueue(SFSEvent.PROXIMITY_LIST_UPDATE, "room", local, "addedUsers", added, "removedUsers", removed, "addedItems", itemsIn, "removedItems", itemsOut);
            }
        }
    }
}
