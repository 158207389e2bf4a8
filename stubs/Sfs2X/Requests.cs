// Replacement for the SmartFox client API, written from its callers: the requests the client sends
// (Sfs2X.Requests).
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public interface IRequest { }

    public class LoginRequest : IRequest
    {
        public string UserName { get; private set; }
        public string Password { get; private set; }
        public string ZoneName { get; private set; }
        public ISFSObject Params { get; private set; }

        public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters)
        {
            UserName = userName;
            Password = password;
            ZoneName = zoneName;
            Params = parameters;
        }
    }

    public class ExtensionRequest : IRequest
    {
        public string Command { get; private set; }
        public ISFSObject Params { get; private set; }
        public Room Room { get; private set; }

        // useUDP is accepted for the callers' sake; the in-process transport has only one channel.
        public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null, bool useUDP = false)
        {
            Command = extCmd;
            Params = parameters;
            Room = room;
        }
    }
}
