// Stand-in for the SmartFoxServer 2X client API (Sfs2X): events, their names and the listener delegate.
using System.Collections;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public BaseEvent(string type)
        {
            Type = type;
        }

        public BaseEvent(string type, IDictionary args) : this(type)
        {
            Params = args;
        }

        public string Type { get; set; }
        public IDictionary Params { get; set; } = new Hashtable();
        public object Target { get; set; }

        public override string ToString() => Type;
    }

    public class SFSEvent : BaseEvent
    {
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string ROOM_ADD = "roomAdd";
        public const string ROOM_CREATION_ERROR = "roomCreationError";
        public const string ROOM_JOIN = "roomJoin";
        public const string ROOM_JOIN_ERROR = "roomJoinError";
        public const string USER_ENTER_ROOM = "userEnterRoom";
        public const string USER_EXIT_ROOM = "userExitRoom";
        public const string ROOM_VARIABLES_UPDATE = "roomVariablesUpdate";
        public const string USER_VARIABLES_UPDATE = "userVariablesUpdate";
        public const string EXTENSION_RESPONSE = "extensionResponse";
        public const string OBJECT_MESSAGE = "objectMessage";
        public const string CRYPTO_INIT = "cryptoInit";

        public SFSEvent(string type, IDictionary args) : base(type, args)
        {
        }
    }
}
