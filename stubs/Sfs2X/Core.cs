// Stand-in for the SmartFoxServer 2X client API's events (Sfs2X.Core): BaseEvent, SFSEvent and the listener delegate.
using System.Collections.Generic;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    // Event arguments; like a Hashtable, a missing key reads as null.
    public class EventParams : Dictionary<string, object>, IDictionary<string, object>
    {
        public new object this[string key]
        {
            get { return TryGetValue(key, out object value) ? value : null; }
            set { base[key] = value; }
        }
    }

    public class BaseEvent
    {
        public BaseEvent(string type, IDictionary<string, object> args = null)
        {
            Type = type;
            Params = args ?? new EventParams();
        }

        public string Type { get; }
        public IDictionary<string, object> Params { get; }
    }

    public class SFSEvent : BaseEvent
    {
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string CONNECTION_RETRY = "connectionRetry";
        public const string CONNECTION_RESUME = "connectionResume";
        public const string CRYPTO_INIT = "cryptoInit";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string LOGOUT = "logout";
        public const string EXTENSION_RESPONSE = "extensionResponse";
        public const string ROOM_ADD = "roomAdd";
        public const string ROOM_CREATION_ERROR = "roomCreationError";
        public const string ROOM_JOIN = "roomJoin";
        public const string ROOM_JOIN_ERROR = "roomJoinError";
        public const string USER_ENTER_ROOM = "userEnterRoom";
        public const string USER_EXIT_ROOM = "userExitRoom";
        public const string USER_VARIABLES_UPDATE = "userVariablesUpdate";
        public const string ROOM_VARIABLES_UPDATE = "roomVariablesUpdate";
        public const string PUBLIC_MESSAGE = "publicMessage";
        public const string PING_PONG = "pingPong";
        public const string PROXIMITY_LIST_UPDATE = "proximityListUpdate";
        public const string MMOITEM_VARIABLES_UPDATE = "mmoItemVariablesUpdate";

        public SFSEvent(string type, IDictionary<string, object> args = null) : base(type, args)
        {
        }
    }
}
