// Stand-in for the SmartFoxServer 2X client API's requests (Sfs2X.Requests, Sfs2X.Requests.MMO): what a client asks the server.
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Requests
{
    /// <summary>
    /// Empty in this stub: requests only hold their arguments, with none of the real base class's
    /// validation or message building.
    /// </summary>
    public abstract class BaseRequest
    {
    }

    public class LoginRequest : BaseRequest
    {
        internal readonly string UserName, ZoneName;
        internal readonly ISFSObject Params;

        /// <summary>
        /// The password is accepted but not stored here, unlike the real LoginRequest, which sends
        /// it to the server.
        /// </summary>
        public LoginRequest(string userName, string password = "", string zoneName = null, ISFSObject parameters = null)
        {
            UserName = userName;
            ZoneName = zoneName;
            Params = parameters;
        }
    }

    public class LogoutRequest : BaseRequest
    {
    }

    public class ExtensionRequest : BaseRequest
    {
        internal readonly string Command;
        internal readonly ISFSObject Params;
        internal readonly Room Room;

        public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null)
        {
            Command = extCmd;
            Params = parameters;
            Room = room;
        }
    }

    public class RoomExtension
    {
        /// <summary>
        /// Both arguments are ignored in this stub, unlike the real RoomExtension, which keeps the
        /// id and class name.
        /// </summary>
        public RoomExtension(string id, string className)
        {
        }
    }

    public class RoomSettings
    {
        public RoomSettings(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public string GroupId { get; set; } = "default";
        public bool IsGame { get; set; }
        public short MaxUsers { get; set; } = 10;
        public short MaxVariables { get; set; } = 5;
        public string Password { get; set; }
        public RoomExtension Extension { get; set; }
        public List<RoomVariable> Variables { get; set; } = new List<RoomVariable>();
    }

    public class CreateRoomRequest : BaseRequest
    {
        internal readonly RoomSettings Settings;
        internal readonly bool AutoJoin;

        public CreateRoomRequest(RoomSettings settings, bool autoJoin = false)
        {
            Settings = settings;
            AutoJoin = autoJoin;
        }
    }

    public class JoinRoomRequest : BaseRequest
    {
        internal readonly object IdOrName;
        internal readonly string Password;

        public JoinRoomRequest(object id, string pass = null)
        {
            IdOrName = id;
            Password = pass;
        }
    }

    public class LeaveRoomRequest : BaseRequest
    {
        internal readonly Room Room;

        public LeaveRoomRequest(Room theRoom = null)
        {
            Room = theRoom;
        }
    }

    public class SetUserVariablesRequest : BaseRequest
    {
        internal readonly List<UserVariable> Variables;

        public SetUserVariablesRequest(List<UserVariable> userVariables)
        {
            Variables = userVariables;
        }
    }

    public class SetRoomVariablesRequest : BaseRequest
    {
        internal readonly List<RoomVariable> Variables;
        internal readonly Room Room;

        public SetRoomVariablesRequest(List<RoomVariable> roomVariables, Room room = null)
        {
            Variables = roomVariables;
            Room = room;
        }
    }

    public class PublicMessageRequest : BaseRequest
    {
        internal readonly string Message;
        internal readonly ISFSObject Params;
        internal readonly Room Room;

        public PublicMessageRequest(string message, ISFSObject parameters = null, Room targetRoom = null)
        {
            Message = message;
            Params = parameters;
            Room = targetRoom;
        }
    }
}

namespace Sfs2X.Requests.MMO
{
    public class MapLimits
    {
        public MapLimits(Vec3D lowerLimit, Vec3D higherLimit)
        {
            LowerLimit = lowerLimit;
            HigherLimit = higherLimit;
        }

        public Vec3D LowerLimit { get; }
        public Vec3D HigherLimit { get; }
    }

    public class MMORoomSettings : RoomSettings
    {
        public MMORoomSettings(string name) : base(name)
        {
        }

        public Vec3D DefaultAOI { get; set; }
        public MapLimits MapLimits { get; set; }
    }

    public class SetUserPositionRequest : BaseRequest
    {
        internal readonly Vec3D Position;
        internal readonly Room Room;

        public SetUserPositionRequest(Vec3D position, Room room = null)
        {
            Position = position;
            Room = room;
        }
    }
}
