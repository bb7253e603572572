// Stand-in for the SmartFoxServer 2X client API's entities (Sfs2X.Entities): users, rooms, MMO rooms and items, their managers.
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    public interface User
    {
        int Id { get; }
        string Name { get; }
        bool IsItMe { get; }
        Vec3D AOIEntryPoint { get; set; }
        UserVariable GetVariable(string name);
    }

    public interface Room
    {
        int Id { get; }
        string Name { get; }
        string GroupId { get; }
        bool IsGame { get; }
        bool IsPasswordProtected { get; }
        int MaxUsers { get; }
        int UserCount { get; }
        RoomVariable GetVariable(string name);
    }

    public interface IMMOItem
    {
        int Id { get; }
        Vec3D AOIEntryPoint { get; set; }
        IMMOItemVariable GetVariable(string name);
        bool ContainsVariable(string name);
    }

    // Variables by name; setting a null-valued variable deletes it.
    internal class VarMap<T> : Dictionary<string, T> where T : class, Variable
    {
        public T Get(string name)
        {
            return TryGetValue(name, out T value) ? value : null;
        }

        public void Set(T variable)
        {
            if (variable.IsNull())
            {
                Remove(variable.Name);
            }
            else
            {
                this[variable.Name] = variable;
            }
        }
    }

    public class SFSUser : User
    {
        internal readonly VarMap<UserVariable> Vars = new VarMap<UserVariable>();
        internal Vec3D Position;

        public SFSUser(int id, string name, bool isItMe = false)
        {
            Id = id;
            Name = name;
            IsItMe = isItMe;
        }

        public int Id { get; }
        public string Name { get; }
        public bool IsItMe { get; }
        public Vec3D AOIEntryPoint { get; set; }
        public UserVariable GetVariable(string name) => Vars.Get(name);
        public override string ToString() => "[User: " + Name + ", Id: " + Id + "]";
    }

    public class SFSRoom : Room
    {
        internal readonly VarMap<RoomVariable> Vars = new VarMap<RoomVariable>();
        internal readonly List<User> Users = new List<User>();
        internal string Password;
        internal string Zone;

        public SFSRoom(int id, string name, string groupId = "default")
        {
            Id = id;
            Name = name;
            GroupId = groupId;
        }

        public int Id { get; }
        public string Name { get; }
        public string GroupId { get; }
        public bool IsGame { get; set; }
        public bool IsPasswordProtected { get; set; }
        public int MaxUsers { get; set; }
        public int UserCount { get; set; }
        public RoomVariable GetVariable(string name) => Vars.Get(name);
    }

    public class MMORoom : SFSRoom
    {
        internal readonly Dictionary<int, IMMOItem> Items = new Dictionary<int, IMMOItem>();

        public MMORoom(int id, string name, string groupId = "default") : base(id, name, groupId)
        {
        }

        public Vec3D DefaultAOI { get; set; }
        public Vec3D LowerMapLimit { get; set; }
        public Vec3D HigherMapLimit { get; set; }
        public List<IMMOItem> GetMMOItems() => new List<IMMOItem>(Items.Values);
        public IMMOItem GetMMOItem(int id) => Items.TryGetValue(id, out IMMOItem item) ? item : null;
    }

    public class MMOItem : IMMOItem
    {
        internal readonly VarMap<IMMOItemVariable> Vars = new VarMap<IMMOItemVariable>();
        internal MMORoom Room;

        public MMOItem(int id)
        {
            Id = id;
        }

        public int Id { get; }
        public Vec3D AOIEntryPoint { get; set; }
        public IMMOItemVariable GetVariable(string name) => Vars.Get(name);
        public bool ContainsVariable(string name) => Vars.ContainsKey(name);
    }
}

namespace Sfs2X.Entities.Managers
{
    public interface IUserManager
    {
        User GetUserById(int id);
        List<User> GetUserList();
    }

    public interface IRoomManager
    {
        Room GetRoomByName(string name);
        List<Room> GetRoomListFromGroup(string groupId);
    }

    public class SFSUserManager : IUserManager
    {
        internal readonly List<User> Users = new List<User>();

        public User GetUserById(int id) => Users.Find(u => u.Id == id);
        public List<User> GetUserList() => new List<User>(Users);
    }

    public class SFSRoomManager : IRoomManager
    {
        internal readonly List<Room> Rooms = new List<Room>();

        public Room GetRoomById(int id) => Rooms.Find(r => r.Id == id);
        public Room GetRoomByName(string name) => Rooms.Find(r => r.Name == name);
        public List<Room> GetRoomListFromGroup(string groupId) => Rooms.FindAll(r => r.GroupId == groupId);
    }
}

namespace Sfs2X.Entities.Invitation
{
    /// <summary>
    /// No members are declared in this stub, unlike the real InvitationReply, which names an accept
    /// and a refuse reply.
    /// </summary>
    public enum InvitationReply
    {
    }
}

namespace Sfs2X.Logging
{
    /// <summary>
    /// No levels are declared in this stub, unlike the real LogLevel, which names DEBUG, INFO, WARN
    /// and ERROR.
    /// </summary>
    public enum LogLevel
    {
    }
}
