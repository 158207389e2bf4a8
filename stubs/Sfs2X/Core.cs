// Replacement for the SmartFox client API, written from its callers: events and the listener
// delegate (Sfs2X.Core).
using System.Collections;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public string Type { get; set; }
        public IDictionary Params { get; set; }

        public BaseEvent(string type, IDictionary args)
        {
            Type = type;
            Params = args ?? new Hashtable();
        }
    }

    /// <summary>
    /// SmartFox's SFSEvent defines many more types, such as LOGOUT.
    /// </summary>
    public class SFSEvent : BaseEvent
    {
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string CONNECTION_RESUME = "connectionResume";
        public const string EXTENSION_RESPONSE = "extensionResponse";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string ROOM_JOIN = "roomJoin";

        public SFSEvent(string type, IDictionary args) : base(type, args) { }
    }
}
